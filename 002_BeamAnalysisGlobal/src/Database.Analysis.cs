/*
 * Runs structural analysis on the project's beams and drives the screens that present and export
 * the results, all through shared static state on Database. StartAnalysis checks the beam set,
 * then analyses either the current beam or each ready beam in turn, using IsAnalyzing,
 * AnalysisCancelled, AnalysisBeamIndex and related counters to track the run. CancelAnalysis and
 * ClearAnalysis set AnalysisCancelled so a running loop stops. PerformAnalysisChecks judges each
 * finished beam and turns failures into report lines. The internal forces dialog, the matrix and
 * report viewers and the export commands read analysed loadcases, while the colour helpers lazily
 * load a named colour library and pick indices from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BeamAnalysisLibrary;
using static BeamAnalysisLibrary.AnalysisSolver;
using Android.Content;
using Android.App;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Widget;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Views.InputMethods;
using Java.IO;
using Android.Content.PM;
using Android.Runtime;
using System.IO;

namespace BeamAnalysisGlobal
{
    internal static partial class Database
    {
        /// <summary>
        /// Async void entry point for analysis, so callers cannot await it. It validates the
        /// request, may stop at a licence or verification gate, analyses the chosen beams one at a
        /// time while collecting failed names, then restores the UI and reports. Each early return
        /// happens before IsAnalyzing is set, so those paths leave no progress state behind.
        /// </summary>
        public static async void StartAnalysis(bool CurrentBeamOnly = false)
        {
            // An open edit panel is closed first, so pending edits do not stay open while the beam
            // is analysed.
            if (Home.IsEditPanelOpen()) { CancelEdit(false, true); }
            // IsAnalyzing stays true from the start of a run until it finishes or is cancelled, so
            // a second request during that time only shows a toast.
            if (IsAnalyzing) { Toast.MakeText(Home, "Analysis in progress...", ToastLength.Short).Show(); return; }

            //Single beam analysis
            if (CurrentBeamOnly && Project.CurrentBeam.IsMobile)
            {
                // A mobile beam cannot be analysed, so a single-beam request stops here with an
                // explanation.
                Utility.ShowAlert(Home, "Invalid Beam Structure!", Project.CurrentBeamName + " is a mobile (invalid) structure. Make sure you have properly configured the supports of the beam so that the Degree of Determinacy is not less than zero.");
                return;
            }

            //Initialize globals
            AnalyzingAll = !CurrentBeamOnly;
            // A project with one beam is treated as a single-beam request for the ready-loadcase
            // check below and for the final report. CurrentBeamOnly is unchanged, though, so the
            // loop branch still performs the work.
            if (Project.Beams.Count == 1) { AnalyzingAll = false; }
            List<Beam> AnalysisBeams = Project.AnalysisReadyBeams();            
            // Single-beam runs need the current beam to have a ready loadcase. Runs over all beams
            // skip this check and rely on the per-beam checks inside the loop.
            if (!(AnalyzingAll) && (!Project.CurrentBeam.BeamLoadcases.ContainsReadyLoadcases()))
            {
                Utility.ShowAlert(Home, "Invalid Analysis Conditions!", Project.CurrentBeamName + " is not properly configured for analysis. Make sure you have defined and set loadcase(s) with loading for analysis.");
                return;
            }
            // AnalysisReadyBeams may be empty even when the project has beams, and an empty list
            // would make the loop do nothing.
            if (AnalysisBeams.Count == 0)
            {
                Utility.ShowAlert(Home, "Invalid Analysis Conditions!", "There are no valid beams available for analysis. Make sure all beams are properly configured with valid and available loadcase(s) with loading for analysis.");
                return;
            }
          
            //Make first loadcase default if none is set
            if (Project.CurrentBeam.BeamLoadcases.ContainsReadyLoadcases() && !Project.CurrentBeam.BeamLoadcases.IsActiveLoadcaseReady())
            {
                // Done before the run so the beam display and the internal forces calculator have
                // a ready active loadcase to show afterwards.
                Project.CurrentBeam.BeamLoadcases.MakeFirstReadyLoadcaseActive();                
            }

            //Check free trial status if required
            if (!(AnalyzingAll) && Project.CurrentBeam.BeamSegments.Count > 1 && !Settings.IsUnlocked)
            {
                // Multi-span single-beam analysis needs GetToken(0) to parse as 1 when the app is
                // locked. Any other integer shows the unlock advert and stops the run. A value
                // that is not an integer throws from int.Parse.
                if (int.Parse(GetToken(0)) != 1)
                {
                    ShowUnlockAdvert(Home);
                    return;
                }
                else if (int.Parse(GetToken(0)) == 1 && string.IsNullOrEmpty(Storage[3]))
                {
                    // While the verification request is still running, the first two retries only
                    // show a notice. Trace: the counter goes 0 to 1 to 2 with notices, and the
                    // third try shows the alert and resets the counter to 1.
                    if (RunningIntents.Contains(WebIntents.CheckFreeTrial) && CheckingTrialNoticeCount < 2)
                    {
                        CheckingTrialNoticeCount++;
                        Utility.Notify("Verifying Free Trial...Please, wait");
                    }
                    else
                    {
                        // Starting again at 1 means only one more notice is shown before the next
                        // alert, instead of two.
                        CheckingTrialNoticeCount = 1;
                        Utility.ShowAlert(Home, "Cannot Verify Free Trial!", "Your free app trial could not be verified. This may be due to poor internet connection or network problems." + Utility.PARAGRAPH + "Please, check your internet connection and try again after a few minutes.");
                        // A new verification request is started only when none is running, so
                        // repeated taps do not queue duplicate checks.
                        if (!RunningIntents.Contains(WebIntents.CheckFreeTrial))
                        {
                            CheckFreeTrialStatus(Home);
                        }
                    }
                    // Every path through this gate returns, so a multi-span beam is not analysed
                    // until Storage[3] holds a value.
                    return;
                }
            }
            
            //Start analysis
            IsAnalyzing = true;
            // The progress fields are reset before ShowProgress so the indicator starts from zero.
            // AnalysisCount is the size of the ready list even when only the current beam is
            // analysed.
            AnalysisProgress = 0;
            AnalysisBeamIndex = 0;
            AnalysisIndex = 0;
            AnalysisCount = AnalysisBeams.Count;
            AnalysisCancelled = false;
            // Collects beam names and check messages. Their count decides which kind of report is
            // shown at the end.
            List<string> FailedNames = new List<string>();
            Home.ShowProgress(true);
            string Name = "";
            if (CurrentBeamOnly)
            {
                // CancelAnalysis uses AnalysisBeamIndex to clear the beam that is being analysed.
                AnalysisBeamIndex = Project.CurrentBeamIndex;
                if (!(await Project.CurrentBeam.PerformAnalysisAsync(GetToken(Utility.RandomInt(forAPIs: true)))))
                {
                    // A failed analysis counts as a failure only when Dispose() differs from
                    // Token. PerformAnalysisChecks treats an equal pair as a cancelled run.
                    if (Project.CurrentBeam.Token != Project.CurrentBeam.Dispose()) { FailedNames.Add(Project.CurrentBeam.Name); }
                }
                else
                {
                    // An empty string means the checks passed or the run was cancelled. Only a
                    // passing multi-span beam adds to the multi-span counter.
                    Name = PerformAnalysisChecks(Project.CurrentBeam);
                    if (Name != "") { FailedNames.Add(Name); }
                    else if (Project.CurrentBeam.BeamSegments.Count > 1) { EventLogs.Write(EventLogger.LogValues.MultispanAnalysisCount); }
                }
            }
            else
            {
                // Makes sure the advert or alert below appears at most once per run. Only the
                // first multi-span beam in a locked app enters that branch.
                bool AdShown = false;
                foreach (Beam EachBeam in AnalysisBeams)
                {
                    // Checked before each beam, so a cancel or clear takes effect between beams
                    // rather than in the middle of one.
                    if (AnalysisCancelled) { break; }
                    AnalysisIndex += 1;
                    // The beam's index in the whole project is looked up by name, because its
                    // position in AnalysisBeams can differ from its project index.
                    AnalysisBeamIndex = Project.BeamIndexFromName(EachBeam.Name);
                    // Beams that fail the same checks StartAnalysis applies to a single beam are
                    // skipped with a toast and listed as failed, and the loop moves on.
                    if (EachBeam.IsMobile)
                    {
                        Toast.MakeText(Home, EachBeam.Name + " is Mobile/Invalid!", ToastLength.Short).Show();
                        FailedNames.Add(EachBeam.Name);
                    }
                    else if (!EachBeam.BeamLoadcases.ContainsReadyLoadcases())
                    {
                        Toast.MakeText(Home, EachBeam.Name + " does not contain any valid loadcase(s).", ToastLength.Short).Show();
                        FailedNames.Add(EachBeam.Name);
                    }
                    else if (EachBeam.BeamSegments.Count > 1 && !Settings.IsUnlocked && !AdShown)
                    {
                        // The beam is listed as failed whatever the outcome, and no analysis is
                        // attempted for it.
                        AdShown = true;
                        FailedNames.Add(EachBeam.Name);
                        if (int.Parse(GetToken(0)) != 1)
                        {
                            ShowUnlockAdvert(Home);
                        }
                        else if (int.Parse(GetToken(0)) == 1 && string.IsNullOrEmpty(Storage[3]))
                        {
                            // Unlike the single-beam path, this only alerts. It does not start a
                            // verification request or update the notice counter.
                            Utility.ShowAlert(Home, "Cannot Verify Free Trial!", "Your free app trial could not be verified. This may be due to poor internet connection or network problems. Please, check your internet connection" + Utility.PARAGRAPH + "Structural analysis is temporarily limited to single-span beams only until your free trial can be verified.");
                        }
                    }
                    else
                    {
                        // Same analysis and failure handling as the single-beam branch, applied to
                        // each remaining beam.
                        if (!(await EachBeam.PerformAnalysisAsync(GetToken(Utility.RandomInt(forAPIs: true)))))
                        {
                            if (EachBeam.Token != EachBeam.Dispose()) { FailedNames.Add(EachBeam.Name); }
                        }
                        else
                        {
                            Name = PerformAnalysisChecks(EachBeam);
                            if (Name != "") { FailedNames.Add(Name); }
                            else if (EachBeam.BeamSegments.Count > 1) { EventLogs.Write(EventLogger.LogValues.MultispanAnalysisCount); }
                        }
                    }
                }
            }
            // CancelAnalysis or ClearAnalysis has already reset IsAnalyzing, refreshed the display
            // and hidden progress, so the rest of the method is skipped.
            if (AnalysisCancelled) { return; }

            //Set keys and notify
            ChangesMade = true;
            // Cleared before the prompt below is awaited, so a new run can start while the prompt
            // is open.
            IsAnalyzing = false;
            // When both diagrams are hidden the user may turn both back on, and the change is
            // saved. When only one is hidden, a short notice is shown instead.
            if (!Settings.DRAWING_SHOW_BMD && !Settings.DRAWING_SHOW_SFD)
            {
                if (await Utility.ShowPrompt(Home, "Hidden Diagrams!", "The Bending Moment and Shear Force Diagrams are set to not display in your settings. Do you want to change these settings so you can view these diagrams?"))
                {
                    Settings.DRAWING_SHOW_BMD = true;
                    Settings.DRAWING_SHOW_SFD = true;
                    Settings.Save();
                }
            }
            else if (!Settings.DRAWING_SHOW_BMD) { Utility.Notify("Bending Moment Diagram Hidden!! Check Settings!"); }
            else if (!Settings.DRAWING_SHOW_SFD) { Utility.Notify("Shear Force Diagram Hidden!! Check Settings!"); }
            // The display is refreshed after any settings change so newly enabled diagrams appear
            // straight away.
            Project.CurrentBeamFragment.RefreshDisplay();
            if (!AnalyzingAll)
            {
                // For a single-beam run, a clean result is logged. Otherwise the failed entries
                // are listed one per paragraph: commas from ListToString become PARAGRAPH breaks.
                if (FailedNames.Count == 0) { EventLogs.Write(EventLogger.LogValues.AnalysisCount); }
                else { Utility.ShowAlert(Home, "Analysis Failed!", (FailedNames.Count == 0) ? Project.CurrentBeam.Name + " failed!" : Utility.ListToString(FailedNames, ",").Replace(",", Utility.PARAGRAPH)); }
            }
            else
            {
                // For a run over all beams, success reports the size of AnalysisBeams. That count
                // includes beams skipped earlier only if they failed, so it is shown only when
                // nothing failed.
                if (FailedNames.Count == 0)
                { 
                    Toast.MakeText(Home, AnalysisBeams.Count.ToString() + " No. Beam Analysis Successful!", ToastLength.Short).Show();
                    EventLogs.Write(EventLogger.LogValues.AnalysisCount);
                }
                else { Utility.ShowAlert(Home, "Analysis Failure!", "Analysis Fail Report:" + Utility.PARAGRAPH + Utility.ListToString(FailedNames, ",").Replace(",", Utility.PARAGRAPH)); }
            }
            // Restores the analysis button and hides progress only on paths that were not
            // cancelled. CancelAnalysis does both itself.
            ContentHostFragment.UpdateAnalysisButton();
            Home.HideProgress();
        }
        /// <summary>
        /// Returns an empty string when every analysed loadcase passes its checks, or when the run
        /// was cancelled. Otherwise it returns a one-line error naming the beam and its failed
        /// loadcases, after clearing their results.
        /// </summary>
        private static string PerformAnalysisChecks(Beam Beam)
        {
            if (Beam.Dispose() == Beam.Token) { return ""; } //Disposal of analysis thread in progress. Return as analysis was cancelled.
            // Only loadcases that were analysed are checked, so loadcases that were never run are
            // not reported.
            List<string> FailedLoadcaseTitles = new List<string>();
            foreach (Beam.Loadcase EachBeamLoadcase in Beam.BeamLoadcases)
            {
                if (EachBeamLoadcase.Analysis.IsAnalyzed && !EachBeamLoadcase.Analysis.AreChecksOK())
                {
                    // A loadcase whose checks fail loses its results, so they are never displayed.
                    EachBeamLoadcase.Analysis.Clear();
                    FailedLoadcaseTitles.Add(EachBeamLoadcase.Title);
                }
            }
            
            // Builds a diagnostic copy of the beam for the error log. Only the failed loadcases
            // are kept in it.
            if (FailedLoadcaseTitles.Count > 0)
            {
                //Create inefficiency report before clearing fail loadcases
                try
                {
                    // The copy is rebuilt from the beam's string form, so removing loadcases from
                    // it leaves the real beam untouched.
                    Beam Copy = new Beam("", Beam.ToString(), ColorNames.Count);
                    // A timestamp suffix makes each logged copy's name unique.
                    Copy.Name = Copy.Name + "_" + System.DateTime.Now.ToString();
                    foreach (Beam.Loadcase EachBeamLoadcase in Beam.BeamLoadcases)
                    {
                        // Removes by title from the copy while looping over the original beam's
                        // loadcases, so the collection being iterated is not changed.
                        if (!FailedLoadcaseTitles.Contains(EachBeamLoadcase.Title)) { Copy.BeamLoadcases.Remove(EachBeamLoadcase.Title); }
                    }
                    // Any error while copying or logging is swallowed, so the failure message
                    // below is still returned.
                    EventLogs.WriteErrorLog(Copy.ToString());
                }
                catch { }

                //Clear beam if no analyzed loadcase remains
                if (!Beam.BeamLoadcases.ContainsAnalyzedLoadcase()) { Beam.ClearAnalysis(); }
                // Example: beam "B1" with failed loadcases "LC1" and "LC3" yields "B1 Analysis
                // Error! [Analysis Checks failed for LC1, LC3. Check loadcase(s)!]".
                return Beam.Name + " Analysis Error! [Analysis Checks failed for " + Utility.ListToString(FailedLoadcaseTitles, ", ") + ". Check loadcase(s)!]";
            }
            else { return ""; }
        }
        /// <summary>
        /// Stops a run that is in progress. StartAnalysis checks the flag set here before each beam
        /// and again after the loop, and then returns without doing its own cleanup.
        /// </summary>
        public static void CancelAnalysis()
        {
            // Set even when no run is active. StartAnalysis resets it to false before each new
            // run.
            AnalysisCancelled = true;
            // Only the beam at AnalysisBeamIndex is cleared. Beams that finished earlier in the
            // same run keep their results.
            if (IsAnalyzing) { Project.Beam(AnalysisBeamIndex).ClearAnalysis(); }
            IsAnalyzing = false;
            ChangesMade = true;
            Project.CurrentBeamFragment.RefreshDisplay();
            ContentHostFragment.UpdateAnalysisButton();
            Home.HideProgress();
            Toast.MakeText(Home, "Analysis Cancelled!", ToastLength.Short).Show();
            EventLogs.Write(EventLogger.LogValues.ClearAnalysisCount);
        }
        /// <summary>
        /// Discards results for the current beam or for every beam. It also sets AnalysisCancelled,
        /// so a run still looping stops at the next beam.
        /// </summary>
        public static void ClearAnalysis(bool CurrentBeamOnly = false)
        {
            AnalysisCancelled = true;
            if (CurrentBeamOnly) { Project.CurrentBeam.ClearAnalysis(); }
            else 
            {
                foreach (Beam EachBeam in Project.Beams) { EachBeam.ClearAnalysis(); }
            }
            IsAnalyzing = false;
            ChangesMade = true;
            Project.CurrentBeamFragment.RefreshDisplay();
            ContentHostFragment.UpdateAnalysisButton();
            Home.HideProgress();
            Toast.MakeText(Home, "Analysis Cleared!", ToastLength.Short).Show();
            EventLogs.Write(EventLogger.LogValues.AnalysisCount);
        }
        /// <summary>
        /// Opens a dialog that shows moment, shear, deflection and slope at a position the user
        /// types, for any analysed loadcase of the current beam. Every handler and the whole setup
        /// are wrapped in empty catch blocks, so errors leave the dialog unchanged or not shown.
        /// </summary>
        public static void ShowInternalForcesCalculator()
        {
            try
            {
                AlertDialog alert = null;
                List<string> LoadcaseList = new List<string>();

                //Initialize objects
                Units Converter = Settings.GetQuantityFormatter();
                Beam SelectedBeam = Project.CurrentBeam;
                Beam.Loadcase SelectedLoadcase = SelectedBeam.BeamLoadcases.ActiveLoadcase;
                // The spinner lists only analysed loadcases. The active loadcase is selected at
                // the end of setup.
                LoadcaseList = SelectedBeam.BeamLoadcases.AnalyzedLoadcaseTitles();
                Analysis.KeyAnalysisValues KeyValues = SelectedLoadcase.Analysis.CriticalValues;
                // The beam length is in display units, the same units as Position, so positions
                // can be clamped directly against it.
                decimal BeamLength = Converter.Convert(SelectedBeam.Length, Units.Quantities.m);
                // Position is kept in display units. UpdateValues converts it back to metres
                // before querying the analysis.
                decimal Position = 0M;
                View view = ((LayoutInflater)((Context)Home).GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.Services_AdjustValue, null);

                //Initialize GUI element references
                EditText PositionView = view.FindViewById<EditText>(Resource.Id.inputValue);
                EditText MomentView = view.FindViewById<EditText>(Resource.Id.outputValue1); //M
                EditText ShearView = view.FindViewById<EditText>(Resource.Id.outputValue2); //V
                EditText DeflectionView = view.FindViewById<EditText>(Resource.Id.outputValue3); //Delta
                EditText SlopeView = view.FindViewById<EditText>(Resource.Id.outputValue4); //Theta
                ImageView CopyButton = view.FindViewById<ImageView>(Resource.Id.buttonMore);
                TextView ValuesLink = view.FindViewById<TextView>(Resource.Id.buttonUseCriticalValues);
                // Without user-defined flexural stiffness there are no deflection and slope values
                // to show. Those fields turn red and later show "N/A".
                if (!SelectedBeam.UserDefinedFlexuralStiffness)
                {
                    DeflectionView.SetTextColor(Android.Graphics.Color.Red);
                    SlopeView.SetTextColor(Android.Graphics.Color.Red);
                }

                //Handle touch events
                EventHandler UpdateValues = delegate(System.Object o, EventArgs e)
                {
                    try
                    {
                        // Shear, moment, deflection (in mm) and slope at Position, taken back to metres.
                        decimal At = Converter.Revert(Position, Units.Quantities.m), Deflection, Slope;
                        SelectedLoadcase.Analysis.DeflectionAndSlopeAt(At, out Deflection, out Slope);
                        // Order in Locals is shear, moment, deflection, slope. The deflection is
                        // multiplied by 1000: for example 0.0025 becomes 2.5 before it is
                        // formatted as mm.
                        List<decimal> Locals = new List<decimal> { SelectedLoadcase.Analysis.ShearAt(At).Value, SelectedLoadcase.Analysis.MomentAt(At).Value, Deflection * 1000, Slope };
                        MomentView.Text = Converter.Format(Units.Quantities.kN_m, Locals[1]);
                        ShearView.Text = Converter.Format(Units.Quantities.kN, Locals[0]);
                        if (SelectedBeam.UserDefinedFlexuralStiffness)
                        {
                            DeflectionView.Text = Converter.Format(Units.Quantities.mm, Locals[2]);
                            SlopeView.Text = Converter.Format(Units.Quantities.Radians, Locals[3]);
                        }
                        else { DeflectionView.Text = "N/A"; SlopeView.Text = "N/A"; }
                    }
                    catch { }
                };
                // Copies the current readings to the clipboard as a flat list of label, value and
                // "<p>" entries. It has 8 entries, or 14 when deflection and slope are included.
                EventHandler CopyValues = (o, e) =>
                {
                    try
                    {                        
                        string[] Values = new string[8];
                        // The position is formatted from Position, not read from the text field,
                        // so the copy shows the clamped value.
                        Values[0] = "Locals at " + Converter.Format(Units.Quantities.m, Position);
                        Values[1] = "<p>"; //Paragraph separator in universal string list format
                        Values[2] = "Moment: ";
                        Values[3] = Converter.Format(Units.Quantities.kN_m, MomentView.Text); //Conversion necessary as value is stored in locale format
                        Values[4] = "<p>"; //Paragraph separator in universal string list format
                        Values[5] = "Shear: ";
                        Values[6] = Converter.Format(Units.Quantities.kN, ShearView.Text); //Conversion necessary as value is stored in locale format
                        Values[7] = "<p>"; //Paragraph separator in universal string list format                        
                        if (SelectedBeam.UserDefinedFlexuralStiffness)
                        {
                            Values = Values.Concat(new string[] 
                            { 
                                "Deflection: ",                            
                                Converter.Format(Units.Quantities.mm, DeflectionView.Text), //Conversion necessary as value is stored in locale format
                                "<p>", //Paragraph separator in universal string list format
                                "Slope: ",                            
                                Converter.Format(Units.Quantities.Radians, SlopeView.Text),
                                "<p>" //Paragraph separator in universal string list format
                            }).ToArray();
                        }
                        // The notification repeats the copied values in one line. Deflection and
                        // slope are included only when stiffness is user-defined.
                        Utility.SetClipBoardText(Values);
                        if (SelectedBeam.UserDefinedFlexuralStiffness) 
                        { Utility.Notify("Moment: " + Converter.Format(Units.Quantities.kN_m, MomentView.Text) + ", Shear: " + Converter.Format(Units.Quantities.kN, ShearView.Text) + ", Deflection: " + Converter.Format(Units.Quantities.mm, DeflectionView.Text) + ", Slope: " + Converter.Format(Units.Quantities.Radians, SlopeView.Text)); }
                        else { Utility.Notify("Moment: " + Converter.Format(Units.Quantities.kN_m, MomentView.Text) + ", Shear: " + Converter.Format(Units.Quantities.kN, ShearView.Text)); }
                    }
                    catch { }
                };

                //Action GUI events
                view.FindViewById<ImageView>(Resource.Id.buttonValue1).Click += (o, e) => Utility.Notify(Converter.Format(Units.Quantities.kN_m, MomentView.Text)); //Conversion necessary as value is stored in locale format
                // Each icon shows its value in a notification, reformatted with its unit.
                view.FindViewById<ImageView>(Resource.Id.buttonValue2).Click += (o, e) => Utility.Notify(Converter.Format(Units.Quantities.kN, ShearView.Text)); //Conversion necessary as value is stored in locale format
                view.FindViewById<ImageView>(Resource.Id.buttonValue3).Click += (o, e) => Utility.Notify(Converter.Format(Units.Quantities.mm, DeflectionView.Text)); //Conversion necessary as value is stored in locale format
                view.FindViewById<ImageView>(Resource.Id.buttonValue4).Click += (o, e) => Utility.Notify(Converter.Format(Units.Quantities.Radians, SlopeView.Text)); //Conversion necessary as value is stored in locale format
                // The copy icon and the link run the same handler.
                CopyButton.Click += CopyValues;
                ValuesLink.Click += CopyValues;
                // The field shows 0 formatted in metres when the dialog opens. No values are
                // computed until a loadcase selection or an edit triggers UpdateValues.
                PositionView.Text = Converter.Format(Units.Quantities.m, Position);
                PositionView.FocusChange += (o, e) =>
                {
                    // On focus change an empty field becomes a formatted zero. Otherwise the typed
                    // value is clamped to the beam length and written back unformatted. Example:
                    // with a 6 m beam, typing 7.5 sets Position to 6.
                    if (PositionView.Text.ToString() == "") { PositionView.Text = Converter.Format(Units.Quantities.m, 0); }
                    else { PositionView.Text = (Position = Utility.RangeConform(Converter.Unconvert(PositionView.Text), 0M, BeamLength)).ToString(); }
                    // Values are recalculated and the soft keyboard is closed after every focus
                    // change.
                    UpdateValues.Invoke(o, e);
                    ((InputMethodManager)Home.GetSystemService(Context.InputMethodService)).HideSoftInputFromWindow(PositionView.WindowToken, 0);
                };
                // Recalculates on every keystroke, so the outputs follow the typed value clamped
                // to the range 0 to BeamLength.
                PositionView.AfterTextChanged += (o, e) =>
                {
                    // Text is left as typed (writing it here would fire this event again without
                    // end); an empty field reads as zero and FocusChange formats the field.
                    Position = Utility.RangeConform(Converter.Unconvert(PositionView.Text), 0M, BeamLength);
                    UpdateValues.Invoke(o, e);
                };
                Spinner Selection = view.FindViewById<Spinner>(Resource.Id.optionsBox);
                // The adapter is built from LoadcaseList, so e.Position in ItemSelected indexes
                // that same list.
                ArrayAdapter SelectionList = new ArrayAdapter(Application.Context, Resource.Layout.global_SpinnerStyle, LoadcaseList);
                SelectionList.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
                Selection.Adapter = SelectionList;
                Selection.ItemSelected += (o, e) =>
                {
                    // Changing the loadcase swaps the analysis that UpdateValues reads and
                    // recalculates at the current Position.
                    SelectedLoadcase = SelectedBeam.BeamLoadcases.FindLoadcaseFromTitle(LoadcaseList[e.Position]);
                    KeyValues = SelectedLoadcase.Analysis.CriticalValues;
                    UpdateValues.Invoke(o, e);
                };
                // Selecting the active loadcase raises ItemSelected, which fills the outputs for
                // the first time.
                Selection.SetSelection(Utility.IndexOf(SelectedLoadcase.Title, LoadcaseList, 0));

                //Create alert
                AlertDialog.Builder alertBuilder = new AlertDialog.Builder(Home, Resource.Style.AlertUserInput);
                // The OK button has an empty handler, so it only closes the dialog. Shown on the
                // UI thread because the whole method is built around the Home activity.
                alert = alertBuilder.Create();
                alert.SetTitle("Internal Forces Calculator");
                alert.SetView(view);
                alert.SetCancelable(true);
                alert.SetButton("OK", (c, ev) => { });
                ((Activity)Home).RunOnUiThread(() => { alert.Show(); });
            }
            catch { }
        }
        /// <summary>
        /// Opens ViewerScreen in mode 0 with the names of analysed beams, or explains that analysis
        /// must come first. The explanation changes depending on whether export was requested.
        /// </summary>
        public static void ViewAnalysisMatrices(bool OpenForExport = false)
        {
            string Message = "";
            if (OpenForExport) { if (OpenForExport == true) { Message = "You must first perform structural analysis of the beams in your project to export the resulting matrices and reports."; } }
            else { Message = "You must first perform structural analysis of any of the beams in your project to view the resulting matrices and reports."; }
            // Beam names are joined with a backtick into a single extra for the viewer.
            List<string> AnalyzedURImages = Project.AnalyzedBeamNames();
            if (AnalyzedURImages.Count == 0) { Utility.ShowAlert(Home, "View Matrices", Message); return; }
                                
            Intent intent = new Intent(Home, typeof(ViewerScreen));
            intent.PutExtra("ViewMode", 0);
            intent.PutExtra("ViewList", Utility.ListToString(AnalyzedURImages, "`"));
            intent.PutExtra("OpenForExport", OpenForExport);
            Home.StartActivity(intent);
            EventLogs.Write(EventLogger.LogValues.MatrixViewCount);
        }
        /// <summary>
        /// Same as ViewAnalysisMatrices but opens ViewerScreen in mode 1 and logs a report view.
        /// </summary>
        public static void ViewAnalysisReports(bool OpenForExport = false)
        {
            string Message = "";
            if (OpenForExport) { if (OpenForExport == true) { Message = "You must first perform structural analysis of the beams in your project to export the resulting matrices and reports."; } }
            else { Message = "You must first perform structural analysis of any of the beams in your project to view the resulting matrices and reports."; }
            List<string> AnalyzedURList = Project.AnalyzedBeamNames();
            if (AnalyzedURList.Count == 0) { Utility.ShowAlert(Home, "View Reports", Message); return; }

            Intent intent = new Intent(Home, typeof(ViewerScreen));
            intent.PutExtra("ViewMode", 1);
            intent.PutExtra("ViewList", Utility.ListToString(AnalyzedURList, "`"));
            intent.PutExtra("OpenForExport", OpenForExport);
            Home.StartActivity(intent);
            EventLogs.Write(EventLogger.LogValues.ReportViewCount);
        }
        /// <summary>
        /// Asks whether to export the diagram for the current loadcase or for all loadcases,
        /// captures the drawing to image files, and shows the result. Only Positive and Negative
        /// responses lead to an export.
        /// </summary>
        public static async void ExportDiagrams()
        {            
            string Path = "";            
            Utility.PromptResponses result = await Utility.ShowPrompt(Home, "Export Diagram(s)", "Do you want to export the beam diagram for the current loadcase or all available loadcase(s)?", "Current", "All", "Cancel", true);
            if (result != Utility.PromptResponses.Cancel && result != Utility.PromptResponses.Neutral)
            {
                if (result == Utility.PromptResponses.Positive)
                {
                    // The -1 argument selects the single-file capture of the current drawing. An
                    // empty path means the capture failed.
                    Path = Project.CurrentBeamFragment.FragmentView.CaptureDrawingToFile(-1);
                    if (!string.IsNullOrEmpty(Path))
                    {
                        // The file is registered with the gallery before it is opened in the image
                        // viewer.
                        Utility.AddMediaFileToGallery(Home, Path);
                        Utility.ShowPictureInSystemImageViewer(Home, Path);
                        EventLogs.Write(EventLogger.LogValues.ExportDiagramsCount);
                    }
                    else { Utility.Notify("Diagram Export Failed!", Error: true); }
                }
                else 
                {
                    //Export diagrams for all
                    ProgressDialog Status = Utility.ShowProgressDialog(Home, "Exporting Diagram(s)...");                    
                    // The awaited overload reports progress through Status and returns one path
                    // per exported image.
                    List<string> Paths = await Project.CurrentBeamFragment.FragmentView.CaptureDrawingToFile(Status);
                    if (Paths.Count > 0)
                    {
                        Utility.Notify(Paths.Count + " Diagram(s) Exported!");
                        // The export folder opens first. The image viewer follows 1500 ms later,
                        // so it opens over the file manager.
                        Utility.OpenFilePathInSystemFileManager(Home, Paths[0], "image/*", "Export Folder");
                        new Handler().PostDelayed(() => { Utility.ShowPictureInSystemImageViewer(Home, Paths[0]); }, 1500); //Show exported diagram in system image viewer
                        EventLogs.Write(EventLogger.LogValues.ExportDiagramsCount);
                    }
                    else { Utility.Notify("Diagram Export Failed!", Error: true); }
                    // The progress dialog is closed on both success and failure.
                    Utility.CloseProgressDialog(Home, Status);
                }
            }
        }
        /// <summary>
        /// Exports matrices from the viewer tab that is showing. Positive exports the current
        /// matrix as an image, Negative exports all as images, and Neutral exports all to a text
        /// file. Any other response does nothing.
        /// </summary>
        public static async void ExportMatrices(Activity Caller)
        {
            string Path = "";            
            Utility.PromptResponses result = await Utility.ShowPrompt(Caller, "Export Matrices", "Do you want to export the current matrix or all the matrices for the selected loadcase?", "Current", "All", "All (Text File)", true);                
            // The tab is resolved before the response is checked, so this must run while
            // ViewerTabs holds a ViewerFragment adapter, even if the user cancels.
            ViewerFragment CurrentFragment = (ViewerFragment)((ViewerTabsPagerAdapter)ViewerTabs.Adapter).GetItem(ViewerTabs.CurrentItem);
            if (result == Utility.PromptResponses.Positive) //Export current matrix
            {
                // As with diagrams, -1 selects the single current-matrix capture. An empty path
                // means failure.
                Path = await CurrentFragment.MatrixViewer.CaptureMatrixToImageFile(-1);
                if (!string.IsNullOrEmpty(Path))
                {
                    Utility.AddMediaFileToGallery(Caller, Path);
                    Utility.ShowPictureInSystemImageViewer(Caller, Path);
                    EventLogs.Write(EventLogger.LogValues.ExportMatrixCount);
                }
                else { Utility.Notify("Matrix Export Failed!", Error: true); }
            }
            else
            {
                if (result == Utility.PromptResponses.Negative) //Export matrices all as image
                {
                    ProgressDialog Status = Utility.ShowProgressDialog(Caller, "Exporting Matrices...");                    
                    List<string> Paths = await CurrentFragment.MatrixViewer.CaptureMatrixToImageFile(Status);
                    if (Paths.Count > 0)
                    {
                        Utility.Notify(Paths.Count + " Matrices Exported!");
                        Utility.OpenFilePathInSystemFileManager(Caller, Paths[0], "image/*", "Export Folder");
                        // The delay lets the file manager open before the first image is shown.
                        new Handler().PostDelayed(() => { Utility.ShowPictureInSystemImageViewer(Caller, Paths[0]); }, 1500);
                        EventLogs.Write(EventLogger.LogValues.ExportMatrixCount);
                    }
                    else { Utility.Notify("Matrix Export Failed!", Error: true); }
                    Utility.CloseProgressDialog(Caller, Status);
                }
                else if (result == Utility.PromptResponses.Neutral) //Export matrices all as txt file
                {
                    ProgressDialog Status = Utility.ShowProgressDialog(Caller, "Exporting Matrices to Text File...");
                    // Returns the text file's path, or an empty string on failure. The path is
                    // then offered to apps that open plain text.
                    string CSV = await CurrentFragment.MatrixViewer.CaptureMatrixToCSV(Status);
                    if (!string.IsNullOrEmpty(CSV))
                    {
                        Utility.Notify("Matrices Exported!");                        
                        Utility.ShowOpenFileChooser(Caller, CSV, "text/plain");
                        EventLogs.Write(EventLogger.LogValues.ExportMatrixCount);
                    }
                    else { Utility.Notify("Matrix Export Failed!", Error: true); }
                    Utility.CloseProgressDialog(Caller, Status);
                }
            }
        }
        /// <summary>
        /// Exports analysis reports from the current viewer tab as text files, for one loadcase or
        /// all. Only Positive and Negative responses lead to an export.
        /// </summary>
        public static async void ExportReports(Activity Caller)
        {
            Utility.PromptResponses result = await Utility.ShowPrompt(Caller, "Export Report(s)", "Do you want to export analysis report for the current loadcase or all analyzed loadcase(s)?", "Current", "All", "Cancel", true);
            ViewerFragment CurrentFragment = (ViewerFragment)((ViewerTabsPagerAdapter)ViewerTabs.Adapter).GetItem(ViewerTabs.CurrentItem);
            if (result != Utility.PromptResponses.Cancel && result != Utility.PromptResponses.Neutral)
            {
                if (result == Utility.PromptResponses.Positive) //Export current report
                {
                    // The single-report overload returns one path. An empty result means the
                    // export failed.
                    string CSV = CurrentFragment.ExportReportToFile("");
                    if (!string.IsNullOrEmpty(CSV))
                    {
                        Utility.ShowOpenFileChooser(Caller, CSV, "text/plain");                        
                        EventLogs.Write(EventLogger.LogValues.ExportReportCount);
                    }
                    else { Utility.Notify("Report Export Failed!", Error: true); }
                }
                else
                {
                    //Export report for all
                    List<string> Paths = CurrentFragment.ExportReportToFile();
                    if (Paths.Count > 0)
                    {
                        Utility.Notify(Paths.Count + " Report(s) Exported!");                        
                        Utility.OpenFilePathInSystemFileManager(Caller, Paths[0], "text/plain", "Export Folder"); 
                        new Handler().PostDelayed(() => { Utility.ShowOpenFileChooser(Caller, Paths[0], "text/plain"); }, 1500);                   
                        EventLogs.Write(EventLogger.LogValues.ExportReportCount);
                    }
                    else { Utility.Notify("Report Export Failed!", Error: true); }
                }
            }
        }
        /// <summary>
        /// Loads the colour library and fills CustomColorCount. ColorNames holds the library keys
        /// in the dictionary's enumeration order, and every index-based helper below relies on that
        /// order.
        /// </summary>
        public static void LoadColors()
        {
            ColorLibrary = Utility.ColorLibrary(out CustomColorCount, CustomColorsFilePath);
            ColorNames = Enumerable.ToList(ColorLibrary.Keys);
        }
        /// <summary>
        /// The library is loaded lazily on first use. An index outside ColorNames, or a missing
        /// entry, returns black instead of throwing.
        /// </summary>
        public static Color ColorFromIndex(int Index)
        {
            if (ColorNames == null) { LoadColors(); }
            try { return ColorLibrary[ColorNames[Index]].Value; }
            catch { return Android.Graphics.Color.Black; }
        }
        /// <summary>
        /// Like ColorFromIndex, but returns null for a bad index, so callers must check the result.
        /// </summary>
        internal static Utility.ColorEntity ColorEntityFromIndex(int Index)
        {
            if (ColorNames == null) { LoadColors(); }
            try { return ColorLibrary[ColorNames[Index]]; }
            catch { return null; }
        }
        public static int ColorIndexFromColor(Color Color)
        {
            if (ColorNames == null) { LoadColors(); }
            return Utility.IndexOfColor(Color, ColorLibrary);
        }
        public static int ColorIndexFromColorName(string ColorName)
        {
            if (ColorNames == null) { LoadColors(); }
            return Utility.IndexOf(ColorName, ColorNames);
        }
        /// <summary>
        /// Picks a colour index outside SampledColors. Only ExcludeIndex values are recorded,
        /// including the default -1, and the list is emptied once it reaches 40 entries, so old
        /// exclusions eventually expire.
        /// </summary>
        public static int GetRandomColorIndex(Utility.ColorEntity.ColorKinds Kind, int ExcludeIndex = -1)
        {
            if (!SampledColors.Contains(ExcludeIndex)) { SampledColors.Add(ExcludeIndex); }
            if (SampledColors.Count >= 40) { SampledColors.Clear(); }
            return GetColorIndexOfUniqueColor(Kind, SampledColors);
        }
        /// <summary>
        /// Scans ColorNames from a random start for an index of the requested kind that is not in
        /// CheckList. It wraps around once, and returns 7 if nothing matches.
        /// </summary>
        public static int GetColorIndexOfUniqueColor(Utility.ColorEntity.ColorKinds Kind, List<int> CheckList, float DarkThreshold = 100, float LightThreshold = 128)
        {
            if (ColorNames == null) { LoadColors(); }
            // The seed is the sum of the time parts, at most 23 + 59 + 59 + 999 = 1140, so calls
            // within the same millisecond produce the same start.
            System.Random gen = new System.Random(System.DateTime.Now.Hour + System.DateTime.Now.Minute + System.DateTime.Now.Second + System.DateTime.Now.Millisecond);
            // The start is drawn from [lower, Count/2), where lower is in [0, 20). Random.Next
            // throws ArgumentOutOfRangeException when lower exceeds Count/2, which a library of 38
            // or more colours always avoids.
            int Start = gen.Next(gen.Next(0, 20), ColorNames.Count / 2);
            int Result = 7;
            bool Found = false;
            bool SecondIteration = false;
            do
            {
                if (Kind == Utility.ColorEntity.ColorKinds.All)
                {
                    if (!CheckList.Contains(Start)) { Result = Start; Found = true; }
                }
                else if (Kind == Utility.ColorEntity.ColorKinds.Dark)
                {                            
                    // Dark colours are judged with DarkThreshold and light colours with
                    // LightThreshold. A light colour is one that IsDarkColor rejects at that
                    // threshold.
                    if (ColorEntityFromIndex(Start).IsDarkColor(DarkThreshold))
                    {
                        if (!CheckList.Contains(Start)) { Result = Start; Found = true; }
                    }
                }
                else if (Kind == Utility.ColorEntity.ColorKinds.Light)
                {
                    if (!ColorEntityFromIndex(Start).IsDarkColor(LightThreshold))
                    {
                        if (!CheckList.Contains(Start)) { Result = Start; Found = true; }
                    }
                }

                //Go to next color
                Start++;
                // Trace: with 50 colours and a start of 10, indices 10 to 49 are checked, then the
                // scan wraps to 0 and checks 0 to 49. Reaching 50 a second time ends the loop with
                // Result still 7.
                if (Start == ColorNames.Count)
                {
                    if (SecondIteration) { Found = true; }
                    Start = 0;
                    SecondIteration = true;
                }                
            }
            while (!Found);
            return Result;
        }
        /// <summary>
        /// Each call passes the growing Result list as the exclusion list, so the three indices
        /// differ unless the fallback 7 is returned more than once. Light colours use the default
        /// LightThreshold.
        /// </summary>
        public static List<int> GetColorIndicesOfThreeUniqueColors(Utility.ColorEntity.ColorKinds Kind, float DarkThreshold = 100)
        {
            List<int> Result = new List<int>();
            Result.Add(GetColorIndexOfUniqueColor(Kind, Result, DarkThreshold));
            Result.Add(GetColorIndexOfUniqueColor(Kind, Result, DarkThreshold));
            Result.Add(GetColorIndexOfUniqueColor(Kind, Result, DarkThreshold));
            return Result;
        }        
        /// <summary>
        /// Maps an out-of-range colour index to black's index, or, with RepairToBlack false, to the
        /// index minus one, floored at zero. Example: with 30 colours, 30 becomes 29 and -5 becomes
        /// 0. Indices already in range are returned unchanged.
        /// </summary>
        public static int RepairColorIndex(int CheckIndex, bool RepairToBlack = true)
        {
            if (ColorNames == null) { LoadColors(); }
            if (CheckIndex < 0 || CheckIndex >= ColorNames.Count)
            {
                CheckIndex--;
                if (CheckIndex < 0) { CheckIndex = 0; }
                if (RepairToBlack) { return Utility.IndexOf("Black", ColorNames); }
                else { return CheckIndex; }
            }
            else { return CheckIndex; }
        }
    }
}
