using Android.App;
using Android.Content;
using Android.Content.PM;
using BeamAnalysisGlobal.alvaNixWebServer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static Android.App.ActivityManager;

namespace BeamAnalysisGlobal
{
    static partial class Database
    {
        //This section contains methods related to MS SQL data access both read and write.
        #region MSSQL Database Methods

        internal static void PingNormal()
        {
            //This is the normal ping method

            //Is there a same intent going on? Cancel this call intent then.
            if (RunningIntents.Contains(WebIntents.NormalPing))
                return;

            //Mark this intent as running now.
            RunningIntents.Add(WebIntents.NormalPing);

            //Prepare diagnostic data and archived log data.
            String CurrentLogData = "";
            // Both outputs are filled before the task starts. DeleteKeys names the archived
            // entries that are flushed only after their upload succeeds.
            String ArchivedLog = "";
            var DeleteKeys = new List<String>();
            EventLogs.ReadLog(out CurrentLogData, out ArchivedLog, out DeleteKeys);

            //Prepare the regular diagnostic data
            String PingData = Settings.AppID + "|" + GetToken() + "|" + AppVersion + "|" + PrepareDisplay() + "|" + Settings.IsUnlocked.ToString() + "|" + Settings.UnlockMethod + "|"
                + Settings.UnlockDate + "|" + Settings.PurchasePrice + "|" + ReaderIndex.ToString() + "|" + Settings.PaymentVerificationAttempts.ToString() + "|"
                + Settings.BroadcastTokens.Count.ToString() + "|" + Settings.Notifications().Count.ToString() + "|" + CustomColorCount.ToString() + "|"
                + DateTime.Now.ToString() + "|" + Settings.LastConnectionDateOnDevice + "|" + Settings.LastConnectionDateOnServer + "|" + Settings.TotalLogDays.ToString()
                + "|" + CurrentLogData;

            //Prepare the archive log data
            String LogData = Settings.AppID + "|" + GetToken() + "|" + DeleteKeys.Count + "|" + ArchivedLog;

            // Every path inside this task must remove NormalPing from RunningIntents. Otherwise
            // each later PingNormal call returns at the guard and no ping is sent again while the
            // process lives.
            var t = new Task(() =>
            {
                try
                {
                    var Servr = new AgPDWebService();
                    // Every server call below is inside the try, so any network or parse exception
                    // lands in the catch. The catch only clears the running flag, and nothing is
                    // retried until the next call.
                    Settings.LastConnectionDateOnServer = Servr.ServerDate();
                    Settings.LastConnectionDateOnDevice = DateTime.Now.ToString();
                    Settings.Save();
                    String TrialDaysLeft = "";
                    String ServerFileActiveDays = "";

                    //Collect data of trial days left and run days used.
                    if (int.Parse(GetToken(0)) == 1)
                    {
                        // These three parses throw on a missing or malformed date. That drops the
                        // whole ping, not just the trial fields.
                        var Started = DateTime.Parse(Settings.TrialStartDate);
                        var SpanTotal = DateTime.Parse(Settings.TrialEndDate) - Started;
                        var ServerNow = DateTime.Parse(Servr.ServerDate());
                        TrialDaysLeft = Utility.TimeLeft(Started, ServerNow, false, false);
                        // The cast truncates the span, so a span of 14.75 days is sent as "14".
                        ServerFileActiveDays = ((int)SpanTotal.TotalDays).ToString();
                    }

                    //Add to the regualr diagnositic data
                    PingData += "|" + GetToken(0) + "|" + TrialDaysLeft + "|" + ServerFileActiveDays + "|" + (Storage[3] == null ? "0" : "1");
                    // Distortion runs only after the trial fields are appended. Any field added to
                    // PingData must be added before this line, or it goes out undistorted.
                    PingData = Utility.DistortText(PingData);

                    var TableCols = new List<String>() { "ID", "TOKEN", "TYPE" };
                    // ID, TOKEN and TYPE together pick the daily ping record. While DailyPingToken
                    // stays the same, repeated pings overwrite one row instead of adding rows.
                    var StrValues = new List<String>() { TYPE_STRING + Settings.AppID, TYPE_STRING + Settings.DailyPingToken(), TYPE_INTEGER + ((int)AgPDWebService.DatabaseDataIndex.DAILYPING).ToString() };
                    if (Servr.IsTableRecordUnique("SBA_SERVER", TableCols.ToArray(), StrValues.ToArray(), false))
                    {
                        // DATA and DELIVERED are added only for the insert. The uniqueness check
                        // above needs just the three key columns.
                        TableCols.Add("DATA");
                        TableCols.Add("DELIVERED");
                        StrValues.Add(TYPE_STRING + PingData);
                        StrValues.Add("INT0");
                        Servr.WriteTable("alvaNix SoftWorks", "SBA_SERVER", TableCols.ToArray(), StrValues.ToArray(), null, false, true, "ITEM_INDEX", true, "DATE");
                    }
                    else
                    {
                        // On update, DELIVERED is reset to 0 along with the new data, so the row
                        // reads as undelivered again.
                        Servr.UpdateTable("alvaNix SoftWorks", "SBA_SERVER", TableCols.ToArray(), StrValues.ToArray(), new String[] { "DATA", "DELIVERED" }, new String[] { TYPE_STRING + PingData, "INT0" }, true, "DATE");
                    }

                    //If the user currently has some archived log tables, upload them in a separate record.
                    if (!String.IsNullOrEmpty(ArchivedLog))
                    {
                        // Each archive upload gets a fresh random token, so every batch becomes
                        // its own row.
                        String ArchiveLogToken = Utility.CreateRandomKey(10, Utility.KeyTypes.Mixed, false);
                        LogData = Utility.DistortText(LogData);
                        TableCols = new List<String>() { "ID", "TOKEN", "TYPE", "DATA", "DELIVERED" };
                        StrValues = new List<String>() { TYPE_STRING + Settings.AppID, TYPE_STRING + ArchiveLogToken, TYPE_INTEGER + ((int)AgPDWebService.DatabaseDataIndex.ARCHIVELOG).ToString(), TYPE_STRING + LogData, "INT0" };
                        // Local archived logs are deleted only when the write returns true. A
                        // failed write keeps them, and they are sent again on the next ping.
                        if (Servr.WriteTable("alvaNix SoftWorks", "SBA_SERVER", TableCols.ToArray(), StrValues.ToArray(), null, false, true, "ITEM_INDEX", true, "DATE") == true)
                        {
                            //Once upload is successful, delete them from the user's device.
                            if (DeleteKeys.Count > 0)
                                EventLogs.FlushLog(DeleteKeys);
                        }
                    }

                    // The flag is cleared before disposal. If Dispose throws, the catch clears it
                    // again, and Remove on an absent item is harmless.
                    RunningIntents.Remove(WebIntents.NormalPing);
                    Servr.Dispose();
                    Servr = null;
                }
                catch
                {
                    RunningIntents.Remove(WebIntents.NormalPing);
                }
            });
            t.Start();

        }

