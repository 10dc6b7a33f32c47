/*
 * Edits a beam of a new project through the drawing's context popups and the edit panel. Start
 * registers, declines the example and opens span 1's popup; Popup taps a hot spot found by kind
 * and tag end, then runs text commands. Type taps a field before setting its text, and Apply
 * clicks the panel's APPLY button and waits for a toast made after the click. Assertions read Beam
 * through Database.Project, join its collections with Names, and count drawn hot spots. The
 * refused-value theory compares Beam.ToString() before and after to show that nothing changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Widget;
using BeamAnalysisGlobal;
using BeamAnalysisLibrary;
using Xunit;
using Id = BeamAnalysisGlobal.Resource.Id;
using Regions = BeamAnalysisGlobal.Utility.HotRegions;

namespace BeamAnalysis.Tests
{
    /// <summary>
    /// Editing a beam from the home screen: context popups on the drawing, the edit panel's tabs and APPLY.
    /// </summary>
    public class EditingTests
    {
        /// <summary>
        /// Read afresh on each use, since editing can replace the current beam object.
        /// </summary>
        private static Beam Beam => Database.Project.CurrentBeam;

        [Fact]
        public void BeamPropertiesApplyAndReset()
        {
            // Start opens span 1's popup; these commands open the editor on its BEAM tab.
            Start("tap Edit Span 1", "tap BEAM");
            Type(Id.editbeam_input_name, "Girder");
            Type(Id.editbeam_input_spancount, "2");
            Type(Id.editbeam_input_breadth, "250");
            Type(Id.editbeam_input_Efactor, "30000000");
            Type(Id.editbeam_input_totalliveload, "4");
            AppDriver.Do("tap Classrooms");                                                         // a category picked after a typed total
            Apply("Beam Updated!");
            // A span count of 2 makes the beam continuous with two segments.
            Assert.Equal(("Girder", Beam.Types.ContinuousBeam, 2, 250m, 30000000m), (Beam.Name, Beam.Type, Beam.BeamSegments.Count, Beam.Breadth, Beam.YoungsModulus));
            Assert.Equal(Beam.LiveLoading.LiveLoads.Classrooms, Beam.LiveLoad.Selection);
            // The drawing shows one span hot spot for each segment.
            Assert.Equal(2, Drawn(Regions.Span).Count);

            Popup(Regions.Span, "|1", "tap Edit Span 1", "tap BEAM");
            AppDriver.Do("tap Cantilever");
            Apply();
            Assert.Equal(Beam.Types.Cantilever, Beam.Type);
            Popup(Regions.Span, "|1", "tap Edit Span 1", "tap BEAM", "tap RESET");
            Apply("Beam Updated!");
            // After RESET the name typed earlier stays, while the type, span count and breadth
            // return to one simply supported span 300 wide.
            Assert.Equal(("Girder", Beam.Types.SimplySupported, 1, 300m), (Beam.Name, Beam.Type, Beam.BeamSegments.Count, Beam.Breadth));
        }

        [Fact]
        public void SpansAddEditAndDelete()
        {
            Start("tap Add Span");
            Popup(Regions.Span, "|2", "tap Edit Span 2");
            Type(Id.SpanFragment_SpanLength, "4");
            AppDriver.Do("tap SpanFragment_RightSpanEndType", "tap Fixed");
            Apply("Beam Updated!");
            // Span 1 keeps its 5 m length and pinned right end; span 2 now has 4 m and a fixed
            // right end.
            Assert.Equal("5:Pinned 4:Fixed", Names<Beam.Segment>(Beam.BeamSegments, s => s.Length + ":" + s.RightEnd.Type));

            Popup(Regions.Span, "|2", "tap Add Span");
            Popup(Regions.Span, "|1", "tap Delete Span 1");
            // After adding a third span and deleting span 1, two spans remain, with lengths 5 and
            // 4.
            Assert.Equal("5 4", Names<Beam.Segment>(Beam.BeamSegments, s => s.Length));
            Assert.Equal(2, Drawn(Regions.Span).Count);
        }

        [Fact]
        public void SupportsChangeAndDelete()
        {
            Start("tap Add Span");
            Popup(Regions.Support, "|1", "tap Change Support Type");
            // Support 2 is internal on a two-span beam, so deleting it is refused; back closes
            // what is still open.
            Popup(Regions.Support, "|2", "tap Delete Support", "back");
            Assert.Contains("Cannot Delete Internal Support!", Host.Toasts);
            Popup(Regions.Support, "|3", "tap Delete Support");
            // Deleting the end support leaves two supports, the first now a roller after its type
            // change.
            Assert.Equal("Roller Pin", Names<Beam.Support>(Beam.BeamSupports, s => s.Type));

            Popup(Regions.Span, "|1", "tap Edit Span 1", "tap SUPPORT");
            AppDriver.Do("tap Support 2", "tap Fixed");
            // Changing support 2 to Fixed is refused with a toast, while support 1 accepts it.
            Assert.Contains("Cannot change to selected support", Host.Toasts);
            AppDriver.Do("tap Support 1", "tap Fixed");
            Apply("Beam Updated!");
            Assert.Equal("Fixed Pin", Names<Beam.Support>(Beam.BeamSupports, s => s.Type));
        }

        [Fact]
        public void LoadsAddEditAndDelete()
        {
            Start("tap Add Span");
            Popup(Regions.Span, "|1", "tap Loadcases", "tap Add Loadcase");
            Popup(Regions.Span, "|1", "tap Loadcases", "tap Edit Loadcase...", "tap LOADING");
            // NEW adds a point load to the new loadcase's loading.
            AppDriver.Do("tap NEW");
            Apply("Beam Loading Updated!");
            Popup(Regions.Span, "|2", "tap Loading", "tap Add UDL");
            Popup(Regions.Span, "|1", "tap Loading", "tap Add Moment Load");
            Popup(Regions.Span, "|2", "tap Loading", "tap Add UVL");
            // Loads are listed in the order they were added.
            Assert.Equal("PointLoad UDL Moment UVL", Names<Beam.Load>(Beam.BeamLoadcases.ActiveLoadcase.Loading, l => l.Type));

            Popup(Regions.Load, "|1", "tap Edit Load");
            Type(Id.Edit_Loading_LoadValueField, "25");
            Type(Id.Edit_Loading_PositionField, "1.5");
            Apply("Beam Loading Updated!");
            Popup(Regions.Load, "|3", "tap Delete Load");
            // The moment load (third) was deleted; the edited point load now carries 25 at 1.5.
            Assert.Equal("PointLoad 25@1.5 UDL 10@3.75 UVL 10@4.375", Names<Beam.Load>(Beam.BeamLoadcases.ActiveLoadcase.Loading, l => l.Type + " " + l.Value + "@" + l.Orientation.DistanceFromLeft));
            Assert.Equal(3, Drawn(Regions.Load).Count);
        }

        [Fact]
        public void LoadcasesAutoAddRenameAndRemove()
        {
            Start("tap Edit Span 1", "tap BEAM");
            Type(Id.editbeam_input_otherdeadload, "5");
            Type(Id.editbeam_input_totalliveload, "3");
            Apply("Beam Updated!");
            // Each auto loadcase's first load after adding 5 dead and 3 live, rounded to three
            // decimals: Ultimate, then Service.
            Assert.Equal("17.848 9.32", Names<Beam.Loadcase>(Beam.BeamLoadcases, c => Math.Round(c.Loading[1].Value, 3)));

            Popup(Regions.Span, "|1", "tap Loadcases", "tap Add Loadcase");
            Popup(Regions.Span, "|1", "tap Loadcases", "tap Edit Loadcase...");
            // Opening the editor alone flags no changes.
            Assert.False(Database.Project.CurrentEdit.ChangesMade);
            AppDriver.Do("tap NEW");
            Type(Id.TBValue_NF, "Wind");
            // Use in Analysis is switched off for Wind, then the other new loadcase is selected
            // and deleted.
            AppDriver.Do("tap Use in Analysis", "tap New Loadcase 1");
            AppDriver.Do("tap DELETE", "tap YES");
            Apply("Beam Loading Updated!");
            Assert.Equal("Auto-Loadcase (Ultimate):True Auto-Loadcase (Service):True Wind:False", Names<Beam.Loadcase>(Beam.BeamLoadcases, c => c.Title + ":" + c.UseInAnalysis));
            Popup(Regions.Span, "|1", "tap Auto-Generate Loadcases");
            // Switching auto-generation off removes both auto loadcases and keeps the user's one.
            Assert.Equal("Wind", Names<Beam.Loadcase>(Beam.BeamLoadcases, c => c.Title));
            Popup(Regions.Span, "|1", "tap Loadcases", "tap Edit Loadcase...", "tap DELETE", "tap YES");     // the only one
            // With no loadcase left, the panel asks for NEW.
            Assert.Contains("Tap NEW to Create", AppDriver.Shown);
        }

        [Theory]
        [InlineData("BEAM", Id.editbeam_input_spancount, "0", "Specified number is outside valid range")]
        [InlineData("SPAN", Id.SpanFragment_SpanLength, "", "Valid span length expected")]
        [InlineData("LOADING", Id.Edit_Loading_PositionField, "9", "Invalid! The value specified is outside the beam segment or span.")]
        [InlineData("LOADCASE", Id.TBValue_NF, "", "Valid loadcase title required")]
        public void RefusedValueShowsMessageAndChangesNothing(string Tab, int Field, string Value, string Message)
        {
            // A point load is added first so the LOADING tab has a load to edit.
            Start("tap Loading", "tap Add Point Load", "tap YES");
            string Before = Beam.ToString();
            // LOADING and LOADCASE both start with "LOAD", so both are opened from the load's
            // popup.
            bool Loading = Tab.StartsWith("LOAD");
            Popup(Loading ? Regions.Load : Regions.Span, "|1", Loading ? "tap Edit Load" : "tap Edit Span 1", "tap " + Tab);
            Type(Field, Value);
            Apply(Message);
            // The text of the whole beam is unchanged, so the refused value was not applied.
            Assert.Equal(Before, Beam.ToString());
        }

        /// <summary>A new project's beam (one 5 m span), then the popup of span 1 and the commands given.</summary>
        internal static void Start(params string[] Commands)
        {
            AppDriver.StartRegistered();
            // NO declines the example, giving a new project with a single 5 m span.
            AppDriver.Do("tap NO");
            Popup(Regions.Span, "|1", Commands);
        }

        /// <summary>
        /// Casts each item of a non-generic collection to T and joins the names with spaces.
        /// </summary>
        private static string Names<T>(IEnumerable Items, Func<T, object> Name) => string.Join(" ", Items.Cast<T>().Select(Name));

        /// <summary>The items of a kind that the beam drawing shows (its hot spots, tagged "beam|...|index").</summary>
        private static List<Utility.HotRectF> Drawn(Regions Kind)
        {
            // Lets a pending redraw finish, so the hot spots match the beam as edited.
            Host.RunUntilIdle();
            return AppDriver.HotSpots.Where(s => s.Type == Kind).ToList();
        }

        /// <summary>Taps the drawn item whose tag ends with TagEnd, waits for its popup, then does the commands.</summary>
        internal static void Popup(Regions Kind, string TagEnd, params string[] Commands)
        {
            // Takes the first hot spot of that kind whose tag ends with TagEnd, such as "|2" for
            // the second.
            AppDriver.TapDrawing(Drawn(Kind).First(s => s.Tag.EndsWith(TagEnd)));
            AppDriver.Do(Commands);
        }

        /// <summary>Taps the field, as a person does first, and types the text.</summary>
        internal static void Type(int Id, string Text)
        {
            EditText Field = Host.CurrentActivity.FindViewById<EditText>(Id);
            // Tapping first lets the field's focus handlers run, as they would for a person,
            // before the text changes.
            Host.Tap(Field, 1, 1);
            Host.RunUntilIdle();
            // Setting Text fires the field's text-change listeners, which the idle run then lets
            // finish.
            Field.Text = Text;
            Host.RunUntilIdle();
        }

        internal static void Apply(string Toast = null)
        {
            // Only toasts made after the click count, so an earlier identical toast does not end
            // the wait.
            int Before = Host.Toasts.Count;
            Database.EditTabApplyButton.PerformClick();
            Host.RunUntilIdle();
            if (Toast != null) AppDriver.WaitForToast(Toast, Before);
        }
    }
}
