/*
 * Builds and shows a modal dialog that reads out bending moment, shear, deflection and slope at a
 * position the user types, for a loadcase picked from a spinner. The position box, the spinner and
 * the readout fields share captured locals (Position, SelectedLoadcase, KeyValues). Every change
 * goes through one UpdateValues delegate, which recomputes all four readouts from the selected
 * loadcase's analysis. A column of buttons below opens alerts with beam properties, flexural
 * stiffness notes and the loadcase's extreme moment, shear and deflection. The readouts are filled
 * once before the dialog is created and shown.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using BeamAnalysisLibrary;

namespace BeamAnalysisGlobal
{
    internal static partial class Database
    {
        // Sender
        public static void ViewCriticalValues(Activity Parent, decimal BeamLength, Beam SelectedBeam, 
                                            EventHandler UpdateValues, List<string> LoadcaseList)
        {
            // Layout design
            LinearLayout DialogRoot = new LinearLayout(Parent);
            DialogRoot.Orientation = Orientation.Vertical;
            // Pixel padding from a dimension resource, passed to every panel and button so they
            // share spacing.
            int CellPadding = Parent.Resources.GetDimensionPixelSize(Resource.Dimension.KeyValueCellPadding);
            // One formatter serves every closure: Format turns base values into display text in
            // the user's units, and Revert turns a display value back into the base unit the
            // analysis uses.
            Units Converter = Settings.GetQuantityFormatter();

            // Set Loadcase
            BeamAnalysisLibrary.Beam.Loadcase SelectedLoadcase = SelectedBeam.BeamLoadcases.FindLoadcaseFromTitle(LoadcaseList[0]);
            // LoadcaseList[0] on the line above requires at least one title. The first loadcase is
            // used until the spinner changes it, and KeyValues holds its precomputed extremes for
            // the alert buttons.
            Analysis.KeyAnalysisValues KeyValues = SelectedLoadcase.Analysis.CriticalValues;

            //####   Readings Display   ####//
            // Position
            decimal Position = -1;
            // Position starts at -1, which is out of range, so readings show "-" until a valid
            // position is entered.
            LinearLayout LimpingPanel = ButtonStyleLibrary.CreateControlPanel(Parent, "Position", CellPadding, DialogRoot);
            EditText PositionView = LimpingPanel.GetChildAt(1) as EditText;
            ((TextView)PositionView).Text = Converter.Format(Units.Quantities.m, 0);
            // The handler reads the UpdateValues variable when it runs, not when it is attached.
            // That variable is reassigned below before the dialog is shown, so edits reach the
            // recomputing delegate.
            PositionView.AfterTextChanged += delegate // Values on the fly
            {
                // Text that does not parse becomes -1, which blanks the readings instead of
                // throwing.
                Position = Utility.ToDecimal(PositionView.Text, -1);
                // Example with a 6 m beam shown in metres: 3 gives readings at 3 m, 6 gives
                // readings at the beam end, and 7.5 gives dashes.
                UpdateValues(null, null);
            };
            // Switches between the raw number while editing and the formatted text when focus
            // leaves. Setting Text here fires AfterTextChanged again, which reparses the box and
            // refreshes the readouts.
            PositionView.FocusChange += delegate(object sender, View.FocusChangeEventArgs e) // Display full value in focus
            {
                if (e.HasFocus)
                {
                    ((TextView)PositionView).Text = Position.ToString();
                }
                else
                {
                    ((TextView)PositionView).Text = Converter.Format(Units.Quantities.m, Converter.Revert(Position, Units.Quantities.m));
                }
            };

            // Defined Loadcase
            LinearLayout LoadPanel = ButtonStyleLibrary.CreateControlPanel(Parent, "Loadcase", CellPadding, DialogRoot);
            // GetChildAt(1) relies on CreateControlPanel putting its input control second, as with
            // the position box.
            Spinner LoadButton = LoadPanel.GetChildAt(1) as Spinner;
            // The adapter keeps the order of LoadcaseList, so e.Position indexes the same title
            // the user picked.
            LoadButton.Adapter = Utility.ListAdapter(Parent, LoadcaseList, false, true);
            LoadButton.ItemSelected += delegate(object sender, AdapterView.ItemSelectedEventArgs e)
            {
                // SelectedLoadcase and KeyValues are switched together, so the readouts and the
                // alert buttons always describe the same loadcase.
                SelectedLoadcase = SelectedBeam.BeamLoadcases.FindLoadcaseFromTitle(LoadcaseList[e.Position]);
                KeyValues = SelectedLoadcase.Analysis.CriticalValues;
                UpdateValues(null, null);
            };

            // Displayables
            EditText MomentView = new Database.KeyValueField(Parent, DialogRoot, "Moment (M)", Units.Quantities.kNm, null);
            EditText ShearView = new Database.KeyValueField(Parent, DialogRoot, "Shear (V)", Units.Quantities.kN, null);
            EditText DeflectionView = new Database.KeyValueField(Parent, DialogRoot, "Deflection (δ)", Units.Quantities.mm, null, "  (+ve Dowards)");
            // Slope has no unit quantity, so its label is a plain string; UpdateValues shows it in
            // radians with degrees alongside.
            EditText SlopeView = new Database.KeyValueField(Parent, DialogRoot, "Slope (θ)", "Rads", null);
            
            // Update values from positional fluctuations
            UpdateValues = delegate
            {
                // Position is in display units and BeamLength in metres. Positions outside the beam
                // show "-" rather than readings taken beyond the beam.
                if (Position < 0 || Converter.Revert(Position, Units.Quantities.m) > BeamLength)
                {
                    ((TextView)MomentView).Text = "-";
                    ((TextView)ShearView).Text = "-";
                    ((TextView)DeflectionView).Text = "-";
                    ((TextView)SlopeView).Text = "-";
                }
                else
                {
                    // Deflection
                    decimal Deflection = 0, Slope = 0;
                    // Deflection is scaled by 1000 for mm display below, so it is taken to be in
                    // metres; Position is reverted to metres, as for moment and shear.
                    SelectedLoadcase.Analysis.DeflectionAndSlopeAt(Converter.Revert(Position, Units.Quantities.m), out Deflection, out Slope);
                    
                    // Update views
                    ((TextView)MomentView).Text = Converter.Format(Units.Quantities.kNm, SelectedLoadcase.Analysis.MomentAt(Converter.Revert(Position, Units.Quantities.m)).Value);
                    ((TextView)ShearView).Text = Converter.Format(Units.Quantities.kN, SelectedLoadcase.Analysis.ShearAt(Converter.Revert(Position, Units.Quantities.m)).Value);
                    ((TextView)DeflectionView).Text = Converter.Format(Units.Quantities.mm, Deflection * 1000);
                    ((TextView)SlopeView).Text = Utility.FormatNumber(Slope, Utility.FindSmallNumberPrecision(Converter.Precision, Slope)) + " rads (" + Converter.Format(Units.Quantities.Degrees, Units.ToDegrees(Slope)) + ")";
                }
            };

            // + Others
            LinearLayout AidsLayout = new LinearLayout(Parent);
            // Buttons are stacked vertically and added below the readouts once all of them are
            // built.
            AidsLayout.Orientation = Orientation.Vertical;

            // Deflection reading warning
            AidsLayout.AddView(ButtonStyleLibrary.CreateFaintedButton(Parent, "Flexural Stiffness", delegate
            {
                if (SelectedBeam.UserDefinedFlexuralStiffness)
                {
                    // Let user know that the E.I values have been determined by user.
                    Utility.ShowAlert(Database.Home, "Flexural Stiffness",
                        "The Young's Modulus of Elasticity (E) and Second Moment of Area (I) are material properties that determine " +
                        "the flexural stiffness of the beam. These properties directly affect the accuracy/practicality of deflection and slope values " +
                        "evaluated during structural analysis." +
                        Utility.PARAGRAPH +
                        "For realistic and useful deflection and slope values, please specify factual (E) and (I) material properties." +
                        Utility.PARAGRAPH +
                        "Note: You may specify (E) and (I) values for all span(s) of the beam from the beam edit panel. To specify " +
                        "different (E) and (I) for different beam segments or spans, you may do so from the span edit panel.", "OK", true,
                        Database.ALERT_DIALOG_WIDTH, Database.DIALOG_WRAP);
                }
                else
                {
                    // Let user know that the displayed values may be unrealistic
                    Utility.ShowAlert(Database.Home, "Flexural Stiffness",
                        "The Young's Modulus of Elasticity (E) and Second Moment of Area (I) are material properties that determine " +
                        "the flexural stiffness of the beam. These properties directly affect the accuracy/practicality of deflection and slope values " +
                        "evaluated during structural analysis." +
                        Utility.PARAGRAPH +
                        "The Deflection and Slope values are highlighted (in red) because they are likely inaccurate. For realistic and useful " +
                        "deflection and slope values, please specify factual (E) and (I) material properties." +
                        Utility.PARAGRAPH +
                        "Note: You may specify (E) and (I) values for all span(s) of the beam from the beam edit panel. To specify " +
                        "different (E) and (I) for different beam segments or spans, you may do so from the span edit panel.", "OK", true,
                        Database.ALERT_DIALOG_WIDTH, Database.DIALOG_WRAP);
                }
            }, CellPadding));

            // Beam properties
            AidsLayout.AddView(ButtonStyleLibrary.CreateFaintedButton(Parent, "Beam Properties", delegate
                {
                    // Length is formatted from BeamLength in metres, and the span count is the
                    // number of beam segments.
                    Utility.ShowAlert(Database.Home, "Beam Properties",
                        "Name: " + SelectedBeam.Name +
                        Utility.PARAGRAPH +
                        "Length: " + Converter.Format(Units.Quantities.m, BeamLength) +
                        Utility.PARAGRAPH +
                        "No. of Span(s): " + SelectedBeam.BeamSegments.Count, "OK", true,
                        Database.ALERT_DIALOG_WIDTH, Database.DIALOG_WRAP);
                }, CellPadding));
            
            // SelectedLoadcase and KeyValues are read when the button is clicked, so the alert
            // follows the current spinner choice. Each extreme shows its value, its position along
            // the beam and the span it falls on.
            AidsLayout.AddView(ButtonStyleLibrary.CreateFaintedButton(Parent, "Max./Min. Bending Moments", delegate
            {
                // Alert Display                    
                Utility.ShowAlert(Database.Home, "Max./Min. Bending Moment",
                    "Loadcase: " + SelectedLoadcase.Title + Utility.PARAGRAPH +
                    "Max. Moment: " + Utility.NEWLINE +
                    Converter.Format(Units.Quantities.kNm, KeyValues.MaxMoment.Value) + " @ " +
                    Converter.Format(Units.Quantities.m, KeyValues.MaxMoment.PositionToBeam) + " (" + 
                    KeyValues.MaxMoment.OnSpan.Name("Span") + ")" + Utility.PARAGRAPH +
                    "Min. Moment: " + Utility.NEWLINE +
                    Converter.Format(Units.Quantities.kNm, KeyValues.MinMoment.Value) + " @ " +
                    Converter.Format(Units.Quantities.m, KeyValues.MinMoment.PositionToBeam) + " (" +
                    KeyValues.MinMoment.OnSpan.Name("Span") + ")", "OK", true,
                    Database.ALERT_DIALOG_WIDTH, Database.DIALOG_WRAP);
            }, CellPadding));

            // Same pattern as the moment alert, using the shear extremes of the current loadcase.
            AidsLayout.AddView(ButtonStyleLibrary.CreateFaintedButton(Parent, "Max./Min. Shear Forces", delegate
            {
                // Alert Display   
                Utility.ShowAlert(Database.Home, "Max./Min. Shear Force",
                    "Loadcase: " + SelectedLoadcase.Title + Utility.PARAGRAPH +
                    "Max. Shear Force: " + Utility.NEWLINE +
                    Converter.Format(Units.Quantities.kN, KeyValues.MaxShear.Value) + " @ " +
                    Converter.Format(Units.Quantities.m, KeyValues.MaxShear.PositionToBeam) + " (" +
                    KeyValues.MaxShear.OnSpan.Name("Span") + ")" + Utility.PARAGRAPH + 
                    "Min. Shear Force: " + Utility.NEWLINE + 
                    Converter.Format(Units.Quantities.kN, KeyValues.MinShear.Value) + " @ " +
                    Converter.Format(Units.Quantities.m, KeyValues.MinShear.PositionToBeam) + " (" +
                    KeyValues.MinShear.OnSpan.Name("Span") + ")", "OK", true,
                    Database.ALERT_DIALOG_WIDTH, Database.DIALOG_WRAP);
            }, CellPadding));

            // MaxDeflection is scaled by 1000 as in the readout, so a stored 0.0042 is formatted
            // as 4.2 mm; its position is formatted in metres.
            AidsLayout.AddView(ButtonStyleLibrary.CreateFaintedButton(Parent, "Max. Deflection", delegate
            {
                // Alert Display   
                Utility.ShowAlert(Database.Home, "Max. Deflection",
                    "Loadcase: " + SelectedLoadcase.Title + Utility.PARAGRAPH +
                    "Max. Deflection: " + 
                    Converter.Format(Units.Quantities.mm, KeyValues.MaxDeflection * 1000) + Utility.PARAGRAPH +
                    "Position: " +
                    Converter.Format(Units.Quantities.m, KeyValues.MaxDeflectionPosition), "OK", true,
                    Database.ALERT_DIALOG_WIDTH, Database.DIALOG_WRAP);
            }, CellPadding));
            // Puts the whole button column beneath the readout fields in the dialog.
            DialogRoot.AddView(AidsLayout);
            
            // Dialog
            AlertDialog.Builder Alert = new AlertDialog.Builder(Parent);
            // Declared before the builder so the CANCEL closure can capture it; Create assigns it
            // before the dialog can be shown, so the handler finds it set.
            AlertDialog DialogView = null;
            // Because SetCancelable is false, the back key and outside taps do not dismiss the
            // dialog, and CANCEL is the only way to close it.
            Alert.SetTitle("Beam Analysis")
                .SetView(DialogRoot)
                .SetNegativeButton("CANCEL", delegate { DialogView.Dismiss(); })
                .SetCancelable(false);

            // Populate values
            UpdateValues(null, null);

            // Display
            DialogView = Alert.Create();
            // Show is posted to the UI thread, and the CANCEL handler needs DialogView, which is
            // set only by Create above.
            Parent.RunOnUiThread(() => { DialogView.Show(); });
        }
    }
}
