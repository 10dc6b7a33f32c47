/*
 * Fragment page of the edit-tab pager that shows and edits a beam's general properties, reading
 * and writing the Beam held in the edit session Database.Project.ActiveEdits[EditBeamName].
 * OnViewCreated wires event handlers to every control and recovers Position and EditBeamName.
 * OnResume then calls RefreshDisplay, which stores an InputFieldValidator or a hint string in each
 * control's Tag and fills the controls from the beam. Typed text is committed when a field loses
 * focus, when another control is touched, when a hint is clicked, or through OnLeaving and
 * HasInputErrors; each path validates with the field's validator, and UpdateBeamValue then writes
 * the beam and re-displays the fields that depend on it. The session's BeamTabBlockFlag is shared
 * state: a positive value counts upcoming spinner or switch callbacks to ignore while values are
 * set in code, and -1 disables callbacks until RefreshDisplay runs again.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Util;
using Android.Widget;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Environment = System.Environment;

using BeamAnalysisLibrary;

using static BeamAnalysisGlobal.Utility;

namespace BeamAnalysisGlobal
{
    /// <summary>
    /// Each instance backs one page of the edit-tab pager. Position is its page index, used for the
    /// view tag and for the current-page check, and EditBeamName is the key of its edit session in
    /// Database.Project.ActiveEdits.
    /// </summary>
    public class EditBeamFragment : Android.Support.V4.App.Fragment, EditTabPagerAdapter.IEditBeamTab
	{
        public readonly string ID = "Edit Beam Properties";
        /// <summary>
        /// The view is looked up by tag on every access rather than cached, so this returns null
        /// whenever the page's view is not attached under Database.EditTabs; RefreshDisplay relies
        /// on that null to skip its work.
        /// </summary>
        private View FragmentView { get { return (View)Database.EditTabs.FindViewWithTag(FragmentTag); } } //Pick the fragment or beam tab by its tag
        /// <summary>
        /// The tag is built from the page index, e.g. Position 2 gives "ED_BM_F_2". OnViewCreated
        /// assigns it to the root view only after Position is known, so the lookup above finds the
        /// right page.
        /// </summary>
        private string FragmentTag { get { return "ED_BM_F_" + Position; } }

        /// <summary>
        /// -1 marks a fragment whose page index is not yet known; RefreshDisplay and
        /// OnSaveInstanceState do nothing while it holds.
        /// </summary>
        public int Position = -1;
        public string EditBeamName = "";

        /// <summary>
        /// Upper bound for integer-valued fields. It is below int.MaxValue, so a span count that
        /// passes the range check can be read back with int.Parse in UpdateBeamValue.
        /// </summary>
        private const int MAX_INT_NUM = 999999999;
        private const decimal MIN_NUM = 0.000000000000000000000000001m;
        private const decimal MAX_NUM = 9999999999999999999999999999m;
        private readonly string NEWLINE = Environment.NewLine;
        private readonly string PARAGRAPH = Environment.NewLine + Environment.NewLine;

        private EditText NameField;
        private Spinner TypeField;
        private EditText NoOfSpansField;
        private EditText DeterminacyField;
        private ImageView DeterminacyHint;
        private EditText LengthField;
        private ImageView LengthHint;
        private EditText BreadthField;
        private EditText DepthField;
        private EditText UnitWeightField;
        private ImageView UnitWeightHint;
        private EditText SelfWeightField;
        private ImageView SelfWeightHint;
        private EditText EFactorField;
        private ImageView EFactorHint;
        private EditText IFactorField;
        private ImageView IFactorHint;
        private EditText AFactorField;
        private ImageView AFactorHint;
        private SwitchCompat GenerateLoadcaseField;
        private EditText OtherDeadLoadField;
        private ImageView OtherDeadLoadHint;
        private Spinner LiveLoadSelectField;
        private ImageView LiveLoadSelectHint;
        private EditText TotalDeadLoadField;
        private ImageView TotalDeadLoadHint;
        private EditText TotalLiveLoadField;
        private ImageView TotalLiveLoadHint;
        private EditText UltimateLoadField;
        private ImageView UltimateLoadHint;

        /// <summary>
        /// The list index doubles as the beam type value: RegisterField selects (int)b.Type, and
        /// UpdateBeamValue casts the selected position back to Beam.Types, so the entries must stay
        /// in the enum's order.
        /// </summary>
        private List<string> BeamTypes = new List<string> { "Custom", "Simply-Supported", "Cantilever", "Propped Cantilever", "Fixed-Ended"," Continuous" };

        /// <summary>
        /// Fields re-displayed after a type change. The type spinner itself is left out because it
        /// already shows the chosen value.
        /// </summary>
        private List<int> RefreshValues_TypeChange = new List<int> { Resource.Id.editbeam_input_spancount,
                                                                     Resource.Id.editbeam_desc_determinacy,
                                                                     Resource.Id.editbeam_info_length,
                                                                     Resource.Id.editbeam_info_selfweight,
                                                                     Resource.Id.editbeam_info_totaldeadload,
                                                                     Resource.Id.editbeam_info_ultimateload };

        /// <summary>
        /// Fields re-displayed after a span count change. The type spinner is included, so
        /// UpdateBeamValue sets a block count of 1 to absorb the selection callback that refreshing
        /// it can raise.
        /// </summary>
        private List<int> RefreshValues_SpanChange = new List<int> { Resource.Id.editbeam_select_type,
                                                                     Resource.Id.editbeam_desc_determinacy,
                                                                     Resource.Id.editbeam_info_length,
                                                                     Resource.Id.editbeam_info_selfweight,
                                                                     Resource.Id.editbeam_info_totaldeadload,
                                                                     Resource.Id.editbeam_info_ultimateload };

        /// <summary>
        /// Only derived load values depend on breadth, depth and unit weight, so nothing else is
        /// refreshed after those edits.
        /// </summary>
        private List<int> RefreshValues_SizeChange = new List<int> { Resource.Id.editbeam_info_selfweight,
                                                                     Resource.Id.editbeam_info_totaldeadload,
                                                                     Resource.Id.editbeam_info_ultimateload };

        /// <summary>
        /// Fields re-displayed after the automatic loadcase switch changes, covering both the input
        /// and the derived load fields.
        /// </summary>
        private List<int> RefreshValues_AutoLoadcaseChange = new List<int> { Resource.Id.editbeam_input_otherdeadload,
                                                                             Resource.Id.editbeam_select_liveload,
                                                                             Resource.Id.editbeam_info_totaldeadload,
                                                                             Resource.Id.editbeam_input_totalliveload,
                                                                             Resource.Id.editbeam_info_ultimateload };

        private List<int> AutoLoadcasePanels = new List<int> { Resource.Id.editbeam_otherdeadload_panel,
                                                               Resource.Id.editbeam_liveloadselect_panel,
                                                               Resource.Id.editbeam_totaldeadload_panel,
                                                               Resource.Id.editbeam_totalliveload_panel,
                                                               Resource.Id.editbeam_ultimateload_panel
                                                               };

        /// <summary>
        /// The EditText that last received focus or text. Its pending text is committed when
        /// another control is touched or a hint is clicked, and its resource id is saved across
        /// state restoration.
        /// </summary>
        private EditText EditFieldWithFocus = null;
        
        //Create a new instance of this fragment
        public static EditBeamFragment NewInstance(int Position, string EditBeamName)
        {
            // Position and EditBeamName are set only as fields, not as fragment arguments; after
            // re-creation they come back from the saved bundle or from the pager adapter in
            // OnViewCreated.
            EditBeamFragment ActiveFrag = new EditBeamFragment { Position = Position, EditBeamName = EditBeamName };
            return ActiveFrag;
        }
        
        //Create the fragment
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            //Return the fragment content view
            return inflater.Inflate(Resource.Layout.editbeam_tab_view, container, false);
        }

        //Data and view layout initialization after the fragment view has been created
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Handlers are attached before the page parameters are restored below; each handler
            // reads Position and EditBeamName only when it fires.
            InitializeFields(view);

            // A bundle counts as valid only when it carries a Position, which OnSaveInstanceState
            // writes only for a fragment that knew its page; otherwise the parameters are read
            // from the pager adapter.
            if (SavedStateValid(savedInstanceState))
            {
                Position = savedInstanceState.GetInt("Position");
                EditBeamName = savedInstanceState.GetString("EditBeamName");
                // An id of 0 is the value saved when no field was tracked, so it maps back to
                // null.
                if (savedInstanceState.GetInt("EditFieldWithFocusID") != 0)
                    EditFieldWithFocus = view.FindViewById<EditText>(savedInstanceState.GetInt("EditFieldWithFocusID"));
                else
                    EditFieldWithFocus = null;
            }
            else
                FindFragmentParameters(out this.Position, out this.EditBeamName);
            
            // Tagging must follow parameter recovery because FragmentTag embeds Position; tagging
            // earlier would give "ED_BM_F_-1".
            view.Tag = FragmentTag;
        }

        //Application resume event
        public override void OnResume()
        {
            // RefreshDisplay then repopulates the controls each time the page resumes, which also
            // re-enables callbacks by setting the block flag to 3.
            base.OnResume();

            //Refresh the display
            RefreshDisplay();
        }
        
        //Before fragment destruction on navigating away
        public override void OnSaveInstanceState(Bundle outState)
        {
            // Nothing is written for a fragment without a page index, which is what makes
            // SavedStateValid reject its bundle later.
            if (Position != -1)
            {
                // Commits any pending text with Enforce set, then disables callbacks by setting
                // the session's block flag to -1 until RefreshDisplay runs again.
                OnLeaving();

                outState.PutInt("Position", this.Position);
                outState.PutString("EditBeamName", this.EditBeamName);

                // The view id of the tracked field is saved, with 0 standing for none, because
                // view references do not survive re-creation.
                int FieldID = 0;
                if (EditFieldWithFocus != null)
                    FieldID = EditFieldWithFocus.Id;
                outState.PutInt("EditFieldWithFocusID", FieldID);

                base.OnSaveInstanceState(outState);
            }
        }

        //Check for any input errors
        public bool HasInputErrors(bool ShowError)
        {
            // Returns true only when ShowError is set and a message came back; with ShowError
            // false the pending text is still applied but the result is always false.
            bool ReturnValue = false;
            // The field checked is the one mirrored into the session by SetFocussedEditField, not
            // the local EditFieldWithFocus. Enforce is false, so on a page that is not current the
            // call returns "Operation is invalid!", which also counts as an error here.
            string ErrorMessage = "";

            //Finalize data
            if (EditFieldChanged(Database.Project.ActiveEdits[EditBeamName].EditFieldWithFocus))
                ErrorMessage = ValidateAndApplyTextChanges(Database.Project.ActiveEdits[EditBeamName].EditFieldWithFocus, false);
            
            // Any non-empty message counts, including the guard strings returned by
            // ValidateAndApplyTextChanges, not only validation failures.
            if (ShowError && !String.IsNullOrEmpty(ErrorMessage))
            {
                Toast.MakeText(Database.Home, ErrorMessage, ToastLength.Short).Show();
                ReturnValue = true;
            }

            return ReturnValue;
        }

        //Before navigating to another activity
        public string OnLeaving()
        {
            // Returns the validation message from committing the pending text, or "" when the edit
            // panel is closed, the session is gone, or nothing was pending.
            string ReturnValue = "";

            if (!Database.Home.IsEditPanelOpen()) return ReturnValue;
            // Enforce true below skips the current-page check in ValidateAndApplyTextChanges, so a
            // page being left still commits, but a flag already at -1 still blocks the commit.
            if (!Database.Project.ActiveEdits.ContainsKey(EditBeamName)) return ReturnValue;

            //Finalize any pending data
            if (EditFieldChanged(Database.Project.ActiveEdits[EditBeamName].EditFieldWithFocus))
                ReturnValue = ValidateAndApplyTextChanges(Database.Project.ActiveEdits[EditBeamName].EditFieldWithFocus, true);

            //Clear field focus
            EditFieldWithFocus = null; 
            // With -1 stored, IsEventAllowed, ValidateAndApplyTextChanges and Event_FocusChange
            // refuse work and focus tracking stops, until RefreshDisplay sets the flag to 3.
            if (Database.Project.ActiveEdits.ContainsKey(EditBeamName))
                Database.Project.ActiveEdits[EditBeamName].BeamTabBlockFlag = -1; //Enable Callback and Set EditFieldWithFocus to null for all fields

            return ReturnValue;
        }

        //Update display in response to an external event
        public void RefreshDisplay()
        {
            // Also skipped below for detached views, where FragmentView is null, and for pages
            // that are not the pager's current item.
            if (Position == -1) return;

            //Refresh the reference to active fragment view / beam tab view
            if (FragmentView != null)
                if (IsSessionValid())
                {
                    // The count 3 matches the controls set in code below that can raise callbacks:
                    // the type spinner, the live load spinner and the switch, whose registration
                    // consumes its own count when its state does not change. Example: as the three
                    // callbacks arrive, IsEventAllowed swallows each and the count falls 3, 2, 1,
                    // 0, after which user actions pass.
                    Database.Project.ActiveEdits[EditBeamName].BeamTabBlockFlag = 3; //Set blocking flag to enable suspend callbacks due to Touch, Focus events
                    // Records this fragment as the session's active tab.
                    Database.Project.ActiveEdits[EditBeamName].SelectedEditTab = this;
                    

                    //Update the selected beam globals
                    Beam b = Database.Project.ActiveEdits[EditBeamName].EditParameters;
                    // When the control references were lost but the view is still attached, they
                    // are re-read from FragmentView; this only finds the controls and attaches no
                    // handlers.
                    if (NameField == null) UpdateInputFieldReferences(FragmentView);
                    // Every RegisterField call and the beam values it reads sit between
                    // BeginUpdate and EndUpdate(true) on the beam.
                    b.BeginUpdate();

                    //Define the formatters
                    Units Formatter = Database.Settings.GetQuantityFormatter();

                    //Register the fields
                    RegisterField(NameField, b.Name, "Valid name required", "Beam name must be unique", Database.Project.BeamNames(b.Name));
                    // The name was registered with the uniqueness overload against
                    // Database.Project.BeamNames(b.Name); the type spinner takes its selection
                    // from the enum value through the BeamTypes index.
                    RegisterField(TypeField, BeamTypes, (int)b.Type);
                    // Span count must be a whole number from 1 to MAX_INT_NUM and is shown with no
                    // formatter.
                    RegisterField(NoOfSpansField, b.BeamSegments.Count.ToString(), null, Units.Quantities.None, "Valid span count expected", "Whole number expected", "Specified number is outside valid range", 1, MAX_INT_NUM, "");
                    // Determinacy uses the text overload with empty messages and no name list; it
                    // is refreshed from DeterminacyCaption after type and span changes.
                    RegisterField(DeterminacyField, b.DeterminacyCaption, "", "", null);
                    RegisterField(DeterminacyHint, "Degree of Determinacy", "Describes the extent to which the specified structure can be statically analyzed." + PARAGRAPH + "This read-only value gives a sense of the complexity of the beam. The higher the value, the higher the complexity of the beam. A value less than 0 indicates a mobile or invalid structure.");
                    // Length, self weight, total dead load and ultimate load pass no error
                    // messages, so their validators get no checks; ValidateAndApplyTextChanges and
                    // Event_FocusChange return early for such fields, leaving them display-only.
                    RegisterField(LengthField, b.Length.ToString(), Formatter, Units.Quantities.m, null, null, null, 0, 0, "");
                    RegisterField(LengthHint, "Beam Length", "Sum of the length of all the segments (spans) of the beam." + PARAGRAPH + "The displayed value is read-only. To adjust the length of the beam, change the lengths of the beam segments from the SPAN tab.");
                    // Breadth, depth and unit weight accept numbers from 1 to MAX_INT_NUM; a value
                    // outside that range raises the range message.
                    RegisterField(BreadthField, b.Breadth.ToString(), Formatter, Units.Quantities.mm, "Valid beam breadth or width expected", null, "Specified number is outside valid range", 1, MAX_INT_NUM, "");
                    RegisterField(DepthField, b.Depth.ToString(), Formatter, Units.Quantities.mm, "Valid beam depth expected", null, "Specified number is outside valid range", 1, MAX_INT_NUM, "");
                    RegisterField(UnitWeightField, b.DeadLoad.ConcreteUnitWeight.ToString(), Formatter, Units.Quantities.kNpCum, "Valid beam unit weight expected", null, "Specified number is outside valid range", 1, MAX_INT_NUM, "");
                    RegisterField(UnitWeightHint, "Unit Weight", "Specify the density or weight per unit cross-sectional area of the beam." + PARAGRAPH + "The self-weight of the beam may be evaluated by multiplying this unit weight with the length, breadth and depth dimensions of the beam.");
                    RegisterField(SelfWeightField, b.DeadLoad.SelfLoad().ToString(), Formatter, Units.Quantities.kNpm, null, null, null, 0, 0, "");
                    RegisterField(SelfWeightHint, "Self Weight", "The evaluated self or own-weight component constituting the dead load of the beam structure." + PARAGRAPH + "This read-only value is used in automatically generating Ultimate and Service Loadcases for the beam structure in accordance with BS 8110 standards.");
                    // A stored value of exactly 1 is shown as "-", the NullValue given to the
                    // validator, and UpdateBeamValue turns "-" back into 1. Example: entering "-"
                    // for E stores 1, and the next refresh shows "-" again.
                    RegisterField(EFactorField, b.YoungsModulus == 1 ? "-" : b.YoungsModulus.ToString(), Database.Settings.GetQuantityFormatter(-1), Units.Quantities.E, "Valid Young's Modulus value expected", null, "Specified number is outside valid range", MIN_NUM, MAX_NUM, "-");
                    RegisterField(EFactorHint, "Young's Modulus of Elasticity (E)", "Specify the Young's Modulus of Elasticity (E) applied to all the segments (spans) of the beam. (E) and (I) values are material properties that define the flexural stiffness of the member and directly influence the deflection and slope values evaluated during stuctural analysis of the beam." + PARAGRAPH + "Note: You may ignore E and I values in structural analysis by leaving these properties blank. While moment and shear calculations will be unaffected, deflection and slope values however will be inaccurate.");
                    RegisterField(IFactorField, b.MomentOfInertia == 1 ? "-" : b.MomentOfInertia.ToString(), Database.Settings.GetQuantityFormatter(-1), Units.Quantities.I, "Valid Second Moment of Area value expected", null, "Specified number is outside valid range", MIN_NUM, MAX_NUM, "-");
                    RegisterField(IFactorHint, "Second Moment of Area (I)", "Specify the Second Moment of Area (I) applied to all the segments (spans) of the beam. (E) and (I) values are material properties that define the flexural stiffness of the member and directly influence the deflection and slope values evaluated during stuctural analysis of the beam." + PARAGRAPH + "Note: You may ignore E and I values in structural analysis by leaving these properties blank. While moment and shear calculations will be unaffected, deflection and slope values however will be inaccurate.");
                    // A uses Units.Quantities.None but follows the same "-" for 1 convention and
                    // the same range as E and I.
                    RegisterField(AFactorField, b.CrossSectionalArea == 1 ? "-" : b.CrossSectionalArea.ToString(), Database.Settings.GetQuantityFormatter(-1), Units.Quantities.None, "Valid Cross-sectional Area value expected", null, "Specified number is outside valid range", MIN_NUM, MAX_NUM, "-");
                    RegisterField(AFactorHint, "Cross-sectional Area (A)", "Specify the Cross-sectional Area (A) of all the segments (spans) of the beam. You may specify an absolute value or a ratio relative to the Young's Modulus of Elasticity (E) and Moment of Inertia (I) values. For example E = 1, I = 1, A = 2." + PARAGRAPH + "Note: E, I and A values are material properties used in the structural analysis of the beam and thus should be consistently specified in either absolute or relative values. To ignore these parameters in the analysis, set each one = 1.");
                    // Additional dead load allows 0, unlike total live load, whose range starts at
                    // 1.
                    RegisterField(OtherDeadLoadField, b.DeadLoad.OtherLoad.ToString(), Formatter, Units.Quantities.kNpm, "Valid load value expected", null, "Specified number is outside valid range", 0, MAX_INT_NUM, "");
                    RegisterField(OtherDeadLoadHint, "Additional Dead Load", "Specify any additional static load on the beam per unit length such as wall or slab weights, finishes etc." + PARAGRAPH + "This value combined with the self weight of the beam constitutes the Total Dead Load used in estimating the Ultimate and Service Loadcases for the beam structure in accordance with BS 8110 standards.");
                    // The live load categories come from the beam and the selection from
                    // LiveLoadIndex(); setting the selection is covered by the block count.
                    RegisterField(LiveLoadSelectField, b.LiveLoad.LiveLoadTypes(), b.LiveLoad.LiveLoadIndex());
                    RegisterField(LiveLoadSelectHint, "Live Load Category", "Choose from the provided list of space types to determine a suitable Live Load value shown in the Total Live Load field." + PARAGRAPH + "You may otherwise specify a live load value directly by entering the value in the Total Live Load field below.");
                    RegisterField(TotalDeadLoadField, b.DeadLoad.Evaluate().ToString(), Formatter, Units.Quantities.kNpm, null, null, null, 0, 0, "");
                    RegisterField(TotalDeadLoadHint, "Total Dead Load", "Sum of all the static loads on the beam structure." + PARAGRAPH + "The read-only value displayed is the sum of the self-weight of the beam and additional dead load value (if specified).");
                    RegisterField(TotalLiveLoadField, b.LiveLoad.Evaluate().ToString(), Formatter, Units.Quantities.kNpm, "Valid load value expected", null, "Specified number is outside valid range", 1, MAX_INT_NUM, "");
                    RegisterField(TotalLiveLoadHint, "Total Live Load", "The Total Live Load value applicable to the beam based on the supported space use. This value is automatically evaluated whenever a Live Load Category is selected above. You may however specify your own Total Live Load value by directly entering it into the field." + PARAGRAPH + "This Total Live Load value combined with the Total Dead Load value is used in estimating the Ultimate and Service Loadcases for the beam structure in accordance with BS 8110 standards.");
                    RegisterField(UltimateLoadField, b.UltimateLoad.ToString(), Formatter, Units.Quantities.kNpm, null, null, null, 0, 0, "");
                    RegisterField(UltimateLoadHint, "Ultimate Load", "The Ultimate Load used in generating the Ultimate and Service Loadcases for the beam structure in accordance with the BS 8110 standards." + PARAGRAPH + "The Ultimate Load is evaluated as (1.4Gk + 1.6Qk). The Service Load on the other hand is evaluated as (1.0Gk + 1.0Qk where Gk is the Total Dead Load and Qk is the Total Live Load.");
                    // Registered last; its change callback, or its own call to IsEventAllowed when
                    // unchanged, takes one of the three counts.
                    RegisterField(GenerateLoadcaseField, b.AutoDefineLoadCases);

                    b.EndUpdate(true);

                    // The Text assignments above fire AfterTextChanged, which marks each field as
                    // tracked in turn, so the tracked field is reset to the name field at the end.
                    SetFocussedEditField(NameField);
                }
        }

        #region INPUT CONTROLS INITIALIZATION
        //Behaviour for all the data entry fields in the fragment
        private void InitializeFields(View view)
        {
            // Each InitializeField overload attaches handlers and returns the same control, so one
            // call both wires the control and stores its reference.
            NameField = InitializeField(view.FindViewById<EditText>(Resource.Id.editbeam_input_name));
            TypeField = InitializeField(view.FindViewById<Spinner>(Resource.Id.editbeam_select_type));
            NoOfSpansField = InitializeField(view.FindViewById<EditText>(Resource.Id.editbeam_input_spancount));
            DeterminacyField = InitializeField(view.FindViewById<EditText>(Resource.Id.editbeam_desc_determinacy));
            DeterminacyHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.editbeam_control_determinacy_hint));
            LengthField = InitializeField(view.FindViewById<EditText>(Resource.Id.editbeam_info_length));
            LengthHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.editbeam_control_length_hint));
            BreadthField = InitializeField(view.FindViewById<EditText>(Resource.Id.editbeam_input_breadth));
            DepthField = InitializeField(view.FindViewById<EditText>(Resource.Id.editbeam_input_depth));
            UnitWeightField = InitializeField(view.FindViewById<EditText>(Resource.Id.editbeam_input_unitweight));
            UnitWeightHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.editbeam_control_unitweight_hint));
            SelfWeightField = InitializeField(view.FindViewById<EditText>(Resource.Id.editbeam_info_selfweight));
            SelfWeightHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.editbeam_control_selfweight_hint));
            EFactorField = InitializeField(view.FindViewById<EditText>(Resource.Id.editbeam_input_Efactor));
            EFactorHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.editbeam_control_Efactor_hint));
            IFactorField = InitializeField(view.FindViewById<EditText>(Resource.Id.editbeam_input_Ifactor));
            IFactorHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.editbeam_control_Ifactor_hint));
            AFactorField = InitializeField(view.FindViewById<EditText>(Resource.Id.editbeam_input_Afactor));
            AFactorHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.editbeam_control_Afactor_hint));
            GenerateLoadcaseField = InitializeField(view.FindViewById<SwitchCompat>(Resource.Id.editbeam_input_autoloadcasegenerate));
            OtherDeadLoadField = InitializeField(view.FindViewById<EditText>(Resource.Id.editbeam_input_otherdeadload));
            OtherDeadLoadHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.editbeam_control_otherdeadload_hint));
            LiveLoadSelectField = InitializeField(view.FindViewById<Spinner>(Resource.Id.editbeam_select_liveload));
            LiveLoadSelectHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.editbeam_control_liveloadselect_hint));
            TotalDeadLoadField = InitializeField(view.FindViewById<EditText>(Resource.Id.editbeam_info_totaldeadload));
            TotalDeadLoadHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.editbeam_control_totaldeadload_hint));
            TotalLiveLoadField = InitializeField(view.FindViewById<EditText>(Resource.Id.editbeam_input_totalliveload));
            TotalLiveLoadHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.editbeam_control_totalliveload_hint));
            UltimateLoadField = InitializeField(view.FindViewById<EditText>(Resource.Id.editbeam_info_ultimateload));
            UltimateLoadHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.editbeam_control_ultimateload_hint));
        }

        //Initialize the control references for a view
        public void UpdateInputFieldReferences(View view)
        {
            // Only re-reads the control references; unlike InitializeFields it attaches no
            // handlers, so it relies on the handlers attached when the view was created.
            NameField = view.FindViewById<EditText>(Resource.Id.editbeam_input_name);
            TypeField = view.FindViewById<Spinner>(Resource.Id.editbeam_select_type);
            NoOfSpansField = view.FindViewById<EditText>(Resource.Id.editbeam_input_spancount);
            DeterminacyField = view.FindViewById<EditText>(Resource.Id.editbeam_desc_determinacy);
            DeterminacyHint = view.FindViewById<ImageView>(Resource.Id.editbeam_control_determinacy_hint);
            LengthField = view.FindViewById<EditText>(Resource.Id.editbeam_info_length);
            LengthHint = view.FindViewById<ImageView>(Resource.Id.editbeam_control_length_hint);
            BreadthField = view.FindViewById<EditText>(Resource.Id.editbeam_input_breadth);
            DepthField = view.FindViewById<EditText>(Resource.Id.editbeam_input_depth);
            UnitWeightField = view.FindViewById<EditText>(Resource.Id.editbeam_input_unitweight);
            UnitWeightHint = view.FindViewById<ImageView>(Resource.Id.editbeam_control_unitweight_hint);
            SelfWeightField = view.FindViewById<EditText>(Resource.Id.editbeam_info_selfweight);
            SelfWeightHint = view.FindViewById<ImageView>(Resource.Id.editbeam_control_selfweight_hint);
            EFactorField = view.FindViewById<EditText>(Resource.Id.editbeam_input_Efactor);
            EFactorHint = view.FindViewById<ImageView>(Resource.Id.editbeam_control_Efactor_hint);
            IFactorField = view.FindViewById<EditText>(Resource.Id.editbeam_input_Ifactor);
            IFactorHint = view.FindViewById<ImageView>(Resource.Id.editbeam_control_Ifactor_hint);
            AFactorField = view.FindViewById<EditText>(Resource.Id.editbeam_input_Afactor);
            AFactorHint = view.FindViewById<ImageView>(Resource.Id.editbeam_control_Afactor_hint);
            GenerateLoadcaseField = view.FindViewById<SwitchCompat>(Resource.Id.editbeam_input_autoloadcasegenerate);
            OtherDeadLoadField = view.FindViewById<EditText>(Resource.Id.editbeam_input_otherdeadload);
            OtherDeadLoadHint = view.FindViewById<ImageView>(Resource.Id.editbeam_control_otherdeadload_hint);
            LiveLoadSelectField = view.FindViewById<Spinner>(Resource.Id.editbeam_select_liveload);
            LiveLoadSelectHint = view.FindViewById<ImageView>(Resource.Id.editbeam_control_liveloadselect_hint);
            TotalDeadLoadField = view.FindViewById<EditText>(Resource.Id.editbeam_info_totaldeadload);
            TotalDeadLoadHint = view.FindViewById<ImageView>(Resource.Id.editbeam_control_totaldeadload_hint);
            TotalLiveLoadField = view.FindViewById<EditText>(Resource.Id.editbeam_input_totalliveload);
            TotalLiveLoadHint = view.FindViewById<ImageView>(Resource.Id.editbeam_control_totalliveload_hint);
            UltimateLoadField = view.FindViewById<EditText>(Resource.Id.editbeam_info_ultimateload);
            UltimateLoadHint = view.FindViewById<ImageView>(Resource.Id.editbeam_control_ultimateload_hint);
        }

        //Initialize an input EditText
        private EditText InitializeField(EditText NewField)
        {
            // Fires on user typing and on Text assignments made in code alike, so refreshes also
            // move the tracked field.
            NewField.AfterTextChanged += (sender, e) =>
            {
                //Set the edit field with focus
                SetFocussedEditField((EditText)sender);
            };
            NewField.Touch += (sender, e) =>
            {
                // If the tracked field holds text differing from its validator's raw value,
                // ValidateAndApplyTextChanges runs on the touched field F before the touch
                // proceeds.
                EditText F = (EditText)sender;

                //ACTION_DOWN event occurs soon after the UP event sequence when a click event just occured. Previous editfield needs to be nulled
                if (IsEditWithFocusChanged()) ValidateAndApplyTextChanges(F, false); //Event delegation

                // Leaving Handled false lets the normal touch handling, such as cursor placement
                // and focus, continue.
                e.Handled = false;
            };
            // Focus gain shows the raw value and focus loss validates and commits, both in
            // Event_FocusChange.
            NewField.FocusChange += new EventHandler<View.FocusChangeEventArgs>(Event_FocusChange);

            return NewField;
        }

        //Initialize an input Spinner
        private Spinner InitializeField(Spinner NewField)
        {
            // Touching a spinner commits the tracked field's pending text first, so a typed value
            // not yet applied is not lost when the selection changes.
            NewField.Touch += (sender, e) =>
            {
                //ACTION_DOWN event occurs soon after the UP event sequence when a click event just occured. Previous editfield needs to be nulled
                if (IsEditWithFocusChanged()) ValidateAndApplyTextChanges(EditFieldWithFocus, false); //Event delegation

                e.Handled = false;
            };
            // Selection changes go through Event_SpinnerItemSelected, which honours the block
            // count.
            NewField.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs>(Event_SpinnerItemSelected);

            return NewField;
        }

        //Initialize a ImageViewButton
        private ImageView InitializeField(ImageView NewField)
        {
            // Hint icons carry "title|message" in their Tag, set by RegisterField; Event_Click
            // reads it.
            NewField.Click += new EventHandler(Event_Click);

            return NewField;
        }

        //Initialize a SwitchCompat
        private SwitchCompat InitializeField(SwitchCompat NewField)
        {
            NewField.CheckedChange += (sender, e) =>
                {
                    // Returns early on a non-current page; IsEventAllowed also consumes one block
                    // count, so a change made in code during a refresh neither toggles the panel
                    // states nor writes the beam.
                    if (!IsSessionValid()) return;
                    if (!IsEventAllowed()) return;

                    //Enable/Disable Automatic Load Cases panel
                    UpdateAutoLoadcaseFieldStates(e.IsChecked);

                    // NameField.Tag is set only once RefreshDisplay has registered the fields, so
                    // toggles before then change panel states but not the beam.
                    if (NameField.Tag != null)
                        UpdateBeamValue(((SwitchCompat)sender).Id, e.IsChecked.ToString());
                };

            return NewField;
        }
        #endregion

        #region INPUT CONTROLS REGISTRATION
        /// <summary>
        /// Text overload: builds a validator from the value, messages and optional uniqueness list,
        /// writes the text UpdateValue returns for the field's focus state, then stores the
        /// validator in Tag, where the event handlers and RefreshFieldValue read it.
        /// </summary>
        private void RegisterField(EditText InputField, string TextValue, string NullErrorMessage = "", string NotUniqueErrorMessage = "", List<string> IsUniqueCheckList = null)
        {
            InputFieldValidator Validator = new InputFieldValidator(InputField.Id, TextValue, NullErrorMessage, NotUniqueErrorMessage, IsUniqueCheckList);
            InputField.Text = Validator.UpdateValue(TextValue, InputField.HasFocus); //Update the value in the form for this field

            InputField.Tag = Validator; //Register the Validator in the InputField
        }
        /// <summary>
        /// Numeric overload: the validator starts with no checks and gains one per non-empty
        /// message. Example: breadth gets MustBeNumber and NumberWithinRange but no MustBeInteger,
        /// because its second message is null; a field given only nulls stays display-only.
        /// </summary>
        private void RegisterField(EditText InputField, string RawValue, Units Formatter = null, Units.Quantities Format = Units.Quantities.None, string NotNumberErrorMessage = "", string NonDecimalErrorMessage = "", string OutOfRangeErrorMessage = "", decimal MinValue = 0, decimal MaxValue = 0, string NullValue = "")
        {
            InputFieldValidator Validator = new InputFieldValidator(InputField.Id, RawValue, new List<InputFieldCheck>(), Formatter, Format, MinValue, MaxValue, NullValue);
            // A focused field shows the raw value so it can be edited; every other field shows the
            // formatted one.
            InputField.Text = InputField.HasFocus ? Validator.CurrentValue() : Validator.CurrentValueFormatted(); //Update the value in the form for this field

            if (!String.IsNullOrEmpty(NotNumberErrorMessage))
                Validator.ValidationChecks.Add(new InputFieldCheck(InputFieldCheck.InputCheckTypes.MustBeNumber, NotNumberErrorMessage, true));

            if (!String.IsNullOrEmpty(NonDecimalErrorMessage))
                Validator.ValidationChecks.Add(new InputFieldCheck(InputFieldCheck.InputCheckTypes.MustBeInteger, NonDecimalErrorMessage, true));

            if (!String.IsNullOrEmpty(OutOfRangeErrorMessage))
                Validator.ValidationChecks.Add(new InputFieldCheck(InputFieldCheck.InputCheckTypes.NumberWithinRange, OutOfRangeErrorMessage, true));

            InputField.Tag = Validator; //Register the Validator in the InputField
        }
        /// <summary>
        /// Spinner overload: a new ArrayAdapter is built on every refresh, then the selection is
        /// set, which can raise ItemSelected and is covered by the block count.
        /// </summary>
        private void RegisterField(Spinner InputField, List<string> DropDownItems, int SelectedIndex)
        {
            //Register the spinner items
            ArrayAdapter SpinnerAdapter = new ArrayAdapter(Android.App.Application.Context, Resource.Layout.simple_list_item_1, DropDownItems);
            SpinnerAdapter.SetDropDownViewResource(Resource.Layout.simple_list_item_1);
            InputField.Adapter = SpinnerAdapter;
            InputField.SetSelection(SelectedIndex); //Update selected index
        }
        private void RegisterField(ImageView InputHint, string HintTitle, string HintMessage)
        {
            // Title and message are joined with '|'. Event_Click splits on it and shows only the
            // first two parts, so a message must not contain '|'.
            InputHint.Tag = HintTitle + "|" + HintMessage;
        }
        private void RegisterField(SwitchCompat InputField, bool IsOn)
        {
            // Setting Checked to its current value raises no CheckedChange, so the count that
            // event would have consumed is taken here to keep BeamTabBlockFlag in step. Example:
            // flag 3 and switch already on, this call drops it to 2.
            if ((bool)InputField.Checked == IsOn)
                IsEventAllowed();
            InputField.Checked = IsOn;
        }
        #endregion

        #region ONSCREEN ACTIONS EVENT HANDLING
        //Format and submit new data typed into a field
        private string ValidateAndApplyTextChanges(EditText EditField, bool Enforce = false)
        {
            // Returns "" on success or when nothing needed validation, the validator's message on
            // failure, or one of the guard strings.
            string ErrorMessage = "";

            // Enforce lets OnLeaving commit from a page that is no longer current; a flag of -1
            // still refuses the commit either way.
            if (!IsSessionValid() && !Enforce) return "Operation is invalid!"; //Prevent typechange callback on other tabs after the fragment views has been detached
            if (Database.Project.ActiveEdits[EditBeamName].BeamTabBlockFlag == -1) return "Operation is not allowed!";

            //Process the value for the edit field
            InputFieldValidator Validator = (InputFieldValidator)EditField.Tag;
            // No validator, or one with no checks as on display-only fields, means there is
            // nothing to apply.
            if (Validator == null) return "";
            if (Validator.ValidationChecks.Count == 0) return "";

            //Compare with Current Value before reformatting
            if ((EditField.Text == Validator.CurrentValue()) || (EditField.Text == Validator.CurrentValueFormatted()))
                 EditField.Text = Validator.UpdateValue(Validator.CurrentValue(), EditField.HasFocus);
            else
            {
                // Text matching either the raw or the formatted current value is unchanged and
                // only re-rendered. Other text is validated, applied through UpdateBeamValue with
                // the validator's parsed Value on success, or shown as a toast on failure.
                ErrorMessage = Validator.ValidateForErrorMessage(EditField.Text);

                //Process the new value
                if (String.IsNullOrEmpty(ErrorMessage))
                    UpdateBeamValue(Validator.ID, Validator.Value);
                else
                    Toast.MakeText(Database.Home, ErrorMessage, ToastLength.Short).Show();
                    
                // Either way the field is redrawn from the validator's current value, so rejected
                // text is discarded and the last accepted value reappears.
                EditField.Text = Validator.UpdateValue(Validator.CurrentValue(), EditField.HasFocus);
            }

            return ErrorMessage;
        }

        //Update the field value in the underlying beam structure
        private void UpdateBeamValue(int ID, string NewValue)
        {
            // Writes one property of the session's beam chosen by control id, then re-displays the
            // fields derived from it; every call marks the session changed.
            Beam b = Database.Project.ActiveEdits[EditBeamName].EditParameters;
            if (NewValue == "-") NewValue = "1";

            //Alert if some values are too high
            InputWarningCheck(ID, NewValue);

            // InputWarningCheck runs before the switch and only alerts; the value is applied even
            // when a warning is shown.
            switch (ID)
            {
                case (Resource.Id.editbeam_input_name):
                    // A name change refreshes no other field.
                    b.Name = NewValue;
                    break;
                case (Resource.Id.editbeam_select_type):
                    // The beam is re-created for the new type with its current NoOfSpans, then
                    // span count, determinacy, length and loads are re-displayed.
                    b.Create((Beam.Types)int.Parse(NewValue), b.NoOfSpans, true);
                    RefreshFieldValue(b, RefreshValues_TypeChange);

                    //Set the zoom extends flag
                    Database.Project.ActiveEdits[EditBeamName].RequiresZoomAll = true;
                    break;
                case (Resource.Id.editbeam_input_spancount):
                    // The block count of 1 absorbs the callback that refreshing the type spinner's
                    // selection can raise, so the beam is not re-created a second time.
                    b.NoOfSpans = int.Parse(NewValue);
                    RefreshFieldValue(b, RefreshValues_SpanChange, 1);

                    //Set the zoom extends flag
                    Database.Project.ActiveEdits[EditBeamName].RequiresZoomAll = true;
                    break;
                case (Resource.Id.editbeam_input_breadth):
                    // Breadth, depth and unit weight all feed the self weight, so each refreshes
                    // the same derived loads.
                    b.Breadth = decimal.Parse(NewValue);
                    RefreshFieldValue(b, RefreshValues_SizeChange);
                    break;
                case (Resource.Id.editbeam_input_depth):
                    b.Depth = decimal.Parse(NewValue);
                    RefreshFieldValue(b, RefreshValues_SizeChange);
                    break;
                case (Resource.Id.editbeam_input_unitweight):
                    b.DeadLoad.ConcreteUnitWeight = decimal.Parse(NewValue);
                    RefreshFieldValue(b, RefreshValues_SizeChange);
                    break;
                case (Resource.Id.editbeam_input_Efactor):
                    b.YoungsModulus = decimal.Parse(NewValue);
                    break;
                case (Resource.Id.editbeam_input_Ifactor):
                    b.MomentOfInertia = decimal.Parse(NewValue);
                    break;
                case (Resource.Id.editbeam_input_Afactor):
                    b.CrossSectionalArea = decimal.Parse(NewValue);
                    break;
                case (Resource.Id.editbeam_input_autoloadcasegenerate):
                    // NewValue is "True" or "False" from bool.ToString, which bool.Parse accepts.
                    b.AutoDefineLoadCases = bool.Parse(NewValue);
                    RefreshFieldValue(b, RefreshValues_AutoLoadcaseChange);

                    //Set the zoom extends flag
                    Database.Project.ActiveEdits[EditBeamName].RequiresZoomAll = true;
                    break;
                case (Resource.Id.editbeam_input_otherdeadload):
                    b.DeadLoad.OtherLoad = decimal.Parse(NewValue);
                    // Evaluate is called after OtherLoad changes and before the totals are
                    // re-displayed.
                    b.DeadLoad.Evaluate();
                    RefreshFieldValue(b, new List<int> { Resource.Id.editbeam_info_totaldeadload, Resource.Id.editbeam_info_ultimateload });
                    break;
                case (Resource.Id.editbeam_select_liveload):
                    // Selecting a category passes its index with a custom load of 0.
                    b.LiveLoad.ChangeSelection(int.Parse(NewValue), 0);
                    b.LiveLoad.Evaluate();
                    RefreshFieldValue(b, new List<int> { Resource.Id.editbeam_input_totalliveload, Resource.Id.editbeam_info_ultimateload });
                    break;
                case (Resource.Id.editbeam_input_totalliveload):
                    // A typed live load passes index 0 with the value. The block count is 1 only
                    // when the refreshed spinner position will differ, e.g. spinner at 3 and
                    // LiveLoadIndex() now returning another index gives 1, while equal positions
                    // give 0.
                    b.LiveLoad.ChangeSelection(0, decimal.Parse(NewValue));
                    b.LiveLoad.Evaluate();
                    RefreshFieldValue(b, new List<int> { Resource.Id.editbeam_select_liveload, Resource.Id.editbeam_info_ultimateload }, LiveLoadSelectField.SelectedItemPosition != b.LiveLoad.LiveLoadIndex() ? 1 : 0);
                    break;

            }
            // Set for any id, including ones that match no case above.
            Database.Project.ActiveEdits[EditBeamName].ChangesMade = true;
        }

        //Show alert if some value is too high
        private void InputWarningCheck(int ID, string NewValue)
        {
            // Both start at 0, so ids without a case (name, type, live load category, switch)
            // compare 0 > 0, never warn, and are never parsed as decimals.
            decimal NoWarning = default(decimal); //Warn if the value being updated is greater than this number unless specified as null
            decimal Value = default(decimal);

            switch (ID)
            {
                case (Resource.Id.editbeam_input_spancount):
                    // Thresholds are strict: a breadth of 10000 gives no alert, while 10001 does.
                    NoWarning = 20;
                    Value = decimal.Parse(NewValue);
                    break;
                case (Resource.Id.editbeam_input_breadth):
                    NoWarning = 10000;
                    Value = decimal.Parse(NewValue);
                    break;
                case (Resource.Id.editbeam_input_depth):
                    NoWarning = 10000;
                    Value = decimal.Parse(NewValue);
                    break;
                case (Resource.Id.editbeam_input_unitweight):
                    NoWarning = 1000;
                    Value = decimal.Parse(NewValue);
                    break;
                case (Resource.Id.editbeam_input_Efactor):
                    return;
                case (Resource.Id.editbeam_input_Ifactor):
                    return;
                case (Resource.Id.editbeam_input_Afactor):
                    return;
                case (Resource.Id.editbeam_input_otherdeadload):
                    NoWarning = 1000;
                    Value = decimal.Parse(NewValue);
                    break;
                case (Resource.Id.editbeam_input_totalliveload):
                    NoWarning = 1000;
                    Value = decimal.Parse(NewValue);
                    break;
            }

            // ShowAlert only informs; the caller still applies the value after it.
            if (Value > NoWarning)
                Utility.ShowAlert(Database.Home, "WARNING!!!", "Using large input values can significantly reduce the performance of your device and make the app unusable.");
        }
        #endregion

        #region RE-DISPLAY FIELD VALUES
        /// <summary>
        /// Re-displays one control from the beam. For text fields the validator in Tag produces the
        /// text, respecting focus so a field being edited keeps its raw form.
        /// </summary>
        private void RefreshFieldValue(Beam Source, int ID, int SetCallbackBlocking = 0)
        {
            // A positive count overwrites the flag before the refresh; 0 leaves it untouched.
            if (SetCallbackBlocking > 0)
                Database.Project.ActiveEdits[EditBeamName].BeamTabBlockFlag = SetCallbackBlocking; //Set blocking flag to ignore callbacks on field refresh

            switch (ID)
            {
                case Resource.Id.editbeam_input_name:
                    NameField.Text = ((InputFieldValidator)NameField.Tag).UpdateValue(Source.Name, NameField.HasFocus);
                    break;
                case (Resource.Id.editbeam_select_type):
                    // Setting a spinner selection can raise ItemSelected, so callers that refresh
                    // a spinner set a block count.
                    TypeField.SetSelection((int)Source.Type);
                    break;
                case (Resource.Id.editbeam_input_spancount):
                    NoOfSpansField.Text = ((InputFieldValidator)NoOfSpansField.Tag).UpdateValue(Source.BeamSegments.Count.ToString(), NoOfSpansField.HasFocus);
                    break;
                case (Resource.Id.editbeam_desc_determinacy):
                    // Determinacy always passes true as the focus argument, so it is rendered as a
                    // focused field would be, whatever its real focus.
                    DeterminacyField.Text = ((InputFieldValidator)DeterminacyField.Tag).UpdateValue(Source.DeterminacyCaption, true);
                    break;
                case (Resource.Id.editbeam_info_length):
                    LengthField.Text = ((InputFieldValidator)LengthField.Tag).UpdateValue(Source.Length.ToString(), LengthField.HasFocus);
                    break;
                case (Resource.Id.editbeam_input_breadth):
                    BreadthField.Text = ((InputFieldValidator)BreadthField.Tag).UpdateValue(Source.Breadth.ToString(), BreadthField.HasFocus);
                    break;
                case (Resource.Id.editbeam_input_depth):
                    DepthField.Text = ((InputFieldValidator)DepthField.Tag).UpdateValue(Source.Depth.ToString(), DepthField.HasFocus);
                    break;
                case (Resource.Id.editbeam_input_unitweight):
                    UnitWeightField.Text = ((InputFieldValidator)UnitWeightField.Tag).UpdateValue(Source.DeadLoad.ConcreteUnitWeight.ToString(), UnitWeightField.HasFocus);
                    break;
                case (Resource.Id.editbeam_info_selfweight):
                    SelfWeightField.Text = ((InputFieldValidator)SelfWeightField.Tag).UpdateValue(Source.DeadLoad.SelfLoad().ToString(), SelfWeightField.HasFocus);
                    break;
                case (Resource.Id.editbeam_input_Efactor):
                    EFactorField.Text = ((InputFieldValidator)EFactorField.Tag).UpdateValue(Source.YoungsModulus.ToString(), EFactorField.HasFocus);
                    break;
                case (Resource.Id.editbeam_input_Ifactor):
                    IFactorField.Text = ((InputFieldValidator)IFactorField.Tag).UpdateValue(Source.MomentOfInertia.ToString(), IFactorField.HasFocus);
                    break;
                case (Resource.Id.editbeam_input_Afactor):
                    AFactorField.Text = ((InputFieldValidator)AFactorField.Tag).UpdateValue(Source.CrossSectionalArea.ToString(), AFactorField.HasFocus);
                    break;
                case (Resource.Id.editbeam_input_autoloadcasegenerate):
                    GenerateLoadcaseField.Checked = Source.AutoDefineLoadCases; //raises event NotifyChange
                    break;
                case (Resource.Id.editbeam_input_otherdeadload):
                    OtherDeadLoadField.Text = ((InputFieldValidator)OtherDeadLoadField.Tag).UpdateValue(Source.DeadLoad.OtherLoad.ToString(), OtherDeadLoadField.HasFocus);
                    break;
                case (Resource.Id.editbeam_select_liveload):
                    LiveLoadSelectField.SetSelection(Source.LiveLoad.LiveLoadIndex());
                    break;
                case (Resource.Id.editbeam_info_totaldeadload):
                    TotalDeadLoadField.Text = ((InputFieldValidator)TotalDeadLoadField.Tag).UpdateValue(Source.DeadLoad.Evaluate().ToString(), TotalDeadLoadField.HasFocus);
                    break;
                case (Resource.Id.editbeam_input_totalliveload):
                    TotalLiveLoadField.Text = ((InputFieldValidator)TotalLiveLoadField.Tag).UpdateValue(Source.LiveLoad.Evaluate().ToString(), TotalLiveLoadField.HasFocus);
                    break;
                case (Resource.Id.editbeam_info_ultimateload):
                    UltimateLoadField.Text = ((InputFieldValidator)UltimateLoadField.Tag).UpdateValue(Source.UltimateLoad.ToString(), UltimateLoadField.HasFocus);
                    break;
            }
        }

        //Refresh field values when a change occurs
        private void RefreshFieldValue(Beam Source, List<int> IDs, int SetCallbackBlocking = 0)
        {
            // The block count is applied once here, then each id is refreshed in list order with
            // no further blocking.
            if (SetCallbackBlocking > 0)
                Database.Project.ActiveEdits[EditBeamName].BeamTabBlockFlag = SetCallbackBlocking; //Set blocking flag to ignore callbacks on field refresh

            foreach (int ID in IDs)
                RefreshFieldValue(Source, ID);
        }

        #region ON FOCUS CHANGE
        void Event_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            EditText F = (EditText)sender;

            // Focus tracking happens before the current-page check and needs only the session and
            // a flag other than -1.
            if (e.HasFocus && Database.Project.ActiveEdits.ContainsKey(EditBeamName) && Database.Project.ActiveEdits[EditBeamName].BeamTabBlockFlag != -1)
                SetFocussedEditField(F); //Set the edit field with focus

            if (!IsSessionValid()) return;
            if (Database.Project.ActiveEdits[EditBeamName].BeamTabBlockFlag == -1) return;

            //Process the value for the edit field
            InputFieldValidator Validator = (InputFieldValidator)F.Tag;
            if (Validator == null) return;
            // Display-only fields, whose validators have no checks, are left as they are.
            if (Validator.ValidationChecks.Count == 0) return;

            // On gaining focus the raw value replaces the formatted text for editing.
            if (e.HasFocus)
                F.Text = Validator.CurrentValue(); //Show the raw value
            else
            {
                //Compare with Current Value before reformatting
                if ((F.Text == Validator.CurrentValue()) || (F.Text == Validator.CurrentValueFormatted()))
                    F.Text = Validator.UpdateValue(Validator.CurrentValue()); //Show the formatted value
                else
                {
                    // Validate reports whether the text passed; on failure nothing is written and,
                    // unlike ValidateAndApplyTextChanges, no toast is raised here.
                    if (Validator.Validate(F.Text, false, true))
                        UpdateBeamValue(Validator.ID, Validator.Value);

                    // The field is redrawn from the validator, so rejected text is replaced by the
                    // last accepted value.
                    F.Text = Validator.UpdateValue(Validator.CurrentValue()); //Show the formatted value
                }
            }

        }
        #endregion

        #region ON ITEM SELECTED (SPINNER)
        void Event_SpinnerItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // Both guards must pass; IsEventAllowed consumes one block count for each blocked
            // callback.
            if (!IsSessionValid()) return;
            if (!IsEventAllowed()) return;

            Spinner S = (Spinner)sender;
            // The selected position is passed as a string; UpdateBeamValue parses it as a
            // Beam.Types value or a live load index depending on the spinner id.
            UpdateBeamValue(S.Id, e.Position.ToString());
        }
        #endregion
 
        #region ON CLICK (HINT ICON)
        void Event_Click(object sender, EventArgs e)
        {
            // Hints are shown only on the current page, and pending text in the tracked field is
            // committed before the alert opens.
            if (!IsSessionValid()) return;

            //ACTION_DOWN event occurs soon after the UP event sequence when a click event just occured. Previous editfield needs to be nulled
            if (IsEditWithFocusChanged()) ValidateAndApplyTextChanges(EditFieldWithFocus, false); //Event delegation

            // char.Parse("|") yields '|'; Hint[1] requires the tag to contain a '|', which
            // RegisterField always adds.
            string[] Hint = ((ImageView)sender).Tag.ToString().Split(char.Parse("|"));
            Utility.ShowAlert(Database.Home, Hint[0], Hint[1]);
        }
        #endregion

        //Enable or disable fields specific to the automatic load case definition
        private void UpdateAutoLoadcaseFieldStates(bool NewState)
        {
            //Enable/Disable other auto loadcase definition fields
            OtherDeadLoadField.Enabled = NewState;
            // The five load fields follow the switch state together.
            LiveLoadSelectField.Enabled = NewState;
            TotalDeadLoadField.Enabled = NewState;
            TotalLiveLoadField.Enabled = NewState;
            UltimateLoadField.Enabled = NewState;
        }
        #endregion

        #region UTILITY METHODS
        //Determines if processing and updates based on fragment events/callbacks are allowed. Returns true if allowed
        private bool IsEventAllowed() 
        {
            // Each blocked call decrements the count. Example: flag 2 makes two calls return false
            // and leaves 0, and the next call returns true; -1 is never decremented, so it blocks
            // until reset.
            if (Database.Project.ActiveEdits[EditBeamName].BeamTabBlockFlag > 0)
            {
                --Database.Project.ActiveEdits[EditBeamName].BeamTabBlockFlag; //Decrement the blocking count
                return false;
            }

            if (Database.Project.ActiveEdits[EditBeamName].BeamTabBlockFlag == -1)
                return false;

            return true;
        }

        //Is the tab tagged as the current fragment
        private bool IsSessionValid()
        {
            // True only while the session exists and this page is the pager's current item, so
            // callbacks on other pages are ignored.
            if ((!Database.Project.ActiveEdits.ContainsKey(EditBeamName)) || (Database.EditTabs.CurrentItem != Position))
                return false;

            return true;
        }

        //Has there been any change in the hot input field
        private bool IsEditWithFocusChanged()
        {
            // Checks the locally tracked field, not the one mirrored into the session.
            return EditFieldChanged(EditFieldWithFocus);
        }

        //Has there been any change in the hot input field
        private bool EditFieldChanged(EditText CheckField)
        {
            if (CheckField == null) return false;
            if (CheckField.Tag == null) return false;
            // Compares with the raw value only, so a field showing formatted text counts as
            // changed; ValidateAndApplyTextChanges then compares with both forms and just
            // re-renders.
            if (((InputFieldValidator)CheckField.Tag).CurrentValue() == CheckField.Text) return false; //Compare with Current Value before reformatting
            return true;
        }

        //Set the view with edit focus
        private void SetFocussedEditField(EditText UseField)
        {
            // Mirrored into the session so HasInputErrors and OnLeaving can commit it through the
            // session; without a session only the local reference changes.
            EditFieldWithFocus = UseField;
            if (Database.Project.ActiveEdits.ContainsKey(EditBeamName))
                Database.Project.ActiveEdits[EditBeamName].EditFieldWithFocus = UseField;
        }
        
        //Check saved state validity. Returns true if valid.
        private bool SavedStateValid(Bundle SavedState)
        {
            if (SavedState == null) return false;
            // GetInt returns the -1 default when the key is absent, which marks the bundle as
            // invalid.
            if (SavedState.GetInt("Position", -1) != -1) return true;
            return false;
        }

        //Obtain the fragment parameters from linked view pager
        private void FindFragmentParameters(out int FragmentPosition, out string EditName)
        {
            EditTabPagerAdapter TabsAdapter = (EditTabPagerAdapter)Database.EditTabs.Adapter;
            // The page index and the session name both come from the pager adapter.
            FragmentPosition = TabsAdapter.GetItemPosition(this);
            EditName = TabsAdapter.EditName;
        }
        #endregion
	}
}
