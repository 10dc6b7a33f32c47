/*
 * Runs the app through its unlock, free-trial, event-log and ad-banner paths and checks that
 * nothing becomes unlocked or uploaded. AnalyseAMultiSpanBeam sets the defaults through screen
 * taps so that a new project gets a three-span continuous beam. Analysing that beam opens the Get
 * Full Version dialog, where the purchase and trial tests begin. The log tests read and write the
 * event log files in the device's Documents folder directly. A log holds day entries separated by
 * '<'; each entry is a day_month_year date, then '>', then '@'-separated values indexed by
 * LogValues.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Views;
using BeamAnalysisGlobal;
using Xunit;

namespace BeamAnalysis.Tests
{
    /// <summary>
    /// The licence paths, all refused here: the purchase, the free trial and the server; and what stays local:
    /// the event logs and the (empty) ad banner.
    /// </summary>
    public class LicenceTests
    {
        /// <summary>Makes three-span continuous beams the default (tips off) and starts a new project, then
        /// analyses it: the unlock advert shows.</summary>
        private static void AnalyseAMultiSpanBeam()
        {
            AppDriver.StartRegistered();
            // Taps match on-screen labels by their text and must run in this order, since each one
            // opens the screen the next tap expects.
            AppDriver.Do("tap NO");
            AppDriver.ChooseOption(Resource.Id.MenuButton_Settings);
            AppDriver.Do("tap General");
            AppDriver.Do("tap Show Tips");
            AppDriver.Do("tap No");
            AppDriver.Do("tap GO BACK");
            AppDriver.Do("tap Default Beam");
            AppDriver.Do("tap Beam Type");
            AppDriver.Do("tap Continuous");
            AppDriver.Do("tap Number of Spans");
            AppDriver.Do("tap 3");
            AppDriver.Do("tap APPLY");
            AppDriver.ChooseInDrawer(Resource.Id.MenuButton_NewProject);
            // The new project takes its beam from the defaults just applied.
            Assert.Equal(3, Database.Project.CurrentBeam.BeamSegments.Count);
            AppDriver.ChooseInDrawer(Resource.Id.MenuButton_ForceCalc);
            Assert.True(AppDriver.WaitFor("-- dialog: Get Full Version!"), AppDriver.Shown);
        }

        [Fact]
        public void PurchaseIsRefusedAndNothingUnlocks()
        {
            AnalyseAMultiSpanBeam();
            AppDriver.Do("tap GET IT NOW");
            Assert.True(AppDriver.WaitFor("Your purchase could not be completed."), AppDriver.Shown);
            AppDriver.Do("tap OK");
            // Waits for the dialog to close, so the next menu choice is not made over it.
            AppDriver.WaitUntil(() => !AppDriver.Shown.Contains("Get Full Version!"));

            AppDriver.ChooseOption(Resource.Id.CalculatorMenu_TryPro);
            Assert.True(AppDriver.WaitFor("-- dialog: Buy and Unlock App!"), AppDriver.Shown);
            AppDriver.Do("tap OK");
            // The refused purchase must leave the app locked.
            Assert.False(Database.Settings.IsUnlocked);
            Assert.Equal(1, Database.PrepareDisplay());

            AppDriver.ChooseInDrawer(Resource.Id.MenuButton_ForceCalc);
            Assert.True(AppDriver.WaitFor("-- dialog: Get Full Version!"), AppDriver.Shown);
            // Analysis is still refused, and the beam holds no results.
            Assert.False(Database.Project.CurrentBeam.HasPerformedAnalysis);
        }

        [Fact]
        public void FreeTrialRequestIsRefusedWithItsMessage()
        {
            AnalyseAMultiSpanBeam();
            AppDriver.Do("tap GET FREE TRIAL");
            AppDriver.WaitForToast("Error! Could Not Connect.");
            // After the failure toast, the unlock dialog stays open.
            Assert.Contains("-- dialog: Get Full Version!", AppDriver.Shown);
            // The stored token stays "0", and none of the registration or ping flags are set.
            Assert.Equal("0", Database.GetToken(0));
            Assert.False(Database.Settings.IsUnlocked);
            Assert.False(Database.Settings.UserRegistrationUploaded);
            Assert.False(Database.Settings.FirstPingUploaded);
        }

        [Fact]
        public void EventLogIsWrittenAfterAMinute()
        {
            AppDriver.StartRegistered();
            AppDriver.Do("tap NO");
            AppDriver.ChooseOption(Resource.Id.MenuButton_FAQ);
            string LogPath = Path.Combine(AppDriver.Device, "home", "Documents", "SBLDB1.log");
            // Polls with a longer limit, given as the second argument, because the log is written
            // only after the session has run for a while.
            AppDriver.WaitUntil(() => File.Exists(LogPath), 180);

            string[] Today = File.ReadAllText(LogPath).Split('>');
            // The date has no zero padding, matching the format written with DateTime.Now.
            Assert.Equal(DateTime.Now.Day + "_" + DateTime.Now.Month + "_" + DateTime.Now.Year, Today[0]);
            string[] Values = Today[1].Split('@');
            Assert.Equal("1", Values[(int)Database.EventLogger.LogValues.Sessions]);
            Assert.Equal("1", Values[(int)Database.EventLogger.LogValues.FAQCount]);
            // The recorded duration must be at least 60 seconds.
            Assert.True(double.Parse(Values[(int)Database.EventLogger.LogValues.TotalSessionDurationSeconds]) >= 60);
        }

        [Fact]
        public void NewSessionCarriesOnFromTheNewestLog()
        {
            AppDriver.StartRegistered();
            // The sessions write the two logs in turn; the older one, holding an earlier day too, is the longer.
            string Older = Path.Combine(AppDriver.Device, "home", "Documents", "SBLDB1.log"), Today = DateTime.Now.Day + "_" + DateTime.Now.Month + "_" + DateTime.Now.Year;
            // 31 zeroed values, one per log slot.
            string[] Values = Enumerable.Repeat("0", 31).ToArray();
            Values[(int)Database.EventLogger.LogValues.AnalysisCount] = "6";
            // The older file holds an earlier day plus today, with an AnalysisCount of 6. Its
            // write time is set a minute back, so it is the older of the two files even though it
            // is the longer.
            File.WriteAllText(Older, "1_1_2000>" + string.Join("@", Values) + "<" + Today + ">" + string.Join("@", Values));
            File.SetLastWriteTime(Older, DateTime.Now.AddMinutes(-1));
            Values[(int)Database.EventLogger.LogValues.AnalysisCount] = "7";
            // The second file holds only today, with an AnalysisCount of 7.
            File.WriteAllText(Older.Replace("1.log", "2.log"), Today + ">" + string.Join("@", Values));

            // Restarts on the same device, so the new session has to pick one of the two logs.
            AppDriver.Start(AppDriver.Device);
            AppDriver.WaitUntil(() => Host.CurrentActivity is HomeScreen);
            Database.EventLogs.ReadLog(out string Current, out _, out _);
            // Carrying on from the newer file gives 7; the longer file would have given 6.
            Assert.Equal("7", Current.Split('@')[(int)Database.EventLogger.LogValues.AnalysisCount]);
        }

        [Fact]
        public void AdBannerIsAskedForAndShowsNothing()
        {
            AppDriver.StartRegistered();
            // An ad request was made, and the panel is visible while holding no child views.
            Assert.NotNull(Database.AdViewer.LoadedRequest);
            Assert.Equal(ViewStates.Visible, Database.AdPanel.Visibility);
            Assert.Equal(0, Database.AdViewer.ChildCount);
        }
    }
}
