using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Animation;
using Android.Widget;
using Android.Webkit;
using Android.Graphics;
using Android.Text.Method;
using Android.Support.V4.Content;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Util;

using BeamAnalysisLibrary;

namespace BeamAnalysisGlobal
{
	public class EditSpanFragment : Android.Support.V4.App.Fragment, EditTabPagerAdapter.IEditBeamTab
	{
		/// <summary>
		/// Upper bound, 999,999,999, for span length and cross-sectional area entries.
		/// </summary>
		const int MAX_INT_NUM = 999999999;
		const decimal MIN_NUM = 0.000000000000000000000000001m;
		const decimal MAX_NUM = 9999999999999999999999999999m;

		readonly string NEWLINE = System.Environment.NewLine;
		/// <summary>
		/// Blank line placed between the paragraphs of the hint texts shown in alerts.
		/// </summary>
		readonly string PARAGRAPH = System.Environment.NewLine + System.Environment.NewLine;

		#region Fragment ViewPager Tab View Fields
		Spinner SelectSpanField;
		ImageView SelectSpanHint;

		EditText SpanLengthField;
		ImageView SpanLengthHint;

		Spinner SelectSpanLeftField;
		ImageView SelectSpanLeftHint;

		Spinner SelectSpanRightField;
		ImageView SelectSpanRightHint;

		EditText EFactorField;
		ImageView EFactorHint;

		EditText IFactorField;
		ImageView IFactorHint;

		EditText AFactorField;
		ImageView AFactorHint;
		#endregion
		#region Local Options
		/// <summary>
		/// Spinner items for both end-type spinners. A position is one less than the numeric
		/// end-type value it is converted to, so position 1 ("Pinned") becomes end-type value 2;
		/// the list order must line up with those values.
		/// </summary>
		List<string> SpanEndTypes = new List<string>() { "Fixed", "Pinned", "Roller", "(None)" };
		/// <summary>
		/// IDs of the fields that depend on the selected span, in the form accepted by the list
		/// overload of RefreshFieldValue.
		/// </summary>
		List<int> RefreshValues_SpanSelected = new List<int>() { Resource.Id.SpanFragment_SpanLength, Resource.Id.SpanFragment_LeftSpanEndType, Resource.Id.SpanFragment_RightSpanEndType,
																Resource.Id.SpanFragment_EFactor, Resource.Id.SpanFragment_IFactor, Resource.Id.SpanFragment_AFactor };
		#endregion

		#region Fragment Identifying Properties
		public readonly string ID = "Edit Beam Spans";
		/// <summary>
		/// Pager position of this tab. It stays -1 until NewInstance, saved state or the pager
		/// adapter sets it, and RefreshDisplay and OnSaveInstanceState do nothing while it is -1.
		/// </summary>
		public int Position = -1;
		/// <summary>
		/// Key of the session in Database.Project.ActiveEdits that this tab edits.
		/// </summary>
		public string EditBeamName = "";

		/// <summary>
		/// Looked up by tag in the edit pager on every access, so it is null until OnViewCreated
		/// has tagged the view, and null when that view is no longer in the pager.
		/// </summary>
		private View FragmentView
		{ get { return Database.EditTabs.FindViewWithTag(FragmentTag); } }

		/// <summary>
		/// Tag stamped on the root view; for example, Position 2 gives "ED_SPN_F_2".
		/// </summary>
		private string FragmentTag
		{ get { return "ED_SPN_F_" + Position; } }
		#endregion



		#region AndroidSpecific
		
		/// <summary>
		/// Returns an (initialized) instance of the fragment.
		/// </summary>
		public static EditSpanFragment NewInstance(int Position, string EditBeamName)
		{
			// The values are set as plain fields, not as fragment arguments, so after re-creation
			// they come back only through OnViewCreated, either from saved state or from the pager
			// adapter.
			EditSpanFragment EditSpan = new EditSpanFragment()
			{
				Position = Position,
				EditBeamName = EditBeamName
			};
			return EditSpan;
		}


		/// <summary>
		/// Creates view ready to accept input.
		/// </summary>
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// attachToRoot is false because the fragment manager adds the returned view to the
			// container itself.
			return inflater.Inflate(Resource.Layout.content_edit_spans, container, false);
		}


