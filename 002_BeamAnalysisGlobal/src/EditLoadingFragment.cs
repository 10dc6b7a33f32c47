/*
 * Drives the loading tab of the beam edit pager. It shows the load currently selected in the
 * beam's edit session, which is looked up by EditBeamName in Database.Project.ActiveEdits, and
 * lets the user change that load's type, span, position, values and direction or create and delete
 * loads in the selected loadcase. Fields are wired once in InitializeFields, and RefreshDisplay
 * rebuilds every spinner, text field and panel from the Beam object. Typed text is committed when
 * the field loses focus, when another field is touched, or when the tab is left; it passes through
 * ValidateAndApplyTextChanges or Event_FocusChange into UpdateBeamValue, which writes to the Beam
 * and re-reads the affected fields. A counter kept in the shared session, LoadTabBlockFlag,
 * swallows the spinner callbacks that programmatic refreshes raise, and a value of -1 shuts off
 * change handling after the tab is left.
 */
using Beam = BeamAnalysisLibrary.Beam;
using static BeamAnalysisGlobal.Units;
using static BeamAnalysisGlobal.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Support.V4.App;
using Android.App;
using Environment = System.Environment;

namespace BeamAnalysisGlobal
{
    /// <summary>
    /// Fragment hosted in the edit tab pager. The load being edited is not held here: every method
    /// reads SelectedLoadcaseIndex, SelectedLoadIndex and EditParameters from the ActiveEdits entry
    /// keyed by EditBeamName. A module that changes those values therefore only needs to call
    /// RefreshDisplay to bring this tab up to date.
    /// </summary>
    public class EditLoadingFragment : Android.Support.V4.App.Fragment, EditTabPagerAdapter.IEditBeamTab
    {
        // Fields
        private const int MAX_INT_NUM = 999999999;
        private readonly string NEWLINE = Environment.NewLine;
        #pragma warning disable
        /// <summary>
        /// Two line breaks, used to split the hint messages shown by Event_Click into paragraphs.
        /// </summary>
        private readonly string PARAGRAPH = Environment.NewLine + Environment.NewLine;
        #pragma warning restore

        // Fields
        private Spinner SelectLoadField;
        private ImageView SelectLoadHint;

        private TextView NewButton;
        private TextView DeleteButton;

        private Spinner SelectTypeField;
        private ImageView SelectTypeHint;

        private EditText LoadValueField;
        private ImageView LoadValueHint;

        private EditText LoadValue2Field;
        private ImageView LoadValue2Hint;

        private Spinner SelectOnSpanField;
        private ImageView SelectOnSpanHint;

        private EditText LoadStartField;
        private ImageView LoadStartHint;

        private EditText LoadSpanField;
        private ImageView LoadSpanHint;

        private EditText LoadPositionField;
        private ImageView LoadPositionHint;

        private Spinner SelectDirectionField;
        private ImageView SelectDirectionHint;

        private EditText LoadAngleField;
        private ImageView LoadAngleHint;

        private TextView LoadValueTitle;
        private TextView LoadValue2Title;

        /// <summary>
        /// Row containers whose Visibility RefreshDisplay switches per load type. AnglePanel is
        /// hidden for every type handled in this file.
        /// </summary>
        private LinearLayout LoadValue2Panel;
        private LinearLayout StartPointPanel;
        private LinearLayout SpanLengthPanel;
        private LinearLayout PositionPanel;
        private LinearLayout DirectionPanel;
        private LinearLayout AnglePanel;

        /// <summary>
        /// Unit quantity used to format each load type's value: force for a point load, force per
        /// length for both distributed types, and moment for a moment. RefreshDisplay indexes this
        /// dictionary by EditLoad.Type, so every type it displays needs an entry here.
        /// </summary>
        private Dictionary<Beam.Load.Types, Quantities> LoadSymbols = new Dictionary<Beam.Load.Types, Quantities>()
        {
            { Beam.Load.Types.PointLoad, Quantities.kN },
            { Beam.Load.Types.UDL, Quantities.kNpm },
            { Beam.Load.Types.Moment, Quantities.kNm },
            { Beam.Load.Types.UVL, Quantities.kNpm }
        };

        /// <summary>
        /// Texts for the type picker. Row p maps to enum value p + 1: RefreshDisplay selects row
        /// (int)Type - 1, and UpdateBeamValue sets Type to row + 1. The order of this list must
        /// therefore follow the numeric order of Beam.Load.Types, counted from 1.
        /// </summary>
        private List<string> LoadTypes = new List<string>()
        {
            "Point Load",
            "Uniformly-Distributed Load",
            "Moment",
            "Uniformly-Varying Load"
        };

        /// <summary>
        /// Texts for the direction picker. They use the same mapping as LoadTypes, with row p
        /// standing for Beam.Load.Directions value p + 1.
        /// </summary>
        private List<string> LoadDirections = new List<string>()
        {
            "Clockwise",
            "Anti-Clockwise"
        };

        /// <summary>
        /// Ids of the three positional fields. They are re-read together after a span, start,
        /// length or position change, so each one shows what the load holds after any
        /// auto-correction by the orientation setters.
        /// </summary>
        private List<int> RefreshValues_OnSpanChange = new List<int>()
        {
            Resource.Id.Edit_Loading_StartPointField,
            Resource.Id.Edit_Loading_LengthField,
            Resource.Id.Edit_Loading_PositionField
        };

        public readonly string ID = "Edit Beam Loading";

        // Position of the Expandable List Item for which loadings will be displayed
        public int Position = -1;

        // The name of the beam we are editing
        public string EditBeamName = "";

        /// <summary>
        /// Finds the fragment's root view in the pager by the tag that OnViewCreated assigns. It is
        /// null before that tag is set or when the pager holds no view with that tag;
        /// RefreshDisplay does nothing in either case.
        /// </summary>
        private View FragmentView
        {
            get
            {
                return Database.EditTabs.FindViewWithTag(FragmentTag);
            }
        }

        /// <summary>
        /// Local copy of the edit field last marked as focused. SetFocussedEditField mirrors it
        /// into the session entry, and HasInputErrors and OnLeaving read the session's copy.
        /// OnSaveInstanceState saves this field's Id, and OnViewCreated restores it.
        /// </summary>
        private EditText EditFieldWithFocus = null;

        /// <summary>
        /// Tag unique to this pager position; for example, Position 2 gives "ED_LDG_F_2".
        /// OnViewCreated sets it on the view, and FragmentView searches for it.
        /// </summary>
        private string FragmentTag
        {
            get
            {
                return "ED_LDG_F_" + Position;
            }
        }

        /// <summary>
        /// Lower bound for values that must be strictly positive, namely non-UVL load values and
        /// the span of a distributed load. UVL end values and positions use 0 instead, so zero is
        /// accepted for them.
        /// </summary>
        private const decimal MIN_NONZERO_NUM = 0.0000000000001m;
        private const decimal MAX_NUM = 9999999999999m;

        #region Lifecycle Handlers

        /// <summary>
        /// Factory that presets Position and EditBeamName. OnViewCreated always overwrites both,
        /// either from the saved bundle or from the pager adapter, so these presets only hold until
        /// the view is created.
        /// </summary>
        public static EditLoadingFragment NewInstance(int Position, string EditBeamName)
        {
            EditLoadingFragment NewForm = new EditLoadingFragment();
            NewForm.Position = Position;
            NewForm.EditBeamName = EditBeamName;
            return NewForm;
        }
        // Called to instantiate the view. Creates and returns the view hierarchy.
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Inflated without attaching to the container, because the fragment framework adds the
            // returned view itself.
            View FragmentView = inflater.Inflate(Resource.Layout.Edit_Loading_View, container, false);
            return FragmentView;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // Field references and handlers are wired first, so the restored focus field below can
            // be found with FindViewById on the same view.
            base.OnViewCreated(view, savedInstanceState);

            InitializeFields(view);