        internal static void UploadInAppPurchase()
        {
            //This method handles uploading of in-app purchase data.

            //Check if this intent was already called and is still running. If true, then cancel this call.
            if (RunningIntents.Contains(WebIntents.PlayStoreInAppPurchase))
                return;

            //Mark this intent as running now.
            RunningIntents.Add(WebIntents.PlayStoreInAppPurchase);

            // As in PingNormal, the task must clear PlayStoreInAppPurchase on every path, or later
            // purchase uploads are skipped.
            var t = new Task(() =>
            {
                try
                {
                    var Servr = new AgPDWebService();
                    Settings.LastConnectionDateOnServer = Servr.ServerDate();
                    Settings.LastConnectionDateOnDevice = DateTime.Now.ToString();
                    Settings.Save();

                    // The payload is read inside the task, so it is whatever Settings holds when
                    // the task runs, not when the method was called.
                    String PlayStoreData = Utility.DistortText(Settings.PurchasePayload);
                    String PlayStoreToken = Utility.CreateRandomKey(10, Utility.KeyTypes.Mixed, false);

                    var TableCols = new List<String>() { "ID", "TOKEN", "TYPE", "DATA", "DELIVERED" };
                    var StrValues = new List<String>() { TYPE_STRING + Settings.AppID, TYPE_STRING + PlayStoreToken, TYPE_INTEGER + ((int)AgPDWebService.DatabaseDataIndex.INAPPPURCHASE).ToString(), TYPE_STRING + PlayStoreData, "INT0" };
                    // PurchasePayloadUploaded is set only after a confirmed write. A failed or
                    // thrown upload leaves it false for the caller to retry.
                    if (Servr.WriteTable("alvaNix SoftWorks", "SBA_SERVER", TableCols.ToArray(), StrValues.ToArray(), new int[] { 0, 1, 2 }, false, true, "ITEM_INDEX", true, "DATE"))
                    {
                        Settings.PurchasePayloadUploaded = true;
                        Settings.Save();
                    }

                    RunningIntents.Remove(WebIntents.PlayStoreInAppPurchase);
                    Servr.Dispose();
                    Servr = null;
                }
                catch
                {
                    RunningIntents.Remove(WebIntents.PlayStoreInAppPurchase);
                }
            });
            t.Start();
        }

