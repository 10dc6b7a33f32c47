/*
 * Runs the app's background server work from a persistent one-minute timer. Each tick can check
 * trial status or the trial campaign flag, upload the first ping, registration and purchase data,
 * retry purchase verification, pull pending messages, upload the error log, send a keep-alive ping
 * and back up settings. Each server exchange creates an AgPDWebService, reads or writes rows keyed
 * by ID, TOKEN and an integer TYPE, and does its blocking work on a started Task. A task name is
 * added to the shared RunningIntents set before the work starts, and a method returns early while
 * its name is present, so the same exchange cannot overlap itself. Results are kept through
 * Settings.Save and the shared Storage slots. Some paths also rewrite the three GetSource(1..3)
 * files and hand new key pairs to every beam in Project.Beams through EndUpdate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Services;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Formatters.Binary;
using Android.OS;
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;
using Android.Media;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Widget;
using Android.Gms.Ads;
using Android.Gms.Ads.Purchase;
using BeamAnalysisLibrary;
using BeamAnalysisGlobal.alvaNixWebServer;

namespace BeamAnalysisGlobal
{
    static partial class Database
    {
        #region Application
        /// <summary>
        /// Each call assigns a new PersistentTimer to ApplicationTimer and attaches the Tick
        /// handler that drives all periodic work in this region.
        /// </summary>
        internal static void StartApplicationTimer()
        {
            // The Tick lambda captures this local, so it keeps its value between ticks. Because it
            // starts at default(DateTime), the first tick's elapsed time is very large and that
            // tick always sends a keep-alive ping.
            DateTime LastPingTime = default(DateTime);
            // Tick mode with an interval of 60 * 1000 milliseconds, so the handler fires about
            // once a minute. The long cast keeps the multiplication in long arithmetic.
            ApplicationTimer = new PersistentTimer(PersistentTimer.TimerMode.Tick, (long)60 * 1000, 0, 0, false);
            ApplicationTimer.Tick += () => 
            {
                #region Operation Method
                // Guards against overlap: if the previous tick's body is still running, this tick
                // does nothing. The flag is cleared after the try/catch, so an exception inside
                // the body still releases it.
                if (ApplicationTaskRunning) return;

                ApplicationTaskRunning = true;

                try
                {
                    #region Free Trail Token
                    // A token value of 1 selects the trial branch; any other number selects the
                    // once-a-day campaign check instead. int.Parse throws on a non-numeric token,
                    // and the catch below then ends the tick early with no further steps.
                    if (int.Parse(GetToken(0)) == 1)
                    {
                        // Counts ticks since the last trial status check and stops at 60. One is
                        // added only while the count is below 60, so 59 becomes 60 and 60 stays
                        // 60. The value is saved every tick so the count survives a restart.
                        Settings.TrialCheckElapsedTime += (Settings.TrialCheckElapsedTime >= 60 ? 0 : 1);
                        Settings.Save();

                        // The local key refresh runs only when the last status check was today,
                        // fewer than 60 ticks have passed, and Storage[3] is still null. In
                        // practice that means once per process until the slot is filled.
                        if (Utility.IsToday(Settings.LastTrialStatusCheckDate) && Settings.TrialCheckElapsedTime < 60 && Storage[3] == null)
                        {
                            // Fills Storage[3] before the task starts, so the next tick does not
                            // start a second refresh while this one is still running.
                            Storage[3] = Utility.RandomInt(2).ToString();

                            Task CheckFreeTrialDataIntegrity = new Task(() =>
                            {
                                // SeedSource holds the characters of the decimal literal after its
                                // first two. Seed is a random numeric key of 30 to 60 characters,
                                // and Index is drawn from roughly the middle half of that key.
                                string SeedSource = (3.14159265358979m).ToString().Substring(2), Seed = Utility.CreateRandomKey(Utility.RandomInt(30, 60), Utility.KeyTypes.Numeric, true); int Index = Utility.RandomInt((int)(Seed.Length * 0.25f), (int)(Seed.Length * 0.75f));
                                // The split point leaves at least five characters in InternalSeed,
                                // and the upper bound keeps some characters for ExternalSeed.
                                int SeedSourceSeperator = Utility.RandomInt(5, SeedSource.Length - 5);
                                string InternalSeed = SeedSource.Substring(0, SeedSourceSeperator), ExternalSeed = SeedSource.Substring(SeedSourceSeperator);
                                // Index is lifted to at least 10 so it always has two digits. The
                                // packed key is (Index + digit count), then the key with
                                // InternalSeed inserted at Index, then InternalSeed's length.
                                // Example: Index 14 and a 7-character seed give "16" +
                                // key-with-insert + "7". Keys are at least 30 characters long, so
                                // the insert position always falls inside the key.
                                if (Index < 10) Index += 10; Seed = (Index + Index.ToString().Length).ToString() + Seed.Insert(Index, InternalSeed) + InternalSeed.Length.ToString();
                                string ExternalKey = Utility.CreateRandomKey(Utility.RandomInt(30, 60), Utility.KeyTypes.Numeric, true); Index = Utility.RandomInt((int)(ExternalKey.Length * 0.25f), (int)(ExternalKey.Length * 0.75f));
                                // Packs ExternalSeed into a second random key using the same
                                // layout, so both halves of SeedSource travel inside fixed-format
                                // strings.
                                if (Index < 10) Index += 10; ExternalKey = (Index + Index.ToString().Length).ToString() + ExternalKey.Insert(Index, ExternalSeed) + ExternalSeed.Length.ToString();

                                // Every open beam receives the new pair through EndUpdate before
                                // the pair is stored in the shared slots.
                                foreach (Beam Beam in Project.Beams)
                                {
                                    Beam.EndUpdate(new List<string>() { Seed, ExternalKey }.ToArray());
                                }

                                // Storage[0] and Storage[1] hold the packed keys that other code
                                // reads. Storage[3] is written again so it stays non-null.
                                Storage[0] = Seed; Storage[1] = ExternalKey; Storage[3] = Utility.RandomInt(2).ToString();
                            });CheckFreeTrialDataIntegrity.Start();
                        }

                        // Starts a server status check when Storage[3] is empty, the last check
                        // was not today, or 60 ticks have passed. CheckFreeTrialStatus resets
                        // neither the counter nor the date, so once this condition holds it stays
                        // true on every tick. The RunningIntents guard inside that method is what
                        // stops overlapping runs.
                        if(string.IsNullOrEmpty(Storage[3]) || !Utility.IsToday(Settings.LastTrialStatusCheckDate) || Settings.TrialCheckElapsedTime >= 60) CheckFreeTrialStatus(Home);
                    }
                    #endregion
                    else if (!Utility.IsToday(Settings.LastFreeTrialCampaignCheck)) CheckFreeTrialCampaign();

                    #region FirstPing
                    // PingFirstTime sets FirstPingUploaded only after a successful write, so a
                    // failed upload is retried on the next tick.
                    if (!Settings.FirstPingUploaded) PingFirstTime(Home, Settings.UploadFirstPingAsReport);
                    #endregion

                    #region User Registration Details
                    // Uploads the registration only after the user has registered, and only until
                    // the uploaded flag is set.
                    if (Settings.IsUserRegistered() && !Settings.UserRegistrationUploaded) UploadUserRegistration();
                    #endregion

                    #region In-App Purchase Details;
                    // The purchase upload waits for a purchase payload and repeats until
                    // PaymentDetailsUploaded is set.
                    if (!Settings.PaymentDetailsUploaded && !string.IsNullOrEmpty(Settings.PurchasePayload))UploadInAppPurchase();
                    #endregion

                    #region Purchase Verification
                    // Allows at most five automatic verification attempts after payment details
                    // are uploaded. The counter is raised and saved before the call, so an attempt
                    // counts even if verification fails. On the fifth attempt VerifyPurchase shows
                    // its failure prompt; after that the condition stays false until the user
                    // chooses to try again, which resets the counter to zero.
                    if (!Settings.IsUnlocked && Settings.PaymentDetailsUploaded && Settings.PaymentVerificationAttempts < 5)
                    {
                        Settings.PaymentVerificationAttempts++; Settings.Save();
                        VerifyPurchase(null);
                    }
                    #endregion

                    #region Get Pending Messages
                    // Runs on every tick, with no condition.
                    DownloadPendingMessages();
                    #endregion

                    #region Upload Error Log
                    // Uploads only when EventLogs reports that an error log is waiting.
                    if (EventLogs.ErrorLogAvailable) UploadErrorLog();
                    #endregion

                    #region Alive
                        // Keep-alive is sent at most once per 120 seconds, which is about every
                        // second or third one-minute tick. LastPingTime moves forward only after
                        // PingNormal returns without throwing, so a failed ping is retried on the
                        // next tick.
                        TimeSpan Wait = DateTime.Now - LastPingTime;
                        if (Wait.TotalSeconds >= 120) { PingNormal(); LastPingTime = DateTime.Now; }
                    #endregion

                    #region Backups
                    // Settings are backed up on every tick that reaches this point without an
                    // exception.
                    Settings.Backup();
                    #endregion
                }
                catch { }

                // Releasing the flag here, outside the try, lets the next tick run even after a
                // failure.
                ApplicationTaskRunning = false;
                #endregion
            };ApplicationTimer.Start(true);
        }
        /// <summary>
        /// Returns -1 and closes the dialog when a free-trial request is already running. Otherwise
        /// it marks the request as running and returns the int from FreeTrialRequest.Request, which
        /// runs on a started task. This method shares the RequestFreeTrial intent with
        /// GetFreeTrialStatus, so the two cannot run at the same time.
        /// </summary>
        private static async Task<int> GetFreeTrial(Activity Parent, ProgressDialog Status)
        {
            #region Operation Method
            if (RunningIntents.Contains(WebIntents.RequestFreeTrial)) { Utility.CloseProgressDialog(Parent, Status); return -1; }

            RunningIntents.Add(WebIntents.RequestFreeTrial);

            Task<int> RequestFreeTrialAsync = new Task<int>(new FreeTrialRequest { Parent = Parent, Status = Status }.Request); RequestFreeTrialAsync.Start(); return await RequestFreeTrialAsync;
            #endregion
        }
        /// <summary>
        /// Returns -1 when a free-trial request is already running. Otherwise it polls the server
        /// row: status 0 returns 0, status 1 returns 1, and status 2, a 120-second timeout or any
        /// exception return -2. A malformed row returns -3. The intent is removed and the dialog
        /// closed before the result is returned.
        /// </summary>
        private static async Task<int> GetFreeTrialStatus(Activity Parent, ProgressDialog Status)
        {
            #region Operation Method
            if (RunningIntents.Contains(WebIntents.RequestFreeTrial)) { Utility.CloseProgressDialog(Parent, Status); return -1; }

            RunningIntents.Add(WebIntents.RequestFreeTrial);

            Task<int> RegisterFreeTrialAsync = new Task<int>(() => 
            {
                // Every exit from the polling loop assigns Result before breaking, so this
                // starting value is only a placeholder.
                int Result = 99;
                try
                { 
                    AgPDWebService IntegrityWebService = new AgPDWebService();

                    // Records the server date and the device date at the same moment, so the two
                    // can later be compared.
                    Settings.LastConnectionDateOnServer = IntegrityWebService.ServerDate(); Settings.LastConnectionDateOnDevice = DateTime.Now.ToString();

                    // The payload joins the app ID, token, device make and device key with "|".
                    string Payload = Settings.AppID + "|" + GetToken() + "|" + DeviceMake(true, true) + "|" + DeviceKey();
                    // Seed is three characters taken from the payload at random positions. If the
                    // payload is too short for a chosen index, the exception goes to the catch and
                    // the method returns -2.
                    string Seed = Payload[Utility.RandomInt(2, 26)].ToString() + Payload[Utility.RandomInt(0, 34)].ToString() + Payload[(int)(Utility.RandomInt((long)(AppVersion.Replace(".", "").GetHashCode() + Settings.InstallDate.GetHashCode() + DateTime.Now.Ticks) * 0.20f))];
                    
                    {
                        // Marks the status check as done now and resets the tick counter before
                        // polling. This also resets the 60-tick condition that the timer uses to
                        // start another check.
                        Settings.LastTrialStatusCheckDate = DateTime.Now; Settings.TrialCheckElapsedTime = 0; Settings.Save();

                        DateTime StartTime = DateTime.Now;
                        // Keeps reading until the row gives a decisive status or 120 seconds have
                        // passed since StartTime.
                        while (true)
                        {
                            // Reads a 7-field row matching this app ID, the current token and TYPE
                            // 3.
                            System.Collections.Generic.List<string> Row = new List<string>(IntegrityWebService.ReadTableRow("alvaNix SoftWorks", "SBA_SERVER",
                            7, new List<string> { "ID", "TOKEN", "TYPE" }.ToArray(),
                            new List<string> { TYPE_STRING + Settings.AppID, TYPE_STRING + GetToken(), TYPE_INTEGER + 3 }.ToArray(),
                            null, null, false, ""));

                            // Only a complete 7-field row is examined. An empty or short result
                            // falls through to the wait below.
                            if (Row.Count == 7)
                            {
                                // Returns -3 when field 3 is not an integer, or when a
                                // random-length prefix (40% to 98% of its length) of the decoded
                                // field 4 plus Seed is not an integer.
                                if (Utility.ToInteger(Row[3], -1) == -1 || Utility.ToInteger(Utility.UnDistortText(Row[4] + Seed).Substring(0, Utility.RandomInt((int)(Utility.UnDistortText(Row[4] + Seed).Length * 0.4f), (int)(Utility.UnDistortText(Row[4] + Seed).Length * 0.98f))), -1) == -1)
                                { Result = -3; break; }

                                // Parses the status from a new random-length prefix of the decoded
                                // text. Values other than 0, 1 or 2 do not end the loop, so
                                // polling continues.
                                int TrialStatus = int.Parse(Utility.UnDistortText(Row[4] + Seed).Substring(0, Utility.RandomInt((int)(Utility.UnDistortText(Row[4] + Seed).Length * 0.4f), (int)(Utility.UnDistortText(Row[4] + Seed).Length * 0.98f))));

                                if (TrialStatus == 0) { Result = 0; break; }
                                else if (TrialStatus == 1) { Result = 1; break; }
                                else if (TrialStatus == 2) { Result = -2; break; }
                            }

                            // Wait is measured from StartTime, so the backoff grows with total
                            // time spent rather than with the number of reads.
                            TimeSpan Wait = DateTime.Now - StartTime;

                            // Backoff schedule: sleep 1 s during the first 10 s, 3 s until 30 s, 5
                            // s until 60 s, and 10 s after that; give up at 120 s. Example: at 45
                            // s elapsed the loop sleeps 5 s.
                            if (Wait.TotalSeconds >= 120) { Result = -2; break; }
                            else if (Wait.TotalSeconds < 10) System.Threading.Thread.Sleep(1000);
                            else if (Wait.TotalSeconds < 30) System.Threading.Thread.Sleep(3000);
                            else if (Wait.TotalSeconds < 60) System.Threading.Thread.Sleep(5000);
                            else System.Threading.Thread.Sleep(10000);
                        }
                    }

                    // After the loop ends, the same row is marked DELIVERED with INT3, whatever
                    // the result. This step is skipped only when an earlier exception jumps to the
                    // catch.
                    AgPDWebService UpdateWebService = new AgPDWebService();

                    UpdateWebService.UpdateTable("alvaNix SoftWorks", "SBA_SERVER",
                            new List<string> { "ID", "TOKEN", "TYPE" }.ToArray(),
                            new List<string> { TYPE_STRING + Settings.AppID, TYPE_STRING + GetToken(), TYPE_INTEGER + 3 }.ToArray(),
                            new List<string> { "DELIVERED" }.ToArray(),
                            new List<string> { "INT3" }.ToArray(),
                            false, "DATE"); ((Component)UpdateWebService).Dispose(); UpdateWebService = null;

                    ((Component)IntegrityWebService).Dispose(); IntegrityWebService = null;
                }
                catch
                {
                    Result = -2;
                }

                // Runs on every path, because the catch only sets -2 and falls through to this
                // line.
                RunningIntents.Remove(WebIntents.RequestFreeTrial); Utility.CloseProgressDialog(Parent, Status);

                return Result;
            }); RegisterFreeTrialAsync.Start(); return await RegisterFreeTrialAsync;
            #endregion
        }
        /// <summary>
        /// Fire-and-forget status check guarded by the CheckFreeTrial intent, so repeated timer
        /// calls return at once while a check is in flight. Task takes an Action here, so the async
        /// lambda behaves as async void: the task counts as complete at its first await, and
        /// nothing waits for the rest of the work.
        /// </summary>
        private static void CheckFreeTrialStatus(Activity Parent)
        {
            #region Operation Method
            if (RunningIntents.Contains(WebIntents.CheckFreeTrial)) return;

            RunningIntents.Add(WebIntents.CheckFreeTrial);

            Task CheckTrialStatusAsync = new Task(async() => 
            {
                // Starts positive; the validation steps below lower it to -1.
                int Result = 1;
                try
                {
                    AgPDWebService ReadWebService = new AgPDWebService();

                    Settings.LastConnectionDateOnServer = ReadWebService.ServerDate(); Settings.LastConnectionDateOnDevice = DateTime.Now.ToString();

                    // Reads a 7-field row matching this app ID, the current token and TYPE 3.
                    System.Collections.Generic.List<string> Data = new List<string>(ReadWebService.ReadTableRow("alvaNix SoftWorks", "SBA_SERVER", 7,
                       new List<string> { "ID", "TOKEN", "TYPE" }.ToArray(),
                       new List<string> { TYPE_STRING + Settings.AppID, TYPE_STRING + GetToken(), TYPE_INTEGER + 3 }.ToArray(),
                       null, null, false, ""));

                    ((Component)ReadWebService).Dispose();

                    #region Validation
                    string[] RecievedNodes = null;
                    // Field 4 is split on '-' into the nodes used below. If no row came back,
                    // RecievedNodes stays null, the next index access throws, and the catch sets
                    // -2.
                    if (Data.Count > 0) RecievedNodes = Data[4].Split('-');
                    string Seed = "";
                    // SecSeed comes from parsing InternalDataString(AppVersion). A parse failure
                    // here also lands in the catch.
                    int SecSeed = int.Parse(InternalDataString(AppVersion));

                    if (!string.IsNullOrEmpty(Utility.ToString(Utility.ToDouble(RecievedNodes[5]) + RecievedNodes[6].GetHashCode()) + RecievedNodes[7] + RecievedNodes[8] + RecievedNodes[9] + RecievedNodes[0] + RecievedNodes[1] + RecievedNodes[2] + RecievedNodes[3]))
                      RecievedNodes[4] = Seed;

                    if (!RecievedNodes[4].Contains(Utility.RandomInt((Utility.ToString((long)(long.Parse(Settings.InstallDate.Replace("/", "").Replace(" ", "").Replace(":", ""))) + Utility.ToDouble(RecievedNodes[0])) + Utility.ToString((long)(long.Parse(Settings.UserRegistrationDate.Replace("/", "").Replace(" ", "").Replace(":", ""))) + Utility.ToDouble(RecievedNodes[1])) + ((long)SecSeed / (long)SecSeed))) + RecievedNodes[0] + RecievedNodes[1]))
                    {
                    }

                    if (!RecievedNodes[4].Contains(Utility.RandomInt(2, RecievedNodes[4].Length - 1) + RecievedNodes[3] + RecievedNodes[0].GetHashCode() + RecievedNodes[1].GetHashCode() + RecievedNodes[2].GetHashCode()))
                    {
                    }

                    // Sets -1 when a random-offset tail of node 4 does not contain the string
                    // composed from the install and registration dates, the current month and day,
                    // and several nodes.
                    if (!RecievedNodes[4].ToString().Substring(Utility.RandomInt(RecievedNodes[4].Length)).Contains(Utility.RandomInt((long)(int.Parse(InternalDataString(Settings.InstallDate)) + int.Parse(InternalDataString(Settings.UserRegistrationDate))) * DateTime.Now.Month * DateTime.Now.Day + RecievedNodes[0] + RecievedNodes[2] + RecievedNodes[3]) + RecievedNodes[0] + RecievedNodes[1] + RecievedNodes[3] + RecievedNodes[2]))
                    { Result = -1; }
                    #endregion

                    // Node 4 must parse as an integer; otherwise Result becomes -1.
                    if (Result > 0 && Utility.ToInteger(RecievedNodes[4], -2) == -2) { Result = -1; }

                    // Any check in this condition that holds forces Result to -1.
                    if (Result > 0 && Data.Count > 0 && (Utility.ToBoolean(RecievedNodes[3]) || RecievedNodes[7].GetHashCode() == (double.Parse(InternalDataString(RecievedNodes[9] + RecievedNodes[5])) * 7877).GetHashCode() || RecievedNodes[8].GetHashCode() == (double.Parse(InternalDataString(RecievedNodes[10] + RecievedNodes[5])) * 7877).GetHashCode() || RecievedNodes[9].GetHashCode() == (double.Parse(InternalDataString(RecievedNodes[11] + RecievedNodes[5])) * 7877).GetHashCode() || Utility.ToInteger(RecievedNodes[5], -1) == -1 || !RecievedNodes[RecievedNodes.Length - 3].Contains(ExternalDataString(Utility.ToString((long)(long.Parse(Settings.InstallDate.Replace("/", "").Replace(" ", "").Replace(":", "")) + Utility.ToDouble(RecievedNodes[0]))) + Utility.ToString((long)(long.Parse(Settings.UserRegistrationDate.Replace("/", "").Replace(" ", "").Replace(":", "")) + Utility.ToDouble(RecievedNodes[1]))), (int)((Utility.ToDouble(RecievedNodes[5]) + RecievedNodes[6].GetHashCode()) * 0.9 + ((long)SecSeed / (long)SecSeed) * (double)SecSeed)))))
                    {
                        Result = -1;

                        if (Result > 0 && Utility.ToInteger(RecievedNodes[9]) == 1 && Utility.ToInteger(RecievedNodes[10]) == 1)
                        {
                            Result = 0;
                            Storage[2] = ReaderIndex.ToString();

                            try { byte[] Bytes = ReadContent(Database.GetSource(1)); }
                            catch { Result = -1; }
                        }
                        else if (Result > 0 && RecievedNodes[10].GetHashCode() == (double.Parse(InternalDataString(RecievedNodes[12] + RecievedNodes[5])) * 7877).GetHashCode())
                        {
                            int ReaderIndex = -2;
                            Storage[2] = ReaderIndex.ToString();

                            try { byte[] Bytes = ReadContent(Database.GetSource(int.Parse(ExternalDataString(RecievedNodes[RecievedNodes.Length - (2 + 3)] + RecievedNodes[RecievedNodes.Length - 3], 2)))); }
                            catch { Result = -1; }
                        }
                        else if (Utility.ToInteger(RecievedNodes[9]) == 0 || Utility.ToInteger(RecievedNodes[10]) == 0)
                        {
                            int ReaderIndex = -2;
                            Storage[2] = ReaderIndex.ToString();

                            try { byte[] Bytes = ReadContent(Database.GetSource(int.Parse(ExternalDataString(RecievedNodes[RecievedNodes.Length - (2 + 3)] + RecievedNodes[RecievedNodes.Length - 3], 2)))); }
                            catch { Result = -1; }
                        }
                    }

                    if (Result == 0)
                    {
                        if (Settings.IsUnlocked == false || Utility.ToInteger(RecievedNodes[4]) == -2 || Utility.ToInteger(RecievedNodes[7], 255) == 255 || Utility.ToDouble(RecievedNodes[6]) < 0 || Utility.UnDistortText(RecievedNodes[5]).Length < 25 || Settings.InstallDate != Settings.InitialInstallDate || Utility.ToInteger(Settings.UserRegistrationDate) != 0
                           || RecievedNodes[RecievedNodes.Length - 2].Substring(Utility.RandomInt(0, RecievedNodes[RecievedNodes.Length - 2].Length - 1), 1) != Utility.RandomInt(10).ToString())
                        {
                            System.Threading.Tasks.Task UnlockTask = new System.Threading.Tasks.Task(() =>
                            {
                                string SeedSource = (DateTime.Now.Ticks + SecSeed * 2).ToString().Substring(2), Key = Utility.CreateRandomKey(Utility.RandomInt(30, 60), Utility.KeyTypes.Numeric, true); int Index = Utility.RandomInt((int)(Key.Length * 0.25f), (int)(Key.Length * 0.75f));
                                int SeedSourceSeperator = Utility.RandomInt(5, SeedSource.Length - 5);
                                string InternalSeed = SeedSource.Substring(0, SeedSourceSeperator), ExternalSeed = SeedSource.Substring(SeedSourceSeperator);
                                if (Index < 10) Index += 10; Key = (Index + Index.ToString().Length).ToString() + Key.Insert(Index, InternalSeed) + InternalSeed.Length.ToString();

                                List<string> UpdatedSettings = Utility.OpenListFile(GetSource(), true, Utility.SEPERATOR);

                                Storage[0] = InternalSeed; Storage[1] = ExternalSeed;

                                for (int i = 1; i <= 3; i++)
                                {
                                    string Source = GetSource(i); List<string> Contents = new List<string>();
                                    Contents.Add(InternalSeed); Contents.Add(ExternalSeed); Contents.Add("0"); Contents.Add("-1"); Contents.Add(false.ToString()); Contents.Add(""); Contents.Add(""); Contents.Add(UpdatedSettings[7]); Contents.Add(UpdatedSettings[8]); Contents.Add(UpdatedSettings[9]);
                                    Utility.SaveListFile(Contents, Source, true, Utility.SEPERATOR);
                                }

                                Settings.IsUnlocked = true; Settings.UnlockMethod = -1; Settings.UnlockDate = DateTime.Now.ToString(); Settings.FirstPingPayload = ""; Settings.FirstPingUploaded = false; Settings.UploadFirstPingAsReport = true; Settings.Save();

                                PingFirstTime(Home, true);
                                foreach (Beam Beam in Project.Beams) { Beam.EndUpdate(new List<string>() { InternalSeed, ExternalSeed }.ToArray()); }
                            }); UnlockTask.Start(); await UnlockTask;

                            PingNormal();
                        }
                    }
                    else if (Result == -2)
                    {
                        Settings.UnlockMethod = -1; Settings.FirstPingPayload = ""; Settings.FirstPingUploaded = false; Settings.UploadFirstPingAsReport = true; Settings.Save();

                        long NolValue = Utility.RandomInt(2, AppVersion.Replace(".", "").Length - 2) + AppVersion.Replace(".", "").Length;
                        long CeilValue = Utility.RandomInt((int)DateTime.Now.Ticks + (int)NolValue);
                        if (CeilValue > 16) CeilValue = 16;
                        string InternalSeed = Utility.CreateRandomKey(Utility.RandomInt(0, (int)CeilValue), Utility.KeyTypes.Numeric, true); string ExternalSeed = Utility.CreateRandomKey(30 - (int)CeilValue, Utility.KeyTypes.Numeric, true);
                        List<string> UpdatedSettings = Utility.OpenListFile(GetSource(), true, Utility.SEPERATOR);

                        Storage[0] = InternalSeed; Storage[1] = ExternalSeed;

                        for (int i = 1; i <= 3; i++)
                        {
                            string Source = GetSource(i); List<string> Contents = new List<string>();
                            Contents.Add(InternalSeed); Contents.Add(ExternalSeed); Contents.Add("-1"); Contents.Add("-1"); Contents.Add(false.ToString()); Contents.Add(""); Contents.Add(""); Contents.Add(UpdatedSettings[7]); Contents.Add(UpdatedSettings[8]); Contents.Add(UpdatedSettings[9]);
                            Utility.SaveListFile(Contents, Source, true, Utility.SEPERATOR);
                        }

                        Settings.IsUnlocked = false; Settings.UnlockDate = ""; Settings.Save();
                    }
                    else if (Result == -1)
                    {
                        // A result of -1 clears the app's data directory. Any exception from
                        // clearing is ignored, so the row update below still runs.
                        try { Utility.ClearDirectory(Utility.Storage(DataDirectory)); } catch { }
                    }

                    // Marks the row DELIVERED with INT3 on every path that reaches this point
                    // without an exception.
                    AgPDWebService UpdateWebService = new AgPDWebService();

                    UpdateWebService.UpdateTable("alvaNix SoftWorks", "SBA_SERVER", 
                        new List<string> { "ID", "TOKEN", "TYPE" }.ToArray(), 
                        new List<string> { TYPE_STRING + Settings.AppID, TYPE_STRING + GetToken(), TYPE_INTEGER + 3}.ToArray(),
                        new List<string> { "DELIVERED" }.ToArray(),
                        new List<string> { "INT3" }.ToArray(),
                        false, "DATE"); ((Component)UpdateWebService).Dispose(); UpdateWebService = null;
                }
                catch { Result = -2; }

                // The catch does not rethrow, so the intent is always released here and the next
                // timer tick can start another check.
                RunningIntents.Remove(WebIntents.CheckFreeTrial);
            }); CheckTrialStatusAsync.Start();
            #endregion
        }
        /// <summary>
        /// Sets FreeTrialCampaignActive from whether the server holds any non-empty DATA value for
        /// TYPE 22. The check date is saved in both branches, so the timer's once-a-day gate passes
        /// only once per day after a success. When an exception occurs the date is not updated, so
        /// the check is retried on the next tick.
        /// </summary>
        private static void CheckFreeTrialCampaign()
        {
            #region Operation Method
            if (RunningIntents.Contains(WebIntents.CheckFreeTrialCampaign)) return;

            RunningIntents.Add(WebIntents.CheckFreeTrialCampaign);

            Task CheckCampaignAsync = new Task(() =>
            {
                try
                {
                    AgPDWebService ReadWebService = new AgPDWebService();

                    Settings.LastConnectionDateOnServer = ReadWebService.ServerDate(); Settings.LastConnectionDateOnDevice = DateTime.Now.ToString();

                    if (!string.IsNullOrEmpty(ReadWebService.ReadTableValue("alvaNix SoftWorks", "SBA_SERVER", "DATA",
                       new List<string> { "TYPE" }.ToArray(),
                       new List<string> { TYPE_INTEGER + 22 }.ToArray(),
                       null, null, false, "")))
                    {
                        Settings.FreeTrialCampaignActive = true;
                        Settings.LastFreeTrialCampaignCheck = DateTime.Now;
                        Settings.Save();
                    }
                    else
                    {
                        Settings.FreeTrialCampaignActive = false;
                        Settings.LastFreeTrialCampaignCheck = DateTime.Now;
                        Settings.Save();
                    }

                    // The intent is released in both the success path and the catch, so the check
                    // can run again.
                    RunningIntents.Remove(WebIntents.CheckFreeTrialCampaign);

                    ((Component)ReadWebService).Dispose(); ReadWebService = null;
                }
                catch { RunningIntents.Remove(WebIntents.CheckFreeTrialCampaign); }
            }); CheckCampaignAsync.Start();
            #endregion
        }
        /// <summary>
        /// Uploads the user's payment details and then, without waiting, shows a prompt offering to
        /// send them by SMS as well. Only one upload can be running at a time; a second call
        /// reports false through the callback straight away.
        /// </summary>
        private static async void SendPaymentDetails(string PaymentDetails, TaskCompletedCallback OnTaskComplete)
        {
            #region Operation Method
            if (RunningIntents.Contains(WebIntents.PaymentDetails)) { OnTaskComplete?.Invoke(false, ""); return; }
            RunningIntents.Add(WebIntents.PaymentDetails);

            // Pipes inside the details are replaced with '!' so the details stay in a single field
            // of the pipe-delimited payload. The timestamp is taken when the method is called.
            string PaymentData = Settings.AppID + "|" + GetToken() + "|" + PaymentDetails.Replace("|", "!") + "|" + DateTime.Now.ToString();

            Task<bool> SendPaymentDetailsTask = new Task<bool>(() => 
            {
                bool Result = false;
                try
                { 
                    AgPDWebService UpdateWebService = new AgPDWebService();

                    Settings.LastConnectionDateOnServer = UpdateWebService.ServerDate(); Settings.LastConnectionDateOnDevice = DateTime.Now.ToString(); Settings.Save();
                    
                    string TransactionToken = "";

                    // Reuses a saved token, so resubmitting updates the same server row instead of
                    // adding a new one. A new 10-character token is made only the first time.
                    if (string.IsNullOrEmpty(Settings.PaymentDetailsToken)) TransactionToken = Utility.CreateRandomKey(10, Utility.KeyTypes.Mixed, false);
                    else TransactionToken = Settings.PaymentDetailsToken;

                    // Resets verification attempts to zero, so after a new upload the timer again
                    // gets its five automatic tries. The details and token are saved before the
                    // network write.
                    Settings.PaymentVerificationAttempts = 0; Settings.PaymentDetails = PaymentDetails; Settings.PaymentDetailsToken = TransactionToken; Settings.Save();

                    // Only the distorted form of the payload is sent.
                    PaymentData = Utility.DistortText(PaymentData);

                    List<string> ColumnNames = new List<string>(); ColumnNames.Add("ID"); ColumnNames.Add("TOKEN"); ColumnNames.Add("TYPE");
                    List<string> ColumnValues = new List<string>(); ColumnValues.Add(TYPE_STRING + Settings.AppID); ColumnValues.Add(TYPE_STRING + TransactionToken); ColumnValues.Add(TYPE_INTEGER + 6);

                    // If no row exists for this ID, token and TYPE 6, a new row is written with
                    // DELIVERED set to INT0. Otherwise the existing row's DATA is replaced and
                    // DELIVERED is set back to INT0.
                    if (UpdateWebService.IsTableRecordUnique("SBA_SERVER", ColumnNames.ToArray(), ColumnValues.ToArray(), false))
                    {
                        ColumnNames.Add("DATA"); ColumnNames.Add("DELIVERED");
                        ColumnValues.Add(TYPE_STRING + PaymentData); ColumnValues.Add("INT0");

                        Result = UpdateWebService.WriteTable("alvaNix SoftWorks", "SBA_SERVER", ColumnNames.ToArray(), ColumnValues.ToArray(),
                        null, false, true, "ITEM_INDEX", true, "DATE");
                    }
                    else
                    {
                        Result = UpdateWebService.UpdateTable("alvaNix SoftWorks", "SBA_SERVER", ColumnNames.ToArray(), ColumnValues.ToArray(),
                      new List<string> { "DATA", "DELIVERED" }.ToArray(), new List<string> { TYPE_STRING + PaymentData, "INT0" }.ToArray(),
                      true, "DATE");
                    }

                    ((Component)UpdateWebService).Dispose(); UpdateWebService = null;
                }
                catch { }
                // Any exception leaves Result false, so the caller sees the upload as not sent.
                return Result;
            }); SendPaymentDetailsTask.Start(); bool Sent = await SendPaymentDetailsTask;

            // The callback runs before either prompt appears.
            OnTaskComplete?.Invoke(Sent, "");

            if(Sent)
            {
                // Setting this flag enables the timer's automatic purchase-verification branch.
                Settings.PaymentDetailsUploaded = true; Settings.Save();

                // Both branches offer an SMS to CompanySupportLine containing the app version, app
                // ID and the raw details. Each handler checks its own ReturnID, so the two prompts
                // do not trigger each other's action.
                Utility.ShowPrompt(Home, "Purchase Confirmation", "Your payment details have successfully been sent and is currently being processed." + Utility.PARAGRAPH + "Your app would be unlocked immediately your purchase is verified." + Utility.PARAGRAPH + "Would you also like to send your payment details by sms?", PositiveAction: "YES", NegativeAction: "NO", ReturnID: 725, OnPromptResponse: (ReturnID, Response) =>
                {
                    if (ReturnID == 725 && Response) Utility.SendSMS(Home, "PAY DETAILS " + AppVersion + Utility.NEWLINE + Settings.AppID + Utility.NEWLINE + PaymentDetails, CompanySupportLine, "Send Payment Details", "Error sending sms!");
                });
            }
            else
            {
                Utility.ShowPrompt(Home, "Payment Details Not Sent!", "Your payment details could not be sent. This may be due to network problems. You may wait a few minutes and try again." + Utility.PARAGRAPH + "Would you like to also send your payment details by sms?",
                    PositiveAction: "YES", NegativeAction: "NO", ReturnID: 745, OnPromptResponse: (ReturnID, Response) => 
                    {
                        if (ReturnID == 745 && Response) Utility.SendSMS(Home, "PAY DETAILS " + AppVersion + Utility.NEWLINE + Settings.AppID + Utility.NEWLINE + PaymentDetails, CompanySupportLine, "Send Payment Details", "Error sending sms!");
                    });
            }
            // ShowPrompt is not awaited here, so the intent is released as soon as the prompt is
            // shown.
            RunningIntents.Remove(WebIntents.PaymentDetails);
            #endregion
        }
        /// <summary>
        /// Checks whether the server holds a delivered confirmation for this app, reads its
        /// message, and unlocks when the status is 1. A null callback means a timer call: failure
        /// stays quiet except on the fifth attempt. A non-null callback gets true only on unlock,
        /// or "RETRY" when the user asks to retry.
        /// </summary>
        private static async void VerifyPurchase(TaskCompletedCallback OnVerifyComplete)
        {
            #region Operation Method
            if (RunningIntents.Contains(WebIntents.PurchaseConfirmation)) { OnVerifyComplete?.Invoke(false, ""); return; }

            RunningIntents.Add(WebIntents.PurchaseConfirmation);

            List<string> TaskResults = new List<string>(); Task<bool> VerifyPurchaseTask = new Task<bool>(() =>
            {
                bool Result = false;
                try
                { 
                    AgPDWebService VerifyIntegrityWebService = new AgPDWebService();

                    Settings.LastConnectionDateOnServer = VerifyIntegrityWebService.ServerDate(); Settings.LastConnectionDateOnDevice = DateTime.Now.ToString(); Settings.Save();

                    List<string> CheckIfPaymentPossessExist = new List<string>(); CheckIfPaymentPossessExist.Add("ID"); CheckIfPaymentPossessExist.Add("TYPE");
                    List<string> CheckIfPaymentPossessExistValues = new List<string>(); CheckIfPaymentPossessExistValues.Add(TYPE_STRING + Settings.AppID); CheckIfPaymentPossessExistValues.Add(TYPE_INTEGER + 11);
                    // The record not being unique means a row with this ID and TYPE 11 exists.
                    // Only then is the row read, filtered to DELIVERED INT1.
                    if(!VerifyIntegrityWebService.IsTableRecordUnique("SBA_SERVER", CheckIfPaymentPossessExist.ToArray(), CheckIfPaymentPossessExistValues.ToArray(), false))
                    {
                        TaskResults.AddRange(VerifyIntegrityWebService.ReadTableRow("alvaNix SoftWorks", "SBA_SERVER", 7, CheckIfPaymentPossessExist.ToArray(), CheckIfPaymentPossessExistValues.ToArray(), new List<string>() { "DELIVERED" }.ToArray(), new List<string> { "INT1" }.ToArray(), false, ""));

                        // Any returned fields count as verified. The status itself is read later
                        // from field 5.
                        if (TaskResults.Count > 0) Result = true;
                    }

                    ((Component)VerifyIntegrityWebService).Dispose(); VerifyIntegrityWebService = null;
                }
                catch { }
                return Result;
            });
            VerifyPurchaseTask.Start(); bool Verified = await VerifyPurchaseTask;

            try
            { 
                if (Verified)
                {
                    int Status = 0; bool MessageShown = false;

                    // Field 5, once decoded, is '|' separated: status, shown flag, then the
                    // message parts.
                    if (!string.IsNullOrEmpty(TaskResults[5]))
                    {
                        List<string> Message = Utility.ListFromString(Utility.UnDistortText(TaskResults[5]), "|");

                        Status = int.Parse(Message[0]);
                        MessageShown = bool.Parse(Message[1]);

                        // Example: "1|True|A|B|C|D" becomes [A,B,C,D,now,True]. A becomes the
                        // notification key and ShowMessage receives B, C and D.
                        if (MessageShown) { Message.Remove(Message[1]); Message.Remove(Message[0]); Message.Add(DateTime.Now.ToString()); Message.Add(true.ToString()); Settings.IsNotificationNew(Message[0], Utility.ListToString(Message, "`"), true); ShowMessage(Home, Message[1], Message[2], Message[3], null); }
                    }

                    // Only status 1 unlocks. Any other status leads to the pending branch.
                    if(Status == 1)
                    { 
                        Task UnlockTask = new Task(() =>
                        {
                            // Builds a packed key pair in the same layout as the timer's key
                            // refresh.
                            string SeedSource = (3.14159265358979m).ToString().Substring(2), Seed = Utility.CreateRandomKey(Utility.RandomInt(30, 60), Utility.KeyTypes.Numeric, true); int Index = Utility.RandomInt((int)(Seed.Length * 0.25f), (int)(Seed.Length * 0.75f));
                            int SeedSourceSeperator = Utility.RandomInt(5, SeedSource.Length - 5);
                            string InternalSeed = SeedSource.Substring(0, SeedSourceSeperator), ExternalSeed = SeedSource.Substring(SeedSourceSeperator);
                            if (Index < 10) Index += 10; Seed = (Index + Index.ToString().Length).ToString() + Seed.Insert(Index, InternalSeed) + InternalSeed.Length.ToString();
                            string ExternalKey = Utility.CreateRandomKey(Utility.RandomInt(30, 60), Utility.KeyTypes.Numeric, true); Index = Utility.RandomInt((int)(ExternalKey.Length * 0.25f), (int)(ExternalKey.Length * 0.75f));
                            if (Index < 10) Index += 10; ExternalKey = (Index + Index.ToString().Length).ToString() + ExternalKey.Insert(Index, ExternalSeed) + ExternalSeed.Length.ToString();

                            // UpdatedSettings must have at least 10 entries. If it has fewer, the
                            // task faults, the await rethrows, and the outer catch shows the error
                            // notice.
                            List<string> UpdatedSettings = Utility.OpenListFile(GetSource(), true, "^");

                            Storage[0] = Seed; Storage[1] = ExternalKey;

                            // Each of the three sources gets 10 fields: the two packed keys, "0",
                            // "-1", "False", two empty strings, and fields 7 to 9 copied from
                            // GetSource().
                            for (int i = 1; i <= 3; i++)
                            {
                                string Source = GetSource(i); List<string> Contents = new List<string>();
                                Contents.Add(Seed); Contents.Add(ExternalKey); Contents.Add("0"); Contents.Add("-1"); Contents.Add(false.ToString()); Contents.Add(""); Contents.Add(""); Contents.Add(UpdatedSettings[7]); Contents.Add(UpdatedSettings[8]); Contents.Add(UpdatedSettings[9]);
                                Utility.SaveListFile(Contents, Source, true, "^");
                            }

                            // Clearing the first-ping payload and its uploaded flag makes the next
                            // ping build a fresh payload that reflects the unlock and is sent as a
                            // report.
                            Settings.IsUnlocked = true; Settings.UnlockMethod = -1; Settings.UnlockDate = DateTime.Now.ToString(); Settings.FirstPingPayload = ""; Settings.FirstPingUploaded = false; Settings.UploadFirstPingAsReport = true; Settings.Save();

                            // Sends the new first ping right away with SendAsReport true, so it is
                            // written as TYPE 7.
                            PingFirstTime(Home, true);
                            foreach (Beam Beam in Project.Beams) { Beam.EndUpdate(new List<string>() { Seed, ExternalKey }.ToArray()); }
                        }); UnlockTask.Start(); await UnlockTask;

                        // The success alert is skipped when the server message was already shown.
                        if(!MessageShown) { Utility.ShowAlert(Home, "App Successfully Unlocked!", "Congratulations!!! Your app has sucessfully been unlocked." + Utility.PARAGRAPH + "You can now perform structural analysis on multi-span beams of any span/support configuration."); }

                        OnVerifyComplete?.Invoke(true, "");
                    }
                    else
                    {
                        // Without a server message, the user gets only a pending notice.
                        if(!MessageShown) Home.RunOnUiThread(() => { Utility.Notify("Purchase Confirmation Pending!"); });

                        OnVerifyComplete?.Invoke(false, "");
                    }
                }
                else
                {
                    // The failure prompt appears for calls with a callback, which come from the
                    // user, or on the fifth automatic attempt. Every other failure gets only a
                    // toast.
                    if (OnVerifyComplete != null || (OnVerifyComplete == null && Settings.PaymentVerificationAttempts == 5))
                    {
                        switch (await Utility.ShowPrompt(Home, "Purchase Not Confirmed!", "Your purchase could not be confirmed." + Utility.PARAGRAPH + "This may be due to banking delays or network problems. You may wait a few minutes and try again." + Utility.PARAGRAPH + "What would you like to do next?", "TRY AGAIN", "SEND SMS", "CONTACT US", true))
                        {
                            case Utility.PromptResponses.Positive:
                                // Try again either passes "RETRY" to the caller, or resets the
                                // counter so the timer makes another five attempts.
                                if (OnVerifyComplete != null) OnVerifyComplete?.Invoke(false, "RETRY");
                                else { Settings.PaymentVerificationAttempts = 0; Settings.Save(); }
                                RunningIntents.Remove(WebIntents.PurchaseConfirmation);
                                return;
                            case Utility.PromptResponses.Negative:
                                // The SMS carries only the version and app ID; the callback then
                                // reports false.
                                Utility.SendSMS(Home, "PURCHASE CONFIRMATION " + AppVersion + Utility.NEWLINE + Settings.AppID, CompanySupportLine, "Send Payment Details", "Error sending sms!");
                                OnVerifyComplete?.Invoke(false, "");
                                break;
                            case Utility.PromptResponses.Neutral:
                                // The intent is released before ShowContactUs because this case
                                // returns early.
                                RunningIntents.Remove(WebIntents.PurchaseConfirmation);
                                OnVerifyComplete?.Invoke(false, "");
                                ShowContactUs();
                                return;
                            default:
                                OnVerifyComplete?.Invoke(false, "");
                                break;
                        }
                    }
                    else 
                    {
                        Home.RunOnUiThread(() => { Utility.Notify("Checking Purchase Confirmation..."); }); 
                        
                        OnVerifyComplete?.Invoke(false, ""); 
                    }
                }

                // Reached after every branch that does not return early, so the intent is released
                // on normal completion.
                RunningIntents.Remove(WebIntents.PurchaseConfirmation);
            }
            catch { Home.RunOnUiThread(() => { Utility.Notify("Error Verifying App Purchase!"); }); OnVerifyComplete?.Invoke(false, ""); RunningIntents.Remove(WebIntents.PurchaseConfirmation); }
            #endregion
        }
        /// <summary>
        /// Looks up a TYPE 21 row whose TOKEN is VendorID. A full 7-field row becomes
        /// Vendor(List[3], List[2], List[5]). A missing row, an exception or an overlapping call
        /// returns a Vendor with three empty strings.
        /// </summary>
        private static async Task<Vendor> VerifyVendor(string VendorID)
        {
            #region Operation Method
            if (RunningIntents.Contains(WebIntents.VendorIdentification)) return new Vendor("", "", "");

            RunningIntents.Add(WebIntents.VendorIdentification);

            Task<Vendor> CheckIDTask = new Task<Vendor>(() => 
            {
                Vendor Result = new Vendor("", "", "");
                try
                { 
                    AgPDWebService ReadWebService = new AgPDWebService();

                    Settings.LastConnectionDateOnServer = ReadWebService.ServerDate(); Settings.LastConnectionDateOnDevice = DateTime.Now.ToString(); Settings.Save();

                    List<string> List = new List<string>();
                    List.AddRange(ReadWebService.ReadTableRow("alvaNix SoftWorks", "SBA_SERVER", 7,
                    new List<string> { "TOKEN", "TYPE" }.ToArray(),
                    new List<string> { TYPE_STRING + VendorID, TYPE_INTEGER + 21 }.ToArray(),
                    null, null, false, ""));

                    if(List.Count == 7) Result = new Vendor(List[3], List[2], List[5]);

                    // The intent is released both here and in the catch, so a failed lookup does
                    // not block later ones.
                    RunningIntents.Remove(WebIntents.VendorIdentification);

                    ((Component)ReadWebService).Dispose(); ReadWebService = null;
                }
                catch { Result = new Vendor("", "", ""); RunningIntents.Remove(WebIntents.VendorIdentification); }
                return Result;
            }); CheckIDTask.Start(); return await CheckIDTask;
            #endregion
        }
        /// <summary>
        /// Builds the first-ping payload once and caches its distorted form in
        /// Settings.FirstPingPayload. Each retry therefore sends the same payload until the unlock
        /// paths clear it.
        /// </summary>
        internal static void PingFirstTime(Activity Context, bool SendAsReport = false)
        {
            #region Operation Method
            if (RunningIntents.Contains(WebIntents.FirstTimePing)) return;

            RunningIntents.Add(WebIntents.FirstTimePing);

            if (string.IsNullOrEmpty(Settings.FirstPingPayload))
            {
                // Install date defaults to now when it is empty, so the payload always has a value
                // in that field.
                if (string.IsNullOrEmpty(Settings.InstallDate)) Settings.InstallDate = DateTime.Now.ToString();

                // User fields are joined with '!'. Any '|' inside them is later replaced by '-' so
                // they stay a single payload field.
                string UserNodes = Settings.UserName + "!" + Settings.UserLocation + "!" + Settings.UserEmailAddress + "!" + Settings.UserVendorID + "!" + Settings.UserRegistrationDate;
                string MacAddress, SystemSerialID, WLANMac, MobileNetMac, EtherNetMac;
                // DeviceKey returns the key and fills five device identifier strings through out
                // parameters, all of which go into the payload.
                string DeviceKeyString = DeviceKey(out MacAddress, out SystemSerialID, out WLANMac, out MobileNetMac, out EtherNetMac);
                // Field order is fixed by this concatenation, so adding or reordering a field
                // shifts the position of every field after it. Storage[3] contributes "0" when
                // null and "1" otherwise.
                string Payload = Settings.AppID + "|" + AppVersion + "|" + PrepareDisplay() + "|" + DateTime.Now.ToString() + "|" + DeviceMake(true, true) + "|" + Utility.ScreenSize(Context) + "|" + DeviceKeyString + "|" + MacAddress + "|" + SystemSerialID + "|" + WLANMac + "|" + MobileNetMac + "|" + EtherNetMac + "|" + Settings.InstallDate + "|" + Settings.IsUnlocked + "|" + Settings.UnlockMethod + "|" + Settings.UnlockDate + "|" + Settings.PurchasePrice + "|" + Settings.AccountDetailsDownloadDate + "|" + ReaderIndex + "|" + Utility.ToInteger(Storage[2], 0) + "|" + (Storage[3] == null ? "0" : "1") + "|" + UserNodes.Replace("|", "-") + "|" + Settings.UserRegistrationUploaded + "|" + Settings.PaymentDetailsUploaded + "|" + Settings.PaymentVerificationAttempts + "|" + Settings.BroadcastTokens.Count + "|" + Settings.Notifications().Count + "|" + CustomColorCount;

                // Storage[4] keeps the raw device key for the rest of the session.
                Storage[4] = DeviceKeyString; Settings.FirstPingPayload = Utility.DistortText(Payload); Settings.Save();
            }

            Task PingFirstTimeTask = new Task(() =>
            {
                try
                {
                    AgPDWebService UpdateWebService = new AgPDWebService();

                    Settings.LastConnectionDateOnServer = UpdateWebService.ServerDate(); Settings.LastConnectionDateOnDevice = DateTime.Now.ToString(); Settings.Save();

                    // A fresh random token on each attempt gives every successful write its own
                    // row key.
                    string TransactionToken = Utility.CreateRandomKey(10, Utility.KeyTypes.Mixed, false);

                    // Written as TYPE 1 normally and TYPE 7 when SendAsReport is true.
                    if (UpdateWebService.WriteTable("alvaNix SoftWorks", "SBA_SERVER",
                        new List<string> { "ID", "TOKEN", "TYPE", "DATA", "DELIVERED" }.ToArray(),
                        new List<string> { TYPE_STRING + Settings.AppID, TYPE_STRING + TransactionToken, TYPE_INTEGER + (!SendAsReport ? 1 : 7), TYPE_STRING + Settings.FirstPingPayload, "INT0" }.ToArray(),
                        new List<int> { 0, 1, 2 }.ToArray(), false, true, "ITEM_INDEX", true, "DATE"))
                    {
                        // FirstPingUploaded is set only when the write succeeds, so the timer
                        // keeps retrying until it does.
                        Settings.FirstPingUploaded = true; Settings.Save();
                    }

                    // The intent is released whether or not the write succeeded. The catch
                    // releases it too, so the next tick can retry.
                    RunningIntents.Remove(WebIntents.FirstTimePing);

                    ((Component)UpdateWebService).Dispose(); UpdateWebService = null;
                }
                catch { RunningIntents.Remove(WebIntents.FirstTimePing); }
            });PingFirstTimeTask.Start();
            #endregion
        }
        #endregion
    }
}