            // A bundle counts as usable only if it holds a Position. Otherwise the position and
            // beam name are taken from the parent pager adapter.
            if (SavedStateValid(savedInstanceState))
            {
                     // Restore Value of Members from saved state
                Position = savedInstanceState.GetInt("Position");
                EditBeamName = savedInstanceState.GetString("EditBeamName");
                // An Id of 0 is what OnSaveInstanceState stores when no field had focus.
                if (savedInstanceState.GetInt("EditFieldWithFocusID") != 0)
                    EditFieldWithFocus = view.FindViewById<EditText>(savedInstanceState.GetInt("EditFieldWithFocusID"));
                else EditFieldWithFocus = null;
                    
                System.Diagnostics.Debug.WriteLine("Restoring State...");
            } else
            {
                // Get fragment parameters from the parent tab pager
                FindFragmentParameters(out Position, out EditBeamName);
                System.Diagnostics.Debug.WriteLine("NEW position " + Position);
            }

            // The view is tagged last, after Position is final. Until this runs, FragmentView
            // finds nothing and RefreshDisplay leaves the UI untouched.
            view.Tag = FragmentTag;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Rebuilds the whole UI from the session each time the fragment resumes, so changes
            // made by other modules while it was paused are shown.
            RefreshDisplay();
        }

        // Saves current state of fields in case fragment is temporary destroyed
        public override void OnSaveInstanceState(Bundle outState)
        {
            // A fragment that never received a position (-1) saves nothing. Otherwise, pending
            // text is committed through OnLeaving before the state is written. The focus field Id
            // is stored as 0 when EditFieldWithFocus is null at that point.
            if (Position != -1)
            {
                // Save field and them update the Project's Field References to avoid memory leaks
                OnLeaving();

                outState.PutInt("Position", Position);
                outState.PutString("EditBeamName", EditBeamName);
                int EditFieldID = 0;
                if (EditFieldWithFocus != null)
                    EditFieldID = EditFieldWithFocus.Id;
                outState.PutInt("EditFieldWithFocusID", EditFieldID);

                base.OnSaveInstanceState(outState);
            }
        }

        #endregion

        #region Public Methods

        // User wants to leave tab so check if there is unvalidated value and validate accordingly
        public bool HasInputErrors(bool ShowError)
        {
            // Uses the focus field recorded in the shared session, not the local copy. If that
            // field's text differs from its validator's current value, it is validated and
            // applied. The method returns true only when ShowError is set and validation produced
            // a message, which is then shown as a toast; with ShowError false it always returns
            // false, even if the commit failed.
            bool HasError = false;
            string ErrorMessage = "";
            if (EditFieldChanged(Database.Project.ActiveEdits[EditBeamName].EditFieldWithFocus))
            {
                ErrorMessage = ValidateAndApplyTextChanges(Database.Project.ActiveEdits[EditBeamName].EditFieldWithFocus);
            }

            if (ShowError && !string.IsNullOrEmpty(ErrorMessage))
            {
                Toast.MakeText(Database.Home, ErrorMessage, ToastLength.Short).Show();
                HasError = true;
            }

            return HasError;
        }

        /* Event Handler.
         * Called immediately when user displays the next tab 
         * Can be used to fix bugs if any input tampering has been done in the previous tab 
         */
        public string OnLeaving()
        {
            // There is nothing to commit when the edit panel is closed or the beam's session has
            // been removed. The empty string returned then means no correction was made.
            if (!(Database.Home.IsEditPanelOpen() && Database.Project.ActiveEdits.ContainsKey(EditBeamName)))
                return "";

            string AutoCorrectError = "";
            if (EditFieldChanged(Database.Project.ActiveEdits[EditBeamName].EditFieldWithFocus))
            {
                // Enforce lets the commit run even when the pager already shows another tab, a
                // case that IsSessionValid would otherwise reject.
                AutoCorrectError = ValidateAndApplyTextChanges(Database.Project.ActiveEdits[EditBeamName].EditFieldWithFocus, true);
            }

            EditFieldWithFocus = null;
            // Setting the flag to -1 makes IsEventAllowed, Event_FocusChange and
            // ValidateAndApplyTextChanges ignore further changes from this tab until
            // RefreshDisplay sets a positive count again.
            if (Database.Project.ActiveEdits.ContainsKey(EditBeamName))
                Database.Project.ActiveEdits[EditBeamName].LoadTabBlockFlag = -1;

            return AutoCorrectError;
        }

