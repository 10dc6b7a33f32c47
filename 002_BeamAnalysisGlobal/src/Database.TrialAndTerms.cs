/*
 * Runs the app's free-trial lifecycle and two related screens: requesting a trial from the web
 * service, re-checking it later, showing the terms of use, and verifying a vendor ID as it is
 * typed. FreeTrialRequest.Request and FreeTrialCheck.Check both read a TYPE 22 row, whose value
 * marks the campaign active and gives the trial length, and a TYPE 24 column of listed tokens. On
 * success they update the same shared state: the "^"-separated local record, its three copies from
 * GetSource(1..3), Database.Storage slots 0–3, Settings, and every beam in the open project
 * through EndUpdate. Both remove their own WebIntents entry from RunningIntents on success and on
 * any exception. TermsOfUse keeps its dialog in Database.TermsDialog, and
 * VendorVerification.MonitorVendor verifies a vendor ID once edits have paused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Android.Graphics;
using Android.Views;
using Android.Content;
using Android.OS;
using Android.App;
using Android.Net;
using Android.Media;
using Android.Widget;
using Android.Provider;
using Android.Runtime;
using Android.Gms;
using Android.Gms.Ads;
using Android.Gms.Ads.Formats;
using InAppBilling = Plugin.InAppBilling;

using BeamAnalysisGlobal.alvaNixWebServer;

using Android.Database.Sqlite;
using Android.Content.PM;
using Android.Database;
using Android.Renderscripts;

namespace BeamAnalysisGlobal
{
    internal static partial class Database
    {
        /// <summary>
        /// Hides Part inside a random numeric key and records where it went. The result is the
        /// insert position plus that position's digit count, then the key with Part inserted, then
        /// Part's length. Example: Position 12 and a 6-digit Part give prefix "14" (12 + 2 digits),
        /// the key with Part starting at index 12, and suffix "6".
        /// </summary>
        private static string BuildTrialKey(string Part)
        {
            // The key length comes from RandomInt(30, 60), so the later bounds of 25% and 75% of
            // the length are at least 7 and 22.
            string Key = Utility.CreateRandomKey(Utility.RandomInt(30, 60), Utility.KeyTypes.Numeric, true);
            int Position = Utility.RandomInt((int)(Key.Length * 0.25f), (int)(Key.Length * 0.75f));
            // Keeps Position at two digits or more. Since the upper bound is three quarters of the
            // key length, a bumped value stays inside the key: for a 30-character key, 7 becomes
            // 17, which is still a valid index for Insert.
            if (Position < 10)
            {
                Position += 10;
            }

            // Position is at least 10, so the prefix is Position + 2 for positions up to 97. For
            // Position 20 that gives "22". The prefix therefore encodes the insert index together
            // with its own width.
            return (Position + Position.ToString().Length).ToString() + Key.Insert(Position, Part) + Part.Length.ToString();
        }

        private sealed partial class FreeTrialRequest
        {
            /// <summary>
            /// Returns the granted number of days on success. It returns 0 when the server write
            /// fails, and -1 when the campaign is inactive, the token is already listed, or
            /// anything throws. Every path closes the progress dialog on Parent.
            /// </summary>
            internal int Request()
            {
                int Result;
                try
                {
                    ElreTixWebService Service = new ElreTixWebService();
                    List<string> Columns, Values;
                    List<string> Tokens = new List<string>();
                    // -1 is the result for "no trial granted". It is replaced only by the success
                    // branch (Days) or the failed-write branch (0).
                    int GrantedDays = -1;

                    // The connection times are recorded and saved before any lookup, so they
                    // persist even if a later step throws.
                    Database.Settings.LastConnectionDateOnServer = Service.ServerDate();
                    Database.Settings.LastConnectionDateOnDevice = DateTime.Now.ToString();
                    Database.Settings.Save();

                    Columns = new List<string> { "TYPE" };
                    Values = new List<string> { TYPE_INTEGER + "22" };
                    // An empty or null value means no active campaign. Otherwise the text is the
                    // trial length in days, parsed below.
                    string TrialDays = Service.ReadTableValue("alvaNix SoftWorks", "SBA_SERVER", "DATA", Columns.ToArray(), Values.ToArray(), null, null, false, "");
                    if (!string.IsNullOrEmpty(TrialDays))
                    {
                        Database.Settings.FreeTrialCampaignActive = true;
                        Database.Settings.LastFreeTrialCampaignCheck = DateTime.Now;
                        Database.Settings.Save();
                        Utility.UpdateProgressDialogMessage(Parent, Status, "Checking...");

                        // int.Parse throws on non-numeric text. That lands in the catch block and
                        // makes the result -1.
                        int Days = int.Parse(TrialDays);
                        // The start date comes from the server clock, not the device clock. The
                        // end date is derived from it with Utility.AddDays.
                        DateTime StartDate = DateTime.Parse(Service.ServerDate());
                        DateTime EndDate = Utility.AddDays(StartDate, Days);
                        string Token = Database.GetToken();

                        Columns = new List<string> { "TYPE" };
                        Values = new List<string> { TYPE_INTEGER + "24" };
                        // TYPE 24 rows hold the listed tokens. Request tests GetToken() against
                        // them, while Check tests DeviceKey() against the same column.
                        Tokens.AddRange(Service.ReadTableColumn("alvaNix SoftWorks", "SBA_SERVER", "DATA", Columns.ToArray(), Values.ToArray(), false, true, null));
                        // A device whose token is already listed is refused with "Free Trial No
                        // Longer Available."
                        if (!Tokens.Contains(Token))
                        {
                            Utility.UpdateProgressDialogMessage(Parent, Status, "Requesting Free Trial...");
                            // The fields are pipe-joined in this order (AppID, token, GetToken(0),
                            // days, start, end, device time, device make) and then passed through
                            // DistortText before upload.
                            string TrialData = string.Join("|", Database.Settings.AppID, Token, Database.GetToken(0), Days.ToString(), StartDate.ToString(), EndDate.ToString(), DateTime.Now.ToString(), Database.DeviceMake(true, true));
                            TrialData = Utility.DistortText(TrialData);
                            string RequestID = Utility.CreateRandomKey(10, Utility.KeyTypes.Mixed, false);

                            // The request row uses ID = AppID, TOKEN = a fresh random request ID,
                            // TYPE = 4, DATA = the distorted payload, and DELIVERED = the literal
                            // "INT0".
                            Columns = new List<string> { "ID", "TOKEN", "TYPE", "DATA", "DELIVERED" };
                            Values = new List<string>
                            {
                                TYPE_STRING + Database.Settings.AppID,
                                TYPE_STRING + RequestID,
                                TYPE_INTEGER + "4",
                                TYPE_STRING + TrialData,
                                "INT0"
                            };

                            // Local state is changed only when WriteTable returns true. A false
                            // return leaves the record, Storage and beams untouched and yields 0.
                            if (Service.WriteTable("alvaNix SoftWorks", "SBA_SERVER", Columns.ToArray(), Values.ToArray(), new int[] { 0, 1, 2 }, false, true, "ITEM_INDEX", true, "DATE"))
                            {
                                // In the local record, index 7 holds the trial state: "1" here,
                                // "2" on expiry and "3" on revocation in RevokeTrial. Indexes 8
                                // and 9 hold the start and end dates that Check parses back.
                                List<string> Data = Utility.OpenListFile(Database.GetSource(), true, "^");
                                Data[7] = "1";
                                Data[8] = StartDate.ToString();
                                Data[9] = EndDate.ToString();

                                // Substring(2) drops the leading digit and the decimal separator
                                // of the literal, leaving 14 digits. Split then comes from
                                // RandomInt(5, 9), so the digits are cut into two non-empty parts
                                // at a random point.
                                string Digits = 3.14159265358979m.ToString().Substring(2);
                                int Split = Utility.RandomInt(5, Digits.Length - 5);
                                string FirstPart = Digits.Substring(0, Split);
                                string SecondPart = Digits.Substring(Split);
                                // Each part is hidden in its own key by BuildTrialKey. The pair is
                                // what goes into Storage and to every beam.
                                string FirstKey = BuildTrialKey(FirstPart);
                                string SecondKey = BuildTrialKey(SecondPart);

                                // Storage slots 0 and 1 take the two keys, and slot 2 mirrors the
                                // record's state "1". Slot 3 takes a value from RandomInt(2);
                                // RevokeTrial and a failed Check set it to null.
                                Database.Storage[0] = FirstKey;
                                Database.Storage[1] = SecondKey;
                                Database.Storage[2] = "1";
                                Database.Storage[3] = Utility.RandomInt(2).ToString();

                                Database.Settings.TrialStartDate = StartDate.ToString();
                                Database.Settings.TrialEndDate = EndDate.ToString();
                                Database.Settings.Save();

                                // The random ID keys the notification, and the last field, true,
                                // is stored with it.
                                string NotificationID = Utility.CreateRandomKey(10, Utility.KeyTypes.Mixed, false);
                                List<string> Notification = new List<string>
                                {
                                    NotificationID,
                                    "Free App Trial Successful!",
                                    $"Your free app trial request was successful and you have been granted <b>{Days}{(Days == 1 ? " day" : " days")}</b> to try the complete app for free.<p>You can now perform structural analysis on all kinds of beams including multi-span beams.<p>Enjoy!",
                                    StartDate.ToString(),
                                    DateTime.Now.ToString(),
                                    true.ToString()
                                };
                                // This stores the success message as a new notification. Its
                                // fields are joined with "`", in the same order as the list above.
                                Database.Settings.IsNotificationNew(NotificationID, Utility.ListToString(Notification, "`"), true);

                                // The record was read from GetSource() without an index but is
                                // written to the three indexed sources 1 to 3.
                                for (int Index = 1; Index <= 3; Index++)
                                {
                                    Utility.SaveListFile(Data, Database.GetSource(Index), true, "^");
                                }

                                // Each beam in the open project gets the same two keys through
                                // EndUpdate, the same call RevokeTrial and Check use.
                                foreach (BeamAnalysisLibrary.Beam Beam in Database.Project.Beams)
                                {
                                    Beam.EndUpdate(new string[] { FirstKey, SecondKey });
                                }

                                Utility.CloseProgressDialog(Parent, Status);
                                GrantedDays = Days;
                            }
                            else
                            {
                                // A failed write returns 0 rather than -1, so callers can tell it
                                // apart from an unavailable campaign or a refusal.
                                Utility.CloseProgressDialog(Parent, Status);
                                GrantedDays = 0;
                            }
                        }
                        else
                        {
                            Utility.CloseProgressDialog(Parent, Status);
                            Parent.RunOnUiThread(() => { Utility.Notify("Free Trial No Longer Available.", "", false); });
                            GrantedDays = -1;
                        }
                    }
                    else
                    {
                        // No campaign value: the flag is cleared and the check time recorded
                        // before the user is told.
                        Database.Settings.FreeTrialCampaignActive = false;
                        Database.Settings.LastFreeTrialCampaignCheck = DateTime.Now;
                        Database.Settings.Save();
                        Utility.CloseProgressDialog(Parent, Status);
                        Parent.RunOnUiThread(() => { Utility.Notify("Free Trial Currently Unavailable.", "", false); });
                        GrantedDays = -1;
                    }

                    // Every branch above reaches this shared cleanup. It clears the
                    // RequestFreeTrial entry and disposes the service.
                    Utility.CloseProgressDialog(Parent, Status);
                    Database.RunningIntents.Remove(Database.WebIntents.RequestFreeTrial);
                    Service.Dispose();
                    Service = null;
                    Result = GrantedDays;
                }
                catch
                {
                    // On any exception the intent entry is still removed and the dialog closed,
                    // and the method returns -1.
                    Database.RunningIntents.Remove(Database.WebIntents.RequestFreeTrial);
                    Parent.RunOnUiThread(() => { Utility.Notify("Error! Could Not Connect.", "", false); });
                    Utility.CloseProgressDialog(Parent, Status);
                    Result = -1;
                }

                return Result;
            }
        }

        /// <summary>
        /// Parent must be set before Check runs, because the alerts are posted to its UI thread.
        /// ShowUnavailableAction caches the delegate for ShowTrialsUnavailable.
        /// </summary>
        private sealed class FreeTrialCheck
        {
            public Activity Parent;
            public Action ShowUnavailableAction;

            /// <summary>
            /// Refreshes the campaign flag, then takes one of three paths. The device key is
            /// revoked if it is listed, the trial is expired if its full length has passed on the
            /// server clock, and otherwise fresh keys are issued.
            /// </summary>
            internal void Check()
            {
                try
                {
                    ElreTixWebService Service = new ElreTixWebService();
                    Database.Settings.LastConnectionDateOnServer = Service.ServerDate();
                    Database.Settings.LastConnectionDateOnDevice = DateTime.Now.ToString();

                    List<string> Columns = new List<string> { "TYPE" };
                    List<string> Values = new List<string> { TYPE_INTEGER + "22" };
                    // The same TYPE 22 lookup as in Request, but here it only updates the campaign
                    // flag and does not stop the rest of the check.
                    if (!string.IsNullOrEmpty(Service.ReadTableValue("alvaNix SoftWorks", "SBA_SERVER", "DATA", Columns.ToArray(), Values.ToArray(), null, null, false, "")))
                    {
                        Database.Settings.FreeTrialCampaignActive = true;
                        Database.Settings.LastFreeTrialCampaignCheck = DateTime.Now;
                        Database.Settings.Save();
                    }
                    else
                    {
                        Database.Settings.FreeTrialCampaignActive = false;
                        Database.Settings.LastFreeTrialCampaignCheck = DateTime.Now;
                        Database.Settings.Save();
                    }

                    string DeviceKey = Database.DeviceKey();
                    Columns = new List<string> { "TYPE" };
                    Values = new List<string> { TYPE_INTEGER + "24" };
                    List<string> Revoked = new List<string>();
                    Revoked.AddRange(Service.ReadTableColumn("alvaNix SoftWorks", "SBA_SERVER", "DATA", Columns.ToArray(), Values.ToArray(), false, true, null));

                    // A listed device key revokes the trial with state "3" and shows the "not
                    // available" alert.
                    if (Revoked.Contains(DeviceKey))
                    {
                        List<string> Data = Utility.OpenListFile(Database.GetSource(), true, "^");
                        RevokeTrial(Data, "3");
                        // Creates and stores the delegate on first use, then reuses it on later
                        // checks.
                        Parent.RunOnUiThread(ShowUnavailableAction ?? (ShowUnavailableAction = new Action(ShowTrialsUnavailable)));
                    }
                    else
                    {
                        // Owner gives the notice access to Parent for its alert, so it must be set
                        // before Show is posted.
                        TrialExpiredNotice Notice = new TrialExpiredNotice();
                        Notice.Owner = this;
                        List<string> Data = Utility.OpenListFile(Database.GetSource(), true, "^");
                        DateTime StartDate = DateTime.Parse(Data[8]);
                        // The trial length is taken from the stored dates. A start of the 1st and
                        // an end of the 8th give 7.0 days.
                        Notice.TotalTrialDays = (DateTime.Parse(Data[9]) - StartDate).TotalDays;

                        // Elapsed time uses the server date. For a 7-day trial, a server date 7
                        // days after the start gives 7 >= 7, so the trial expires with state "2".
                        if ((DateTime.Parse(Service.ServerDate()) - StartDate).TotalDays >= Notice.TotalTrialDays)
                        {
                            RevokeTrial(Data, "2");
                            Parent.RunOnUiThread(new Action(Notice.Show));
                        }
                        else
                        {
                            // The trial is still running, so new keys are built the same way as in
                            // Request. Storage slot 2 is left unchanged.
                            string Digits = 3.14159265358979m.ToString().Substring(2);
                            int Split = Utility.RandomInt(5, Digits.Length - 5);
                            string FirstPart = Digits.Substring(0, Split);
                            string SecondPart = Digits.Substring(Split);
                            string FirstKey = BuildTrialKey(FirstPart);
                            string SecondKey = BuildTrialKey(SecondPart);

                            foreach (BeamAnalysisLibrary.Beam Beam in Database.Project.Beams)
                            {
                                Beam.EndUpdate(new string[] { FirstKey, SecondKey });
                            }

                            Database.Storage[0] = FirstKey;
                            Database.Storage[1] = SecondKey;
                            Database.Storage[3] = Utility.RandomInt(2).ToString();

                            // Marks when the last status check happened and resets the
                            // elapsed-time counter to zero.
                            Database.Settings.LastTrialStatusCheckDate = DateTime.Now;
                            Database.Settings.TrialCheckElapsedTime = 0;
                            Database.Settings.Save();
                        }
                    }

                    Database.RunningIntents.Remove(Database.WebIntents.CheckFreeTrial);
                    Service.Dispose();
                    Service = null;
                }
                catch
                {
                    // On any failure, including an unparsable date in the record, slot 3 is
                    // cleared. The key slots 0 and 1 keep their values.
                    Database.Storage[3] = null;
                    Database.RunningIntents.Remove(Database.WebIntents.CheckFreeTrial);
                }
            }

            /// <summary>
            /// Replaces record fields 0 and 1 with new values and sets field 7 to State. It saves
            /// the record to all three sources, mirrors it into Storage (slot 3 null), and pushes
            /// the new values to every beam.
            /// </summary>
            private static void RevokeTrial(List<string> Data, string State)
            {
                string Digits = 3.14159265358979m.ToString().Substring(2);
                Data[0] = Utility.CreateRandomKey(Utility.RandomInt(2), Utility.KeyTypes.Numeric, false);
                // The layout matches what BuildTrialKey produces for Position 10 and a
                // two-character part: the prefix "12" (10 plus 2 digits), two digits inserted at
                // index 10, and the suffix "2".
                Data[1] = "12" + Utility.CreateRandomKey(Utility.RandomInt(2), Utility.KeyTypes.Numeric, false).Insert(10, Digits.Substring(0, 2)) + "2";
                Data[7] = State;

                for (int Index = 1; Index <= 3; Index++)
                {
                    Utility.SaveListFile(Data, Database.GetSource(Index), true, "^");
                }

                Database.Storage[0] = Data[0];
                Database.Storage[1] = Data[1];
                Database.Storage[2] = State;
                Database.Storage[3] = null;

                foreach (BeamAnalysisLibrary.Beam Beam in Database.Project.Beams)
                {
                    Beam.EndUpdate(new string[] { Database.Storage[0], Database.Storage[1] });
                }
            }

            /// <summary>
            /// Must run on the UI thread; Check posts it through Parent.RunOnUiThread.
            /// </summary>
            internal void ShowTrialsUnavailable()
            {
                Utility.ShowAlert(Parent, "Free Trials Not Available!", "Free app trials are no longer available." + Utility.PARAGRAPH + "You can continue using the app for free but structural analysis is now limited to single-span beams only." + Utility.PARAGRAPH + "Consider purchasing the app to remove restrictions and enable structural analysis of all kinds of beam configurations.", "OK", false, -1, -1);
            }
        }

        /// <summary>
        /// Holds what the expiry alert needs. Owner must be set, since Show reads Owner.Parent.
        /// </summary>
        private sealed class TrialExpiredNotice
        {
            public double TotalTrialDays;
            public FreeTrialCheck Owner;

            internal void Show()
            {
                // The plural uses "days" only above 1, so 7 shows "7 days" and 1 shows "1 day".
                // The double is printed as is, so a partial length would show its fraction.
                Utility.ShowAlert(Owner.Parent, "App Trial Expired!", $"Your free app trial for {TotalTrialDays}{(TotalTrialDays > 1d ? " days" : " day")} has ended.{Utility.PARAGRAPH}You can continue using the app for free but structural analysis is now limited to single-span beams only.{Utility.PARAGRAPH}Consider purchasing the app to remove restrictions and enable structural analysis of all kinds of beam configurations.", "OK", false, -1, -1);
            }
        }

        /// <summary>
        /// Shows the terms in one of two modes. With ShowAgreement the user must tick a checkbox
        /// and accept before OnAcceptCallback runs; without it there is only an OK button.
        /// </summary>
        private sealed class TermsOfUse
        {
            public Activity Parent;
            public bool ShowAgreement;
            public Database.NotifyCallback OnAcceptCallback;
            public Utility.PromptResponseCallback ExitPromptCallback;

            internal void Show()
            {
                // These locals are captured by the handlers below, so their state lasts for as
                // long as the dialog does.
                bool BlockKeyEvent = false;
                bool UserAgreed = false;
                // Rendered as HTML through Html.FromHtml, so tags such as <b>, <br> and <p> become
                // formatting.
                string Terms = "<b>TERMS AND CONDITIONS</b><br><b>PRIVACY POLICY</b><br><b>DISCLAIMER</b><p>(Last Updated: May, 2018)<p><br><b>TERMS AND CONDITIONS</b><p><b>1.\t\tUser License Agreement</b><br>alvaNix Developers® grants you a non-exclusive license to use this mobile software, and any associated content (\"The Software\"), as indicated herein. One copy of the Software may be installed and used on a single smart phone/device. The Software is in \"use\" on a single smart phone/device when it has been loaded into temporary memory (i.e. RAM) or installed into permanent memory (hard disk or other device) of that smart phone/device.<p><b>2.\t\tRestrictions</b><br>You MAY NOT: (a) copy and distribute the Software or any portion of it; (b) sublicense, lease or rent, this Software to another; (c) cause or permit reverse engineering, disassembly, decompilation or alteration of this Software; (d) remove any product identification, copyright notices, or other notices or proprietary restrictions from this Software.<p><b>3.\t\tTerm</b><br>This License is effective until terminated. You may terminate it at any time by removing the Software and associated content from the smart phone/device. This License will also terminate if you fail to comply with any term or condition of this Agreement. Upon such termination, you agree to remove the Software, together with all associated content thereof.<p><b>4.\t\tCopyright/Ownership</b><br>This Software and its source code are proprietary products of alvaNix Developers® and are protected by copyright and other intellectual property laws. The Software is licensed and not sold. You acquire only the right to use the Software and do not acquire any rights, express or implied, in the Software other than those specified in this License.<p><b>5.\t\tSocial Media User Groups</b><br>Our App may contain links or make references to third-party web sites or services that are not owned or controlled by alvaNix Developers®. alvaNix Developers® has no control over, and assumes no responsibility for, the content, privacy policies, or practices of any third party web sites or services. You further acknowledge and agree that alvaNix Developers® shall not be responsible or liable, directly or indirectly, for any damage or loss caused or alleged to be caused by or in connection with use of or reliance on any such content, goods or services available on or through any such web sites or services.<p><br><b>PRIVACY POLICY</b><br>alvaNix Developers® (\"us\", \"we\", or \"our\") owns and operates the Simple Beam App (the \"App\"). This section informs you of our policies regarding the collection, use and disclosure of Personal Information we receive from users of the App. We use your Personal Information only for providing and improving the App. By using the App, you agree to the collection and use of information in accordance with this policy.<p><b>1.\t\tInformation Collection and Use</b><br>While using our App, we may ask you to provide us with certain personally identifiable information that can be used to contact or identify you. Personally identifiable information may include, but is not limited to your name, phone number and device information (\"Personal Information\").<p><b>2.\t\tLog Data</b><br>We collect information about your app usage (\"Log Data\"). This Log Data may include information such as your device information, operating system version, app activity logs and other statistics.<p><b>3.\t\tCommunications</b><br>We may use your Personal Information to contact you with marketing or promotional materials and other information.<p><b>4.\t\tSecurity</b><br>The security of your Personal Information is extremely important to us. Your information will not be shared with any third party and we shall use commercially acceptable means to protect your information.<p><b>5.\t\tChanges to this Privacy Policy</b><br>This Privacy Policy is effective as of May, 2018 and will remain in effect except with respect to any changes in its provisions in the future, which will be in effect immediately after being posted. We reserve the right to update or change our Privacy Policy at any time. Your continued use of the App after we post any modifications to the Privacy Policy on this page will constitute your acknowledgment of the modifications and your consent to abide and be bound by the modified Privacy Policy. If we make any material changes to this Privacy Policy, we will notify you through the email address you have provided us, and by placing a prominent notice on our App notifications section or website.<p><br><b>DISCLAIMER</b><br>THIS SOFTWARE IS DISTRIBUTED \"AS IS\". NO WARRANTY OF ANY KIND IS EXPRESSED OR IMPLIED. YOU USE IT AT YOUR OWN RISK. YOU ASSUME RESPONSIBILITY FOR SELECTING THE SOFTWARE TO ACHIEVE YOUR INTENDED RESULTS, AND FOR THE INSTALLATION OF, USE OF, AND RESULTS OBTAINED FROM THE SOFTWARE. THE AUTHOR WILL NOT BE LIABLE FOR DATA LOSS, DAMAGES, LOSS OF PROFITS OR ANY OTHER KIND OF LOSS WHILE USING OR MISUSING THIS SOFTWARE AND (OR) ANY KIND OF DATA DERIVED.<p><b>1.\t\tDisclaimer of Warranties</b><br>The Software is supplied \"AS IS\". alvaNix Developers® disclaims all warranties, expressed or implied, including, without limitation, the warranties of merchantability and of fitness for any purpose. The user must assume the entire risk of using the Software.<p><b>2.\t\tDisclaimer of Damages</b><br>alvaNix Developers® assumes no liability for damages, direct or consequential, which may result from the use of the Software, even if alvaNix Developers® has been advised of the possibility of such damages.";

                View MainView = ((LayoutInflater)Parent.GetSystemService(Context.LayoutInflaterService)).Inflate(2130903098, null, false);
                MainView.FindViewById<TextView>(2131296529).SetText(Android.Text.Html.FromHtml(Terms), TextView.BufferType.Spannable);

                // The static field is reset before building. The DismissEvent handler nulls it
                // again, so it holds a dialog only while one built here is showing.
                Database.TermsDialog = null;
                Database.TermsDialog = new AlertDialog.Builder(Parent, 2131165547).Create();
                Database.TermsDialog.SetTitle("Terms of Use");
                Database.TermsDialog.SetView(MainView);
                // Non-cancelable so Back does not close the dialog by itself. The KeyPress handler
                // decides what Back does in each mode.
                Database.TermsDialog.SetCancelable(false);
                Database.TermsDialog.KeyPress += (object sender, DialogKeyEventArgs e) =>
                {
                    if (e.KeyCode == Keycode.Back)
                    {
                        // The flag toggles on every Back event. After one is handled, the next is
                        // swallowed, so a single press is not acted on twice.
                        if (BlockKeyEvent)
                        {
                            BlockKeyEvent = false;
                            return;
                        }

                        BlockKeyEvent = true;
                        // In agreement mode Back asks whether to quit. Answering YES to prompt ID
                        // 0 dismisses the dialog and calls FinishAffinity.
                        if (ShowAgreement)
                        {
                            // The prompt callback is built once and kept in the field, so later
                            // Back presses reuse it.
                            if (ExitPromptCallback == null)
                            {
                                ExitPromptCallback = (int ReturnID, bool Response) =>
                                {
                                    if (ReturnID == 0 && Response)
                                    {
                                        Database.TermsDialog.Dismiss();
                                        Parent.FinishAffinity();
                                    }
                                };
                            }

                            Utility.ShowPrompt(Parent, "Terms and Conditions", "You have not yet accepted the terms of use. Are you sure you want to close the app?", "YES", "NO", 0, ExitPromptCallback);
                            return;
                        }

                        // In plain mode Back simply closes the dialog.
                        Database.TermsDialog.Dismiss();
                    }
                };
                Database.TermsDialog.DismissEvent += (object c, EventArgs e) =>
                {
                    Database.TermsDialog = null;
                };

                // UserAgreed follows the checkbox on each click. The accept control only calls
                // OnAcceptCallback while it is ticked; this handler does not dismiss the dialog
                // itself.
                if (ShowAgreement)
                {
                    MainView.FindViewById<TextView>(2131296528).Text = "Please, read the following terms and conditions and accept to continue.";
                    MainView.FindViewById<CheckBox>(2131296531).Click += (object sender, EventArgs e) =>
                    {
                        UserAgreed = ((CheckBox)sender).Checked;
                    };
                    MainView.FindViewById<TextView>(2131296533).Click += (object c, EventArgs e) =>
                    {
                        if (!UserAgreed)
                        {
                            Utility.Notify("Agree to the Terms of Use to continue!", "", false);
                            return;
                        }

                        OnAcceptCallback?.Invoke();
                    };
                }
                else
                {
                    // Plain mode hides the agreement controls and offers an OK button that
                    // dismisses the dialog.
                    MainView.FindViewById<TextView>(2131296528).Text = "By using this app, you agree to these outlined terms and conditions.";
                    MainView.FindViewById<LinearLayout>(2131296530).Visibility = ViewStates.Gone;
                    Database.TermsDialog.SetButton("OK", (object c, DialogClickEventArgs ev) =>
                    {
                        Database.TermsDialog.Dismiss();
                    });
                }

                Database.TermsDialog.Show();
                // The size is set after Show, once the dialog's window is in use.
                Database.TermsDialog.Window.SetLayout(Database.DIALOG_WIDTH, Database.DIALOG_HEIGHT);
            }
        }

        private sealed partial class VendorVerification
        {
            /// <summary>
            /// A Year of 1 means the default DateTime, meaning no edit has been recorded yet, and
            /// the delay check is skipped.
            /// </summary>
            public DateTime LastChangeTime;
            public TimeSpan WaitToVerify;
            public bool ChangesMade;
            public int WaitDelaySeconds;
            public ProgressBar WorkingIndicator;
            public bool IsCheckingVendor;
            public EditText VendorID;
            public string VendorPrice;
            public bool VendorVerified;
            public TextView VendorName;
            public EditText AppPrice;
            public ScrollView Scroller;
            public string P;
            public EditText PayInfo;
            public TextView IndicatorTitle;
            public TextView VerifyButton;
            public LinearLayout CheckingIndicator;
            public TextView PayDetailsInfo;
            public EditText CodeInfo;
            public Action ShowIndicatorAction;
            public Action PendingAction;

            /// <summary>
            /// Polls in a loop that IsRunning never ends. After an edit (ChangesMade) and
            /// WaitDelaySeconds of quiet since LastChangeTime, it shows WorkingIndicator and
            /// verifies the trimmed VendorID. It then stores the result in Settings and shows it in
            /// the UI.
            /// </summary>
            internal async void MonitorVendor()
            {
                bool IsRunning = true;
                bool PerformTask = false;
                do
                {
                    if (LastChangeTime.Year != 1)
                    {
                        WaitToVerify = DateTime.Now - LastChangeTime;
                        // With WaitDelaySeconds = 2 and the last edit 3 seconds ago, 3 >= 2
                        // triggers a check. ChangesMade is cleared so one burst of edits leads to
                        // one check.
                        if (ChangesMade && WaitToVerify.TotalSeconds >= WaitDelaySeconds)
                        {
                            PerformTask = true;
                            ChangesMade = false;
                            if (ShowIndicatorAction == null)
                            {
                                ShowIndicatorAction = () => { WorkingIndicator.Visibility = ViewStates.Visible; };
                            }

                            Database.Home.RunOnUiThread(ShowIndicatorAction);
                        }
                    }

                    // IsCheckingVendor keeps a second verification from starting while one is
                    // awaiting VerifyVendor.
                    if (PerformTask && !IsCheckingVendor)
                    {
                        IsCheckingVendor = true;
                        PerformTask = false;
                        Database.Vendor Vendor = await Database.VerifyVendor(VendorID.Text.Trim());
                        // The result is applied only if PerformTask is still false after the
                        // await.
                        if (!PerformTask)
                        {
                            if (Vendor.IsValid())
                            {
                                // The price text uses Vendor.Price converted by ToInteger, with
                                // 1500 given as the second argument, formatted with no decimals
                                // between "₦" and " (NGN)".
                                VendorPrice = "₦" + Utility.FormatNumber((decimal)Utility.ToInteger(Vendor.Price, 1500), 0) + " (NGN)";
                                VendorVerified = true;
                            }
                            else
                            {
                                // An invalid vendor is shown as "[Unknown]" with an empty price,
                                // and the vendor is marked unverified.
                                Vendor.Name = "[Unknown]";
                                VendorPrice = "";
                                VendorVerified = false;
                            }

                            // These Settings values are assigned but not saved here.
                            Database.Settings.UserVendorID = VendorID.Text.Trim();
                            Database.Settings.UserVendorName = Vendor.Name;
                            Database.Settings.UserVendorPrice = VendorPrice;
                            Database.Home.RunOnUiThread(() =>
                            {
                                WorkingIndicator.Visibility = ViewStates.Gone;
                                VendorName.Text = Vendor.Name;
                                VendorName.Visibility = ViewStates.Visible;
                                // The price field shows the vendor's price when the vendor is
                                // verified and Settings.PurchasePrice otherwise.
                                AppPrice.Text = VendorVerified ? VendorPrice : Database.Settings.PurchasePrice;
                                Utility.Notify(VendorVerified ? "Price Updated!" : "Vendor Unknown!", "", false);
                            });
                        }

                        // Cleared after each attempt, so the next burst of edits can start a new
                        // verification.
                        IsCheckingVendor = false;
                    }
                }
                while (IsRunning);
            }
        }
    }
}