        private static void UploadUserRegistration()
        {
            //This method handles uploading of registration data.

            //Check if this intent was already called and is still running. If true, then cancel this call.
            if (RunningIntents.Contains(WebIntents.UserRegistration))
                return;

            //Mark this intent as running now.
            RunningIntents.Add(WebIntents.UserRegistration);

            //Collect data to upload.
            String RegisterData = Settings.AppID + "|" + GetToken() + "|" + Settings.UserName.Replace("|", "!") + "|" + Settings.UserLocation.Replace("|", "!") + "|" + Settings.UserEmailAddress.Replace("|", "!")
                + "|" + Settings.UserVendorID.Replace("|", "!") + "|" + Settings.UserRegistrationDate + "|" + DateTime.Now.ToString();

            var t = new Task(() =>
            {
                try
                {
                    var Servr = new AgPDWebService();
                    Settings.LastConnectionDateOnServer = Servr.ServerDate();
                    Settings.LastConnectionDateOnDevice = DateTime.Now.ToString();
                    Settings.Save();

                    RegisterData = Utility.DistortText(RegisterData);
                    String RegisterToken = Utility.CreateRandomKey(10, Utility.KeyTypes.Mixed, false);

                    var TableCols = new List<String>() { "ID", "TOKEN", "TYPE", "DATA", "DELIVERED" };
                    var StrValues = new List<String>() { TYPE_STRING + Settings.AppID, TYPE_STRING + RegisterToken, TYPE_INTEGER + ((int)AgPDWebService.DatabaseDataIndex.REGISTRATION).ToString(), TYPE_STRING + RegisterData, "INT0" };
                    // UserRegistrationUploaded changes only on a confirmed write, just as the
                    // purchase flag does.
                    if (Servr.WriteTable("alvaNix SoftWorks", "SBA_SERVER", TableCols.ToArray(), StrValues.ToArray(), new int[] { 0, 1, 2 }, false, true, "ITEM_INDEX", true, "DATE"))
                    {
                        Settings.UserRegistrationUploaded = true;
                        Settings.Save();
                    }

                    RunningIntents.Remove(WebIntents.UserRegistration);
                    Servr.Dispose();
                    Servr = null;
                }
                catch
                {
                    RunningIntents.Remove(WebIntents.UserRegistration);
                }
            });
            t.Start();
        }

