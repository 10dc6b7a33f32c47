/*
 * Builds and shows the app's modal dialogs: registration, the full-version advert with a
 * free-trial request, the buy-and-unlock screen with vendor lookup and payment verification,
 * contact details, the notification list and a single-message viewer. Each dialog is inflated from
 * a layout and kept in a static field of the class while it is open; its DismissEvent sets that
 * field back to null. Some buttons must not close their dialog when tapped. These are added with
 * an empty handler before Show, and their real handler is attached through GetButton after Show,
 * because AlertDialog only creates its buttons when shown. The contact dialog leads to the
 * notification list, which opens the message viewer and acts on the "DELETE" result that the
 * viewer passes back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace BeamAnalysisGlobal
{
	static partial class Database
	{
		#region Dialogs ---------------------------------------------------------------------------------------------------------------------------------------------------

		/// <summary>
		/// Shows the dialog for registering the app.
		/// </summary>
		public static void ShowRegisterApp (Activity Parent, NotifyCallback OnRegisteredCallback = null)
		{
			// The dialog is built inside ShowDialog on Parent's UI thread. Any exception that
			// reaches this call is swallowed, so callers get no error back.
			try {
				Parent.RunOnUiThread (ShowDialog);
			} catch { }

			// local method... show dialog
			void ShowDialog ()
			{
				// The views are looked up once and captured by the click handlers below, so the
				// CONTINUE handler reads whatever the user has typed at the moment of the tap.
				View DialogView = ((LayoutInflater)Parent.GetSystemService (Context.LayoutInflaterService)).Inflate (Resource.Layout.RegisterDialog, null);
				EditText UserName = DialogView.FindViewById<EditText> (Resource.Id.txtUserName);
				EditText UserLocation = DialogView.FindViewById<EditText> (Resource.Id.txtUserLocation);
				EditText UserEmail = DialogView.FindViewById<EditText> (Resource.Id.txtUserEmail);
				EditText UserVendorID = DialogView.FindViewById<EditText> (Resource.Id.txtUserVendorID);
				TextView VendorInfo = DialogView.FindViewById<TextView> (Resource.Id.txtVendorInfo);
				ProgressBar Indicator = DialogView.FindViewById<ProgressBar> (Resource.Id.progressBar);
				ScrollView Scroller = DialogView.FindViewById<ScrollView> (Resource.Id.ScrollView);

				// show app id
				DialogView.FindViewById<TextView> (Resource.Id.txtAppID).Text = Settings.AppID;

				// setup user interface
				DialogView.FindViewById<ImageView> (Resource.Id.btnShowAppID).Click += delegate {
					// Each info icon opens a read-only alert; none of these handlers touches the
					// registration fields or settings.
					Utility.ShowAlert (Parent, "App ID", Settings.AppID + System.Environment.NewLine + System.Environment.NewLine + "Your App ID is a unique code used to identify the installation of the app on this device.", "OK", true, ALERT_DIALOG_WIDTH, DIALOG_WRAP);
				};

				DialogView.FindViewById<ImageView> (Resource.Id.btnShowUserName).Click += delegate {
					Utility.ShowAlert (Parent, "Name", "Specify a user name for your app. (Your real name is not required.)", "OK", true, ALERT_DIALOG_WIDTH, DIALOG_WRAP);
				};

				DialogView.FindViewById<ImageView> (Resource.Id.btnShowLocation).Click += delegate {
					Utility.ShowAlert (Parent, "Location", "Specify your location in the format - State, Country (e.g Texas, USA). This is for statistical purposes only.", "OK", true, ALERT_DIALOG_WIDTH, DIALOG_WRAP);
				};

				DialogView.FindViewById<ImageView> (Resource.Id.btnShowEmailAddress).Click += delegate {
					Utility.ShowAlert (Parent, "Email Address", "Specify a valid email address. Alternatively, you may specify a phone number.", "OK", true, ALERT_DIALOG_WIDTH, DIALOG_WRAP);
				};

				DialogView.FindViewById<ImageView> (Resource.Id.btnShowVendorID).Click += delegate {
					Utility.ShowAlert (Parent, "Vendor ID (Optional)", "Specify the ID of an affiliated vendor to enjoy exclusive offers and benefits. Ignore if not applicable.", "OK", true, ALERT_DIALOG_WIDTH, DIALOG_WRAP);
				};

				// create and show dialog
				RegisterDialog = null; RegisterDialog = new AlertDialog.Builder (Parent, Resource.Style.AppTheme_Dialog_AlertStyle).Create ();
				// The dialog cannot be closed with the back key or an outside tap, so the form
				// stays up until CONTINUE accepts valid input.
				RegisterDialog.SetTitle ("Register Your App!");
				RegisterDialog.SetView (DialogView);
				RegisterDialog.SetCancelable (false);
				// AdjustResize shrinks the window when the soft keyboard opens, and the ScrollView
				// keeps the lower fields reachable.
				RegisterDialog.Window.SetSoftInputMode (SoftInput.AdjustResize);

				// scroll to top on show
				RegisterDialog.ShowEvent += delegate {
					// The scroll position is reset each time the dialog is shown so that the first
					// field is visible.
					Scroller.ScrollTo (0, 0);
					Scroller.ScrollBy (0, 0);
				};

				RegisterDialog.DismissEvent += delegate {
					// Clearing the shared static field on every dismissal keeps it null whenever
					// no registration dialog is on screen.
					RegisterDialog = null;
				};

				// These empty handlers only make AlertDialog create the buttons. Their default
				// close-on-tap behaviour is replaced after Show by the Click handlers attached
				// through GetButton.
				RegisterDialog.SetButton ((int)DialogButtonType.Neutral, "TERMS OF USE", (c, ev) => {
					// do nothing - override action is elsewhere
				});

				RegisterDialog.SetButton ((int)DialogButtonType.Positive, "CONTINUE", (c, ev) => {
					// do nothing - override action is elsewhere
				});

				RegisterDialog.Show ();
				RegisterDialog.Window.SetLayout (DIALOG_WIDTH, DIALOG_HEIGHT);

				// GetButton returns the buttons only after Show, which is why these handlers are
				// attached here. Attaching Click replaces the listener that would otherwise
				// dismiss the dialog, so TERMS OF USE opens the terms while the form stays open.
				RegisterDialog.GetButton ((int)DialogButtonType.Neutral).Click += delegate {
					ShowTermsOfUse (Parent, false);
				};

				RegisterDialog.GetButton ((int)DialogButtonType.Positive).Click += delegate {
					// Only name, location and email are required. Each is trimmed, so an entry
					// made only of spaces counts as empty.
					string UN = UserName.Text.Trim ();
					string UL = UserLocation.Text.Trim ();
					string UE = UserEmail.Text.Trim ();

					// The checks stop at the first empty field. With a name of "  " and no
					// location, only the name message appears and nothing is saved.
					if (UN == "")
						Utility.Notify ("Please, specify a valid name.");
					else if (UL == "")
						Utility.Notify ("Please, specify a valid location.");
					else if (UE == "")
						Utility.Notify ("Please, specify a valid email address.");
					else {
						// set text
						Settings.UserName = UN;
						Settings.UserLocation = UL;
						Settings.UserEmailAddress = UE;
						// An empty vendor ID is replaced by a fixed default string, so
						// Settings.UserVendorID is not left empty after registration through this
						// dialog.
						Settings.UserVendorID = (UserVendorID.Text.Trim () == "") ? "GOOGLE_PLAY_STORE" : UserVendorID.Text.Trim ();
						// The registration time is stored as a culture-formatted local time string
						// taken from DateTime.Now.
						Settings.UserRegistrationDate = DateTime.Now.ToString ();
						// Saving comes before the upload call, so the entered values are already
						// persisted when that call runs.
						Settings.Save ();

						// tell server
						UploadUserRegistration ();

						// inform user
						Utility.Notify ("Registration Successful!");

						// close dialog
						RegisterDialog.Dismiss ();
						// The callback runs after Dismiss, once the user data has been saved. It
						// is skipped when no callback was passed.
						OnRegisteredCallback?.Invoke ();
					}
				};
			}
		}

		/// <summary>
		/// Shows an advert for full version of app (with option to try for free).
		/// </summary>
		public static void ShowUnlockAdvert (Activity Parent)
		{
			// This follows the same pattern as registration: the dialog is built on Parent's UI
			// thread. Inflation, the builder and the purchase call use Home, while Parent is used
			// for the free-trial progress dialog and alerts.
			try {
				Parent.RunOnUiThread (ShowDialog);
			} catch { }

			// local method... show dialog
			void ShowDialog ()
			{
				View DialogView = ((LayoutInflater)Home.GetSystemService (Context.LayoutInflaterService)).Inflate (Resource.Layout.UnlockAdvertDialog, null);

				// create and show dialog
				AdvertDialog = null; AdvertDialog = new AlertDialog.Builder (Home, Resource.Style.AppTheme_Dialog_AlertStyle).Create ();
				AdvertDialog.SetTitle ("Get Full Version!");
				AdvertDialog.SetView (DialogView);
				// Unlike registration, this dialog can be cancelled with the back key or an
				// outside tap.
				AdvertDialog.SetCancelable (true);

				AdvertDialog.ShowEvent += delegate {

				};

				AdvertDialog.DismissEvent += delegate {
					AdvertDialog = null;
				};

				AdvertDialog.SetButton ((int)DialogButtonType.Positive, "GET IT NOW", (c, ev) => {
					// The purchase flow starts on Home. The Positive button keeps its default
					// handler, so the tap also closes the dialog through the normal route.
					Home.BuyApp ();

					try {
						// A second close is posted one second later through a Handler on the
						// current looper. CloseDialog receives whatever AdvertDialog holds when
						// the delayed action runs, not what it held when the action was posted.
						new Handler ().PostDelayed (delegate {
							CloseDialog (AdvertDialog);
						}, 1000);
					} catch { }
				});

				// The GET FREE TRIAL button is added only while the campaign flag is set. The same
				// flag check guards the handler setup after Show.
				if (Settings.FreeTrialCampaignActive) {
					AdvertDialog.SetButton ((int)DialogButtonType.Neutral, "GET FREE TRIAL", (c, ev) => {
						// do nothing - override action is located elsewhere
					});
				}

				AdvertDialog.Show ();
				AdvertDialog.Window.SetLayout (DIALOG_WIDTH, DIALOG_WRAP);

				// setup ui for free trial...
				if (Settings.FreeTrialCampaignActive) {
					try {
						// The handler is async so the free-trial request can be awaited without
						// blocking the UI thread. The first token is parsed as the task status
						// that selects the case below.
						AdvertDialog.GetButton ((int)DialogButtonType.Neutral).Click += async delegate {
							// get task status...
							int TASK_STATUS = Int32.Parse (GetToken (0));

							// validate response...
							switch (TASK_STATUS) {
							// Status 0 requests the trial. A progress dialog is shown and handed
							// to GetFreeTrial, and its integer result is read as a number of days.
							case 0: //{FREE-TRIAL-SUCCESSFUL}
								int ELIGIBLE_PERIOD_DAYS = await GetFreeTrial (Parent, Utility.ShowProgressDialog (Parent, "Connecting...Please, wait"));

								// A positive result closes the advert and reports the days with
								// the right plural: 1 gives "1 day", 7 gives "7 days". A result of
								// 0 leaves the advert open and reports a connection problem. A
								// negative result shows nothing.
								if (ELIGIBLE_PERIOD_DAYS > 0) {
									AdvertDialog.Dismiss ();
									Utility.ShowAlert (Parent, "Free Trial Successful!", "Your free app trial request was successful and you have been granted " + ELIGIBLE_PERIOD_DAYS + (ELIGIBLE_PERIOD_DAYS == 1 ? " day" : " days") + " to try the complete app for free." + Utility.PARAGRAPH +
									       "You can now perform structural analysis on all kinds of beams including multi-span beams. Enjoy!", "OK");
								} else if (ELIGIBLE_PERIOD_DAYS == 0) {
									// inform user...
									Utility.ShowAlert (Parent, "Free App Trial", "Your free app trial request could not be completed. This may be due to connection problems." + Utility.PARAGRAPH +
									                   "Make sure you have a good internet connection and try again after a few minutes.", "OK");
								}
								break;

							// Statuses 2 and 3 only inform the user; the advert stays open.
							case 2: //{FREE-TRIAL-EXPIRED}
								Utility.ShowAlert (Parent, "Free Trial Expired!", "Your free app trial has expired. Structural analysis is now limited to single-span beams only." + Utility.PARAGRAPH +
								                   "To perform structural analysis of multi-span beams, consider purchasing the app.", "OK");
								break;

							case 3: //{FREE-TRIAL-NOT-AVAILABLE}
								Utility.ShowAlert (Parent, "Free Trial Unavailable!", "Sorry, free app trial is no longer available. Structural analysis is now limited to single-span beams only." + Utility.PARAGRAPH +
								                   "Consider purchasing the app to perform structural analysis of multi-span beams.", "OK");
								break;
							}
						};
					} catch { }
				}

				// An event log entry is written each time the advert is built.
				EventLogs.Write (EventLogger.LogValues.UnlockAdvertCount, "");
			}
		}

		/// <summary>
		/// Shows the dialog for unlocking the app.
		/// </summary>
		public static void ShowUnlockApp ()
		{
			// Unlike the other methods, the views and handlers are set up on the calling thread,
			// and only Show is marshalled to Home's UI thread. Any exception during setup is
			// swallowed and no dialog appears.
			try {
				// get views...
				View DialogView = ((LayoutInflater)Home.GetSystemService (Context.LayoutInflaterService)).Inflate (Resource.Layout.UnlockAppDialog, null);
				EditText PayInfo = DialogView.FindViewById<EditText> (Resource.Id.txtPayInfo);
				EditText CodeInfo = DialogView.FindViewById<EditText> (Resource.Id.txtCodeInfo);
				LinearLayout CheckingIndicator = DialogView.FindViewById<LinearLayout> (Resource.Id.indicatorChecking);
				TextView IndicatorTitle = DialogView.FindViewById<TextView> (Resource.Id.txtIndicatorTitle);
				TextView PayDetailsInfo = DialogView.FindViewById<TextView> (Resource.Id.txtActivateInfo);
				ScrollView ParentScroll = DialogView.FindViewById<ScrollView> (Resource.Id.ScrollView);
				LinearLayout ResetContainer = DialogView.FindViewById<LinearLayout> (Resource.Id.resetPaymentContainer);
				LinearLayout VendorContainer = DialogView.FindViewById<LinearLayout> (Resource.Id.vendorContainer);
				LinearLayout ManualContainer = DialogView.FindViewById<LinearLayout> (Resource.Id.manualContainer);
				EditText AppPrice = DialogView.FindViewById<EditText> (Resource.Id.txtAppPrice);
				EditText VendorID = DialogView.FindViewById<EditText> (Resource.Id.txtVendorID);
				TextView VendorName = DialogView.FindViewById<TextView> (Resource.Id.txtVendorName);
				ProgressBar WorkingIndicator = DialogView.FindViewById<ProgressBar> (Resource.Id.indicatorWorking);

				// initialize views...
				VendorName.Text = (!string.IsNullOrEmpty (Settings.UserVendorPrice) ? Settings.UserVendorName : "[Unknown]");
				VendorName.Visibility = ViewStates.Visible;
				VendorID.Text = Settings.UserVendorID;
				// These locals are shared by the text-change handler, the CheckVendor loop and the
				// UI callbacks it posts. LastChangeTime and ChangesMade drive the debounce,
				// VendorVerified records whether a vendor price is in effect, and WaitDelaySeconds
				// is the quiet period required after typing.
				DateTime LastChangeTime = new DateTime ();
				string VendorPrice = "";
				// A stored vendor price means the vendor was verified earlier, so the dialog opens
				// with that price instead of the standard one.
				bool VendorVerified = !string.IsNullOrEmpty (Settings.UserVendorPrice);
				bool IsCheckingVendor = false;
				bool ChangesMade = false;
				int WaitDelaySeconds = 2;

				// start checking vendor id...
				Task CheckVendorID = new Task (CheckVendor);
				// Task.Start runs CheckVendor on the thread pool. Because CheckVendor is async
				// void, the task ends at its first await, while the loop itself continues through
				// its own awaits.
				CheckVendorID.Start ();

				// wire events...
				VendorID.AfterTextChanged += (c, e) => {
					// show indicator...
					VendorName.Visibility = ViewStates.Invisible;
					// Each keystroke restarts the quiet period and flags a pending lookup. The old
					// vendor name is hidden and the spinner shown until a lookup result arrives.
					WorkingIndicator.Visibility = ViewStates.Visible;

					LastChangeTime = DateTime.Now;
					ChangesMade = true;
				};

				// hide indicator...
				WorkingIndicator.Visibility = ViewStates.Gone;

				// create and show dialog
				UnlockDialog = null; UnlockDialog = new AlertDialog.Builder (Home, Resource.Style.AppTheme_Dialog_AlertStyle).Create ();
				UnlockDialog.SetTitle ("Buy and Unlock App!");
				UnlockDialog.SetView (DialogView);
				// The dialog is not cancelable, so OK is the way out, and the dismissal that
				// follows saves settings.
				UnlockDialog.SetCancelable (false);
				UnlockDialog.Window.SetSoftInputMode (SoftInput.AdjustResize);

				// scroll to top on show
				UnlockDialog.ShowEvent += delegate {
					// start scrolling after small delay
					ParentScroll.RequestFocus ();
					// Focus moves to the scroll view first. The scroll to the top is then posted
					// 500 ms later rather than done immediately.
					new Handler ().PostDelayed (new Action (() => {
						ParentScroll.ScrollTo (0, 0);
					}), 500);
				};

				UnlockDialog.DismissEvent += delegate {
					UnlockDialog = null;
					// Saving on dismiss persists PaymentDetails and PaymentDetailsUploaded, which
					// the VerifyButton handler changes without saving them itself.
					Settings.Save ();
				};

				UnlockDialog.SetButton ((int)DialogButtonType.Positive, "OK", (c, ev) => {
					UnlockDialog.Dismiss ();
				});

				// automatic payment...
				DialogView.FindViewById<EditText> (Resource.Id.txtAccountName).Text = Settings.AccountName;
				DialogView.FindViewById<EditText> (Resource.Id.txtAccountNo).Text = Settings.AccountNo;
				DialogView.FindViewById<EditText> (Resource.Id.txtBankName).Text = Settings.BankName;
				// A verified vendor's stored price replaces the standard PurchasePrice.
				// CheckVendor overwrites this field whenever a lookup completes or the ID is
				// cleared.
				AppPrice.Text = (VendorVerified ? Settings.UserVendorPrice : Settings.PurchasePrice);

				// manual payment...
				string P = Utility.PARAGRAPH;

				// setup button events...
				DialogView.FindViewById<ImageView> (Resource.Id.btnShowAppPrice).Click += delegate {
					Utility.ShowAlert (Home, "Vendor ID (Optional)", "Specify the ID of an affiliated vendor to enjoy exclusive offers and benefits. Ignore if not applicable.", "OK", true, ALERT_DIALOG_WIDTH, DIALOG_WRAP);
				};

				DialogView.FindViewById<ImageView> (Resource.Id.btnShowActivateInfo).Click += delegate {
					// PAY_DETAILS_TIMEOUT_MINS / 60 is integer division, so the minutes are shown
					// as whole hours rounded down: 1440 gives 24, and 90 gives 1.
					Utility.ShowAlert (Home, "Verification Code", "Each verification code is unique and can only be used on a device running an identical APP ID as shown in international notification messages on main screen." +
					                   P + "The verification code is randomly generated when transaction is verified." +
					                   P + "If confirming your purchase has exceeded " + (PAY_DETAILS_TIMEOUT_MINS / 60) + " hours, please send a message to Customer Care or place a call for assistance. Timestamps are Lagos time (UTC+0100).", "OK", true, ALERT_DIALOG_WIDTH, DIALOG_WRAP);
				};

				DialogView.FindViewById<ImageView> (Resource.Id.btnShowContactNo).Click += delegate {
					// show contact info...
					ShowContactUs ();
				};

				DialogView.FindViewById<ImageView> (Resource.Id.btnShowVendorID).Click += delegate {
					Utility.ShowAlert (Home, "Vendor ID (Optional)", "Specify the ID of an affiliated vendor to enjoy exclusive offers and benefits. Ignore if not applicable.", "OK", true, ALERT_DIALOG_WIDTH, DIALOG_WRAP);
				};

				// update indicator...
				CheckingIndicator.Visibility = ViewStates.Gone;

				// populate views...
				if (!string.IsNullOrEmpty (Settings.PaymentDetails)) {
					PayInfo.Text = Settings.PaymentDetails;
				}

				// The info text and the button label follow the stored upload flag, so a reopened
				// dialog still shows that details were already sent.
				PayDetailsInfo.Text = (Settings.PaymentDetailsUploaded ? "Payment details sent. Tap verify to check if your purchase has been confirmed." : "Add your payment details below (e.g. Transaction AlertZ details) and tap Send to confirm your purchase.");
				TextView VerifyButton = DialogView.FindViewById<TextView> (Resource.Id.txtVerify);
				VerifyButton.Text = (Settings.PaymentDetailsUploaded ? "VERIFY" : "SEND");

				// handle button events...
				VerifyButton.Click += async delegate {
					// Validate Input...
					if (PayInfo.Text.Length == 0) {
						// An empty payment field stops here with an alert; nothing is stored or
						// sent.
						Utility.ShowAlert (Home, "No Payment Details", "Invalid payment details. Please, specify details of your payment (such as From, Receipt No., To, Date, Amount) before confirming.", "OK");
					} else if (PayDetailsInfo.Text.StartsWith ("Payment details sent")) {
						// The info text doubles as a state marker: while it starts with "Payment
						// details sent", a tap only shows this notice. Right after a send in the
						// same dialog, the next tap lands here.
						Utility.Notify ("Please, try again in a few minutes.");
					} else {
						if (Settings.PaymentDetailsUploaded) {
							// When details are already uploaded, the purchase is checked on the
							// server behind a progress dialog.
							CheckIsFullVersion (Utility.ShowProgressDialog (Home, "Connecting...Please, wait"), true);
						} else {
							// On the first send, the typed details are stored and packed as three
							// tokens separated by ';': the app ID, the current local time and the
							// details. They are then formatted for the remote task.
							Settings.PaymentDetails = PayInfo.Text;

							string Data = CreateToken (Settings.AppID) + ";" + CreateToken (DateTime.Now.ToString ()) + ";" + CreateToken (Settings.PaymentDetails);
							// The result of the request is ignored. The upload flag and the labels
							// below change right away, without waiting for a response.
							SendTaskRequest ("UploadPaymentDetails;" + RemoteTasks.DataFormat (Data), (status, taskdata) => {
								// do nothing...
							});

							Settings.PaymentDetailsUploaded = true;
							PayDetailsInfo.Text = "Payment details sent. Tap verify to check if your purchase has been confirmed.";
							VerifyButton.Text = "VERIFY";
						}
					}
				};

				// handle text checking...
				PayInfo.AfterTextChanged += (c, e) => {
					if (PayInfo.Text.Length < 50) { // minimum transaction alert length..

					}
				};

				DialogView.FindViewById<TextView> (Resource.Id.txtCheckCode).Click += delegate {
					// verify...
					string vc = CodeInfo.Text;
					// An empty code is rejected with a notice that includes the App ID.
					if (vc.Length == 0) {
						Utility.Notify ("Specify a valid verification code. [App ID > " + Settings.AppID + "]");
					} else {
						// ok...
						int v = Settings.VerifyPaymentCode (vc);
						// VerifyPaymentCode returns a status: 1 unlocks the app, 2 and 4 are
						// expiry cases, 3 means no matching code, and 0 means not yet valid. Only
						// case 1 also closes this dialog; the others just show an alert.
						switch (v) {
						case 1: // full version...
							Utility.ShowAlert (Home, "Full Version Unlocked!",
							                   "Transaction Verified! Verification code accepted." + Utility.PARAGRAPH +
							                   "You can now use all features of the app including Multi-span support. Close this dialog and continue. Enjoy :)", "OK");
							// Dismissing triggers the DismissEvent handler, which clears
							// UnlockDialog and saves settings.
							UnlockDialog.Dismiss ();
							break;

						case 2: // code expired...
							Utility.ShowAlert (Home, "Code Expired!",
							                   "Verification timeout." + Utility.PARAGRAPH +
							                   "This verification code was used more than " + VERIFICATION_CODE_TIMEOUT_DAYS + " days ago. A new code will be sent to the host device." + Utility.PARAGRAPH +
							                   "Alternatively, confirm your payment and tap verify to check for new codes. (ID: INC/ERR:03)", "OK");
							break;

						case 3: // code incorrect...
							Utility.ShowAlert (Home, "Incorrect Code!",
							                   "Invalid verification code." + Utility.PARAGRAPH +
							                   "The code you specified does not match any codes already sent to this device." + Utility.PARAGRAPH +
							                   "Tap verify button again to search for new codes. (ID: INC/ERR:04)", "OK");
							break;

						case 4: // code timeout...
							Utility.ShowAlert (Home, "Code Timeout!",
							                   "Verification code timed out." + Utility.PARAGRAPH +
							                   "This verification code was used for verification more than " + VERIFICATION_CODE_TIMEOUT_DAYS + " days ago and could no longer be valid." + Utility.PARAGRAPH +
							                   "Tap verify button again to search for new codes. (ID: INC/ERR:05)", "OK");
							break;

						case 0: // not valid yet...
							Utility.ShowAlert (Home, "Verification Code Pending!",
							                   "Unable to verify transaction." + Utility.PARAGRAPH +
							                   "This may be because you did not specify the transaction alert message exactly as sent to the host device or the host device did not receive payment confirmation. (ID: INC/ERR:06)" + Utility.PARAGRAPH +
							                   "To be sure, check to see if you received a confirmation message in your phone's inbox and make sure the verification code you entered matches the code in the message.", "OK");
							break;
						}
					}
				};

				// show dialog
				Home.RunOnUiThread (delegate {
					// Show runs on Home's UI thread. When this method is already on that thread,
					// RunOnUiThread runs the action at once.
					UnlockDialog.Show ();
					UnlockDialog.Window.SetLayout (DIALOG_WIDTH, DIALOG_HEIGHT);
				});

				// An event log entry is written each time the unlock dialog is built.
				EventLogs.Write (EventLogger.LogValues.BuyAndUnlockCount, "");

				// launch task...
				async void CheckVendor ()
				{
					// VendorKey holds the ID sent in the current lookup so that the reply can
					// later be matched against the text field.
					string VendorKey = "";

					while (true) {
						// While idle, the loop sleeps in 2-second steps until a text change sets
						// ChangesMade.
						while (ChangesMade == false)
							await Task.Delay (2000);

						// As a debounce, it then waits until the Seconds component of the time
						// since the last change reaches WaitDelaySeconds. Typing at t=0 and
						// checking at t=1.5 gives 1, so it sleeps another 2 seconds. A new
						// keystroke in the meantime moves LastChangeTime forward again.
						while (((DateTime.Now - LastChangeTime).Seconds) < WaitDelaySeconds)
							await Task.Delay (2000);

						// we have a valid identifier...
						if (VendorID.Text != "") {
							// The ID is copied before the lookup because the user may keep typing
							// while the server call is in progress.
							VendorKey = VendorID.Text;

							Home.RunOnUiThread (delegate {
								// The lookup runs from a Handler post on the UI thread, so its
								// result can update the views directly. ChangesMade is cleared
								// first, so keystrokes during the call trigger another lookup.
								new Handler ().Post (async delegate {
									// check...
									ChangesMade = false;
									// The placeholder tag is removed from the reply before it is
									// interpreted.
									VendorPrice = (await GetVendorInfo (VendorKey)).Replace ("{user-vendor-price}", "");

									// check status...
									if (VendorID.Text == VendorKey) {
										// A reply starting with "[Server-Info]: " is a message to
										// display. Its text replaces the vendor name, and the
										// standard price is restored.
										if (VendorPrice.StartsWith ("[Server-Info]: ")) {
											// hide progress indicator...
											VendorName.Text = VendorPrice.Replace ("[Server-Info]: ", "");
											VendorName.Visibility = ViewStates.Visible;
											WorkingIndicator.Visibility = ViewStates.Invisible;

											AppPrice.Text = Settings.PurchasePrice;
											VendorVerified = false;
										} else if (VendorPrice == "{app-already-registered}") {
											// hide progress indicator...
											VendorName.Text = "[App Already Registered!]";
											VendorName.Visibility = ViewStates.Visible;
											WorkingIndicator.Visibility = ViewStates.Invisible;

											AppPrice.Text = Settings.PurchasePrice;
											VendorVerified = false;
										} else {
											// hide progress indicator...
											VendorName.Text = Settings.UserVendorName;
											VendorName.Visibility = ViewStates.Visible;
											WorkingIndicator.Visibility = ViewStates.Invisible;

											// settings...
											AppPrice.Text = VendorPrice;
											VendorVerified = true;
										}
									}
								});
							});
						} else {
							// hide progress indicator...
							VendorName.Visibility = ViewStates.Visible;
							// An empty ID resets the name and price without contacting the server.
							VendorName.Text = "[Unknown]";
							WorkingIndicator.Visibility = ViewStates.Invisible;

							// reset payment...
							AppPrice.Text = Settings.PurchasePrice;
							VendorVerified = false;
						}
					}
				}
			} catch { }
		}

		/// <summary>
		/// Shows the message dialog with contact information.
		/// </summary>
		public static void ShowContactUs ()
		{
			// The dialog is built on the calling thread, and only Show is posted to the UI thread.
			// The later NOTIFICATIONS button lookup needs the dialog to be shown already, which
			// holds when this method is called on the UI thread.
			try {
				// get info...
				string Title = "Contact Us";
				string Info = ("For inquiries or technical support, see contact information below." + "<p><b>Email</b><br>support@company.example") +
					"<p><p><b>Mobile</b><br>+1 555 010 0001<br>+1 555 010 0002" + "<p><p><b>Your App ID</b><br>" + Settings.AppID;

				View AlertView = ((LayoutInflater)Home.GetSystemService (Context.LayoutInflaterService)).Inflate (Resource.Layout.AlertDialog, null);
				// Html.FromHtml turns the <p>, <br> and <b> tags into paragraph breaks, line
				// breaks and bold text in the spannable view.
				AlertView.FindViewById<TextView> (Resource.Id.txtAlert).SetText (Html.FromHtml (Info), TextView.BufferType.Spannable);

				// create and show dialog
				ContactDialog = null; ContactDialog = new AlertDialog.Builder (Home, Resource.Style.AppTheme_Dialog_AlertStyle).Create ();
				ContactDialog.SetTitle (Title);
				ContactDialog.SetView (AlertView);
				ContactDialog.SetCancelable (true);

				ContactDialog.ShowEvent += delegate {

				};

				ContactDialog.DismissEvent += delegate {
					ContactDialog = null;
				};

				ContactDialog.SetButton ((int)DialogButtonType.Positive, "OK", (c, ev) => {
					ContactDialog.Dismiss ();
				});

				ContactDialog.SetButton ((int)DialogButtonType.Neutral, "NOTIFICATIONS", (c, ev) => {
					// do nothing - override action is located elsewhere
				});

				// show dialog
				((Activity)Home).RunOnUiThread (delegate {
					ContactDialog.Show ();
					ContactDialog.Window.SetLayout (DIALOG_WIDTH, DIALOG_WRAP);
				});

				// setup event...
				ContactDialog.GetButton ((int)DialogButtonType.Neutral).Click += delegate {
					// show notifications...
					ShowNotifications ();
				};

				// An event log entry is written each time the contact dialog is built.
				EventLogs.Write (EventLogger.LogValues.ContactUsCount, "");
			} catch { }
		}

		/// <summary>
		/// Shows notifications dialog.
		/// </summary>
		public static void ShowNotifications ()
		{
			// Any exception during setup ends the method silently, and no list is shown.
			try {
				// get all notifications...
				Dictionary<string, string> Messages = Settings.Notifications ();

				// validate...
				if (Messages.Count == 0) {
					// With no stored messages, only a notice appears and no dialog is built.
					Utility.Notify ("No Messages Recieved!");
					return;
				}

				// create headers from messages...
				Dictionary<string, List<string>> Notifications = new Dictionary<string, List<string>> ();
				List<Utility.MessageItem> Headers = new List<Utility.MessageItem> ();

				// convert to omessage...
				foreach (string ID in Messages.Keys) {
					// Each stored string is split into a field list. The positions used below are
					// 1 title, 2 body, 3 sent date text, 4 date to parse, and 5 the seen flag.
					Notifications.Add (ID, Utility.ListFromString (Messages [ID]));
				}

				// create headers...
				foreach (string ID in Notifications.Keys) {
					// DateTime.Parse and Boolean.Parse throw on malformed fields, which aborts the
					// whole dialog through the outer catch.
					DateTime SentDate = DateTime.Parse (Notifications [ID] [4]);
					// Highlight is the inverse of the stored flag, so a stored "False" gives a
					// highlighted, unread header.
					bool Highlight = !Boolean.Parse (Notifications [ID] [5]);
					// Inserting at index 0 reverses the key enumeration order: keys A, B, C become
					// headers C, B, A. The ID goes into Tag so that a clicked row can be mapped
					// back to its message.
					Headers.Insert (0, new Utility.MessageItem (Notifications [ID] [1], SentDate.ToShortTimeString (), SentDate.ToShortDateString (), Highlight, ID));
				}

				View DialogView = ((LayoutInflater)Home.GetSystemService (Context.LayoutInflaterService)).Inflate (Resource.Layout.HeadersListDialog, null);

				// setup list...
				ListView List = DialogView.FindViewById<ListView> (Resource.Id.listHeaders);
				List.Adapter = new Utility.MessageListAdapter (Home, Headers.ToArray ());

				// setup events...
				List.ItemClick += (sender, e) => {
					// get selected item index and ID
					int SelectedIndex = e.Position;
					// The row position indexes Headers directly, so Headers must stay in the same
					// order as the adapter's array. Deletions below update both.
					string SelectedID = Headers [SelectedIndex].Tag;

					// highlight should be removed (set false as default)...
					if (Headers [SelectedIndex].IsHighlighted) {
						// remove highlight
						Settings.MarkNotificationAsSeen (SelectedID);
						((Utility.MessageListAdapter)List.Adapter).SetHighlight (e.Position, false);
					}

					// show selected message...
					ShowMessage (Home, Notifications [SelectedID] [1], Notifications [SelectedID] [2], Notifications [SelectedID] [3], delegate(bool TaskStatus, string TaskData) {
						// ShowMessage reports "" for OK and "DELETE" after a confirmed delete;
						// only "DELETE" changes anything here.
						switch (TaskData) {
						case "DELETE":
							// delete message...
							Settings.DeleteNotification (SelectedID);
							// The row is removed by its captured index after the stored message is
							// deleted. The last deletion closes the list instead of leaving an
							// empty one.
							Headers.Remove (Headers [SelectedIndex]);

							// update table...
							if (Headers.Count == 0) {
								// close dialog...
								MessagesDialog.Dismiss ();
							} else
								((Utility.MessageListAdapter)List.Adapter).Update (Headers.ToArray ());
							break;

						default:
						// do nothing...
							break;
						}
					});
				};

				// create and show dialog
				MessagesDialog = null; MessagesDialog = new AlertDialog.Builder (Home, Resource.Style.AppTheme_Dialog_AlertStyle).Create ();
				MessagesDialog.SetTitle ("Notifications");
				MessagesDialog.SetView (DialogView);
				MessagesDialog.SetCancelable (true);

				MessagesDialog.ShowEvent += delegate {

				};

				MessagesDialog.DismissEvent += delegate {
					MessagesDialog = null;
				};

				MessagesDialog.SetButton ((int)DialogButtonType.Positive, "OK", (c, ev) => {
					MessagesDialog.Dismiss ();
				});

				// DELETE ALL is offered only when there are two or more messages, and the matching
				// check below attaches its handler only in that case.
				if (Headers.Count > 1) {
					MessagesDialog.SetButton ((int)DialogButtonType.Neutral, "DELETE ALL", (c, ev) => {
						// do nothing - override action is elsewhere
					});
				}

				// show dialog
				((Activity)Home).RunOnUiThread (delegate {
					MessagesDialog.Show ();
					MessagesDialog.Window.SetLayout (DIALOG_WIDTH, DIALOG_WRAP);
				});

				// setup event...
				if (Headers.Count > 1) {
					MessagesDialog.GetButton ((int)DialogButtonType.Neutral).Click += delegate {
						// show dialog...
						Utility.ShowPrompt ((Activity)Home, "Delete All?", "Are you sure you want to delete all notification messages?", "YES", "NO", 875, (ReturnID, Response) => {
							// delete message...
							if (ReturnID == 875) {
								// The prompt's reply carries the 875 ID checked above. Only YES
								// closes the list and removes every stored notification.
								if (Response) {
									MessagesDialog.Dismiss ();
									Settings.DeleteAllNotifications ();
								}
							}
						});
					};
				}

				// save log
				EventLogs.Write (EventLogger.LogValues.NotificationsCount, "");
			} catch { }
		}

		/// <summary>
		/// Shows a text viewer with the specified message.
		/// </summary>
		public static void ShowMessage (Activity Parent, string Title, string Body, string SentDate, TaskCompletedCallback OnDismiss)
		{
			// The viewer runs on Parent's UI thread like the registration dialog. OnDismiss is how
			// the caller learns whether the message was closed or deleted.
			try {
				Parent.RunOnUiThread (ShowDialog);
			} catch { }

			// local method... show dialog
			void ShowDialog ()
			{
				// Title, body and date become three bold-labelled HTML sections that Html.FromHtml
				// renders below.
				string Info = ("<b>TITLE</b><br>" + Title) + "<p><b>MESSAGE</b><br>" + Body + "<p><b>SENT DATE</b><br>" + SentDate;

				View AlertView = ((LayoutInflater)Parent.GetSystemService (Context.LayoutInflaterService)).Inflate (Resource.Layout.TextViewerDialog, null);
				AlertView.FindViewById<TextView> (Resource.Id.txtInfo).SetText (Html.FromHtml (Info), TextView.BufferType.Spannable);

				// create and show dialog
				TextViewerDialog = null; TextViewerDialog = new AlertDialog.Builder (Parent, Resource.Style.AppTheme_Dialog_AlertStyle).Create ();
				TextViewerDialog.SetTitle ("Notification");
				TextViewerDialog.SetView (AlertView);
				// The viewer is not cancelable, so it closes only through OK or a confirmed
				// DELETE, and each of these invokes OnDismiss.
				TextViewerDialog.SetCancelable (false);

				TextViewerDialog.ShowEvent += delegate {

				};

				TextViewerDialog.DismissEvent += delegate {
					TextViewerDialog = null;
				};

				TextViewerDialog.SetButton ((int)DialogButtonType.Positive, "OK", (c, ev) => {
					TextViewerDialog.Dismiss ();
					// OK reports success with empty data, which callers can treat as a plain
					// close.
					OnDismiss?.Invoke (true, "");
				});

				// The DELETE button exists only when a callback can receive the result. The same
				// check guards the handler setup after Show.
				if (OnDismiss != null) {
					TextViewerDialog.SetButton ((int)DialogButtonType.Neutral, "DELETE", (c, ev) => {
						// do nothing - override action is elsewhere
					});
				}

				// show dialog
				TextViewerDialog.Show ();
				TextViewerDialog.Window.SetLayout (DIALOG_WIDTH, DIALOG_WRAP);

				if (OnDismiss != null) {
					TextViewerDialog.GetButton ((int)DialogButtonType.Neutral).Click += delegate {
						// show prompt...
						Utility.ShowPrompt (Parent, "Delete Message?", "Are you sure you want to delete this message?", "YES", "NO", 850, (ReturnID, Response) => {
							// 850 identifies this prompt's reply. On YES, the viewer closes first
							// and then "DELETE" is reported to the caller.
							if (ReturnID == 850) {
								if (Response) {
									TextViewerDialog.Dismiss ();
									OnDismiss?.Invoke (true, "DELETE");
								}
							}
						});
					};
				}

				// save log
				EventLogs?.Write (EventLogger.LogValues.ViewNotificationCount, "");
			}
		}

		#endregion
	}
}
