using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;

using Math = System.Math;
using Environment = System.Environment;
using ST = System.Threading;

namespace BeamAnalysisGlobal
{
    public class EditLoadcaseFragment : Android.Support.V4.App.Fragment, EditTabPagerAdapter.IEditBeamTab
    {
        //Class constants
        private const int MAX_INT_NUM = 999999999;
        private static readonly decimal MAX_NUM = 9999999999999M;

        //Class name strings
        private readonly string NEWLINE = Environment.NewLine;
        private readonly string PARAGRAPH = Environment.NewLine + Environment.NewLine;

        //User input fields
        private Spinner SelectLoadcaseField;
        private ImageView SelectLoadcaseHint;

        private EditText LoadcaseTitleField;
        private ImageView LoadcaseTitleHint;

        private SwitchCompat UseInAnalysisField;

        private Spinner SelectPlotStyleField;
        private ImageView SelectPlotStyleHint;

        private Spinner SelectPlotColorField;
        private ImageView SelectPlotColorHint;

        private TextView NewButton;
        private TextView DeleteButton;

        //Plot Styles list
        private List<string> PlotStyles = new List<string> { "Solid", "Pattern" };

        //Fragment identification constants & properties
        public readonly string ID = "Edit Loadcase";
        public int Position = -1;
        public string EditBeamName = "";

        //Fragment view
        private View FragmentView
        {
            // This returns null before OnViewCreated has tagged the view, and RefreshDisplay then
            // does nothing.
            get { return Database.EditTabs.FindViewWithTag(FragmentTag); }
        }

        //Fragment instance tag
        private string FragmentTag
        {
            // The tag includes the pager position, so each EditLoadcaseFragment page can be found
            // in EditTabs by its view tag.
            get { return "ED_LDCS_F_" + Position.ToString(); }
        }

        //Edit field with focus tracking
        private EditText EditFieldWithFocus;

        //Default constructor used by Android.View to instatiate the fragment
        public EditLoadcaseFragment() { }

        //Parameterized constructor for instantiating the fragment in code
        public static EditLoadcaseFragment NewInstance(int Position, string EditBeamName)
        {
            return new EditLoadcaseFragment
            {
                Position = Position,
                EditBeamName = EditBeamName
            };
        }

        //Fragment events
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            //Return the fragment view
            return inflater.Inflate(Resource.Layout.vw_frag_EditLoadcase, container, false);
        }
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            //Execute base class events
            base.OnViewCreated(view, savedInstanceState);

            //Prepare fields
            InitializeFields(view);
            if (SavedStateValid(savedInstanceState))
            {
                Position = savedInstanceState.GetInt("Position");
                EditBeamName = savedInstanceState.GetString("EditBeamName");
                if (savedInstanceState.GetInt("EditFieldWithFocusID") != 0)
                {
                    EditFieldWithFocus = view.FindViewById<EditText>(savedInstanceState.GetInt("EditFieldWithFocusID"));
                }
                else
                {
                    EditFieldWithFocus = null;
                }
            }
            else
            {
                FindFragmentParameters(out Position, out EditBeamName);
            }