        /* Public function to refresh fragment UI from data in source.
         * Mainly used to refresh UI from data provided by other modules
         */
        public void RefreshDisplay()
        {
            // Returns at once for an unpositioned fragment. It also does nothing when the view is
            // not found in the pager or the pager currently shows another tab.
            if (Position == -1)
                return;

            if (FragmentView != null && IsSessionValid())
            {
                // Lets make sure in the case of callbacks from edit fields (that could hurt performance) are not handled while updating the UI
                Database.Project.ActiveEdits[EditBeamName].LoadTabBlockFlag = 3;
                // The block count of 3 set just above matches the three spinners re-registered
                // below for a load that is not a moment: load, type and span. It is raised to 4
                // where a fourth spinner is registered. Each selection callback raised by these
                // re-registrations is then consumed by IsEventAllowed instead of being written
                // back to the beam.
                Database.Project.ActiveEdits[EditBeamName].SelectedEditTab = this;

                // If the field references are missing, they are looked up again from the tagged
                // view. This path attaches no event handlers.
                if (SelectLoadField == null)
                {
                    UpdateInputFieldReferences(FragmentView);
                }

                 // Refresh the main UI display
                Units QuantityFormatter = Database.Settings.GetQuantityFormatter();

                // Load and loadcase indexes are 1-based. A value of 0 or less means nothing is
                // selected, and the code then takes the empty-state branch below.
                int SelectedEditLoadIndex = Database.Project.ActiveEdits[EditBeamName].SelectedLoadIndex;
                int SelectedEditLoadcaseIndex = Database.Project.ActiveEdits[EditBeamName].SelectedLoadcaseIndex;
                Beam SelectedEditItem = Database.Project.ActiveEdits[EditBeamName].EditParameters;

                Beam.Loadcase EditLoadcase = null;
                Beam.Load EditLoad = null;

                List<string> ErrorCheckList = null;
                if (SelectedEditLoadcaseIndex > 0 && SelectedEditLoadIndex > 0)
                {
                    EditLoadcase = SelectedEditItem.BeamLoadcases[SelectedEditLoadcaseIndex];
                    EditLoad = EditLoadcase.Loading[SelectedEditLoadIndex];
                    // Refresh Specific Load Properties
                    if (EditLoad.Type == Beam.Load.Types.Moment)
                        Database.Project.ActiveEdits[EditBeamName].LoadTabBlockFlag = 4;

                    // Refresh Load Selection Dropdown
                    RegisterField(SelectLoadField, EditLoadcase.Loading.GenerateLoadNames(QuantityFormatter.Format, Database.Settings.LoadFormat, "Load"), SelectedEditLoadIndex - 1);
                    // Spinner rows are 0-based while the backend numbers from 1, hence the - 1.
                    // For example, a load with SelectedLoadIndex 3 selects row 2, and span index 1
                    // selects row 0.
                    RegisterField(SelectTypeField, LoadTypes, (int)EditLoad.Type - 1);
                    RegisterField(SelectOnSpanField, SelectedEditItem.BeamSegments.GenerateSpanNames("Span", true, QuantityFormatter.Format, 2), EditLoad.OnSpan.Index - 1);
                    if (EditLoad.Type == Beam.Load.Types.UVL)
                    {
                        // For a UVL both ends accept 0 (MinValue 0), so a triangular load can be
                        // entered. The checks added are MustBeNumber and NumberWithinRange;
                        // MustBeInteger is not added because no integer message is passed.
                        RegisterField(LoadValueField, EditLoad.UVLStartValue.ToString(), QuantityFormatter, LoadSymbols[EditLoad.Type], "Valid load value expected", OutOfRangeErrorMessage: "Specified number is outside valid range", MinValue: 0, MaxValue: MAX_INT_NUM);
                        RegisterField(LoadValue2Field, EditLoad.UVLEndValue.ToString(), QuantityFormatter, LoadSymbols[EditLoad.Type], "Valid load value expected", OutOfRangeErrorMessage: "Specified number is outside valid range", MinValue: 0, MaxValue: MAX_INT_NUM);
                        // The value hints depend on the load type, so they are registered here
                        // rather than with the fixed hints at the end of the method.
                        RegisterField(LoadValueHint, "Starting Load Value (UVL)", "Specify a load value at the start point for the currently selected uniformly varying load (UVL). If a triangular UVL, set the start or end load value to zero.");
                        RegisterField(LoadValue2Hint, "Ending Load Value (UVL)", "Specify a load value at the end point for the currently selected uniformly varying load (UVL). If a triangular UVL, set the start or end load value to zero.");
                        LoadValueTitle.Text = "Start Value:";
                        LoadValue2Title.Text = "End Value:";
                        LoadValue2Panel.Visibility = ViewStates.Visible;
                    }
                    else
                    {
                        // Other load types require a strictly positive value, in the range
                        // MIN_NONZERO_NUM to MAX_INT_NUM. The second value row is hidden for them.
                        RegisterField(LoadValueField, EditLoad.Value.ToString(), QuantityFormatter, LoadSymbols[EditLoad.Type], "Valid load value expected", OutOfRangeErrorMessage: "Specified number is outside valid range", MinValue: MIN_NONZERO_NUM, MaxValue: MAX_INT_NUM);
                        RegisterField(LoadValueHint, "Load Value", "Specify a value for the currently selected load item.");
                        LoadValueTitle.Text = "Value:";
                        LoadValue2Panel.Visibility = ViewStates.Gone;
                    }
                    SelectLoadField.Enabled = true;

                    SelectTypeField.Enabled = !EditLoadcase.IsAutoGenerated;
                    LoadValueField.Enabled = !EditLoadcase.IsAutoGenerated;
                    LoadValue2Field.Enabled = !EditLoadcase.IsAutoGenerated;
                    SelectOnSpanField.Enabled = !EditLoadcase.IsAutoGenerated;

                    // Prepare appropriate panels to be hidden or seen
                    if (EditLoad.Type == Beam.Load.Types.PointLoad)
                    {
                        // A point load uses only the position field. The other positional fields
                        // are disabled and their panels hidden, but they keep whatever validator
                        // they last had.
                        RegisterField(LoadPositionField, EditLoad.Orientation.DistanceFromLeft.ToString(), QuantityFormatter, Quantities.m, "Valid load position expected", OutOfRangeErrorMessage: "Specified number is outside valid range", MinValue: 0, MaxValue: MAX_INT_NUM);
                        LoadPositionField.Enabled = !EditLoadcase.IsAutoGenerated;
                        LoadStartField.Enabled = false;
                        LoadSpanField.Enabled = false;
                        SelectDirectionField.Enabled = false;
                        LoadAngleField.Enabled = false;
                        PositionPanel.Visibility = ViewStates.Visible;
                        StartPointPanel.Visibility = ViewStates.Gone;
                        SpanLengthPanel.Visibility = ViewStates.Gone;
                        DirectionPanel.Visibility = ViewStates.Gone;
                        AnglePanel.Visibility = ViewStates.Gone;
                    }
                    else if (EditLoad.Type == Beam.Load.Types.UDL || EditLoad.Type == Beam.Load.Types.UVL)
                    {
                        // UDL and UVL share the start point and length fields. The length must be
                        // strictly positive, while the start may be 0.
                        RegisterField(LoadStartField, EditLoad.Orientation.DistanceFromLeft.ToString(), QuantityFormatter, Quantities.m, "Valid load start point expected", OutOfRangeErrorMessage: "Specified number is outside valid range", MinValue: 0, MaxValue: MAX_INT_NUM);
                        RegisterField(LoadSpanField, EditLoad.Orientation.Span.ToString(), QuantityFormatter, Quantities.m, "Valid load span or length expected", OutOfRangeErrorMessage: "Specified number is outside valid range", MinValue: MIN_NONZERO_NUM, MaxValue: MAX_INT_NUM);
                        LoadStartField.Enabled = !EditLoadcase.IsAutoGenerated;
                        LoadSpanField.Enabled = !EditLoadcase.IsAutoGenerated;

                        LoadPositionField.Enabled = false;
                        SelectDirectionField.Enabled = false;
                        LoadAngleField.Enabled = false;

                        StartPointPanel.Visibility = ViewStates.Visible;
                        SpanLengthPanel.Visibility = ViewStates.Visible;
                        PositionPanel.Visibility = ViewStates.Gone;
                        DirectionPanel.Visibility = ViewStates.Gone;
                        AnglePanel.Visibility = ViewStates.Gone;
                    }
                    else if (EditLoad.Type == Beam.Load.Types.Moment)
                    {
                        // A moment uses position and direction. The direction spinner is
                        // re-registered here, which is why the block count was raised to 4 for
                        // this type.
                        RegisterField(LoadPositionField, EditLoad.Orientation.DistanceFromLeft.ToString(), QuantityFormatter, Quantities.m, "Valid load position expected", OutOfRangeErrorMessage: "Specified number is outside valid range", MinValue: 0, MaxValue: MAX_INT_NUM);
                        RegisterField(SelectDirectionField, LoadDirections, (int)EditLoad.Orientation.Direction - 1);
                        LoadPositionField.Enabled = !EditLoadcase.IsAutoGenerated;
                        SelectDirectionField.Enabled = !EditLoadcase.IsAutoGenerated;
                        LoadStartField.Enabled = false;
                        LoadSpanField.Enabled = false;
                        LoadAngleField.Enabled = false;

                        PositionPanel.Visibility = ViewStates.Visible;
                        DirectionPanel.Visibility = ViewStates.Visible;
                        StartPointPanel.Visibility = ViewStates.Gone;
                        SpanLengthPanel.Visibility = ViewStates.Gone;
                        AnglePanel.Visibility = ViewStates.Gone;
                    }
                    NewButton.Enabled = !EditLoadcase.IsAutoGenerated;
                    DeleteButton.Enabled = !EditLoadcase.IsAutoGenerated;
                }
                else 
                {
                    // Empty state. Each spinner shows one placeholder row, and each text field is
                    // cleared and loses its validator (Tag null), so the validation and refresh
                    // paths skip it. Four spinners are re-registered, matching the block count of
                    // 4.
                    ErrorCheckList = new List<string>(){ "None" };
                    Database.Project.ActiveEdits[EditBeamName].LoadTabBlockFlag = 4;
                    RegisterField(SelectTypeField, ErrorCheckList, 0);
                    RegisterField(LoadValueField, true);
                    RegisterField(SelectOnSpanField, ErrorCheckList, 0);
                    RegisterField(LoadStartField, true);
                    RegisterField(LoadSpanField, true);
                    RegisterField(LoadPositionField, true);
                    RegisterField(SelectDirectionField, ErrorCheckList, 0);
                    RegisterField(LoadAngleField, true);
                    RegisterField(SelectLoadField, new List<string>(){ "Tap NEW to Create" }, 0);

                    // The load picker is disabled as well, because its only row is the
                    // placeholder.
                    SelectLoadField.Enabled = false;
                    SelectTypeField.Enabled = false;
                    LoadValueField.Enabled = false;
                    SelectOnSpanField.Enabled = false;
                    LoadStartField.Enabled = false;
                    LoadSpanField.Enabled = false;
                    LoadPositionField.Enabled = false;
                    SelectDirectionField.Enabled = false;
                    LoadAngleField.Enabled = false;

                    LoadValue2Panel.Visibility = ViewStates.Gone;
                    StartPointPanel.Visibility = ViewStates.Gone;
                    SpanLengthPanel.Visibility = ViewStates.Gone;
                    PositionPanel.Visibility = ViewStates.Gone;
                    DirectionPanel.Visibility = ViewStates.Gone;
                    AnglePanel.Visibility = ViewStates.Gone;

                    // NEW stays available when a user loadcase is selected but holds no load, so
                    // the first load can be created. Without a selected loadcase (index 0 or less)
                    // there is nowhere to add a load.
                    if (SelectedEditLoadcaseIndex <= 0)
                        NewButton.Enabled = false;
                    else
                        NewButton.Enabled = !Database.Project.ActiveEdits[EditBeamName].EditParameters.BeamLoadcases[SelectedEditLoadcaseIndex].IsAutoGenerated;
                    DeleteButton.Enabled = false;
                }

                // Each hint is stored in its icon's Tag as title|message and split again by
                // Event_Click.
                RegisterField(SelectLoadHint, "Select Load", "Choose from the list of load items within the currently selected beam loadcase to display its properties for viewing and editing." + PARAGRAPH + "Ultimate and Service Loadcases are automatically generated for the beam in accordance with the BS 8110 standards when the Auto-Generate Loadcase property of the beam is turned on. The load items within these auto-generated loadcases cannot be edited. You may however edit or delete load items for loadcases you created. Use the NEW and DELETE buttons.");
                RegisterField(SelectTypeHint, "Change Load Type", "Change the currently selected load type by choosing from the list of load types.");
                RegisterField(SelectOnSpanHint, "Select Beam Span", "Specify the beam segment or span to which the load is applied." + PARAGRAPH + "Load items are applied per beam segment (or span) and cannot extend into other segments.");
                RegisterField(LoadPositionHint, "Load Position", "Specify the distance from the left end of the beam segment to the point of action of the point or moment load.");
                RegisterField(LoadStartHint, "Load Start Point", "Specify the beginning point of the uniformly distributed load (UDL)." + PARAGRAPH + "The start point is the distance from the left end of the beam segment (in which the UDL is applied) to beginning of the UDL.");
                RegisterField(LoadSpanHint, "Load Span", "Specify the span or length of action of the uniformly distributed load (UDL).");
                RegisterField(SelectDirectionHint, "Select Load Direction", "Specify whether the moment load should be applied in a clockwise or anticlockwise direction.");
                
                // RegisterField assigns Text, and every text change fires AfterTextChanged, which
                // marks that field as focused. This final call resets the focus field to the value
                // field when it is editable, or to none.
                if (LoadValueField.Enabled) SetFocussedEditField(LoadValueField);
                else SetFocussedEditField(null);
            }
        }
       
