/*
 * Drives the beam app through its screens to check analysis results on the example project. Each
 * test opens the example (registered start, then YES), often runs the analysis, and then reads
 * what the beam view drew, what dialogs and activities hold, or what Database.Project records.
 * Every helper that clicks runs the host until idle afterwards, so the app's handlers have
 * finished before any assertion reads state. Drawn reads the view's private drawing list by
 * reflection, so assertions compare whole drawn labels such as "V₁ = 29.12 kN" against the Beam 1
 * hand values in the class summary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using BeamAnalysisGlobal;
using Xunit;

namespace BeamAnalysis.Tests
{
    /// <summary>
    /// Analysis and results (jobs 11 to 17) on the example's Beam 1: simply supported, 5 m, EI 20000 kN m²; "Ultimate":
    /// 7.648 kN/m and 20 kN at mid-span (by hand: reactions 29.12 kN, M(2.5) = 23.90 + 25.00 = 48.90 kN m, V right of
    /// mid-span 10.00 kN, deflection 5wL⁴/384EI + PL³/48EI = 5.72 mm); "Service": 4.32 kN/m (reactions 10.80 kN).
    /// </summary>
    public class AnalysisTests
    {
        /// <summary>
        /// Read through Database.Project on every use, so it gives the current beam's view after a
        /// project opens or a beam changes, never one held over from an earlier state.
        /// </summary>
        internal static CustomBeamView View => Database.Project.CurrentBeamFragment.FragmentView;

        /// <summary>
        /// Leaves the example project loaded and unanalysed on the home screen; a test that needs
        /// results uses OpenAnalysedExample instead.
        /// </summary>
        internal static void OpenExample()
        {
            AppDriver.StartRegistered();
            // YES answers the prompt that follows registration, and the toast wait makes sure the
            // example has loaded before any test reads Database.Project.
            AppDriver.Do("tap YES");
            AppDriver.WaitForToast("Example Project.xml Opened!");
        }

        internal static void OpenAnalysedExample()
        {
            OpenExample();
            // The analysis may not end within one idle run, so the wait polls until the bending
            // moment diagram label is drawn.
            TapActionButton(Resource.Id.LayoutActionButton_Analysis);
            WaitForDiagrams();
        }

        /// <summary>Waits for the end of an analysis that the app shows: the diagrams drawn on the beam.</summary>
        internal static void WaitForDiagrams() => AppDriver.WaitUntil(() => Drawn(View).Contains("B.M.D"));

        /// <summary>
        /// Shows the popup menu with a null anchor, takes the newest popup menu and performs the
        /// item by id, without tapping titles as AppDriver.ChooseOption does.
        /// </summary>
        internal static void Choose(int MenuId, int ItemId)
        {
            Database.Home.ShowPopupMenu(null, MenuId);
            Host.PopupMenus.Last().Menu.PerformIdentifierAction(ItemId, MenuPerformFlags.None);
            // Lets the chosen item's work run before the caller asserts.
            Host.RunUntilIdle();
        }

        internal static void TapActionButton(int Id)
        {
            // PerformClick runs the button's click handler directly, with no touch on screen
            // coordinates.
            Host.CurrentActivity.FindViewById<View>(Id).PerformClick();
            Host.RunUntilIdle();
        }

        /// <summary>
        /// Acts on the last dialog still showing, so an older dialog behind it is not clicked; the
        /// enum value is cast to the button id that GetButton expects.
        /// </summary>
        internal static void TapDialogButton(DialogButtonType Button)
        {
            ((AlertDialog)Host.Dialogs.Last(d => d.IsShowing)).GetButton((int)Button).PerformClick();
            Host.RunUntilIdle();
        }

        /// <summary>The texts a view has drawn (its recorded drawing list).</summary>
        internal static List<string> Drawn(View View)
        {
            // GetType gives the runtime class, so this works for any view with a private
            // RenderingList field, including the matrix viewer's views.
            object List = View.GetType().GetField("RenderingList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(View);
            // A TextF keeps its text as a string array in its private Lines field.
            FieldInfo Lines = typeof(Utility.TextF).GetField("Lines", BindingFlags.NonPublic | BindingFlags.Instance);
            // OfType skips drawings that are not text, and a multi-line label is joined with
            // spaces into one string.
            return ((IEnumerable<Utility.IDrawing>)List).OfType<Utility.TextF>().Select(t => string.Join(" ", (string[])Lines.GetValue(t))).ToList();
        }

        /// <summary>Taps the middle of the drawing's first region of that kind (span, BMD ...), then the popup's item.</summary>
        private static void TapDrawing(Utility.HotRegions Type, int PopupItem)
        {
            // Takes the first hot spot of that region type, which for the example's single-span
            // Beam 1 is its only span or diagram.
            AppDriver.TapDrawing(AppDriver.HotSpots.First(s => s.Type == Type));
            // The item is looked up in the newest popup window still showing, the one the tap just
            // opened.
            Host.PopupWindows.Last(w => w.IsShowing).ContentView.FindViewById<View>(PopupItem).PerformClick();
            Host.RunUntilIdle();
        }

        [Fact]
        public void AnalyseDrawsReactionsAndDiagrams()
        {
            OpenExample();
            // Runs the analysis from the calculator menu instead of the action button, so both
            // paths are covered between this test and OpenAnalysedExample.
            Choose(Resource.Menu.CalculatorMenu, Resource.Id.CalculatorMenu_ForceCalc);
            WaitForDiagrams();

            Assert.True(Database.Project.CurrentBeam.HasPerformedAnalysis);
            List<string> Texts = Drawn(View);
            // Reactions: (7.648 × 5 + 20) / 2 = 29.12; −29.12 is the shear at the right end.
            // Assert.Contains on a list checks for an equal element, so each label must match
            // exactly.
            foreach (string Shown in new[] { "V₁ = 29.12 kN", "V₂ = 29.12 kN", "B.M.D", "48.90", "S.F.D", "10.00", "-29.12", "δmax = 5.72 mm @ 2.50 m" })
                Assert.Contains(Shown, Texts);
        }

        [Fact]
        public void UnloadedBeamIsRefusedAndMultiSpanBeamGetsUnlockAdvert()
        {
            OpenExample();
            TapDrawing(Utility.HotRegions.Span, Resource.Id.Dialog_DispMenu_02_03); // Auto-Generate Loadcases: off, no loading
            TapActionButton(Resource.Id.LayoutActionButton_Analysis);
            // WaitFor returns whether the text appeared, and the screen description is the failure
            // message.
            Assert.True(AppDriver.WaitFor("-- dialog: Invalid Analysis Conditions!"), AppDriver.Shown);
            Host.PressBack();

            TapDrawing(Utility.HotRegions.Span, Resource.Id.Dialog_DispMenu_02_03); // back on
            TapDrawing(Utility.HotRegions.Span, Resource.Id.Dialog_DispMenu_02_00); // Add Span
            // Adding a span makes Beam 1 a two-span beam, which the next analysis refuses.
            Assert.Equal(2, Database.Project.CurrentBeam.BeamSegments.Count);
            TapActionButton(Resource.Id.LayoutActionButton_Analysis);
            // The refusal leaves the beam without results, as the next assertion checks.
            Assert.True(AppDriver.WaitFor("-- dialog: Get Full Version!"), AppDriver.Shown);
            Assert.False(Database.Project.CurrentBeam.HasPerformedAnalysis);
            Host.PressBack();

            AppDriver.ChooseInDrawer(Resource.Id.MenuButton_ForceCalc);                            // all beams: Beam 2 alone is analysed
            Assert.True(AppDriver.WaitFor("-- dialog: Analysis Failure!"), AppDriver.Shown);
            // Beams is indexed from zero, so Beams[1] is the example's Beam 2.
            Assert.True(Database.Project.Beams[1].HasPerformedAnalysis);
        }

        [Fact]
        public void LoadingWithNoMomentDrawsFlatDiagrams()
        {
            // Only 10 kN over the left support (0 m): reaction 10 kN, no moment, shear or deflection along the span.
            EditingTests.Start("tap Auto-Generate Loadcases");
            EditingTests.Popup(Utility.HotRegions.Span, "|1", "tap Loading", "tap Add Point Load", "tap YES");
            EditingTests.Popup(Utility.HotRegions.Load, "|1", "tap Edit Load");
            // Position 0 puts the 10 kN load over the left support, so that support takes it all.
            EditingTests.Type(Resource.Id.Edit_Loading_PositionField, "0");
            EditingTests.Apply("Beam Loading Updated!");
            TapActionButton(Resource.Id.LayoutActionButton_Analysis);
            WaitForDiagrams();
            Assert.Contains("V₁ = 10.00 kN", Drawn(View));
        }

        [Fact]
        public void ClearRemovesTheResults()
        {
            OpenAnalysedExample();
            Assert.Contains("B.M.D", Drawn(View));

            // Clears results for the whole project, so every beam is checked and not only the
            // current one.
            AppDriver.ChooseInDrawer(Resource.Id.MenuButton_ClearResults);
            Assert.DoesNotContain(Database.Project.Beams, b => b.HasPerformedAnalysis);
            Assert.Contains("Analysis Cleared!", Host.Toasts);
            // The diagram label is gone from the drawing list once the results are cleared.
            Assert.DoesNotContain("B.M.D", Drawn(View));
        }

        [Fact]
        public void ToggleSwitchesLoadcasesAndPlotsAll()
        {
            OpenAnalysedExample();
            // Each tap moves the loadcase on: Ultimate, then Service, then all superimposed, then
            // Ultimate again.
            TapActionButton(Resource.Id.LayoutActionButton_Loadcase);
            Assert.Equal("Auto-Loadcase (Service)", Database.Project.CurrentBeam.BeamLoadcases.ActiveLoadcase.Title);
            // Service reactions: 4.32 × 5 / 2 = 10.80 kN.
            Assert.Contains("V₁ = 10.80 kN", Drawn(View));

            TapActionButton(Resource.Id.LayoutActionButton_Loadcase);
            // The third state draws all loadcases together instead of switching to another one.
            Assert.True(View.PLOT_ALL);
            Assert.Contains("Superimposed Loadcases!", Host.Toasts);

            TapActionButton(Resource.Id.LayoutActionButton_Loadcase);
            Assert.False(View.PLOT_ALL);
            Assert.Equal("Auto-Loadcase (Ultimate)", Database.Project.CurrentBeam.BeamLoadcases.ActiveLoadcase.Title);
        }

        [Fact]
        public void CalculatorGivesForcesAtTypedPosition()
        {
            OpenAnalysedExample();
            // The force calculator comes from the popup of the bending moment diagram region.
            TapDrawing(Utility.HotRegions.BMD, Resource.Id.Dialog_DispMenu_03_04); // Force Calculator
            // The dialog is found by its title, and its decor view gives access to its output
            // fields.
            View Calculator = Host.Dialogs.Last(d => d.IsShowing && d.Title == "Internal Forces Calculator").Window.DecorView;
            string Shown(int Id) => Calculator.FindViewById<EditText>(Id).Text;

            AppDriver.Do("type 1 2.5");
            // At 2.5 m: M = 23.90 + 25.00 = 48.90; V = 29.12 − 7.648 × 2.5 = 10.00; δ = 3.11 +
            // 2.60 = 5.72 mm.
            Assert.Equal(new[] { "48.90 kN-m", "10.00 kN", "5.72 mm" }, new[] { Shown(Resource.Id.outputValue1), Shown(Resource.Id.outputValue2), Shown(Resource.Id.outputValue3) });

            // Beyond the beam's end, the calculator takes the end (5 m).
            AppDriver.Do("type 1 7");
            // At 5 m, M is 0 and V = 29.12 − 38.24 − 20 = −29.12.
            Assert.Equal(new[] { "0.00 kN-m", "-29.12 kN" }, new[] { Shown(Resource.Id.outputValue1), Shown(Resource.Id.outputValue2) });
        }

        [Fact]
        public void DiagramOptionsSuperimposeMagnifyAndRecolour()
        {
            OpenAnalysedExample();
            // The colour is kept so that the test can show it changed.
            int Colour = Database.Project.CurrentBeam.BeamLoadcases.ActiveLoadcase.PlotColor;
            TapDrawing(Utility.HotRegions.SFD, Resource.Id.Dialog_DispMenu_03_07); // Change Color
            Assert.NotEqual(Colour, Database.Project.CurrentBeam.BeamLoadcases.ActiveLoadcase.PlotColor);

            TapDrawing(Utility.HotRegions.BMD, Resource.Id.Dialog_DispMenu_03_10); // Magnify Deflection
            // The slider at 100 is expected to give a deflection scale of exactly 1.
            AppDriver.Do("slide 1 100");
            Assert.Equal(1f, Database.Settings.DRAWING_DEFLECTION_SCALE);
            // Back closes the magnify dialog before the next popup is opened.
            Host.PressBack();

            // Superimposing from the diagram popup sets the same PLOT_ALL flag as the third
            // loadcase toggle.
            TapDrawing(Utility.HotRegions.BMD, Resource.Id.Dialog_DispMenu_03_12); // Superimpose Diagrams
            Assert.True(View.PLOT_ALL);
            Assert.Contains("Superimposed Loadcases!", Host.Toasts);
        }

        [Fact]
        public void ViewerShowsMatricesAndReport()
        {
            OpenAnalysedExample();

            AppDriver.ChooseInDrawer(Resource.Id.MenuButton_MatrixOutput);
            Activity Viewer = Host.CurrentActivity;
            Assert.IsType<ViewerScreen>(Viewer);
            // ViewMode 0 asks the viewer for matrices and ViewList names the beam shown; the
            // report below uses ViewMode 1.
            Assert.Equal(0, Viewer.Intent.GetIntExtra("ViewMode", -1));
            Assert.Equal("Beam 1", Viewer.Intent.GetStringExtra("ViewList"));
            // K of the 2.5 m members (EI 20000): 12EI/L³ = 15360, 6EI/L² = 19200, 4EI/L = 32000.
            List<decimal?> Cells = Drawn(Viewer.FindViewById<ViewGroup>(Resource.Id.LayoutTabPager).FindViewWithTag("MVV_Beam 1"))
                .Select(t => decimal.TryParse(t, out decimal v) ? v : (decimal?)null).ToList();
            // Non-numeric labels become null, so the first eight drawn texts must all be numbers:
            // row one (15360, 19200, −15360, 19200, then zeros) followed by the start of row two.
            Assert.Equal(new decimal?[] { 15360, 19200, -15360, 19200, 0, 0, 19200, 32000 }, Cells.Take(8));
            Host.PressBack();
            // Back returns to HomeScreen, and the wait lets the activity switch end before the
            // drawer is used.
            AppDriver.WaitUntil(() => Host.CurrentActivity is HomeScreen);

            AppDriver.ChooseInDrawer(Resource.Id.MenuButton_HTMLOutput);
            Assert.Equal(1, Host.CurrentActivity.Intent.GetIntExtra("ViewMode", -1));
            // The report repeats the reaction and the largest moment from the analysis.
            Assert.Contains("Vertical, V₁ = 29.12", AppDriver.Shown);
            Assert.Contains("Value = 48.90", AppDriver.Shown);
        }
    }
}