        private static void UploadErrorLog()
        {
            //This method handles uploading of error logs.

            //Check if this intent was already called and is still running. If true, then cancel this call.
            if (RunningIntents.Contains(WebIntents.ErrorReport))
                return;

            //Mark this intent as running now.
            RunningIntents.Add(WebIntents.ErrorReport);

            //Collect only error data and proceed if there is any.
            String ErrorLogData = "";
            var DeleteKeys = new List<String>();
            // DeleteKeys lists the error entries read here. Only those entries are flushed after
            // the upload, so errors logged meanwhile stay on the device.
            EventLogs.ReadErrorLog(out ErrorLogData, out DeleteKeys);
            // No task is started on empty input, so the flag has to be cleared here. Returning
            // without this Remove would block error uploads for good.
            if (ErrorLogData == "")
            {
                RunningIntents.Remove(WebIntents.ErrorReport);
                return;
            }

            //Collect data to upload.
            String ErrorData = Settings.AppID + "|" + GetToken() + "|" + Utility.ZipText(ErrorLogData) + "|" + DateTime.Now.ToString();

            var t = new Task(() =>
            {
                try
                {
                    var Servr = new AgPDWebService();
                    Settings.LastConnectionDateOnServer = Servr.ServerDate();
                    Settings.LastConnectionDateOnDevice = DateTime.Now.ToString();
                    Settings.Save();

                    ErrorData = Utility.DistortText(ErrorData);
                    String ErrorLogToken = Utility.CreateRandomKey(10, Utility.KeyTypes.Mixed, false);

                    var TableCols = new List<String>() { "ID", "TOKEN", "TYPE", "DATA", "DELIVERED" };
                    var StrValues = new List<String>() { TYPE_STRING + Settings.AppID, TYPE_STRING + ErrorLogToken, TYPE_INTEGER + ((int)AgPDWebService.DatabaseDataIndex.ERRORLOG).ToString(), TYPE_STRING + ErrorData, "INT0" };
                    // New rows always go in with DELIVERED set to 0.
                    if (Servr.WriteTable("alvaNix SoftWorks", "SBA_SERVER", TableCols.ToArray(), StrValues.ToArray(), new int[] { 1 }, false, true, "ITEM_INDEX", true, "DATE"))
                    {
                        // Error entries are flushed only after a confirmed write. On failure they
                        // remain and are read again by the next call.
                        if (DeleteKeys.Count > 0)
                            EventLogs.FlushErrorLog(DeleteKeys);
                    }

                    RunningIntents.Remove(WebIntents.ErrorReport);
                    Servr.Dispose();
                    Servr = null;
                }
                catch
                {
                    RunningIntents.Remove(WebIntents.ErrorReport);
                }
            });
            t.Start();
        }

