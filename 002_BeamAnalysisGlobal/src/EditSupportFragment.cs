/*
 * Displays and edits the supports of the beam being edited, as one tab inside the edit tab pager.
 * It has a spinner to pick a support, a spinner to change that support's type, a details text
 * field and two hint icons that open alerts. All edit state lives in Database.Project.ActiveEdits
 * under EditBeamName, and the fragment finds its own view again through a tag built from its
 * Position. Spinner selections pass IsSessionValid and IsEventAllowed before UpdateBeamValue
 * writes to the edit beam. SupportTabBlockFlag works as a counter that swallows selection events
 * caused by the code's own refreshes, and it is set to -1 when the tab is left.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Environment = System.Environment;

namespace BeamAnalysisGlobal
{
	public class EditSupportFragment : Android.Support.V4.App.Fragment, EditTabPagerAdapter.IEditBeamTab
	{
		// Private Constants
		readonly string NEWLINE = Environment.NewLine;
		/// <summary>
		/// Separates the paragraphs of the hint alert messages built in RefreshDisplay.
		/// </summary>
		readonly string PARAGRAPH = Environment.NewLine + Environment.NewLine;
		private const int MAX_INT_NUM = 999999999;
		private const decimal MAX_NUM = 9999999999999M;  // Limits maximum to 13 decimal digits

		// Private Variables
		private Spinner SelectSupportField;
		private Spinner SelectTypeField;
		private EditText SupportDetailsField;
		private ImageView SelectSupportHint;
		private ImageView SelectTypeHint;
		/// <summary>
		/// Order must match the numeric values of Support.Types, because a row index is cast to the
		/// enum in UpdateBeamValue and the enum is cast back to a row in RefreshDisplay.
		/// </summary>
		private readonly List<string> SupportTypes = new List<string>(){ "None", "Fixed", "Pin", "Roller" };
		// Public Properties
		public readonly string ID = "Edit Beam Supports";

		public int Position = -1;    // Zero index position of this Fragment within the TabPager to which it belongs
		public string EditBeamName = "";
		/// <summary>
		/// Looks the root view up in the pager by tag on each access instead of keeping a
		/// reference, so it is null until OnViewCreated has tagged the view.
		/// </summary>
		private View FragmentView{
			get{
				return Database.EditTabs.FindViewWithTag (FragmentTag);
			}
		}
		/// <summary>
		/// For example, Position 1 gives "ED_SUP_F_1", so each tab position gets a distinct tag.
		/// </summary>
		private string FragmentTag{
			get{
				return "ED_SUP_F_" + Position;
			}
		}
		// Static Methods
		public static EditSupportFragment NewInstance(int Position, string EditBeamName){
			// Sets Position and EditBeamName directly on the new fragment rather than passing them
			// in an arguments bundle.
			return new EditSupportFragment () { Position = Position, EditBeamName = EditBeamName };
		}
		// Public Methods
		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState){
			View EditSupport = inflater.Inflate(Resource.Layout.view_editor_support, container, false);
			return EditSupport;
		}
		public override void OnViewCreated (View view, Bundle savedInstanceState){
			base.OnViewCreated (view, savedInstanceState);
			// Initialize All Editable Fields
			InitializeFields (view);
			// Recover data from SavedInstaceState or find tab position and edit name
			if (SavedStateValid (savedInstanceState)) {
				Position = savedInstanceState.GetInt ("Position");
				EditBeamName = savedInstanceState.GetString ("EditBeamName");
			} else {
				FindFragmentParameters (out int FragmentPosition, out string EditName);
				Position = FragmentPosition;
				EditBeamName = EditName;
			}
			// Tagging comes last because FragmentTag depends on the Position resolved just above.
			view.Tag = FragmentTag;
		}
		public override void OnResume(){
			base.OnResume ();
			RefreshDisplay ();
		}
		public override void OnSaveInstanceState (Bundle outState){
			if (Position != -1) {  // Only save if valid tab position
				// Marks the tab as leaving so spinner callbacks fired during teardown are
				// rejected.
				OnLeaving ();  // Do any clean-up if leaving tab
				// Save state parameters
				outState.PutInt("Position", Position);
				outState.PutString("EditBeamName", EditBeamName);
				base.OnSaveInstanceState (outState);
			}
		}
		/// <summary>
		/// Meets the IEditBeamTab contract; this tab validates nothing, so it never reports errors.
		/// </summary>
		public bool HasInputErrors(bool ShowError){
			return false;
		}
		public string OnLeaving(){
			if (Database.Home.IsEditPanelOpen () && Database.Project.ActiveEdits.ContainsKey (EditBeamName)) {
				if (Database.Project.ActiveEdits.ContainsKey (EditBeamName)) {
					// -1 makes IsEventAllowed reject every later event until RefreshDisplay sets a
					// positive block count again.
					Database.Project.ActiveEdits [EditBeamName].SupportTabBlockFlag = -1;
				}
			}
			return "";
		}
		// Private Methods
		public void RefreshDisplay(){
			if (Position == -1) {    // Only accept calls if view position has been initialized
				return;
			}
			// Refreshes only when the tagged view exists, the edit session still exists and this
			// tab is the pager's current item.
			if (FragmentView != null && IsSessionValid ()) {
				// Two spinners are reloaded below, so the next two selection events are counted as
				// self-caused and discarded.
				Database.Project.ActiveEdits [EditBeamName].SupportTabBlockFlag = 2;
				Database.Project.ActiveEdits [EditBeamName].SelectedEditTab = this;
				// Update all fields
				int SelectedSupport = Database.Project.ActiveEdits [EditBeamName].SelectedSupportIndex;
				BeamAnalysisLibrary.Beam EditBeam = Database.Project.ActiveEdits [EditBeamName].EditParameters;
				// SelectedSupportIndex is one-based against the spinner, so index 3 is shown as
				// spinner row 2.
				BeamAnalysisLibrary.Beam.Support CurrentSupport = EditBeam.BeamSupports [SelectedSupport];
				if (SelectSupportField == null) {	// At this point if this field is still null then update field references
					UpdateInputFieldReferences (FragmentView);
				}
				RegisterField (SelectSupportField, EditBeam.BeamSupports.GenerateSupportNames("Support"), SelectedSupport - 1);
				RegisterField (SelectSupportHint, "Select Support", "Choose from the provided list of existing beam supports to display its properties for viewing or editing." + PARAGRAPH + "Beam supports are automatically indexed and labelled starting from the left end of the beam to the right." + PARAGRAPH + "Beam supports may be modified here or in the SPAN section my changing the left and right end types of the any selected beam span or segment.");
				RegisterField (SelectTypeField, SupportTypes, (int)CurrentSupport.Type);
				RegisterField (SelectTypeHint, "Change Support Type", "Change the type of the currently selected support by choosing a type from the provided list. Selecting None will remove the support from beam (where valid)." + PARAGRAPH + "Beam supports may be modified here or in the SPAN section my changing the left and right end types of the any selected beam span or segment.");
				// Gives no error messages and no uniqueness list, so the validator only tracks the
				// formatted text.
				RegisterField (SupportDetailsField, CurrentSupport.Details(Database.Settings.GetQuantityFormatter().Format, 2), "", "", null);
			}
		}
		/// <summary>
		/// Handlers are attached only here, once per created view, so they are not attached twice.
		/// </summary>
		private void InitializeFields(View view){
			SelectSupportField = InitializeField (view.FindViewById<Spinner> (Resource.Id.SelectSupportField));
			SelectSupportHint = InitializeField (view.FindViewById<ImageView> (Resource.Id.SelectSupportHint));
			SelectTypeField = InitializeField (view.FindViewById<Spinner> (Resource.Id.SelectTypeField));
			SelectTypeHint = InitializeField (view.FindViewById<ImageView> (Resource.Id.SelectTypeHint));
			SupportDetailsField = InitializeField (view.FindViewById<EditText> (Resource.Id.SupportDetailsField));
		}
		/// <summary>
		/// Re-finds the widgets without subscribing handlers again.
		/// </summary>
		public void UpdateInputFieldReferences(View view){
			SelectSupportField = view.FindViewById<Spinner> (Resource.Id.SelectSupportField);
			SelectSupportHint = view.FindViewById<ImageView> (Resource.Id.SelectSupportHint);
			SelectTypeField = view.FindViewById<Spinner> (Resource.Id.SelectTypeField);
			SelectTypeHint = view.FindViewById<ImageView> (Resource.Id.SelectTypeHint);
			SupportDetailsField = view.FindViewById<EditText> (Resource.Id.SupportDetailsField);
		}
		/// <summary>
		/// The details field has no event hooked up; its content is only written by this fragment.
		/// </summary>
		private EditText InitializeField(EditText NewField){
			return NewField;
		}
		private Spinner InitializeField(Spinner NewField){
			NewField.ItemSelected += new EventHandler<AdapterView.ItemSelectedEventArgs> (Event_SpinnerItemSelected);
			return NewField;
		}
		private ImageView InitializeField(ImageView NewField){
			NewField.Click += Event_Click;
			return NewField;
		}
		private void RegisterField(EditText InputField, string TextValue, string NullErrorMessage = "", string NotUniqueErrorMessage = "", List<string> IsUniqueCheckList = null){
			// The validator is kept in the field's Tag, where RefreshFieldValue reads it back
			// later.
			Utility.InputFieldValidator RegisteredField = new Utility.InputFieldValidator (InputField.Id, TextValue, NullErrorMessage, NotUniqueErrorMessage, IsUniqueCheckList);
			// Passes the focus state so the validator can decide what text the field should show.
			InputField.Text = RegisteredField.UpdateValue (TextValue, InputField.HasFocus);
			InputField.Tag = RegisteredField;
		}
		private void RegisterField(Spinner InputField, List<string> DropDownItems, int SelectedIndex){
			// A new adapter is built on every refresh, so the support names always reflect the
			// current beam.
			ArrayAdapter Adapter = new ArrayAdapter (Application.Context, Resource.Layout.select_dialog_item_material, DropDownItems);
			Adapter.SetDropDownViewResource (Resource.Layout.select_dialog_item_material);
			InputField.Adapter = Adapter;
			InputField.SetSelection (SelectedIndex);
		}
		private void RegisterField(ImageView InputHint, string HintTitle, string HintMessage){
			// Packs title and message as "Title|Message" for Event_Click to split, so neither part
			// may contain '|'.
			InputHint.Tag = HintTitle + "|" + HintMessage;
		}
		/// <summary>
		/// NewValue is the selected spinner row as a string.
		/// </summary>
		private void UpdateBeamValue(int ID, string NewValue){
			if (ID == Resource.Id.SelectSupportField) {
				// Update edit beam property
				Database.Project.ActiveEdits [EditBeamName].SelectedSupportIndex = Int32.Parse (NewValue) + 1;	// Change edit beam property
				RefreshDisplay ();
			} else {
				int SelectedSupport = Database.Project.ActiveEdits [EditBeamName].SelectedSupportIndex;
				BeamAnalysisLibrary.Beam EditBeam = Database.Project.ActiveEdits [EditBeamName].EditParameters;
				BeamAnalysisLibrary.Beam.Support CurrentSupport = EditBeam.BeamSupports [SelectedSupport];
				// Update support properties
				if (ID == Resource.Id.SelectTypeField) {
					// The row number maps to the enum through the order of SupportTypes; row 2 is
					// Pin.
					BeamAnalysisLibrary.Beam.Support.Types SelectedType = (BeamAnalysisLibrary.Beam.Support.Types)Int32.Parse (NewValue);
					if (!CurrentSupport.IsSupportTypeChangeValid (SelectedType)) {
						// Alert that change was impossible
						Toast.MakeText (Application.Context, "Cannot change to selected support", ToastLength.Long).Show ();
						// The spinner is reset to the current type with a block count of 1, so the
						// selection event caused by the reset is ignored.
						RefreshFieldValue (EditBeam, Resource.Id.SelectTypeField, 1);
					} else {
						CurrentSupport.Type = SelectedType;
						// Refresh current support
						if(SelectedType == BeamAnalysisLibrary.Beam.Support.Types.None){
							// Alert that supports are being reloaded
							Toast.MakeText (Application.Context, "Reloading Beam Supports", ToastLength.Long).Show ();
							// Refresh support tab items
							Database.Project.ActiveEdits [EditBeamName].SelectedSupportIndex = 1;
							RefreshDisplay ();	// Will reload support values
						}
					}
				}
				// Sets the flag for type changes only; picking another support in the first
				// spinner does not set it.
				Database.Project.ActiveEdits [EditBeamName].ChangesMade = true;
			}
		}
		private void RefreshFieldValue(BeamAnalysisLibrary.Beam Source, int ID, int SetCallbackBlocking = 0){
			int SelectedSupport = Database.Project.ActiveEdits [EditBeamName].SelectedSupportIndex;
			BeamAnalysisLibrary.Beam.Support CurrentSupport = Database.Project.ActiveEdits [EditBeamName].EditParameters.BeamSupports [SelectedSupport];
			// Sets the block count before touching the spinner, so the callback its SetSelection
			// causes is discarded.
			if (SetCallbackBlocking > 0) {
				Database.Project.ActiveEdits [EditBeamName].SupportTabBlockFlag = SetCallbackBlocking;
			}
			switch (ID) {
			case Resource.Id.SelectSupportField:
				// Converts the one-based support index back to a spinner row.
				SelectSupportField.SetSelection (SelectedSupport - 1);
				break;
			case Resource.Id.SelectTypeField:
				SelectTypeField.SetSelection ((int)CurrentSupport.Type);
				break;
			case Resource.Id.SupportDetailsField:
				// Relies on RegisterField having stored an InputFieldValidator in the Tag; the
				// call passes true as the focus flag.
				SupportDetailsField.Text = (SupportDetailsField.Tag as Utility.InputFieldValidator).UpdateValue (CurrentSupport.Details(Database.Settings.GetQuantityFormatter().Format, 2), true);
				break;
			default:
				break;
			}
		}
		/// <summary>
		/// Sets the block count once for the whole batch; the per-field calls pass no count, so
		/// they do not overwrite it.
		/// </summary>
		private void RefreshFieldValue(BeamAnalysisLibrary.Beam Source, List<int> IDs, int SetCallbackBlocking = 0){
			// Trigger given number of FALSE block events
			if (SetCallbackBlocking > 0) {
				Database.Project.ActiveEdits [EditBeamName].SupportTabBlockFlag = SetCallbackBlocking;
			}
			// Update the required fields
			foreach (int FieldID in IDs) {
				RefreshFieldValue (Source, FieldID);
			}
		}
		//-------------------------------
		// Event Handlers
		//-------------------------------
		private void Event_SpinnerItemSelected(object sender, AdapterView.ItemSelectedEventArgs e){
			// Drops events for a closed edit or for a tab that is not currently shown.
			if (!IsSessionValid ()) {
				return;	// Session is invalid - event did not take place
			}
			if (!IsEventAllowed ()) {
				return;
			}
			Spinner Field = (Spinner)sender;
			// Field.Id tells UpdateBeamValue which spinner changed.
			UpdateBeamValue (Field.Id, e.Position.ToString ());
		}
		void Event_Click(object sender, EventArgs e){
			if (!IsSessionValid ()) {
				return;	// Session is invalid - event did not take place
			}
			// Element 0 is the title and element 1 the message, as packed by RegisterField.
			string[] HintValue = ((ImageView)sender).Tag.ToString ().Split (char.Parse("|"));
			Utility.ShowAlert (Database.Home, HintValue [0], HintValue [1], "OK");
		}
		//-------------------------------
		// Utility Methods
		//-------------------------------
		private bool IsEventAllowed(){
			// With a count of 2, the first event lowers it to 1 and the second to 0, both
			// rejected; the third event is accepted.
			if (Database.Project.ActiveEdits [EditBeamName].SupportTabBlockFlag > 0) {
				// Decrement trigger block count
				Database.Project.ActiveEdits [EditBeamName].SupportTabBlockFlag--;
				return false;
			} else if (Database.Project.ActiveEdits [EditBeamName].SupportTabBlockFlag == -1) {
				// If leaving - do not accept any more events
				return false;
			} else {
				return true;
			}
		}
		private bool IsSessionValid(){
			// Check if edit session and current tab are valid
			if (!Database.Project.ActiveEdits.ContainsKey (EditBeamName) || Database.EditTabs.CurrentItem != Position) {
				return false;	// Session is invalid - event did not take place
			}
			return true;
		}
		private bool SavedStateValid(Bundle SavedState){
			if (SavedState == null) {
				return false;
			}
			// The default of -1 stands for a missing Position key, which is treated as no saved
			// state.
			if (SavedState.GetInt ("Position", -1) == -1) {
				return false;
			}
			return true; // Saved state is valid
		}
		// Find the current position of this fragment and the edit name of the parent pager adapter
		private void FindFragmentParameters(out int FragmentPosition, out string EditName){
			// Assumes the pager's adapter is an EditTabPagerAdapter; the cast throws if it is not.
			EditTabPagerAdapter TabAdapter = (EditTabPagerAdapter)Database.EditTabs.Adapter;
			// Asks the adapter for this fragment's position, which becomes the Position used in
			// the view tag.
			FragmentPosition = TabAdapter.GetItemPosition (this);
			EditName = TabAdapter.EditName;
		}
	}
}