		/// <summary>
		/// This is sent after OnCreateView, to allow further initialization once the fragment's view is properly instantiated.
		/// </summary>
		public override void OnViewCreated(View view, Bundle savedInstanceState)
		{
			base.OnViewCreated(view, savedInstanceState);
            // Wires the touch, focus, text and click handlers before any values are loaded;
            // OnResume fills the controls later through RefreshDisplay.
            InitializeFields(view);

            // A bundle with a saved Position means the fragment is being re-created, so its
            // identity and focused field come from the bundle; otherwise they are taken from the
            // pager adapter.
            if (SavedStateValid(savedInstanceState))
			{
				Position =savedInstanceState.GetInt("Position");
				EditBeamName = savedInstanceState.GetString("EditBeamName");
                // OnSaveInstanceState writes 0 when no field was recorded as focused.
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

			//Tag view with ID - Useful for linking the view to the fragment (once created).
			//When we want to refer to the fragment we can find it using this tag.
			view.Tag = FragmentTag;
		}

		public override void OnResume()
		{
			// RefreshDisplay changes nothing unless this tab is the pager's current item and its
			// view can be found by tag.
			base.OnResume();
			//Initialize UI to current Data values
			RefreshDisplay();
		}


		/// <summary>
		/// This must be implemented as you may leave these fragments any time the app is running
		/// (i.e. destroying the calling activity does not mean you are out of the app!)
		/// </summary>
		public override void OnSaveInstanceState(Bundle outState)
		{
            // A fragment whose Position was never set has no session to save, so nothing is
            // written, not even the base state. Otherwise OnLeaving runs first, so that a pending
            // text edit is validated and applied before the tab is blocked.
            if (Position != -1)
            {
                //This ensures currently active edits are kept, if you leave the view without validating them
                OnLeaving();

                //Save the activity state
                outState.PutInt("Position", Position);
                outState.PutString("EditBeamName", EditBeamName);

                // 0 stands for "no focused field" and is the value OnViewCreated tests for.
                int EditFieldWithFocusID = 0;
                if (EditFieldWithFocus != null)
                {
                    EditFieldWithFocusID = EditFieldWithFocus.Id;
                }
                outState.PutInt("EditFieldWithFocusID", EditFieldWithFocusID);

                //Save the state of child fragments
                base.OnSaveInstanceState(outState);
            }
		}

		/// <summary>
		/// Validates only the field recorded as focused in the shared session, and only if its text
		/// differs from its validator's current value. HasErrors becomes true only when ShowError
		/// is set and a message came back; that message is also toasted. With ShowError false the
		/// result is always false.
		/// </summary>
		public bool HasInputErrors(bool ShowError)
		{
			bool HasErrors = false;
			string ErrorMessage = "";

			//Validate all possibly changed fields.
			if (EditFieldChanged(Database.Project.ActiveEdits[EditBeamName].EditFieldWithFocus))
					ErrorMessage = ValidateAndApplyTextChanges(Database.Project.ActiveEdits[EditBeamName].EditFieldWithFocus);

			if (ShowError && !String.IsNullOrEmpty(ErrorMessage))
			{
				Toast.MakeText(Database.Home, ErrorMessage, ToastLength.Short).Show();
				HasErrors = true;
			}

			return HasErrors;
		}

		/// <summary>
		/// Handle events when leaving the fragment.
		/// </summary>
		public string OnLeaving()
		{
			// With no open edit panel or no session for this beam there is nothing to apply.
			if (!Database.Home.IsEditPanelOpen() || !Database.Project.ActiveEdits.ContainsKey(EditBeamName))
				return "";

			//Perform any validity checks here that determine whether the fragment should continue changing
			//and if valid, also apply any changes! (optional - you may choose to validate/apply updates ad hoc)
			string Errors = "";

			// Enforce is true so the pending edit is applied even if the pager has already moved
			// away from this tab. This must run before the block counter is set to -1, because
			// ValidateAndApplyTextChanges refuses all changes after that.
			if (EditFieldChanged(Database.Project.ActiveEdits[EditBeamName].EditFieldWithFocus))
				Errors = ValidateAndApplyTextChanges(Database.Project.ActiveEdits[EditBeamName].EditFieldWithFocus, true);

			// Clears the local focus record, so later touches and hint clicks on this tab find no
			// pending edit.
			EditFieldWithFocus = null;

			//Block event updates & refreshes in the next cycle
			if (Database.Project.ActiveEdits.ContainsKey(EditBeamName))
				Database.Project.ActiveEdits[EditBeamName].SpanTabBlockFlag = -1;

			return Errors;
		}

		#endregion

		#region Update Display

		/// <summary>
		/// Updates the UI elements of this fragment to match current data and edit values.
		/// </summary>
		public void RefreshDisplay()
		{
			if (Position == -1)
				return;

			// The refresh happens only while the view is in the pager and this tab is the current
			// item.
			if (FragmentView != null && IsSessionValid())
			{
				// Three spinners get new adapters and selections below, and each of them can raise
				// an ItemSelected event. A counter of 3 lets IsEventAllowed swallow those events
				// instead of writing them back into the beam.
				Database.Project.ActiveEdits[EditBeamName].SpanTabBlockFlag = 3;
				Database.Project.ActiveEdits[EditBeamName].SelectedEditTab = this;

				// This index starts at 1 and the spinner position is one less, so index 1 selects
				// position 0.
				int SelectedSpanIndex = Database.Project.ActiveEdits[EditBeamName].SelectedSpanIndex;
				Beam EditBeam = Database.Project.ActiveEdits[EditBeamName].EditParameters;
				Beam.Segment SelectedBeamSegment = EditBeam.BeamSegments[SelectedSpanIndex];

				//ReValidate Inputs
				if (SelectSpanField == null)
					UpdateInputFieldReferences(FragmentView);
			

				EditBeam.BeginUpdate();
				Units Format = Database.Settings.GetQuantityFormatter();

				RegisterField(SelectSpanField, EditBeam.BeamSegments.GenerateSpanNames("Span", false, null, 0), SelectedSpanIndex - 1);
				RegisterField(SelectSpanHint, "Select Span", "Choose from the list of beam segments (spans) to display its properties for editing." + PARAGRAPH +
												"Beam segments or spans are automatically indexed and labelled from left to right i.e. the first span is labelled 'Span 1', second span = Span 2, third span = Span 3 etc.");

				// Span length gets a must-be-number check and a range check from 0.1 to
				// 999,999,999. Units.Quantities.m is passed positionally as the format quantity,
				// and the next argument is the not-a-number message.
				RegisterField(SpanLengthField, SelectedBeamSegment.Length.ToString(), Format, Units.Quantities.m, "Valid span length expected",
							  OutOfRangeErrorMessage: "Specified number is outside valid range", MinValue: 0.1m, MaxValue: new decimal(MAX_INT_NUM));
				RegisterField(SpanLengthHint, "Span Length", "Specify the length of the currently selected beam segment or span." + PARAGRAPH +
												"The length of the beam is the sum of the length of all its spans. To adjust beam length, edit its span lengths accordingly.");

				// The end-type value minus one gives the spinner position, the inverse of the +1
				// applied in UpdateBeamValue.
				RegisterField(SelectSpanLeftField, SpanEndTypes, (int)SelectedBeamSegment.LeftEnd.Type - 1);
				RegisterField(SelectSpanLeftHint, "Select Left End Type", "Choose the span end type to be applied to the left end of the currently selected beam segment or span." + PARAGRAPH +
																						   "Changes made to the Left and Right End Types of beam segments (spans) accordingly alters the support configuration of beam structure.");

				RegisterField(SelectSpanRightField, SpanEndTypes, (int)SelectedBeamSegment.RightEnd.Type - 1);
				RegisterField(SelectSpanRightHint, "Select Right End Type", "Choose the span end type to be applied to the right end of the currently selected beam segment or span." + PARAGRAPH +
																							"Changes made to the Left and Right End Types of beam segments (spans) accordingly alters the support configuration of beam structure.");

				// A stored value of 1 means the property is left blank and is shown as "-". The
				// validator takes "-" as its null value, and UpdateBeamValue turns "-" back into
				// 1. For example, E = 1 shows "-" and E = 200 shows 200.
				RegisterField(EFactorField, (SelectedBeamSegment.YoungsModulus == 1 ? "-" : SelectedBeamSegment.YoungsModulus.ToString()), Database.Settings.GetQuantityFormatter(-1), Units.Quantities.E,
							  "Valid Young's Modulus value expected", OutOfRangeErrorMessage: "Specified number is outside valid range", MinValue: MIN_NUM, MaxValue: MAX_NUM, NullValue:"-");
				RegisterField(EFactorHint, "Young's Modulus of Elasticity (E)", "Specify the Young's Modulus of Elasticity (E) property of the currently selected span (segment). (E) and (I) values " +
																				"are material properties that define the flexural stiffness of the member and directly influence the deflection and slope values evaluated during " +
																				"stuctural analysis of the beam." + PARAGRAPH + "Note: You may ignore E and I values in structural analysis by leaving these properties blank. While " +
																				"moment and shear calculations will be unaffected, deflection and slope values however will be inaccurate.");

                // Same rule as E: 1 is shown as "-", and the range runs from MIN_NUM to MAX_NUM.
                RegisterField(IFactorField, (SelectedBeamSegment.MomentOfInertia == 1 ? "-" : SelectedBeamSegment.MomentOfInertia.ToString()), Database.Settings.GetQuantityFormatter(-1), Units.Quantities.I, 
                              "Valid Second Moment of Area value expected", OutOfRangeErrorMessage: "Specified number is outside valid range", MinValue: MIN_NUM, MaxValue: MAX_NUM, NullValue:"-");
                RegisterField(IFactorHint, "Second Moment of Area (I)", "Specify the Second Moment of Area (I) property of the currently selected span (segment). (E) and (I) values " +
																					"are material properties that define the flexural stiffness of the member and directly influence the deflection and slope values evaluated during " +
                                                                                    "stuctural analysis of the beam." + PARAGRAPH + "Note: You may ignore E and I values in structural analysis by leaving these properties blank. While " +
                                                                                    "moment and shear calculations will be unaffected, deflection and slope values however will be inaccurate.");

                // Same rule for A, but with the lower upper bound of 999,999,999 instead of
                // MAX_NUM.
                RegisterField(AFactorField, (SelectedBeamSegment.CrossSectionalArea == 1 ? "-" : SelectedBeamSegment.CrossSectionalArea.ToString()), Database.Settings.GetQuantityFormatter(-1), Units.Quantities.None,
                              "Valid Cross-sectional Area value expected", OutOfRangeErrorMessage: "Specified number is outside valid range", MinValue: MIN_NUM, MaxValue: new decimal(MAX_INT_NUM), NullValue: "-");
                RegisterField(AFactorHint, "Cross-sectional Area (A)", "Specify the Cross-sectional Area (A) of the currently selected beam segment (span). You may specify an absolute value or a ratio relative to " +
																					"the Young's Modulus of Elasticity (E) and Moment of Inertia (I) values. For example E = 1, I = 1, A = 2." + PARAGRAPH +
                                                                                    "Note: E, I and A values are material properties used in the structural analysis of the beam and thus should be consistently specified in either absolute " +
                                                                                    "or relative values. To ignore these parameters in the analysis, set each one = 1.");

				EditBeam.EndUpdate(true);
				// Each Text assignment made through RegisterField fires AfterTextChanged, which
				// records that field as focused. This call resets the record to the span length
				// field.
				SetFocussedEditField(SpanLengthField);
			}
		}

		/// <summary>
		/// Binds View elements needed for programmatic control.
		/// </summary>
		private void InitializeFields(View view)
		{
			#region Initialize fields
			// Each InitializeField overload adds handlers and returns the control, so this must
			// run once per created view; running it twice on the same view would attach every
			// handler twice.
			SelectSpanField = InitializeField(view.FindViewById<Spinner>(Resource.Id.SpanFragment_SelectSpan));
			SelectSpanHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.SpanFragment_HINT_SelectSpan));