        #endregion

        #region Field Updates

        /// <summary>
        /// Re-reads every view reference from the given view without attaching handlers;
        /// RefreshDisplay calls it when the references are missing. The UVL flip icon is not kept
        /// as a field, so it is not looked up here.
        /// </summary>
        public void UpdateInputFieldReferences(View view)
        {
            SelectLoadField = view.FindViewById<Spinner>(Resource.Id.Edit_Loading_SelectLoadField);
            SelectLoadHint = view.FindViewById<ImageView>(Resource.Id.Edit_Loading_SelectLoadHint);

            SelectTypeField = view.FindViewById<Spinner>(Resource.Id.Edit_Loading_SelectTypeField);
            SelectTypeHint = view.FindViewById<ImageView>(Resource.Id.Edit_Loading_SelectTypeHint);

            LoadValueField = view.FindViewById<EditText>(Resource.Id.Edit_Loading_LoadValueField);
            LoadValueHint = view.FindViewById<ImageView>(Resource.Id.Edit_Loading_LoadValueHint);

            LoadValue2Field = view.FindViewById<EditText>(Resource.Id.Edit_Loading_LoadValue2Field);
            LoadValue2Hint = view.FindViewById<ImageView>(Resource.Id.Edit_Loading_LoadValue2Hint);


            SelectOnSpanField = view.FindViewById<Spinner>(Resource.Id.Edit_Loading_TargetEdges);
            SelectOnSpanHint = view.FindViewById<ImageView>(Resource.Id.Edit_Loading_TargetEdgesHint);

            LoadStartField = view.FindViewById<EditText>(Resource.Id.Edit_Loading_StartPointField);
            LoadStartHint = view.FindViewById<ImageView>(Resource.Id.Edit_Loading_StartPointHint);

            LoadSpanField = view.FindViewById<EditText>(Resource.Id.Edit_Loading_LengthField);
            LoadSpanHint = view.FindViewById<ImageView>(Resource.Id.Edit_Loading_LengthHint);

            LoadPositionField = view.FindViewById<EditText>(Resource.Id.Edit_Loading_PositionField);
            LoadPositionHint = view.FindViewById<ImageView>(Resource.Id.Edit_Loading_PositionHint);


            SelectDirectionField = view.FindViewById<Spinner>(Resource.Id.Edit_Loading_SelectDirectionField);
            SelectDirectionHint = view.FindViewById<ImageView>(Resource.Id.Edit_Loading_SelectDirectionHint);

            LoadAngleField = view.FindViewById<EditText>(Resource.Id.Edit_Loading_AngleField);
            LoadAngleHint = view.FindViewById<ImageView>(Resource.Id.Edit_Loading_AngleHint);

            LoadValueTitle = view.FindViewById<TextView>(Resource.Id.Edit_Loading_LoadValueTitle);
            LoadValue2Title = view.FindViewById<TextView>(Resource.Id.Edit_Loading_LoadValue2Title);

            LoadValue2Panel = view.FindViewById<LinearLayout>(Resource.Id.Edit_Loading_Panel_2ndLoadValue);
            StartPointPanel = view.FindViewById<LinearLayout>(Resource.Id.Edit_Loading_Panel_StartPoint);
            SpanLengthPanel = view.FindViewById<LinearLayout>(Resource.Id.Edit_Loading_Panel_Length);
            PositionPanel = view.FindViewById<LinearLayout>(Resource.Id.Edit_Loading_Panel_Position);
            DirectionPanel = view.FindViewById<LinearLayout>(Resource.Id.Edit_Loading_Panel_Direction);
            AnglePanel = view.FindViewById<LinearLayout>(Resource.Id.Edit_Loading_Panel_Angle);


            NewButton = view.FindViewById<TextView>(Resource.Id.Edit_Loading_Button_New);
            DeleteButton = view.FindViewById<TextView>(Resource.Id.Edit_Loading_Button_Delete);
        }

        #region Event Handlers

        #region Field Initializations