        private static void DownloadPendingMessages()
        {
            //This method handles downloading pending notifications.

            //Check if this intent was already called and is still running. If true, then cancel this call.
            if (RunningIntents.Contains(WebIntents.DownloadMessages))
                return;

            //Mark this intent as running now.
            RunningIntents.Add(WebIntents.DownloadMessages);

            // The three lookups below are tried in order. Each later one runs only if
            // NotificationFound is still false, so at most one item is acted on per call.
            var t = new Task(() =>
            {
                try
                {

                    var Servr = new AgPDWebService();
                    var TableCols = new List<String>() { };
                    var TableValues = new List<String>() { };
                    var Parameters = new List<String>();
                    String ServerFeedback = "";
                    bool NotificationFound = false;
                    Settings.LastConnectionDateOnServer = Servr.ServerDate();
                    Settings.LastConnectionDateOnDevice = DateTime.Now.ToString();
                    Settings.Save();

                    //Fist we look for any new private messages...
                    TableCols = new List<String>() { "ID", "TYPE", "DELIVERED" };
                    TableValues = new List<String>() { TYPE_STRING + Settings.AppID, TYPE_INTEGER + ((int)AgPDWebService.DatabaseDataIndex.NOTIFICATIONS).ToString(), "INT0" };
                    // Passing DELIVERED/INT1 as the second pair marks the private row as
                    // delivered, so the same row is not returned as pending again.
                    ServerFeedback = Servr.ReadTableValue("alvaNix SoftWorks", "SBA_SERVER", "DATA", TableCols.ToArray(), TableValues.ToArray(), new String[] { "DELIVERED" }, new String[] { "INT1" }, false, "");
                    if (!String.IsNullOrEmpty(ServerFeedback))
                    {
                        ServerFeedback = Utility.UnDistortText(ServerFeedback);

                        //Arrange it and display the notification.
                        Parameters = Utility.ListFromString(ServerFeedback, "|");
                        // The server time is read here on the worker thread and captured for the
                        // UI callback. This keeps the network call off the UI thread.
                        var ServerTime = Servr.ServerDate();
                        // Parameters is captured by the lambda. That is safe only because the
                        // later branches, which reassign it, are skipped once NotificationFound is
                        // true.
                        Home.RunOnUiThread(() =>
                        {
                            ExecuteCommand(Parameters, ServerTime);
                        });

                        NotificationFound = true;
                    }

                    //If there is no pending private notification, look for any public...
                    if (!NotificationFound)
                    {
                        var PublicTokens = new List<String>();
                        TableCols = new List<String>() { "TYPE" };
                        TableValues = new List<String>() { TYPE_INTEGER + ((int)AgPDWebService.DatabaseDataIndex.BROADCASTMSG).ToString() };

                        //Gather all public messages.
                        PublicTokens.AddRange(Servr.ReadTableColumn("alvaNix SoftWorks", "SBA_SERVER", "TOKEN", TableCols.ToArray(), TableValues.ToArray(), false, true, Settings.BroadcastTokens.ToArray()));

                        //If any new public message was found...
                        if (PublicTokens.Count > 0)
                        {
                            TableCols.Add("TOKEN");
                            // Only the first new broadcast is fetched. Any others wait for later
                            // calls, one per call.
                            TableValues.Add(TYPE_STRING + PublicTokens[0]);
                            ServerFeedback = Servr.ReadTableValue("alvaNix SoftWorks", "SBA_SERVER", "DATA", TableCols.ToArray(), TableValues.ToArray(), null, null, false, "");
                            if (!String.IsNullOrEmpty(ServerFeedback))
                            {
                                // The token is saved before the broadcast is executed. A broadcast
                                // that fails inside ExecuteBroadcast is still treated as handled
                                // and is not fetched again.
                                Settings.BroadcastTokens.Add(PublicTokens[0]);
                                Settings.Save();
                                ServerFeedback = Utility.UnDistortText(ServerFeedback);

                                //Arrange it and display the notification.
                                Parameters = Utility.ListFromString(ServerFeedback, "|");
                                Home.RunOnUiThread(() =>
                                {
                                    ExecuteBroadcast(Parameters);
                                });

                                NotificationFound = true;
                            }
                        }

                    }

                    //If there is no pending message at all, just find any you have downloaded already and not acted upon...
                    if (!NotificationFound)
                    {
                        TableCols = new List<String>() { "ID", "TYPE", "DELIVERED" };
                        TableValues = new List<String>() { TYPE_STRING + Settings.AppID, TYPE_INTEGER + ((int)AgPDWebService.DatabaseDataIndex.NOTIFICATIONSREAD).ToString(), "INT0" };
                        ServerFeedback = Servr.ReadTableValue("alvaNix SoftWorks", "SBA_SERVER", "DATA", TableCols.ToArray(), TableValues.ToArray(), new String[] { "DELIVERED" }, new String[] { "INT1" }, false, "");
                        if (!String.IsNullOrEmpty(ServerFeedback))
                        {
                            ServerFeedback = Utility.UnDistortText(ServerFeedback);

                            //Arrange it and display the notification if it was not displayed to the user already.
                            Parameters = Utility.ListFromString(ServerFeedback, "|");
                            // The two entries appended here are a timestamp and a flag. They make
                            // the list match the shape of stored notifications before it is
                            // checked and saved.
                            Parameters.Add(DateTime.Now.ToString()); //Add the present time. No other time data is relevant at this point.
                            Parameters.Add(false.ToString()); //This Boolean value indicates that this function is not dealing with new notification, but an old one...
                            // Parameters[0] is the notification key. The message is shown only
                            // when that key is not yet stored, so an already-read notification is
                            // not shown twice.
                            if (Settings.IsNotificationNew(Parameters[0], Utility.ListToString(Parameters, "`"), true))
                            {
                                ShowMessage(Home, Parameters[1], Parameters[2], Parameters[3], null);
                                NotificationFound = true;
                            }
                        }
                    }

                    // As in the upload methods, the flag is cleared on both the success path and
                    // the catch path.
                    RunningIntents.Remove(WebIntents.DownloadMessages);
                    Servr.Dispose();
                    Servr = null;

                }
                catch
                {
                    RunningIntents.Remove(WebIntents.DownloadMessages);
                }
            });
            t.Start();
        }