			SpanLengthField = InitializeField(view.FindViewById<EditText>(Resource.Id.SpanFragment_SpanLength));
			SpanLengthHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.SpanFragment_HINT_SpanLength));

			SelectSpanLeftField = InitializeField(view.FindViewById<Spinner>(Resource.Id.SpanFragment_LeftSpanEndType));
			SelectSpanLeftHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.SpanFragment_HINT_SpanLeftEndType));

			SelectSpanRightField = InitializeField(view.FindViewById<Spinner>(Resource.Id.SpanFragment_RightSpanEndType));
			SelectSpanRightHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.SpanFragment_HINT_SpanRightEndType));

			EFactorField = InitializeField(view.FindViewById<EditText>(Resource.Id.SpanFragment_EFactor));
			EFactorHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.SpanFragment_HINT_EFactor));

			IFactorField = InitializeField(view.FindViewById<EditText>(Resource.Id.SpanFragment_IFactor));
			IFactorHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.SpanFragment_HINT_IFactor));

			AFactorField = InitializeField(view.FindViewById<EditText>(Resource.Id.SpanFragment_AFactor));
			AFactorHint = InitializeField(view.FindViewById<ImageView>(Resource.Id.SpanFragment_HINT_AFactor));
			#endregion
		}

		/// <summary>
		/// Only replaces the references; RefreshDisplay calls this when they are missing.
		/// </summary>
		public void UpdateInputFieldReferences(View view)
		{
			//This method refreshes all control references from the view.
			#region Initialize fields
			SelectSpanField = view.FindViewById<Spinner>(Resource.Id.SpanFragment_SelectSpan);
			SelectSpanHint = view.FindViewById<ImageView>(Resource.Id.SpanFragment_HINT_SelectSpan);

			SpanLengthField = view.FindViewById<EditText>(Resource.Id.SpanFragment_SpanLength);
			SpanLengthHint = view.FindViewById<ImageView>(Resource.Id.SpanFragment_HINT_SpanLength);

			SelectSpanLeftField = view.FindViewById<Spinner>(Resource.Id.SpanFragment_LeftSpanEndType);
			SelectSpanLeftHint = view.FindViewById<ImageView>(Resource.Id.SpanFragment_HINT_SpanLeftEndType);

			SelectSpanRightField = view.FindViewById<Spinner>(Resource.Id.SpanFragment_RightSpanEndType);
			SelectSpanRightHint = view.FindViewById<ImageView>(Resource.Id.SpanFragment_HINT_SpanRightEndType);

			EFactorField = view.FindViewById<EditText>(Resource.Id.SpanFragment_EFactor);
			EFactorHint = view.FindViewById<ImageView>(Resource.Id.SpanFragment_HINT_EFactor);

			IFactorField = view.FindViewById<EditText>(Resource.Id.SpanFragment_IFactor);
			IFactorHint = view.FindViewById<ImageView>(Resource.Id.SpanFragment_HINT_IFactor);

			AFactorField = view.FindViewById<EditText>(Resource.Id.SpanFragment_AFactor);
			AFactorHint = view.FindViewById<ImageView>(Resource.Id.SpanFragment_HINT_AFactor);
			#endregion
		}

		/// <summary>
		/// Initializes text field's event handling and display.
		/// </summary>
		/// <param name="NewField">EditText field.</param>
		private EditText InitializeField(EditText NewField)
		{
			// Any text change, including one made by code, records this field as focused.
			NewField.AfterTextChanged += (sender, e) => SetFocussedEditField((EditText)sender);
			// If the recorded focused field has text that differs from its validator value, the
			// touched field is validated and applied before the touch is processed.
			NewField.Touch += (sender, e) =>
			{
				var UpdatedEditText = (EditText)sender;
				if (IsEditWithFocusChanged())
					ValidateAndApplyTextChanges(UpdatedEditText);

				// Leaving Handled false lets the EditText process the touch normally, so focus and
				// cursor placement still happen.
				e.Handled = false;
				return;
			};

			NewField.FocusChange += Event_FocusChange;
			return NewField;
		}

		/// <summary>
		/// Initializes spinner lost's events, display and records reference onto the fragment view.
		/// </summary>
		/// <param name="NewField">Spinner display field.</param>
		private Spinner InitializeField(Spinner NewField)
		{
			// Applies a pending text edit before the spinner opens, so the typed value is kept
			// when a new selection makes UpdateBeamValue and RefreshDisplay rewrite the fields.
			NewField.Touch += (sender, e) =>
			{
				if (IsEditWithFocusChanged())
					ValidateAndApplyTextChanges(EditFieldWithFocus);

				e.Handled = false;
				return;
			};
			NewField.ItemSelected += Event_SpinnerItemSelected;
			return NewField;
		}

		/// <summary>
		/// Initializes a hint ImageView object, sets events and display for diplaying hint information.
		/// </summary>
		/// <param name="NewField">ImageView to use as a hint information indicator.</param>
		private ImageView InitializeField(ImageView NewField)
		{
			// Hint icons show their stored title and message in an alert when clicked.
			NewField.Click += Event_Click;
			return NewField;
		}

		/// <summary>
		/// Validates the Input Field and Updates the Display.
		/// </summary>
		private void RegisterField(EditText InputField, string TextValue, string NullErrorMessage = "", string NotUniqueErrorMessage = "", List<string> IsUniqueCheckList = null)
		{
			// Builds a text-only validator with optional null and uniqueness messages, then shows
			// the text UpdateValue returns for the field's current focus state.
			var BeamValidator = new Utility.InputFieldValidator(InputField.Id, TextValue, NullErrorMessage, NotUniqueErrorMessage, IsUniqueCheckList);

			//Update display
			InputField.Text = BeamValidator.UpdateValue(TextValue, InputField.HasFocus);

			//Save Validator
			InputField.Tag = BeamValidator;
		}

		/// <summary>
		/// Validates the Input Field and Updates the Display.
		/// </summary>
		private void RegisterField(EditText InputField, string RawValue, Units Formatter = null, Units.Quantities Format = Units.Quantities.None, string NotNumberErrorMessage = "",
                                   string NonDecimalErrorMessage = "", string OutOfRangeErrorMessage = "", decimal MinValue = 0, decimal MaxValue = 0, string NullValue = "")
		{
			// The check list starts empty and is filled below. A field given no error messages
			// ends up with no checks, and ValidateAndApplyTextChanges and Event_FocusChange then
			// ignore its edits.
			var BeamValidator = new Utility.InputFieldValidator(InputField.Id, RawValue, new List<Utility.InputFieldCheck>(), Formatter, Format, MinValue, MaxValue, NullValue);

			//Update display
			InputField.Text = (InputField.HasFocus ? BeamValidator.CurrentValue() : BeamValidator.CurrentValueFormatted());

			//Initialize Checks
			if (!String.IsNullOrEmpty(NotNumberErrorMessage))
				BeamValidator.ValidationChecks.Add(new Utility.InputFieldCheck(Utility.InputFieldCheck.InputCheckTypes.MustBeNumber, NotNumberErrorMessage, true));
			if (!String.IsNullOrEmpty(NonDecimalErrorMessage))
				BeamValidator.ValidationChecks.Add(new Utility.InputFieldCheck(Utility.InputFieldCheck.InputCheckTypes.MustBeInteger, NonDecimalErrorMessage, true));
			if (!String.IsNullOrEmpty(OutOfRangeErrorMessage))
				BeamValidator.ValidationChecks.Add(new Utility.InputFieldCheck(Utility.InputFieldCheck.InputCheckTypes.NumberWithinRange, OutOfRangeErrorMessage, true));

			//Save Validator
			InputField.Tag = BeamValidator;
		}

		/// <summary>
		/// Registers a spinner with an it's parent EditTab.
		/// </summary>
		private void RegisterField(Spinner InputField, List<string> DropDownItems, int SelectedIndex)
		{
			// The same layout is used for the closed spinner and for its drop-down rows.
			var SpinnerAdapter = new ArrayAdapter(Android.App.Application.Context, Resource.Layout.spinner_layout, DropDownItems);
			SpinnerAdapter.SetDropDownViewResource(Resource.Layout.spinner_layout);
			InputField.Adapter = SpinnerAdapter;
			// Setting the adapter and the selection can raise ItemSelected, which is why callers
			// set the block counter first.
			InputField.SetSelection(SelectedIndex);
		}

		/// <summary>
		/// Registers Hint data for input fields.
		/// </summary>
		private void RegisterField(ImageView InputHint, string HintTitle, string HintMessage)
		{
			// Stored as "title|message". Event_Click splits on '|', so a title containing '|'
			// would be cut, and any text after a second '|' is dropped.
			InputHint.Tag = HintTitle + "|" + HintMessage;
		}

		#endregion

		#region Edit Beam event updates

		/// <summary>
		/// Validates editable inputs and places parsed value in display to match.
		/// </summary>
		/// <param name="Enforce">If set to <c>true</c> enforce (will not check for session validity).</param>
		private string ValidateAndApplyTextChanges(EditText EditField, bool Enforce = false)
		{
			string ValidationError = "";
			// Enforce skips only the session check; a block counter of -1 refuses the change in
			// every case.
			if (!IsSessionValid() && !Enforce)
				return "Operation is invalid!";
			if (Database.Project.ActiveEdits[EditBeamName].SpanTabBlockFlag == -1)
				return "Operation is not allowed!";

			// Tag holds the validator set by RegisterField; fields without one, or with no checks,
			// return an empty message below.
			var EditValidator = (Utility.InputFieldValidator)EditField.Tag;

			if (EditValidator == null)
				return "";
			if (EditValidator.ValidationChecks.Count == 0)
				return "";

			//Site entry already validated in CharSequence by normal edit sequence
			if (EditField.Text == EditValidator.CurrentValue() || EditField.Text == EditValidator.CurrentValueFormatted())
			{
				// Text equal to the validator's raw or formatted value holds nothing new, so it is
				// only redrawn in the form that suits the focus state.
				EditField.Text = EditValidator.UpdateValue(EditValidator.CurrentValue(), EditField.HasFocus);
				return "";
			}

			//Validate user entry
			ValidationError = EditValidator.ValidateForErrorMessage(EditField.Text);
			// An empty message means the entry passed, and the validator's Value is written into
			// the span. Otherwise the message is toasted and returned.
			if (String.IsNullOrEmpty(ValidationError))
			{
				//Update beam value
				UpdateBeamValue(EditValidator.ID, EditValidator.Value);
			}
			else
			{
				Toast.MakeText(Database.Home, ValidationError, ToastLength.Short).Show();
			}

			//Update display
			EditField.Text = EditValidator.UpdateValue(EditValidator.CurrentValue(), EditField.HasFocus);

			// In both outcomes the field has just been rewritten from the validator's current
			// value.
			return ValidationError;
		}

		/// <summary>
		/// Updates the beam parameter as specified by ID, to be equal to the specifed NewValue.
		/// </summary>
		private void UpdateBeamValue(int ID,  string NewValue)
		{
			if (NewValue == "-")
				NewValue = "1";

			//Exceptions Span Selected Spinner
			if (ID == Resource.Id.SpanFragment_SelectSpan)
			{
				// Spinner positions start at 0 and the session index at 1, so picking position 2
				// sets index 3. RefreshDisplay then refills every field for the new span;
				// ChangesMade is not set on this path.
				Database.Project.ActiveEdits[EditBeamName].SelectedSpanIndex = int.Parse(NewValue) + 1;
                RefreshDisplay();
				return;
			}

			int SelectedSpanIndex = Database.Project.ActiveEdits[EditBeamName].SelectedSpanIndex;
			Beam EditBeam = Database.Project.ActiveEdits[EditBeamName].EditParameters;
			Beam.Segment SelectedBeamSegment = EditBeam.BeamSegments[SelectedSpanIndex];

			//Non exceptions...
			InputWarningCheck(ID, NewValue);
			// The warning check above only shows an alert; the value is still applied here.
			switch (ID)
			{
				case Resource.Id.SpanFragment_SpanLength:
					// A new span length changes the overall beam length, so the session is flagged
					// with RequiresZoomAll.
					SelectedBeamSegment.Length = decimal.Parse(NewValue);
					Database.Project.ActiveEdits[EditBeamName].RequiresZoomAll = true;
					break;

				// The position plus one gives the end-type value, so position 0 gives 1. An
				// internal end refuses Fixed and Free, and Free is also refused while the beam has
				// exactly one support.
				case Resource.Id.SpanFragment_LeftSpanEndType: //Spinner Edit

					//Select End Type
					var LeftEndType = (Beam.Segment.EndTypes)(int.Parse(NewValue) + 1);

					//Block user from selecting an option which does not make sense for the context!
					if (SelectedBeamSegment.LeftEnd.IsInternal())
						if (LeftEndType == Beam.Segment.EndTypes.Fixed || LeftEndType == Beam.Segment.EndTypes.Free)
						{
							Android.Widget.Toast.MakeText(Application.Context, "Cannot apply selection to Left End", ToastLength.Long).Show();
							// A block counter of 1 swallows the ItemSelected event raised by
							// resetting the spinner to the stored type.
							RefreshFieldValue(EditBeam, Resource.Id.SpanFragment_LeftSpanEndType, 1);
							break;
						}

					// Free is refused while the beam has exactly one support; the spinner is reset
					// the same way as above.
					if (LeftEndType == Beam.Segment.EndTypes.Free)
						if (EditBeam.BeamSupports.Count == 1)
						{
							Android.Widget.Toast.MakeText(Application.Context, "Cannot apply selection. Beam must have at least one support.", ToastLength.Long).Show();
							RefreshFieldValue(EditBeam, Resource.Id.SpanFragment_LeftSpanEndType, 1);
							break;
						}

					// Reached only when neither check broke out of the case. ChangesMade is still
					// set after the switch when a choice is refused.
					SelectedBeamSegment.LeftEnd.Type = LeftEndType;
					break;

				// Mirrors the left-end case, using the right end's internal state and the right
				// spinner.
				case Resource.Id.SpanFragment_RightSpanEndType: //Spinner Edit

					//Select End Type
					var RightEndType = (Beam.Segment.EndTypes)(int.Parse(NewValue) + 1);

					//Block user from selecting an option which does not make sense for the context!
					if (SelectedBeamSegment.RightEnd.IsInternal())
						if (RightEndType == Beam.Segment.EndTypes.Fixed || RightEndType == Beam.Segment.EndTypes.Free)
						{
							Android.Widget.Toast.MakeText(Application.Context, "Cannot apply selection to Right End", ToastLength.Long).Show();
							RefreshFieldValue(EditBeam, Resource.Id.SpanFragment_RightSpanEndType, 1);
							break;
						}

					if (RightEndType == Beam.Segment.EndTypes.Free)
						if (EditBeam.BeamSupports.Count == 1)
						{
							Android.Widget.Toast.MakeText(Application.Context, "Cannot apply selection. Beam must have at least one support.", ToastLength.Long).Show();
							RefreshFieldValue(EditBeam, Resource.Id.SpanFragment_RightSpanEndType, 1);
							break;
						}

					SelectedBeamSegment.RightEnd.Type = RightEndType;
					break;

				case Resource.Id.SpanFragment_EFactor:
					SelectedBeamSegment.YoungsModulus = decimal.Parse(NewValue);
					break;

				case Resource.Id.SpanFragment_IFactor:
					SelectedBeamSegment.MomentOfInertia = decimal.Parse(NewValue);
					break;

				case Resource.Id.SpanFragment_AFactor:
					SelectedBeamSegment.CrossSectionalArea = decimal.Parse(NewValue);
					break;
			}

			//Update edit tab properties
			Database.Project.ActiveEdits[EditBeamName].ChangesMade = true;
		}


		private void InputWarningCheck(int ID, string NewValue)
		{
			decimal MaxNumber = new decimal();
			decimal NumberEntered = new decimal();

			switch (ID)
			{
				case Resource.Id.SpanFragment_SpanLength:
					MaxNumber = 1000;
					NumberEntered = decimal.Parse(NewValue);
					break;

				case Resource.Id.SpanFragment_EFactor:
					return;

				case Resource.Id.SpanFragment_IFactor:
					return;

				case Resource.Id.SpanFragment_AFactor:
					return;
			}

			if (NumberEntered > MaxNumber)
			{
				Utility.ShowAlert(Database.Home, "WARNING!!!", "Using large input values can significantly reduce the performance of your device and make " +
										"the app unusable.", "OK", false);
			}
		}

		/// <summary>
		/// Refreshes the display of the field specified by ID from the current data.
		/// </summary>
		private void RefreshFieldValue(Beam Source, int ID, int SetCallbackBlocking = 0)
		{
			// The selected span is re-read from the session, so each field shows the value now
			// stored. The counter changes only when SetCallbackBlocking is positive; 0 leaves it
			// as it is.
			int SelectedSpanIndex = Database.Project.ActiveEdits[EditBeamName].SelectedSpanIndex;
			Beam EditBeam = Database.Project.ActiveEdits[EditBeamName].EditParameters;
			Beam.Segment SelectedBeamSegment = EditBeam.BeamSegments[SelectedSpanIndex];

			//Adjust Event Blocking
			if (SetCallbackBlocking > 0)
				Database.Project.ActiveEdits[EditBeamName].SpanTabBlockFlag = SetCallbackBlocking;

			switch (ID)
			{
				case Resource.Id.SpanFragment_SelectSpan:
					// The spinner position is the session index minus one.
					SelectSpanField.SetSelection(SelectedSpanIndex - 1);
					break;
				case Resource.Id.SpanFragment_SpanLength:
					// Text fields go through their validator, and UpdateValue gets the focus state
					// to choose the shown form.
					SpanLengthField.Text = ((Utility.InputFieldValidator)SpanLengthField.Tag).UpdateValue(SelectedBeamSegment.Length.ToString(), SpanLengthField.HasFocus);
					break;
				case Resource.Id.SpanFragment_LeftSpanEndType:
					// The spinner position is the end-type value minus one.
					SelectSpanLeftField.SetSelection((int)SelectedBeamSegment.LeftEnd.Type - 1);
					break;
				case Resource.Id.SpanFragment_RightSpanEndType:
					SelectSpanRightField.SetSelection((int)SelectedBeamSegment.RightEnd.Type - 1);
					break;
				case Resource.Id.SpanFragment_EFactor:
					EFactorField.Text = ((Utility.InputFieldValidator)EFactorField.Tag).UpdateValue(SelectedBeamSegment.YoungsModulus.ToString(), EFactorField.HasFocus);
					break;
				case Resource.Id.SpanFragment_IFactor:
					IFactorField.Text = ((Utility.InputFieldValidator)IFactorField.Tag).UpdateValue(SelectedBeamSegment.MomentOfInertia.ToString(), IFactorField.HasFocus);
					break;
				case Resource.Id.SpanFragment_AFactor:
					AFactorField.Text = ((Utility.InputFieldValidator)AFactorField.Tag).UpdateValue(SelectedBeamSegment.CrossSectionalArea.ToString(), AFactorField.HasFocus);
					break;
                default:
                    //Nothing to Do!
                    break;
			}
		}

		/// <summary>
		/// The counter is set once for the whole list, and each field refreshes with 0, so
		/// refreshing several fields does not reset it field by field.
		/// </summary>
		private void RefreshFieldValue(Beam Source, List<int> IDs, int SetCallbackBlocking = 0)
		{
			if (SetCallbackBlocking > 0)
				Database.Project.ActiveEdits[EditBeamName].SpanTabBlockFlag = SetCallbackBlocking;

			foreach (int ID in IDs)
			{
				RefreshFieldValue(Source, ID, 0);
			}
		}

		#endregion

		#region Event Handling

		//****************TEXT field events**********************
		//Handle session validity, focus changes, validation and display updates
		void Event_FocusChange(object sender, View.FocusChangeEventArgs e)
		{
			EditText UpdatedEditText = (EditText)sender;

			// Gaining focus records the field unless the session is gone or permanently blocked.
			if (e.HasFocus == true && Database.Project.ActiveEdits.ContainsKey(EditBeamName) && Database.Project.ActiveEdits[EditBeamName].SpanTabBlockFlag != -1)
				SetFocussedEditField(UpdatedEditText);
			
			if (!IsSessionValid())
				return;
			if (Database.Project.ActiveEdits[EditBeamName].SpanTabBlockFlag == -1)
				return;

			var EditValidator = (Utility.InputFieldValidator)UpdatedEditText.Tag;

			if (EditValidator == null)
				return;
			if (EditValidator.ValidationChecks.Count == 0)
				return;

			// The steps below apply only to registered fields that have at least one check.
			if (e.HasFocus)
			{
				// On gaining focus, the raw value is shown for editing instead of the formatted
				// one.
				UpdatedEditText.Text = EditValidator.CurrentValue();
				return;
			}

			//Site entry already validated in CharSequence by normal edit sequence
			if (UpdatedEditText.Text == EditValidator.CurrentValue() || UpdatedEditText.Text == EditValidator.CurrentValueFormatted())
			{
				// Unchanged text is only redrawn in its unfocused form; the beam is not touched.
				UpdatedEditText.Text = EditValidator.UpdateValue(EditValidator.CurrentValue(), false);
				return;
			}

			//Validate user entry
			if (EditValidator.Validate(UpdatedEditText.Text, false, true))
			{
				//Update beam value
				UpdateBeamValue(EditValidator.ID, EditValidator.Value);
			}

			//Update display
			UpdatedEditText.Text = EditValidator.UpdateValue(EditValidator.CurrentValue(), false);
		}

		//****************SPINNER field events*******************
		//Handle session validity, event create/validity
		void Event_SpinnerItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
		{
			if (!IsSessionValid())
				return;

			// Swallows the events counted by the block counter, such as those raised while
			// RefreshDisplay or RefreshFieldValue sets selections.
			if (!IsEventAllowed())
				return;

			var Spinner = (Spinner)sender;
			// The position is passed as text, and UpdateBeamValue interprets it according to the
			// spinner's ID.
			UpdateBeamValue(Spinner.Id, e.Position.ToString());
		}

		//****************HINT field events**********************
		//Handle session validity, display of associated hint data
		void Event_Click(object sender, EventArgs e)
		{
			if (!IsSessionValid())
				return;

			// A pending text edit is applied before the alert opens.
			if (IsEditWithFocusChanged())
				ValidateAndApplyTextChanges(EditFieldWithFocus);

			// Tag was set by RegisterField as "title|message".
			string[] HintData = ((ImageView)sender).Tag.ToString().Split(char.Parse("|"));
			string HintTitle = HintData[0];
			string HintMessage = HintData[1];

			Utility.ShowAlert(Database.Home, HintTitle, HintMessage, "OK", false);
		}


		/// <summary>
		/// Used to prevent recursive events follwing changes to database values.
		/// While the block counter of the edit tab is set, it is decreased by one and the event is not allowed.
		/// </summary>
		private bool IsEventAllowed()
		{
			// After RefreshDisplay sets 3, the next three spinner events are swallowed and the
			// fourth is allowed.
			if (Database.Project.ActiveEdits[EditBeamName].SpanTabBlockFlag > 0)
			{
				Database.Project.ActiveEdits[EditBeamName].SpanTabBlockFlag -= 1;
				return false;
			}
			// -1 is set by OnLeaving and lasts until RefreshDisplay or RefreshFieldValue sets a
			// positive count.
			if (Database.Project.ActiveEdits[EditBeamName].SpanTabBlockFlag == -1)
			{
				//Permanent block, exit!
				return false;
			}
			return true;
		}

		/// <summary>
		/// Checks the database to confirm session compatibility.
		/// </summary>
		private bool IsSessionValid()
		{
			//First check database is valid
			if (!Database.Project.ActiveEdits.ContainsKey(EditBeamName) || Database.EditTabs.CurrentItem != Position)
				return false;

			// Valid only while the session exists and the pager shows this tab, so a tab that is
			// not the current item ignores its events.
			return true;
		}

        /// <summary>
        /// Local record of the last focused text field. SetFocussedEditField also copies it into
        /// the session, where HasInputErrors and OnLeaving read it.
        /// </summary>
        private EditText EditFieldWithFocus = null;
        private bool IsEditWithFocusChanged()
        {
            return EditFieldChanged(EditFieldWithFocus);
        }


        /// <summary>
        /// Compares the text with the validator's raw value, so a field showing its formatted text
        /// also counts as changed; ValidateAndApplyTextChanges then only redraws it.
        /// </summary>
        private bool EditFieldChanged(EditText CheckField)
        {
            if (CheckField == null || CheckField.Tag == null)
                return false;

            if (((Utility.InputFieldValidator)CheckField.Tag).CurrentValue() != CheckField.Text)
                return true;

            return false;
        }


        private void SetFocussedEditField(EditText UseField)
        {
            EditFieldWithFocus = UseField;
            // The session copy is written only while the session exists.
            if (Database.Project.ActiveEdits.ContainsKey(EditBeamName))
                Database.Project.ActiveEdits[EditBeamName].EditFieldWithFocus = UseField;
        }


        #endregion

        #region Lifecycle Helpers

        /// <summary>
        /// Checks saved instances of the fragment are valid.
        /// </summary>
        private bool SavedStateValid(Bundle SavedState)
		{
			if (SavedState == null)
				return false;

			// A missing key or a Position of -1 means the bundle holds no identity saved by
			// OnSaveInstanceState.
			if (SavedState.GetInt("Position", -1) != -1)
				return true;

			return false;
		}

		/// <summary>
		/// Used to extract identifying information and update local data fields relevant to the fragment.
		/// </summary>
		private void FindFragmentParameters(out int FragmentPosition, out string EditName)
		{
			// The position and edit name come from the pager adapter that hosts the edit tabs.
			EditTabPagerAdapter Adapter = (EditTabPagerAdapter)Database.EditTabs.Adapter;
			
			FragmentPosition = Adapter.GetItemPosition(this);
			EditName = Adapter.EditName;
		}

		#endregion


    }

}