        // Get references to all input fields and attach their event handlers
        private void InitializeFields(View view)
        {
            // Each input and hint view passes through the matching InitializeField overload, which
            // attaches its handlers and returns it. Titles and panels only need references.
            SelectLoadField = InitializeField(view.FindViewById<Spinner>(Resource.Id.Edit_Loading_SelectLoadField));
            SelectLoadHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.Edit_Loading_SelectLoadHint));

            SelectTypeField = InitializeField(view.FindViewById<Spinner>(Resource.Id.Edit_Loading_SelectTypeField));
            SelectTypeHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.Edit_Loading_SelectTypeHint));

            LoadValueField = InitializeField(view.FindViewById<EditText>(Resource.Id.Edit_Loading_LoadValueField));
            LoadValueHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.Edit_Loading_LoadValueHint));

            LoadValue2Field = InitializeField(view.FindViewById<EditText>(Resource.Id.Edit_Loading_LoadValue2Field));
            LoadValue2Hint = InitializeField(view.FindViewById<ImageView>(Resource.Id.Edit_Loading_LoadValue2Hint));

            SelectOnSpanField = InitializeField(view.FindViewById<Spinner>(Resource.Id.Edit_Loading_TargetEdges));
            SelectOnSpanHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.Edit_Loading_TargetEdgesHint));

            LoadStartField = InitializeField(view.FindViewById<EditText>(Resource.Id.Edit_Loading_StartPointField));
            LoadStartHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.Edit_Loading_StartPointHint));

            LoadSpanField = InitializeField(view.FindViewById<EditText>(Resource.Id.Edit_Loading_LengthField));
            LoadSpanHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.Edit_Loading_LengthHint));

            LoadPositionField = InitializeField(view.FindViewById<EditText>(Resource.Id.Edit_Loading_PositionField));
            LoadPositionHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.Edit_Loading_PositionHint));

            SelectDirectionField = InitializeField(view.FindViewById<Spinner>(Resource.Id.Edit_Loading_SelectDirectionField));
            SelectDirectionHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.Edit_Loading_SelectDirectionHint));

            LoadAngleField = InitializeField(view.FindViewById<EditText>(Resource.Id.Edit_Loading_AngleField));
            LoadAngleHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.Edit_Loading_AngleHint));

            LoadValueTitle = view.FindViewById<TextView>(Resource.Id.Edit_Loading_LoadValueTitle);
            LoadValue2Title = view.FindViewById<TextView>(Resource.Id.Edit_Loading_LoadValue2Title);

            LoadValue2Panel = view.FindViewById<LinearLayout>(Resource.Id.Edit_Loading_Panel_2ndLoadValue);
            StartPointPanel = view.FindViewById<LinearLayout>(Resource.Id.Edit_Loading_Panel_StartPoint);
            SpanLengthPanel = view.FindViewById<LinearLayout>(Resource.Id.Edit_Loading_Panel_Length);
            PositionPanel = view.FindViewById<LinearLayout>(Resource.Id.Edit_Loading_Panel_Position);
            DirectionPanel = view.FindViewById<LinearLayout>(Resource.Id.Edit_Loading_Panel_Direction);
            AnglePanel = view.FindViewById<LinearLayout>(Resource.Id.Edit_Loading_Panel_Angle);

            NewButton = view.FindViewById<TextView>(Resource.Id.Edit_Loading_Button_New);
            // Clicks go straight to the action methods. Whether the buttons can be clicked is
            // controlled by RefreshDisplay.
            NewButton.Click += (sender, e) =>
            {
                CreateNewLoad();
            };

            DeleteButton = view.FindViewById<TextView>(Resource.Id.Edit_Loading_Button_Delete);
            DeleteButton.Click += (sender, e) =>
            {
                DeleteSelectedLoad();
            };

            // Swap the start and end values of the selected UVL
            view.FindViewById<ImageView>(Resource.Id.Edit_Loading_FlipUVLValues).Click += (sender, e) =>
            {
                // Swaps the selected UVL's end values through the validating setter. The start
                // value is saved first, because the first call overwrites it: with start 5 and end
                // 0, the first call sets start to 0 and the second sets end to 5. Auto-correction
                // notices are discarded, and both fields are then re-read from the load so they
                // show what the setter kept.
                int SelectedEditLoadIndex = Database.Project.ActiveEdits[EditBeamName].SelectedLoadIndex;
                int SelectedEditLoadcaseIndex = Database.Project.ActiveEdits[EditBeamName].SelectedLoadcaseIndex;
                Beam SelectedEditItem = Database.Project.ActiveEdits[EditBeamName].EditParameters;
                Beam.Load FlipLoad = SelectedEditItem.BeamLoadcases[SelectedEditLoadcaseIndex].Loading[SelectedEditLoadIndex];
                decimal StartValue = FlipLoad.UVLStartValue; string Notice;
                FlipLoad.ValidateUVLValueChange(true, FlipLoad.UVLEndValue, out Notice); FlipLoad.ValidateUVLValueChange(false, StartValue, out Notice);

                RefreshFieldValue(SelectedEditItem, Resource.Id.Edit_Loading_LoadValueField);
                RefreshFieldValue(SelectedEditItem, Resource.Id.Edit_Loading_LoadValue2Field);
                Toast.MakeText(Android.App.Application.Context, "Load Values Flipped!", ToastLength.Short).Show();
                Database.Project.ActiveEdits[EditBeamName].ChangesMade = true;
            };
        }

        private EditText InitializeField(EditText NewField)
        {
            // Any text change, whether typed or set in code, marks the field as the one with
            // focus.
            NewField.AfterTextChanged += (sender, e) => 
            {
                // Set this field as the one with the current focus
                SetFocussedEditField((EditText)sender);
            };

            // The updating of a changed field will occur before focus is received by another field
            NewField.Touch += ((sender, e) =>
            {
                // Touching a field first commits the pending text of the previously focused field.
                // Handled = false lets the touch continue, so the touched field still receives
                // focus.
                EditText ThisField = (EditText)sender;

                if (IsEditWithFocusChanged())
                {
                    // Validate and Apply changes to Ref if true.
                    ValidateAndApplyTextChanges(ThisField, false);
                }
                e.Handled = false;
            });

            NewField.FocusChange += Event_FocusChange;
            return NewField;
        }

        private Spinner InitializeField(Spinner NewField)
        {
            // The same commit-before-focus rule applies to spinners: the pending edit field is
            // applied before the touch reaches the spinner.
            NewField.Touch += ((sender, e) =>
            {
                if (IsEditWithFocusChanged())
                {
                    // Validate and Apply changes to Ref if true.
                    ValidateAndApplyTextChanges(EditFieldWithFocus, false);
                }
                e.Handled = false;
            });

            // Selections reach Event_SpinnerItemSelected whether the user made them or they came
            // from SetSelection and new adapters; the block count filters out the second kind.
            NewField.ItemSelected += Event_SpinnerItemSelected;
            return NewField;
        }

        private ImageView InitializeField(ImageView NewField)
        {
            // Hint icons show the text in their Tag as a dialog when clicked.
            NewField.Click += Event_Click;
            return NewField;
        }

        #endregion

        #region Field Registration

        // For registering edit fields
        private void RegisterField(EditText InputField, bool Nullify)
        {
            // With Nullify set, the field's text, hint and validator are cleared. With Nullify
            // false, a plain text validator with an empty value and no uniqueness list is
            // registered instead.
            if (Nullify)
            {
                InputField.Text = "";
                InputField.Hint = "";
                InputField.Tag = null;
                return;
            }

            RegisterField(InputField, "", "", "", null);
        }

        private void RegisterField(EditText InputField, string TextValue, string NullErrorMessage = "", string NotUniqueErrorMessage = "", List<string> IsUniqueCheckList = null)
        {
            // Non-numeric registration. The validator is created with the value and optional null
            // and uniqueness messages, and the field shows the text that UpdateValue returns for
            // the field's current focus state.
            InputFieldValidator Validator = new InputFieldValidator(InputField.Id, TextValue, NullErrorMessage, NotUniqueErrorMessage, IsUniqueCheckList);
            InputField.Text = Validator.UpdateValue(TextValue, InputField.HasFocus); // Validate value and update field

            InputField.Tag = Validator;
        }

        private void RegisterField(EditText InputField, string RawValue, Units Formatter = null, Quantities Format = Quantities.None, string NotNumberErrorMessage = "", string NonDecimalErrorMessage = "", string OutOfRangeErrorMessage = "", decimal MinValue = 0m, decimal MaxValue = 0m)
        {
            // The validator starts with an empty check list, and the text is set before checks are
            // added: the raw value while the field has focus, the formatted value otherwise. A
            // check is added only for each non-empty message. A validator left with no checks is
            // skipped by ValidateAndApplyTextChanges and Event_FocusChange.
            InputFieldValidator Validator = new InputFieldValidator(InputField.Id, RawValue, new List<InputFieldCheck>(), Formatter, Format, MinValue, MaxValue);
            InputField.Text = InputField.HasFocus ? Validator.CurrentValue() : Validator.CurrentValueFormatted();

            // Add checks
            if (!string.IsNullOrEmpty(NotNumberErrorMessage))
                Validator.ValidationChecks.Add(new InputFieldCheck(InputFieldCheck.InputCheckTypes.MustBeNumber, NotNumberErrorMessage));

            if (!string.IsNullOrEmpty(NonDecimalErrorMessage))
                Validator.ValidationChecks.Add(new InputFieldCheck(InputFieldCheck.InputCheckTypes.MustBeInteger, NonDecimalErrorMessage));

            if (!string.IsNullOrEmpty(OutOfRangeErrorMessage))
                Validator.ValidationChecks.Add(new InputFieldCheck(InputFieldCheck.InputCheckTypes.NumberWithinRange, OutOfRangeErrorMessage));

            InputField.Tag = Validator;
        }

        // For registering getter fields
        private void RegisterField(Spinner InputField, List<string> DropDownItems, int SelectedIndex)
        {
            // A new adapter is built on every call, and the selection is set afterwards;
            // SelectedIndex is 0-based. Each call can raise an ItemSelected callback, which is why
            // callers set LoadTabBlockFlag to the number of spinners they register.
            ArrayAdapter SpinnerAdapter = new ArrayAdapter(Android.App.Application.Context, Resource.Layout.Spin_DropDownItem, DropDownItems);
            SpinnerAdapter.SetDropDownViewResource(Resource.Layout.Spin_DropDownItem);
            InputField.Adapter = SpinnerAdapter;
            InputField.SetSelection(SelectedIndex);
        }

        // For registering info hint fields
        private void RegisterField(ImageView InputHint, string HintTitle, string HintMessage)
        {
            // Event_Click splits on the '|' separator and shows piece 0 as the title and piece 1
            // as the message.
            InputHint.Tag = HintTitle + "|" + HintMessage;
        }

        #endregion 

        // Action Buttons
        private void CreateNewLoad()
        {
            // Adds a point load of 10 to the selected loadcase at mid-span of the last beam
            // segment; a 6 m span puts it at 3 m. It warns when that span's loading is crowded,
            // passes the new load to the loadcase's FindFreePointForSpotLoad, then selects it and
            // rebuilds the display. A loadcase must be selected, which RefreshDisplay enforces by
            // disabling NEW otherwise.
            Beam RefSource = Database.Project.ActiveEdits[EditBeamName].EditParameters;
            Beam.Loadcase DestEditLoadcase = RefSource.BeamLoadcases[Database.Project.ActiveEdits[EditBeamName].SelectedLoadcaseIndex];
            Beam.Segment LastSpan = RefSource.BeamSegments.LastSegment();
            Beam.Load NewLoad = DestEditLoadcase.Loading.Add(Beam.Load.Types.PointLoad, 10, new Beam.Load.LoadOrientation(LastSpan, LastSpan.Length / 2), LastSpan, "");

            if (DestEditLoadcase.Loading.IsSpanLoadingCrowded(LastSpan.Index))
            {
                Utility.ShowAlert(Database.Home, "INPUT WARNING!",
                    "The loading conditions on the beam span is tightly packed. Consider revising your load arrangements.", "OK");
            }
            DestEditLoadcase.FindFreePointForSpotLoad(NewLoad);
            Database.Project.ActiveEdits[EditBeamName].ChangesMade = true;
            Database.Project.ActiveEdits[EditBeamName].SelectedLoadIndex = NewLoad.Index;
            
            RefreshDisplay();
            Toast.MakeText(Android.App.Application.Context, "New Load Created!", ToastLength.Short).Show();
        }

        /// <summary>
        /// Asks for confirmation, naming the load and its formatted value. Answering NO changes
        /// nothing.
        /// </summary>
        private async void DeleteSelectedLoad()
        {
            Beam RefSource = Database.Project.ActiveEdits[EditBeamName].EditParameters;
            Beam.Loadcase EditLoadcase = RefSource.BeamLoadcases[Database.Project.ActiveEdits[EditBeamName].SelectedLoadcaseIndex];
            Beam.Load DeleteLoad = EditLoadcase.Loading[Database.Project.ActiveEdits[EditBeamName].SelectedLoadIndex];
            if (await Utility.ShowPrompt(Database.Home, "Delete Load?", "Are you sure you want to delete " +
                DeleteLoad.Name(false) + " (" + DeleteLoad.FormattedValue(Database.Settings.GetQuantityFormatter().Format, Database.Settings.LoadFormat) + ")?", "YES", "NO"))
            {
                // The next selection is the previous load. If the deleted load was the first,
                // Count - 1 is taken, read before removal. Deleting load 2 of 3 gives index 1,
                // deleting load 1 of 3 gives index 2, and deleting the only load gives 0, which
                // RefreshDisplay shows as the empty state.
                int AdjustRecentSelected = Database.Project.ActiveEdits[EditBeamName].SelectedLoadIndex - 1;
                if (AdjustRecentSelected <= 0)
                    AdjustRecentSelected = EditLoadcase.Loading.Count - 1;

                EditLoadcase.Loading.Remove(DeleteLoad.Index);
                Database.Project.ActiveEdits[EditBeamName].ChangesMade = true;

                Database.Project.ActiveEdits[EditBeamName].SelectedLoadIndex = AdjustRecentSelected;
                RefreshDisplay();
                Toast.MakeText(Android.App.Application.Context, "Load Deleted!", ToastLength.Short).Show();
            }
        }
     
        // Speculatively validate any ongoing input changes to prevent errors when user switches focus to another input field before actually hitting ENTER key
        private string ValidateAndApplyTextChanges(EditText EditField, bool Enforce = false)
        {
            // Returns an empty string when the value is applied or unchanged, and a message
            // otherwise. Unless Enforce is set, it refuses when this tab is not the pager's
            // current item. It always refuses when the block flag is -1, as it is after OnLeaving.
            string ErrorMessage = "";
            if (!IsSessionValid() && !Enforce)
                return "Operation is invalid!";

            if (Database.Project.ActiveEdits[EditBeamName].LoadTabBlockFlag == -1)
                return "Operation is not allowed!";

            InputFieldValidator EditValidate = (InputFieldValidator)EditField.Tag;
            // Fields with no validator, such as those cleared in the empty state, or with no
            // checks need no validation.
            if (EditValidate == null || EditValidate.ValidationChecks.Count == 0)
                return "";

            // Only proceed to update Ref value if the input data has actually changed
            if (EditField.Text == EditValidate.CurrentValue() || EditField.Text == EditValidate.CurrentValueFormatted())
            {
                // Value not changed so adjust number format
                EditField.Text = EditValidate.UpdateValue(EditValidate.CurrentValue(), EditField.HasFocus);
            } else
            {
               
                // On success the validator holds the accepted text in Value, which UpdateBeamValue
                // applies by the field's Id; on failure a toast shows the message. In both cases
                // the field is then reset from the validator's current value, so rejected text is
                // discarded.
                ErrorMessage = EditValidate.ValidateForErrorMessage(EditField.Text);
                if (string.IsNullOrEmpty(ErrorMessage))
                {
                    // No error so proceed to apply the changes to Ref Object.
                    UpdateBeamValue(EditValidate.ID, EditValidate.Value);
                } else Toast.MakeText(Database.Home, ErrorMessage, ToastLength.Short).Show();

                // Reset field to current value
                EditField.Text = EditValidate.UpdateValue(EditValidate.CurrentValue(), EditField.HasFocus);
            }

            return ErrorMessage;
        }

        // Set the appropriate property of the source Beam Object with validated and formatted new value
        private void UpdateBeamValue(int ID, string NewValue)
        {
            // Writes one validated value, keyed by the view Id, into the selected load. Spinner
            // values arrive as 0-based row numbers in text form and become 1-based indexes or enum
            // values by adding 1; for example, row 1 of the type picker sets enum value 2.
            // Choosing a load only moves the selection, so that case returns before ChangesMade is
            // set.
            if (ID == Resource.Id.Edit_Loading_SelectLoadField)
            {
                Database.Project.ActiveEdits[EditBeamName].SelectedLoadIndex = int.Parse(NewValue) + 1; // All backend numbering starts from 1 rather than 0
                RefreshDisplay();
                return; // No need to auto-adjust values when the edit field was not a true change to the Ref
            }

            // Use these variables to acces current Beam data to be used/manipulated by UI 
            string AutoCorrectError = "";
            int SelectedEditLoadIndex = Database.Project.ActiveEdits[EditBeamName].SelectedLoadIndex;
            int SelectedEditLoadcaseIndex = Database.Project.ActiveEdits[EditBeamName].SelectedLoadcaseIndex;
            Beam SelectedEditItem = Database.Project.ActiveEdits[EditBeamName].EditParameters;
            // Indexes the selected load directly, so a load and a loadcase must be selected
            // whenever any field other than the load picker changes.
            Beam.Load EditLoad = SelectedEditItem.BeamLoadcases[SelectedEditLoadcaseIndex].Loading[SelectedEditLoadIndex];
            
            // Check the value whether it can cause performance problems
            InputWarningCheck(ID, NewValue);

            // Properties whose values are saved as Indexes of string array pickers must convert the returned String Value from Picker Array using Index.as int
            switch (ID)
            {
                // A type change alters which fields and panels apply, so the whole display is
                // rebuilt rather than single fields.
                case Resource.Id.Edit_Loading_SelectTypeField:
                    EditLoad.Type = (Beam.Load.Types) (int.Parse(NewValue) + 1); // Change instant
                    Toast.MakeText(Android.App.Application.Context, "Several Load Properties Adjusted!", ToastLength.Short).Show();
                    RefreshDisplay();
                    break;
                // Moving the load to another span re-reads all three positional fields from the
                // orientation afterwards.
                case Resource.Id.Edit_Loading_TargetEdges:
                    EditLoad.OnSpan = SelectedEditItem.BeamSegments[int.Parse(NewValue) + 1];
                    Toast.MakeText(Android.App.Application.Context, "Several Load Properties Adjusted!", ToastLength.Short).Show();
                    RefreshFieldValue(SelectedEditItem, RefreshValues_OnSpanChange);
                    break;
                case Resource.Id.Edit_Loading_StartPointField:
                    // Start and position both write DistanceFromLeft through a validating setter,
                    // which may auto-correct the value and return a notice for a toast.
                    EditLoad.Orientation.ValidateDistanceFromLeftChange(Decimal.Parse(NewValue), out AutoCorrectError);
                    if (!String.IsNullOrEmpty(AutoCorrectError))
                        Toast.MakeText(Android.App.Application.Context, AutoCorrectError, ToastLength.Short).Show();
                    RefreshFieldValue(SelectedEditItem, RefreshValues_OnSpanChange);
                    break;
                case Resource.Id.Edit_Loading_LengthField:
                    EditLoad.Orientation.ValidateDistributedLoadSpanChange(Decimal.Parse(NewValue), out AutoCorrectError);
                    if (!String.IsNullOrEmpty(AutoCorrectError))
                        Toast.MakeText(Android.App.Application.Context, AutoCorrectError, ToastLength.Short).Show();
                    RefreshFieldValue(SelectedEditItem, RefreshValues_OnSpanChange);
                    break;
                case Resource.Id.Edit_Loading_PositionField:
                    EditLoad.Orientation.ValidateDistanceFromLeftChange(Decimal.Parse(NewValue), out AutoCorrectError);
                    if (!String.IsNullOrEmpty(AutoCorrectError))
                        Toast.MakeText(Android.App.Application.Context, AutoCorrectError, ToastLength.Short).Show();
                    RefreshFieldValue(SelectedEditItem, RefreshValues_OnSpanChange);
                    break;
                case Resource.Id.Edit_Loading_SelectDirectionField:
                    // Direction is set directly, without validation or refresh; row 0 gives enum
                    // value 1.
                    EditLoad.Orientation.Direction = (Beam.Load.Directions)(int.Parse(NewValue) + 1); // Change instant
                    break;
                case Resource.Id.Edit_Loading_AngleField:
                    EditLoad.Orientation.ValidateAngleChange(Decimal.Parse(NewValue), out AutoCorrectError);
                    if (!String.IsNullOrEmpty(AutoCorrectError))
                        Toast.MakeText(Android.App.Application.Context, AutoCorrectError, ToastLength.Short).Show();
                    RefreshFieldValue(SelectedEditItem, Resource.Id.Edit_Loading_AngleField);
                    break;
                case Resource.Id.Edit_Loading_LoadValueField:
                    // A UVL start value goes through the validating setter and is then re-read.
                    // Other types store the parsed value as it is and rebuild the load picker,
                    // whose entries are generated with the quantity formatter and load format.
                    if (EditLoad.Type == Beam.Load.Types.UVL)
                    {
                        EditLoad.ValidateUVLValueChange(true, Decimal.Parse(NewValue), out AutoCorrectError);
                        if (!String.IsNullOrEmpty(AutoCorrectError))
                            Toast.MakeText(Android.App.Application.Context, AutoCorrectError, ToastLength.Short).Show();
                        RefreshFieldValue(SelectedEditItem, Resource.Id.Edit_Loading_LoadValueField);
                    } else
                    {
                        // Update the load value
                        EditLoad.Value = Decimal.Parse(NewValue);
                        UpdateLoadNames();
                    }

                    break;
                case Resource.Id.Edit_Loading_LoadValue2Field: // Exclusive to UVL
                    EditLoad.ValidateUVLValueChange(false, Decimal.Parse(NewValue), out AutoCorrectError);
                    if (!String.IsNullOrEmpty(AutoCorrectError))
                        Toast.MakeText(Android.App.Application.Context, AutoCorrectError, ToastLength.Short).Show();
                    RefreshFieldValue(SelectedEditItem, Resource.Id.Edit_Loading_LoadValue2Field);
                    break;
            }

            // If we have landed this far then there have been true (+ve) autocorrections. 
            Database.Project.ActiveEdits[EditBeamName].ChangesMade = true;
        }

        /// <summary>
        /// Only the two load value fields are checked; for every other Id both numbers stay 0 and
        /// no warning is raised. A value of 2,000,000 exceeds the 1,000,000 limit and shows an
        /// alert, and UpdateBeamValue still goes on to apply it, because the hard range limit is
        /// MAX_INT_NUM.
        /// </summary>
        private void InputWarningCheck(int ID, string NewValue)
        {
            decimal MaxValueLimit = 0;
            decimal NewFieldValue = 0;
            if (ID == Resource.Id.Edit_Loading_LoadValueField || ID == Resource.Id.Edit_Loading_LoadValue2Field)
            {
                MaxValueLimit = 1000000;
                NewFieldValue = Decimal.Parse(NewValue);
            }

            if (NewFieldValue > MaxValueLimit)
            {
                // Show the warning dialogue
                Utility.ShowAlert(Database.Home, "WARNING!!!",
                        "Using large input values can significantly reduce the performance of your device and make the app unusable.", "OK");
            }
        }

        // Get the appropriate data from passed Source (Beam) and set its value to the appropriate field
        private void RefreshFieldValue(Beam Source, int ID, int SetCallbackBlocking = 0)
        {
            // Re-reads one property of the selected load into its control. Text fields go through
            // their validator's UpdateValue, so the number format follows the field's focus state,
            // and spinners get a 0-based selection. A positive SetCallbackBlocking sets the block
            // count first; the default of 0 leaves the count unchanged.
            int SelectedEditLoadIndex = Database.Project.ActiveEdits[EditBeamName].SelectedLoadIndex;
            int SelectedEditLoadcaseIndex = Database.Project.ActiveEdits[EditBeamName].SelectedLoadcaseIndex;
            Beam SelectedEditItem = Database.Project.ActiveEdits[EditBeamName].EditParameters;
            Beam.Load EditLoad = SelectedEditItem.BeamLoadcases[SelectedEditLoadcaseIndex].Loading[SelectedEditLoadIndex];

            if (SetCallbackBlocking > 0) Database.Project.ActiveEdits[EditBeamName].LoadTabBlockFlag = SetCallbackBlocking; // Block callbacks when the UI changes to refect 
            switch (ID)
            {
                case Resource.Id.Edit_Loading_SelectLoadField:
                    SelectLoadField.SetSelection(SelectedEditLoadIndex - 1);
                    break;
                case Resource.Id.Edit_Loading_SelectTypeField:
                    SelectLoadField.SetSelection((int)EditLoad.Type - 1);
                    break;
                case Resource.Id.Edit_Loading_LoadValueField:
                    LoadValueField.Text = ((InputFieldValidator)LoadValueField.Tag).UpdateValue((EditLoad.Type == Beam.Load.Types.UVL) ? EditLoad.UVLStartValue.ToString() : EditLoad.Value.ToString(), LoadValueField.HasFocus);
                    break;
                case Resource.Id.Edit_Loading_LoadValue2Field: // Exclusive to UVL
                    LoadValue2Field.Text = ((InputFieldValidator)LoadValue2Field.Tag).UpdateValue(EditLoad.UVLEndValue.ToString(), LoadValue2Field.HasFocus);
                    break;
                case Resource.Id.Edit_Loading_TargetEdges:
                    SelectOnSpanField.SetSelection(EditLoad.OnSpan.Index - 1);
                    break;
                case Resource.Id.Edit_Loading_StartPointField:
                    // The positional fields may have no validator after the empty-state branch and
                    // are skipped then. RefreshValues_OnSpanChange sends all three, whatever the
                    // load type.
                    if (LoadStartField.Tag != null)
                        LoadStartField.Text = ((InputFieldValidator)LoadStartField.Tag).UpdateValue(EditLoad.Orientation.DistanceFromLeft.ToString(), LoadStartField.HasFocus);
                    break;
                case Resource.Id.Edit_Loading_LengthField:
                    if (LoadSpanField.Tag != null)
                        LoadSpanField.Text = ((InputFieldValidator)LoadSpanField.Tag).UpdateValue(EditLoad.Orientation.Span.ToString(), LoadSpanField.HasFocus);
                    break;
                case Resource.Id.Edit_Loading_PositionField:
                    if (LoadPositionField.Tag != null)
                        LoadPositionField.Text = ((InputFieldValidator)LoadPositionField.Tag).UpdateValue(EditLoad.Orientation.DistanceFromLeft.ToString(), LoadPositionField.HasFocus);
                    break;
                case Resource.Id.Edit_Loading_SelectDirectionField:
                    SelectDirectionField.SetSelection((int)EditLoad.Orientation.Direction - 1);
                    break;
                case Resource.Id.Edit_Loading_AngleField:
                    LoadAngleField.Text = ((InputFieldValidator)LoadAngleField.Tag).UpdateValue(EditLoad.Orientation.InclineAngle.ToString(), LoadAngleField.HasFocus);
                    break;
            }
        }

        // Refresh multiple fields
        private void RefreshFieldValue(Beam Source, List<int> IDs, int SetCallbackBlocking = 0)
        {
            // The block count, if given, is set once for the whole batch; the single-field calls
            // receive no count of their own.
            if (SetCallbackBlocking > 0) Database.Project.ActiveEdits[EditBeamName].LoadTabBlockFlag = SetCallbackBlocking;

            foreach (int ID in IDs)
                RefreshFieldValue(Source, ID);
        }

        #region Event Handlers
        private void Event_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            // Gaining focus marks the field as focused unless the tab is shut off (-1). Work then
            // stops if the pager shows another tab or the flag is -1. On gaining focus, the raw
            // current value replaces the formatted text for editing. On losing focus, unchanged
            // text is only reformatted, while changed text is validated, applied if valid, and
            // then replaced by the formatted current value either way.
            EditText Field = (EditText)sender;
            // Automatically format the focussed field for editing and reset it after it looses focus as well as validate its input
            if (e.HasFocus && Database.Project.ActiveEdits.ContainsKey(EditBeamName) && Database.Project.ActiveEdits[EditBeamName].LoadTabBlockFlag != -1)
                SetFocussedEditField(Field);

            if (!IsSessionValid()) return;

            // Dont even think about doing any work if a collective update is expected
            if (Database.Project.ActiveEdits[EditBeamName].LoadTabBlockFlag == -1) // During updates the system (automatically) cuts off processing of changes on input fields
                return;

            InputFieldValidator EditValidate = (InputFieldValidator)Field.Tag;
            if (EditValidate == null || EditValidate.ValidationChecks.Count == 0)
                return;

            if (e.HasFocus)
            {
                // Always tamper with visible amounts of data when the field is focussed
                Field.Text = EditValidate.CurrentValue();
            } else 
            {
                // Only proceed to update beam object with new value and all other relevant changes if the value has changed from when it gained focus
                if (Field.Text == EditValidate.CurrentValue() || Field.Text == EditValidate.CurrentValueFormatted())
                    Field.Text = EditValidate.UpdateValue(EditValidate.CurrentValue(), false); // Value not changed so adjust number format
                else
                {
                    if (EditValidate.Validate(Field.Text, false, true))
                    {
                        // Validation passed so update data to relevant objects
                        UpdateBeamValue(EditValidate.ID, EditValidate.Value);
                    }

                    // In all cases remember to reset the value of the input field back to the most recent source object and adjust its number format
                    Field.Text = EditValidate.UpdateValue(EditValidate.CurrentValue(), false);
                }
            }
        }

        private void Event_SpinnerItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            // The selected row number is passed as text, matching how UpdateBeamValue parses
            // spinner values. Selections raised during a refresh are consumed by IsEventAllowed,
            // which decrements the block count.
            if (!IsSessionValid()) return;

            if (!IsEventAllowed()) return;

            Spinner picker = (Spinner)sender;
            UpdateBeamValue(picker.Id, e.Position.ToString());
        }

        private void Event_Click(object sender, EventArgs e)
        {
            // Before a hint dialog opens, any pending text in the focused field is committed, so
            // opening a hint does not leave an edit unapplied.
            if (!IsSessionValid()) return;

            // Automagically check for editing first
            if (IsEditWithFocusChanged())
            {
                // Validate and Apply changes to Ref if true.
                ValidateAndApplyTextChanges(EditFieldWithFocus);
            }

            // The tag has the form title|message, as written by the hint overload of
            // RegisterField.
            string[] TitleMsg = ((ImageView)sender).Tag.ToString().Split(char.Parse("|"));
            Utility.ShowAlert(Database.Home, TitleMsg[0], TitleMsg[1], "OK");
        }
     
        #endregion

        #region UI Housekeeping
        private void UpdateLoadNames()
        {
            // Called after a non-UVL value change, because the picker entries are generated from
            // the loads with the quantity formatter.
            Database.Project.ActiveEdits[EditBeamName].LoadTabBlockFlag = 1; // Since we do not want to update the actual field that called for this, we block just one level of callback
            Units QuantityFormatter = Database.Settings.GetQuantityFormatter();
            RegisterField(SelectLoadField, Database.Project.ActiveEdits[EditBeamName].EditParameters.BeamLoadcases[Database.Project.ActiveEdits[EditBeamName].SelectedLoadcaseIndex].Loading.GenerateLoadNames(QuantityFormatter.Format, Database.Settings.LoadFormat, "Load"), Database.Project.ActiveEdits[EditBeamName].SelectedLoadIndex - 1);
        }
       
        // Avoid execution of callback events whenever number of blocked events is positive. During beam parameter updates, more events are blocked, <0.
        private bool IsEventAllowed()
        {
            // A positive count is used up one event at a time. With 3 set by RefreshDisplay, the
            // next three callbacks are rejected and the fourth is allowed. A count of -1 rejects
            // every callback without being changed, and 0 allows all of them.
            if (Database.Project.ActiveEdits[EditBeamName].LoadTabBlockFlag > 0)
            {
                Database.Project.ActiveEdits[EditBeamName].LoadTabBlockFlag--;
                return false; // We cant just rely on the inbuilt events checker boolean Object as there will crashes
            }

            if (Database.Project.ActiveEdits[EditBeamName].LoadTabBlockFlag == -1)
                return false;

            return true;
        }

        // Check if the session is still the one we initially intended to be active, prevents crashes at times when the host switches to another tab immediately it is loaded
        private bool IsSessionValid()
        {
            // The session is valid only while the beam's edit session exists and the pager's
            // current item equals this fragment's Position. For example, the fragment at position
            // 2 ignores events while tab 1 is shown.
            if (!Database.Project.ActiveEdits.ContainsKey(EditBeamName) || Database.EditTabs.CurrentItem != Position)
                return false;

            return true;
        }

        private bool IsEditWithFocusChanged()
        {
            return EditFieldChanged(EditFieldWithFocus);
        }

        private bool EditFieldChanged(EditText CheckField)
        {
            // Compares against the raw CurrentValue only, so a field showing the formatted value
            // also counts as changed; ValidateAndApplyTextChanges then recognises the formatted
            // text and only reformats it. A missing field or missing validator counts as
            // unchanged.
            if (CheckField == null || CheckField.Tag == null || ((InputFieldValidator)CheckField.Tag).CurrentValue() == CheckField.Text)
               return false;

            return true;
        }

        /* Set the value of the field with the current (active) focus within the edit form
         * This value shall be used to track the current field and can be used to validate, 
         * restore or recall custom or unsaved values.
         */
        private void SetFocussedEditField(EditText UseField)
        {
            // The field is also stored in the session when the session exists, so HasInputErrors
            // and OnLeaving can reach it.
            EditFieldWithFocus = UseField;
            if (Database.Project.ActiveEdits.ContainsKey(EditBeamName))
                Database.Project.ActiveEdits[EditBeamName].EditFieldWithFocus = UseField;
        }

        // For sanity checks, important to avoid a whole list of unexplainable errors.
        private bool SavedStateValid(Bundle SavedState)
        {
            if (SavedState == null)
                return false;
            // GetInt with a default of -1 treats a bundle that lacks Position the same as one
            // saved by an unpositioned fragment.
            if (SavedState.GetInt("Position", -1) == -1)
                return false;

            return true;
        }

        // Get references to the position of this form and father edit form
        private void FindFragmentParameters(out int FragmentPosition, out string EditName)
        {
            // The position is whatever the adapter's GetItemPosition returns for this fragment,
            // and the beam name is the one the adapter holds.
            EditTabPagerAdapter ParentAdapter = (EditTabPagerAdapter)Database.EditTabs.Adapter;
            FragmentPosition = ParentAdapter.GetItemPosition(this);
            EditName = ParentAdapter.EditName;
        }
        #endregion
        #endregion
        #endregion
    }
}