            //Tag the fragment view for external identification/retrieval
            view.Tag = FragmentTag;
        }
        public override void OnResume()
        {
            //Execute base class events
            base.OnResume();

            //Refresh UI
            RefreshDisplay();
        }
        public override void OnSaveInstanceState(Bundle outState)
        {
            //Perforn save operations
            if (Position != -1)
            {
                //Prepare for saving and leaving
                OnLeaving();

                //Set position and bean name
                outState.PutInt("Position", Position);
                outState.PutString("EditBeamName", EditBeamName);

                //Save the ID of the edit field which has focus
                int SavedFieldID = 0;
                if(EditFieldWithFocus != null)
                {
                    SavedFieldID = EditFieldWithFocus.Id;
                }
                outState.PutInt("EditFieldWithFocusID", SavedFieldID);

                //Execute base class events
                base.OnSaveInstanceState(outState);
            }
        }

        //Public methods
        public bool HasInputErrors(bool ShowError)
        {
            //Initialize return variable
            bool ContainsErrors = false;

            //Check number input fields for errors that warrant action
            string ValidationError = "";
            if (EditFieldChanged(Database.Project.ActiveEdits[EditBeamName].EditFieldWithFocus))
            {
                // When ShowError is false, a pending edit is still validated and applied, but the
                // method reports no error.
                ValidationError = ValidateAndApplyTextChanges(Database.Project.ActiveEdits[EditBeamName].EditFieldWithFocus);
            }

            //Show error if error shown is true
            if (ShowError && !(String.IsNullOrEmpty(ValidationError)))
            {
                Toast.MakeText(Database.Home, ValidationError, ToastLength.Short).Show();
                ContainsErrors = true;
            }

            //Return a value indicating if errors where found on the fragment
            return ContainsErrors;
        }

        public string OnLeaving()
        {
            //Abort process if parent panel is not open or is erasing
            if (!Database.Home.IsEditPanelOpen() || !Database.Project.ActiveEdits.ContainsKey(EditBeamName)) { return ""; }

            //Process changes
            string ValidationError = "";
            if (EditFieldChanged(Database.Project.ActiveEdits[EditBeamName].EditFieldWithFocus))
            {
                ValidationError = ValidateAndApplyTextChanges(Database.Project.ActiveEdits[EditBeamName].EditFieldWithFocus, true);
            }
            EditFieldWithFocus = null;

            //Cancel callback blocking
            if (Database.Project.ActiveEdits.ContainsKey(EditBeamName))
            {
                // -1 means fully blocked, not a count. IsEventAllowed, ValidateAndApplyTextChanges
                // and Event_FocusChange all reject every event while it is set, and it stays that
                // way until RefreshDisplay re-arms it.
                Database.Project.ActiveEdits[EditBeamName].LoadcaseTabBlockFlag = -1;
            }

            //Return error code
            return ValidationError;
        }
        public void RefreshDisplay()
        {
            if (Position == -1) { return; }

            // Repopulate UI with new values
            if (FragmentView != null && IsSessionValid())
            {
                //Set callback blocking
                Database.Project.ActiveEdits[EditBeamName].LoadcaseTabBlockFlag = 4;

                //Refresh active tab references incase of orientation change
                Database.Project.ActiveEdits[EditBeamName].SelectedEditTab = this;

                //Update input field references incase of orientation change
                if (SelectLoadcaseField == null)
                {
                    UpdateInputFieldReferences(FragmentView);
                }

                //Prepare placeholder variables
                var SelectedLoadcase = Database.Project.ActiveEdits[EditBeamName].SelectedLoadcaseIndex;
                var TempEditParameters = Database.Project.ActiveEdits[EditBeamName].EditParameters;
                BeamAnalysisLibrary.Beam.Loadcase TempEditLoadcase = null;
                List<string> LoadcaseNames = null;

                //Prepare selector for 'NONE' selection
                if (SelectedLoadcase <= 0)
                {
                    //Prepare loadcase selector
                    LoadcaseNames = new List<string> { "None" };
                    RegisterField(SelectLoadcaseField, new List<string> { "Tap NEW to Create" }, 0);

                    //Prepare plot style field
                    RegisterField(SelectPlotStyleField, LoadcaseNames, 0);

                    //Prepare plot color field
                    RegisterField(SelectPlotColorField, LoadcaseNames, 0);

                    //Prepare use in analysis field
                    RegisterField(UseInAnalysisField, false);

                    //Prepare title field
                    LoadcaseTitleField.Text = "";
                    LoadcaseTitleField.Hint = "";
                    // Clearing the validator makes the focus, touch and change handlers return
                    // early for the disabled title field.
                    LoadcaseTitleField.Tag = null;

                    //Force disable fields;
                    SelectLoadcaseField.Enabled = false;
                    LoadcaseTitleField.Enabled = false;
                    UseInAnalysisField.Enabled = false;
                    SelectPlotStyleField.Enabled = false;
                    SelectPlotColorField.Enabled = false;

                    //Disable downsteam controls
                    DeleteButton.Enabled = false;
                }
                else
                {
                    //Prepare placeholder variables
                    TempEditLoadcase = TempEditParameters.BeamLoadcases[SelectedLoadcase];

                    //Update the reference loadcase of the beam
                    TempEditParameters.BeamLoadcases.ActiveLoadcase = TempEditLoadcase;

                    //Get parameter values for the active loadcase
                    LoadcaseNames = TempEditParameters.BeamLoadcases.GetLoadcaseTitles();

                    //Repair inadmissable color index, if necessary
                    TempEditLoadcase.PlotColor = Database.RepairColorIndex(TempEditLoadcase.PlotColor, true);

                    //Prepare loadcase selector
                    RegisterField(SelectLoadcaseField, LoadcaseNames, (int)SelectedLoadcase - 1);

                    //Prepare title field
                    LoadcaseNames.Remove(TempEditLoadcase.Title);
                    RegisterField(LoadcaseTitleField, TempEditLoadcase.Title, "Valid loadcase title required", "Loadcase title must be unique", LoadcaseNames);
                    LoadcaseTitleField.Hint = "Enter Loadcase title here";

                    //Prepare plot style field
                    RegisterField(SelectPlotStyleField, PlotStyles, ((int)TempEditLoadcase.PlotStyle) - 1);

                    //Prepare plot color field
                    RegisterField(SelectPlotColorField, TempEditLoadcase.PlotColor);

                    //Prepare use in analysis field
                    RegisterField(UseInAnalysisField, TempEditLoadcase.UseInAnalysis);

                    //Update the field enabled states
                    SelectLoadcaseField.Enabled = true;
                    LoadcaseTitleField.Enabled = !(TempEditLoadcase.IsAutoGenerated);
                    UseInAnalysisField.Enabled = !(TempEditLoadcase.IsAutoGenerated);
                    SelectPlotStyleField.Enabled = true;
                    SelectPlotColorField.Enabled = true;

                    //Enable downsteam controls
                    DeleteButton.Enabled = !(TempEditLoadcase.IsAutoGenerated);
                }

                //Prepare hint button text messages
                RegisterField(SelectLoadcaseHint, "Select Loadcase", "Choose from the list of loadcases defined for the beam to display its properties for viewing and editing." + PARAGRAPH +
                                                                        "Ultimate and Service Loadcases are automatically generated for the beam in accordance with the BS 8110 standards when the Auto-Generate Loadcase property of the beam is turned on. These auto-generated loadcases cannot be edited. You may however define custom loadcases which you may edit or delete. Use the NEW and DELETE buttons.");
                RegisterField(LoadcaseTitleHint, "Loadcase Title", "Unique name used to identity the loadcase or collection of load values that define a load case scenario." + PARAGRAPH +
                                                                        "Use descriptive titles to aid easy identification and purpose of loadcases.");
                RegisterField(SelectPlotStyleHint, "Select Plot Style", "Specify the style used in plotting the Bending Moment, Shear Force and Displacement Diagrams for the currently selected loadcase.");
                RegisterField(SelectPlotColorHint, "Select Plot Color", "Specify the color used in plotting the Bending Moment, Shear Force and Displacement Diagrams for the currently selected loadcase.");

                //Set editable field that last had focus
                if (LoadcaseTitleField.Enabled)
                {
                    SetFocussedEditField(LoadcaseTitleField);
                }
                else
                {
                    SetFocussedEditField(null);
                }

                //Open color selector, when requested
                if (Database.AwaitingOpenColorSelector)
                {
                    SelectPlotColorField.PerformClick();
                    Database.AwaitingOpenColorSelector = false;
                }
            }
        }

        //UI building methods and events
        private void InitializeFields(View view)
        {
            //INITIALIZE INPUT FIELDS
            SelectLoadcaseField = InitializeField(view.FindViewById<Spinner>(Resource.Id.SelectValue_CB_S));
            SelectLoadcaseHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.SelectValue_Hint));

            LoadcaseTitleField = InitializeField(view.FindViewById<EditText>(Resource.Id.TBValue_NF));
            LoadcaseTitleHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.TBValue_Hint));

            SelectPlotStyleField = InitializeField( view.FindViewById<Spinner>(Resource.Id.SelectValue2_CB_S));
            SelectPlotStyleHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.SelectValue2_Hint));

            SelectPlotColorField = InitializeField( view.FindViewById<Spinner>(Resource.Id.SelectValue3_CB_S));
            SelectPlotColorHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.SelectValue3_Hint));

            UseInAnalysisField = InitializeField(view.FindViewById<SwitchCompat>(Resource.Id.Enabled_TB_CS));

            //INITIALIZE OTHER CONTROLS
            NewButton = view.FindViewById<TextView>(Resource.Id.NewButton);
            NewButton.Click += delegate
            {
                CreateNewLoadcase();
            };

            DeleteButton = view.FindViewById<TextView>(Resource.Id.DeleteButton);
            DeleteButton.Click += delegate
            {
                DeleteSelectedLoadcase();
            };
        }

        //Method for refreshing input field references
        public void UpdateInputFieldReferences(View view)
        {
            //UPDATE INPUT FIELD REFERENCES
            SelectLoadcaseField = view.FindViewById<Spinner>(Resource.Id.SelectValue_CB_S);
            SelectLoadcaseHint = view.FindViewById<ImageView>(Resource.Id.SelectValue_Hint);

            LoadcaseTitleField = view.FindViewById<EditText>(Resource.Id.TBValue_NF);
            LoadcaseTitleHint = view.FindViewById<ImageView>(Resource.Id.TBValue_Hint);

            SelectPlotStyleField = view.FindViewById<Spinner>(Resource.Id.SelectValue2_CB_S);
            SelectPlotStyleHint = view.FindViewById<ImageView>(Resource.Id.SelectValue2_Hint);

            SelectPlotColorField = view.FindViewById<Spinner>(Resource.Id.SelectValue3_CB_S);
            SelectPlotColorHint = view.FindViewById<ImageView>(Resource.Id.SelectValue3_Hint);

            UseInAnalysisField = view.FindViewById<SwitchCompat>(Resource.Id.Enabled_TB_CS);

            //UPDATE OTHER CONTROLS
            NewButton = view.FindViewById<TextView>(Resource.Id.NewButton);
            DeleteButton = view.FindViewById<TextView>(Resource.Id.DeleteButton);
        }

        //Methods for initializing and registering input fields
        private EditText InitializeField(EditText NewField)
        {
            //Set event handlers
            NewField.AfterTextChanged += delegate (object sender, AfterTextChangedEventArgs e) {
                SetFocussedEditField((EditText)sender);
            };
            NewField.Touch += delegate (object sender, View.TouchEventArgs e)
            {
                //Get edit field responding to touch event
                EditText EditField = (EditText)sender;

                //Validate edit field to be replaced by new touch input
                if (IsEditWithFocusChanged())
                {
                    ValidateAndApplyTextChanges(EditField);
                }
                // Leaving the event unhandled lets the normal touch behaviour, such as focus and
                // caret placement, still happen.
                e.Handled = false;  //Pass event to next Touch handler
            };
            NewField.FocusChange += Event_FocusChange;

            //Return new field
            return NewField;
        }
        private Spinner InitializeField(Spinner NewField)
        {
            //Set event handlers
            NewField.Touch += delegate (object sender, View.TouchEventArgs e)
            {
                //Validate edit field to be replaced by new touch input
                if (IsEditWithFocusChanged())
                {
                    // Tapping a Spinner commits pending text in the focused edit field before the
                    // selection changes.
                    ValidateAndApplyTextChanges(EditFieldWithFocus);
                }
                e.Handled = false;  //Pass event to next Touch handler
            };
            NewField.ItemSelected += Event_SpinnerItemSelected;

            //Return new field
            return NewField;
        }
        private ImageView InitializeField(ImageView NewField)
        {
            //Set event handlers
            NewField.Click += Event_Click;

            //Return new field
            return NewField;
        }
        private SwitchCompat InitializeField(SwitchCompat NewField)
        {
            //Set event handlers
            NewField.CheckedChange += delegate (object sender, CompoundButton.CheckedChangeEventArgs e)
            {
                //Validate session state
                if (!IsSessionValid()) { return; }

                //Resolve callback blocking
                if (!IsEventAllowed()) { return; }

                //Update dependent fields
                UpdateUseLoadcaseFieldStates(e.IsChecked);

                // Updgrade internal value if call was not caused by RefreshDisplay repopulation
                if ((LoadcaseTitleField.Tag != null))   //Disabled for events associated with field repopulation by RefreshState as the Tag holding the input field object has not been set by then.
                {
                    UpdateBeamValue(((SwitchCompat)sender).Id, e.IsChecked.ToString());
                }
            };

            //Return new field
            return NewField;
        }

        //Methods for registering input fields
        private void RegisterField(  EditText InputField, string TextValue, string NullErrorMessage = "", string NotUniqueErrorMessage = "",   List<string> IsUniqueCheckList = null )
        {
            /// <summary>
            /// Links the specified Edit Text control to an input field validator that periodically validates and adjusts it's input to an approved set of values.
            /// </summary>
            /// <param name="InputField">Target Edit Text Control</param>
            /// <param name="NullErrorMessage">Message to display when input is empty</param>
            /// <param name="NotUniqueErrorMessage">Message to display when input equals value in the Check List when non-empty.</param>
            /// <param name="TextValue"/>True value to attach to InputField, used to seed input validator</param>
            /// <param name="IsUniqueCheckList">List used to check if input is unique when non-empty and returns ValidationCheck.IsNotUnique validation error</param>

            //Create input validator object
            Utility.InputFieldValidator EditValidator = new Utility.InputFieldValidator(InputField.Id, TextValue, NullErrorMessage, NotUniqueErrorMessage, IsUniqueCheckList);

            //Set initial value displayed in the field
            InputField.Text = EditValidator.UpdateValue(TextValue, InputField.HasFocus);

            //Store validator in the field's tag
            InputField.Tag = EditValidator;
        }
        private void RegisterField(  Spinner InputField, List<string> DropDownItems, int SelectedIndex)
        {
            //Build Array Adapter
            ArrayAdapter<string> arrayAdapter = new ArrayAdapter<string>(Application.Context, Resource.Layout.spnr_item, DropDownItems);

            //Load data source into dropdown
            arrayAdapter.SetDropDownViewResource(Resource.Layout.spnr_item);
            InputField.Adapter = arrayAdapter;

            //Select index value
            InputField.SetSelection(SelectedIndex);
        }
        private void RegisterField(Spinner InputField, int ColorIndex)
        {
            //Build color array
            List<Color> ColorList = new List<Color>();
            // This placeholder Color fills position 0, which the adapter shows as "<Create New>".
            // Event_SpinnerItemSelected treats position 0 as the request to create a colour.
            ColorList.Add(new Color());
            foreach (string ColorName in Database.ColorLibrary.Keys)
            {
                ColorList.Add(new Color(ColorName, Database.ColorLibrary[ColorName].Value));
            }

            //Assign custom adapter
            ColorArrayAdapter newAdapter = new ColorArrayAdapter(Application.Context, ColorList.ToArray(), true, "<Create New>");
            InputField.Adapter = newAdapter;
            // A non-null Tag is what marks this Spinner as the colour selector in
            // Event_SpinnerItemSelected. The other Spinners are given no Tag, so their positions
            // are passed through unshifted.
            InputField.Tag = "COLOR";

            //Select index value
            InputField.SetSelection(ColorIndex + 1);
        }
        private void RegisterField(ImageView InputHint, string HintTitle, string HintMessage)
        {
            InputHint.Tag = HintTitle + "|" + HintMessage;
        }
        private void RegisterField(SwitchCompat InputField, bool IsOn)
        {
            //Accommodate lack of event raising when checked state does not change with a reset of callback blocking, if necessary
            if (InputField.Checked == IsOn)
            {
                // Setting Checked to its current value raises no CheckedChange. IsEventAllowed is
                // therefore called by hand to use up one of the blocks RefreshDisplay set, so the
                // count still runs down to zero and no later real toggle is swallowed.
                IsEventAllowed();
            }

            //Set checked to income value
            InputField.Checked = IsOn;


        }

        //Form control event methods
        private void CreateNewLoadcase()
        {
            //Create new loadcase and add to loadcase collection
            BeamAnalysisLibrary.Beam EditBeam = Database.Project.ActiveEdits[EditBeamName].EditParameters;
            var NewLoadcase = EditBeam.BeamLoadcases.Add();

            //Generate plotting color for downsteam loadcases, based on unique color code
            NewLoadcase.PlotColor = Database.GetColorIndexOfUniqueColor(Utility.ColorEntity.IsDarkColor(Database.Settings.BackgroundColor) ? Utility.ColorEntity.ColorKinds.VeryLight : Utility.ColorEntity.ColorKinds.VeryDark, EditBeam.BeamLoadcases.GetLoadcaseColors());

            //Record UI state changes
            Database.Project.ActiveEdits[EditBeamName].ChangesMade = true;
            Database.Project.ActiveEdits[EditBeamName].SelectedLoadcaseIndex = NewLoadcase.Index;
            // Same load-selection rule as after a delete. An empty new loadcase leaves
            // SelectedLoadIndex at 0.
            Database.Project.ActiveEdits[EditBeamName].SelectedLoadIndex = Database.Project.ActiveEdits[EditBeamName].EditParameters.BeamLoadcases[Database.Project.ActiveEdits[EditBeamName].SelectedLoadcaseIndex].Loading.Count > 0 ? 1 : 0;

            //Refresh UI
            RefreshDisplay();

            //Notify user of event completion
            Toast.MakeText(Application.Context, NewLoadcase.Title + " Created!", ToastLength.Short).Show();
        }
        private async void DeleteSelectedLoadcase()
        {
            //Confirm user approval of deletion
            BeamAnalysisLibrary.Beam EditBeam = Database.Project.ActiveEdits[EditBeamName].EditParameters;
            var DeleteLoadcase = EditBeam.BeamLoadcases[Database.Project.ActiveEdits[EditBeamName].SelectedLoadcaseIndex];
            if (await Utility.ShowPrompt(Database.Home, "Delete Loadcase?", "Are you sure you want to delete " + DeleteLoadcase.Title + "?", "YES", "NO") == true)
            {
                //Select adjacent loadcase index
                int NewSelectedLoadcaseIndex = Database.Project.ActiveEdits[EditBeamName].SelectedLoadcaseIndex - 1;
                if (NewSelectedLoadcaseIndex <= 0)
                {
                    NewSelectedLoadcaseIndex = EditBeam.BeamLoadcases.Count - 1;
                }

                //Delete specified loadcase
                EditBeam.BeamLoadcases.Remove(DeleteLoadcase.Index);

                //Record UI state changes
                Database.Project.ActiveEdits[EditBeamName].ChangesMade = true;
                Database.Project.ActiveEdits[EditBeamName].SelectedLoadcaseIndex = NewSelectedLoadcaseIndex;
                // Load index 1 selects the first load when the loadcase has loads. 0 means there
                // is none.
                Database.Project.ActiveEdits[EditBeamName].SelectedLoadIndex = NewSelectedLoadcaseIndex > 0 && Database.Project.ActiveEdits[EditBeamName].EditParameters.BeamLoadcases[Database.Project.ActiveEdits[EditBeamName].SelectedLoadcaseIndex].Loading.Count > 0 ? 1 : 0;

                //Refresh UI
                RefreshDisplay();

                //Notify user of event completion
                Toast.MakeText(Application.Context, DeleteLoadcase.Title + " Deleted!", ToastLength.Short).Show();
            }
        }

        //Control resposive methods
        private string ValidateAndApplyTextChanges(EditText EditField, bool Enforce = false)
        {
            //Echo value, update UI field to translated value, and return error message, initialize to default (null)
            string ErrorMessage = "";

            //Validate session state
            if (!Enforce && !IsSessionValid()) { return "Operation is invalid!"; }

            //Resolve callback blocking
            if (Database.Project.ActiveEdits[EditBeamName].LoadcaseTabBlockFlag == -1) { return "Operation is not allowed!"; }

            // Get relevant edit validator
            Utility.InputFieldValidator TargetValidator = (Utility.InputFieldValidator)EditField.Tag;

            if (TargetValidator is null) { return ""; }

            // Abort validation if validation was not set for the subject control
            if (TargetValidator.ValidationChecks.Count == 0) { return ""; }

            // Step 1: Look for changes
            if (!(EditField.Text == TargetValidator.CurrentValue()) && !(EditField.Text == TargetValidator.CurrentValueFormatted()))
            {
                //Changes found
                //Step 2: Get error state and improved input value
                ErrorMessage = TargetValidator.ValidateForErrorMessage(EditField.Text);

                //Step 3: Update edit field and beam according to error state
                if (String.IsNullOrEmpty(ErrorMessage))
                {
                    //No invalid input detected: update beam and field to new value
                    UpdateBeamValue(TargetValidator.ID, TargetValidator.Value);
                }
                else
                {
                    //Show error toast, of input error present
                    Toast.MakeText(Database.Home, ErrorMessage, ToastLength.Short).Show();
                }

                // Step 4: Always update field input to new or old input value (where invalid values are replaced with last valid value)
                EditField.Text = TargetValidator.UpdateValue(TargetValidator.CurrentValue(), EditField.HasFocus);
            }
            else
            {
                //No changes found: Return field to old value held by beam
                EditField.Text = TargetValidator.UpdateValue(TargetValidator.CurrentValue(), EditField.HasFocus);
            }

            //Return error message found
            return ErrorMessage;
        }

        private void UpdateBeamValue(int ID, string NewValue)
        {
            //Handle loadcase selection separately
            if (ID == Resource.Id.SelectValue_CB_S)
            {
                //Update selected loadcase and honuor match between loadcase index and loadcase collection reference number
                Database.Project.ActiveEdits[EditBeamName].SelectedLoadcaseIndex = Int32.Parse(NewValue) + 1;

                //Update selected load index
                Database.Project.ActiveEdits[EditBeamName].SelectedLoadIndex = Database.Project.ActiveEdits[EditBeamName].EditParameters.BeamLoadcases[Database.Project.ActiveEdits[EditBeamName].SelectedLoadcaseIndex].Loading.Count > 0 ? 1 : 0;

                //Refresh UI
                RefreshDisplay();

                //End process
                return;
            }

            //Prepare placeholder variables
            var SelectedLoadcase = Database.Project.ActiveEdits[EditBeamName].SelectedLoadcaseIndex;
            var TempEditLoadcase = Database.Project.ActiveEdits[EditBeamName].EditParameters.BeamLoadcases[SelectedLoadcase];

            //Update loadcase parameter values
            switch (ID)
            {
                case Resource.Id.TBValue_NF:
                    TempEditLoadcase.Title = NewValue;
                    UpdateLoadcaseTitles();
                    break;

                case Resource.Id.Enabled_TB_CS:
                    TempEditLoadcase.UseInAnalysis = Boolean.Parse(NewValue);
                    Database.Project.ActiveEdits[EditBeamName].RequiresZoomAll = true;
                    break;

                case Resource.Id.SelectValue2_CB_S:
                    // PlotStyle enum values start at 1 while the PlotStyles list starts at 0. For
                    // example, "Pattern" at position 1 maps to enum value 2. RefreshDisplay
                    // applies the reverse, subtracting 1.
                    TempEditLoadcase.PlotStyle = (BeamAnalysisLibrary.Beam.Loadcase.PlotStyles)(int.Parse(NewValue) + 1);
                    break;

                case Resource.Id.SelectValue3_CB_S:
                    TempEditLoadcase.PlotColor = Int32.Parse(NewValue);
                    break;
            }

            //Process changes to UI
            Database.Project.ActiveEdits[EditBeamName].ChangesMade = true;
        }

        //UI state methods
        private void RefreshFieldValue(BeamAnalysisLibrary.Beam Source, int ID, int SetCallbackBlocking = 0)
        {
            //Prepare placeholder variables
            var SelectedLoadcase = Database.Project.ActiveEdits[EditBeamName].SelectedLoadcaseIndex;
            var TempEditLoadcase = Database.Project.ActiveEdits[EditBeamName].EditParameters.BeamLoadcases[SelectedLoadcase];

            //Set Tab BlockingCallback, if necessary
            if (SetCallbackBlocking > 0)
            {
                Database.Project.ActiveEdits[EditBeamName].LoadcaseTabBlockFlag = SetCallbackBlocking;
            }

            //Populate Input fields with values
            switch (ID)
            {
                case Resource.Id.SelectValue_CB_S:
                    SelectLoadcaseField.SetSelection(SelectedLoadcase - 1);
                    break;

                case Resource.Id.TBValue_NF:
                    LoadcaseTitleField.Text = ((Utility.InputFieldValidator)LoadcaseTitleField.Tag).UpdateValue(TempEditLoadcase.Title, LoadcaseTitleField.HasFocus);
                    break;

                case Resource.Id.Enabled_TB_CS:
                    UseInAnalysisField.Checked = TempEditLoadcase.UseInAnalysis;
                    break;

                case Resource.Id.SelectValue2_CB_S:
                    // This selects by the raw enum value, without the minus 1 that RefreshDisplay
                    // applies, so it does not match the index convention used there.
                    SelectPlotStyleField.SetSelection(((int)TempEditLoadcase.PlotStyle));
                    break;

                case Resource.Id.SelectValue3_CB_S:
                    SelectPlotColorField.SetSelection(TempEditLoadcase.PlotColor);
                    break;
            }
        }
        private void RefreshFieldValue(BeamAnalysisLibrary.Beam Source, List<int> IDs, int SetCallbackBlocking = 0)
        {
            //Set Tab BlockingCallback, if necessary
            if (SetCallbackBlocking > 0)
            {
                Database.Project.ActiveEdits[EditBeamName].LoadcaseTabBlockFlag = SetCallbackBlocking;
            }

            //Populate all member control/fields with values
            foreach (int ID in IDs)
            {
                RefreshFieldValue(Source, ID, 0);
            }
        }

        //UI Action Event Methods
        private void Event_FocusChange(object sender, View.FocusChangeEventArgs e)
        {
            //Cast object into source edit field
            EditText EditField = (EditText)sender;

            //Track EditBox with Focus, if necessary
            if (e.HasFocus && Database.Project.ActiveEdits.ContainsKey(EditBeamName) && Database.Project.ActiveEdits[EditBeamName].LoadcaseTabBlockFlag != -1)
            {
                SetFocussedEditField(EditField);
            }

            //Validate session state
            if (!IsSessionValid()) { return; }

            //Resolve callback blocking
            if (Database.Project.ActiveEdits[EditBeamName].LoadcaseTabBlockFlag == -1) { return; }

            //Get relevant edit validator
            Utility.InputFieldValidator TargetValidator = (Utility.InputFieldValidator)EditField.Tag;
            if (TargetValidator is null) { return; }

            //Abort validation if validation was not set for the subject control
            if (TargetValidator.ValidationChecks.Count == 0) { return; }

            //Branch to appropriate event
            if (e.HasFocus)
            {
                //Update display with the most accurate value
                EditField.Text = TargetValidator.CurrentValue();
            }
            else
            {
                // Step 1: Look for changes in input
                if (EditField.Text == TargetValidator.CurrentValue() || EditField.Text == TargetValidator.CurrentValueFormatted())
                {
                    //Update input field to translate edit value, if no change was found
                    EditField.Text = TargetValidator.UpdateValue(TargetValidator.CurrentValue(), false);
                }
                else
                {
                    //Validates input and apply a converted value where valid
                    if (TargetValidator.Validate(EditField.Text, false, true))
                    {
                        //update beam to new value
                        UpdateBeamValue(TargetValidator.ID, TargetValidator.Value);
                    }

                    //Update input field to translate edit value, whether error was found or not, as improves may have been made by conversion
                    EditField.Text = TargetValidator.UpdateValue(TargetValidator.CurrentValue(), false);
                }
            }
        }
        private void Event_SpinnerItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            //Validate session state
            if (!IsSessionValid()) { return; }

            //Resolve callback blocking
            if (!IsEventAllowed()) { return; }

            //Translate calling field
            var InputField = (Spinner)sender;

            //Process series drop downs for color mapping
            if (InputField.Tag != null)
            {
                //Look for and apply special directive for the first index, which creates a new color
                if (e.Position == 0)
                {
                    //Prepare objects
                    BeamAnalysisLibrary.Beam EditBeam = Database.Project.ActiveEdits[EditBeamName].EditParameters;
                    var EditLoadcase = EditBeam.BeamLoadcases[Database.Project.ActiveEdits[EditBeamName].SelectedLoadcaseIndex];

                    //Repair inadmissable color index, if necessary
                    EditLoadcase.PlotColor = Database.RepairColorIndex(EditLoadcase.PlotColor, true);

                    //Get name of currently selected color for use with 'cancel' option of create dialog to restore original selection
                    string PlotColorName = Database.ColorNames[EditLoadcase.PlotColor];

                    //Reset control before dialog opens to fix issue 43, if necessary.
                    if (InputField.SelectedItemPosition != EditLoadcase.PlotColor + 1)
                    {
                        // Pre-setting the Spinner to the current colour fires one ItemSelected
                        // event, and this extra block count lets IsEventAllowed swallow it.
                        // Without it the reset would be read as a user pick and re-enter this
                        // handler. The block is added only when the selection actually moves,
                        // because SetSelection to the same position raises no event and an unused
                        // block would swallow the user's next real pick.
                        Database.Project.ActiveEdits[EditBeamName].LoadcaseTabBlockFlag += 1;   //Block event triggered by resetting control
                        InputField.SetSelection(EditLoadcase.PlotColor + 1);
                    }

                    //Create new color dialog and register new color
                    Utility.CreateCustomColor("Create New Color", Database.Home, Database.ColorLibrary, Database.CustomColorCount, Database.CustomColorsFilePath, delegate (Dictionary<string, Utility.ColorEntity> UpdatedColorLibrary, int TotalCustomColorCount, Utility.ColorEntity NewColor, int NewColorIndex, bool UserCancelled)
                    {
                        //Update beam with new vlue
                        if (!UserCancelled)
                        {
                            UpdateBeamValue(InputField.Id, NewColorIndex.ToString());
                        }

                        //Update color library (for both cancel an non-cancel actions)
                        Database.ColorLibrary = UpdatedColorLibrary;
                        // ColorNames is kept in the same key order as ColorLibrary, so colour
                        // indexes resolve the same way in both.
                        Database.ColorNames = UpdatedColorLibrary.Keys.ToList();
                        Database.CustomColorCount = TotalCustomColorCount;

                        //Repopulate PlotColor setter control
                        List<Color> ColorList = new List<Color>();
                        ColorList.Add(new Color());
                        foreach (string ColorName in Database.ColorLibrary.Keys)
                        {
                            ColorList.Add(new Color(ColorName, Database.ColorLibrary[ColorName].Value));
                        }
                        ((ColorArrayAdapter)InputField.Adapter).Update(ColorList.ToArray());

                        //Restore selected color if cancelled, or newly select created color
                        if (UserCancelled)
                        {
                            //Recover original index
                            NewColorIndex = Utility.IndexOf(PlotColorName, Database.ColorNames);
                            NewColorIndex = Database.RepairColorIndex(NewColorIndex, true);

                            //Register original index
                            EditLoadcase.PlotColor = NewColorIndex;
                        }

                        //Select color index, if necessary
                        if (InputField.SelectedItemPosition != NewColorIndex + 1)
                        {
                            // Same pairing of one block per real selection change. It applies
                            // whether the dialog was cancelled or a new colour was created, so the
                            // programmatic reselect does not loop back into UpdateBeamValue.
                            Database.Project.ActiveEdits[EditBeamName].LoadcaseTabBlockFlag += 1;   //Block event triggered by resetting control
                            InputField.SetSelection(NewColorIndex + 1);
                        }
                    }, Database.ColorEntityFromIndex(EditLoadcase.PlotColor));
                }
                else
                {
                    // Takes off the 1-slot offset for the "<Create New>" entry to get the colour
                    // library index.
                    UpdateBeamValue(InputField.Id, (e.Position - 1).ToString());
                }
            }
            else
            {
                 // Loadcase and plot-style positions are passed raw. UpdateBeamValue applies their
                 // own offsets.
                 UpdateBeamValue(InputField.Id, e.Position.ToString());
            }
        }
        private void Event_Click(object sender, EventArgs e)
        {
            //Validate session state
            if (!IsSessionValid()) { return; }

            //Validate edit field responding to touch click
            if (IsEditWithFocusChanged())
            {
                ValidateAndApplyTextChanges(EditFieldWithFocus);
            }

            //Prepare placeholder
            string TitleMessage;

            //Translate calling field
            var CallingControl = (ImageView)sender;
            var HintReference = CallingControl.Tag.ToString();

            //Split titles & messages
            TitleMessage = HintReference.ToString();
            // Hint text is stored as "title|message". Neither the title nor the message may
            // contain "|", or the split would break.
            string[] TitleMessages = TitleMessage.Split(char.Parse("|"));

            //Show hints message
            Utility.ShowAlert(Database.Home, TitleMessages[0], TitleMessages[1], "OK");
        }

        //State update methods
        private void UpdateUseLoadcaseFieldStates( bool NewState)
        {
            //Set field editable states
            SelectPlotStyleField.Enabled = NewState;
            // Plot style and colour can only be changed while the loadcase is used in analysis.
            SelectPlotColorField.Enabled = NewState;
        }
        private void UpdateLoadcaseTitles()
        {
            //Update loadcase title outlet
            Database.Project.ActiveEdits[EditBeamName].LoadcaseTabBlockFlag = 1;   //Block event triggered by resetting control
            RegisterField(SelectLoadcaseField, Database.Project.ActiveEdits[EditBeamName].EditParameters.BeamLoadcases.GetLoadcaseTitles(), Database.Project.ActiveEdits[EditBeamName].SelectedLoadcaseIndex - 1);
        }

        //Private methods
        private bool IsEventAllowed()
        {
            //Looking for blocking call and consumming it, if found
            //Looking for abort callback blocking when rebuilding UI
            if (Database.Project.ActiveEdits[EditBeamName].LoadcaseTabBlockFlag > 0)
            {
                Database.Project.ActiveEdits[EditBeamName].LoadcaseTabBlockFlag -= 1;

                //Abort process
                return false;
            }
            else if (Database.Project.ActiveEdits[EditBeamName].LoadcaseTabBlockFlag == -1)
            {
                //Abort process
                return false;
            }

            //No blocking callback found
            return true;
        }
        private bool IsSessionValid()
        {
            //Check validity of session
            if (!Database.Project.ActiveEdits.ContainsKey(EditBeamName) || Database.EditTabs.CurrentItem != Position)
            {
                return false;
            }

            // No process restrictions detected
            return true;
        }
        private bool IsEditWithFocusChanged()
        {
            return EditFieldChanged(EditFieldWithFocus);
        }
        private bool EditFieldChanged(EditText CheckField)
        {
            if (CheckField == null) { return false; }

            // Get edit field prompt responding to touch click
            if (CheckField.Tag == null) { return false; }
            Utility.InputFieldValidator PreviousEditValidator = (Utility.InputFieldValidator)CheckField.Tag;
            // Compares the field with the raw stored value only. A field showing only the
            // formatted form is still reported as changed, and ValidateAndApplyTextChanges then
            // treats that case as unchanged.
            if (PreviousEditValidator.CurrentValue() == CheckField.Text) { return false; }

            //Change detected
            return true;
        }
        private void SetFocussedEditField(EditText UseField)
        {
            EditFieldWithFocus = UseField;

            //Update ActiveEdits collection too, if necessary
            if (Database.Project.ActiveEdits.ContainsKey(EditBeamName))
            {
                // The focused field is mirrored into the shared edit session, because
                // HasInputErrors and OnLeaving read it from there rather than from this fragment.
                Database.Project.ActiveEdits[EditBeamName].EditFieldWithFocus = UseField;
            }
        }
        private bool SavedStateValid(Bundle SavedState)
        {
            //Validate arguments
            if (SavedState == null) { return false; }
            // A Position of -1 means nothing was saved. OnSaveInstanceState writes state only when
            // Position is set.
            if (SavedState.GetInt("Position", -1) != -1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        private void FindFragmentParameters(out int FragmentPosition, out string EditName)
        {
            //Find fragment and dialog parameters by reference to the attached EditTabPagerAdapter, which is the default reference supplied by the Android framework, itself.
            //prepare function return variables
            FragmentPosition = -1;
            EditName = "";

            //Get fragment position
            ViewPager Tabs = Database.EditTabs;
            var TabAdapter = (EditTabPagerAdapter)Tabs.Adapter;
            // The position comes from the ViewPager adapter. Without it, FragmentTag and the
            // IsSessionValid check could not match this instance.
            FragmentPosition = Tabs.Adapter.GetItemPosition(this);

            //Get dialog name
            EditName = TabAdapter.EditName;
        }
    }
}