        #endregion MSSQL Database Methods


        //Command Maps are executed both for broadcasts and personalized notifications for certain important events.
        private static void ExecuteBroadcast(List<String> Parameters)
        {
            //This method executes a message sent as a broadcast or a notification received by a specific user.

            try
            {
                // Parameters[0] must parse as an int. A non-numeric or missing value throws and is
                // swallowed below, and nothing happens.
                if (int.Parse(Parameters[0]) == 21055 || int.Parse(Parameters[0]) == 36911)
                {
                    ExecuteCommand(Parameters, ""); //Pass the command on for execution.
                }
                else if (int.Parse(Parameters[0]) == 61083)
                {
                    // Parameters[1] targets either one app version or "ALL". Any other value
                    // silently ignores the broadcast.
                    if (Parameters[1] == AppVersion || Parameters[1] == "ALL")
                    {
                        // This branch reads indices 2 to 6, so it needs at least 7 entries. A
                        // shorter list throws before or during the message display.
                        var SaveNotification = bool.Parse(Parameters[2]);
                        ShowMessage(Home, Parameters[4], Parameters[5], Parameters[6], null);

                        //Add to notifications if requested...
                        if (SaveNotification)
                        {
                            var MsgToken = Parameters[3];
                            // Stored notifications use "`" as their separator.
                            Settings.IsNotificationNew(MsgToken, Utility.ListToString(new List<String>() { Parameters[3], Parameters[4], Parameters[5], Parameters[6], DateTime.Now.ToString(), true.ToString() }, "`"), true);
                        }
                    }
                }
                else if (int.Parse(Parameters[0]) == 11983)
                {
                    if (Parameters[1] == AppVersion || Parameters[1] == "ALL")
                    {
                        // The price is set and Save runs before Parameters[7] is parsed. A
                        // malformed tail therefore still leaves the new price and account details
                        // saved.
                        Settings.PurchasePrice = Parameters[2];
                        bool IsAccounts = bool.Parse(Parameters[3]);
                        if (IsAccounts)
                        {
                            // The account fields are replaced only when Parameters[3] is true.
                            // Otherwise the old values stay, but the download date is still
                            // updated.
                            Settings.AccountName = Parameters[4];
                            Settings.AccountNo = Parameters[5];
                            Settings.BankName = Parameters[6];
                        }
                        Settings.AccountDetailsDownloadDate = DateTime.Now.ToString();
                        Settings.Save();
                       
                        // When Parameters[7] is true, entries up to index 11 are required, 12 in
                        // all.
                        bool IsNotification = bool.Parse(Parameters[7]);
                        if (IsNotification)
                        {
                            //Add to notifications
                            var MsgToken = Parameters[8];
                            Settings.IsNotificationNew(MsgToken, Utility.ListToString(new List<String>() { Parameters[8], Parameters[9], Parameters[10], Parameters[11], DateTime.Now.ToString(), true.ToString() }, "`"), true);
                            ShowMessage(Home, Parameters[9], Parameters[10], Parameters[11], null);
                        }
                        else
                        {
                            //If no notification is to display, show only a generic price update...
                            Home.RunOnUiThread(() =>
                            {
                                // The generic notice is posted through RunOnUiThread, while
                                // ShowMessage above is called directly on the current thread.
                                Utility.Notify("New Price Update! See Buy and Unlock App!", "", false);
                            });
                        }
                    }
                }
            }
            catch
            {
                //Be silent on error...
            }
        }

    }
}
