/*
 * Checks the start sequence on fresh and reused device folders. The first start walks the terms
 * and registration screens, and a second start on the same folder reads the saved registration and
 * goes straight to HomeScreen. A registered start can then open the example project, whose file is
 * written to disk.
 */
using System.IO;
using Android.App;
using BeamAnalysisGlobal;
using Xunit;

namespace BeamAnalysis.Tests
{
    /// <summary>
    /// The start: SplashScreen, then the terms and registration on a first start, then HomeScreen.
    /// </summary>
    public class AppStartTests
    {
        [Fact]
        public void FirstStartAsksForTermsAndRegistration()
        {
            // A new device folder has no saved state, so the terms screen must appear.
            AppDriver.Start();
            Assert.True(AppDriver.WaitFor("I agree to the terms of use"));
            Assert.IsType<SplashScreen>(Host.CurrentActivity);

            AppDriver.Do("tap I agree to the terms of use", "tap ACCEPT");
            Assert.True(AppDriver.WaitFor("Register Your App!"));

            // CONTINUE with empty fields is refused with a toast, and the registration dialog
            // stays open.
            AppDriver.Do("tap CONTINUE");
            Assert.Contains("Please, specify a valid name.", Host.Toasts);
            Assert.Contains("-- dialog: Register Your App!", AppDriver.Shown);

            // The fourth field is saved as Settings.UserVendorID.
            AppDriver.Do("type 1 Ada", "type 2 Lagos, Nigeria", "type 3 ada@example.com", "type 4 ACME-01", "tap CONTINUE");
            Assert.True(AppDriver.WaitFor("View Demo"), AppDriver.Shown);
            Assert.IsType<HomeScreen>(Host.CurrentActivity);
            Assert.Contains("Registration Successful!", Host.Toasts);
            Assert.Equal(("Ada", "ACME-01"), (Database.Settings.UserName, Database.Settings.UserVendorID));
        }

        [Fact]
        public void SecondStartGoesStraightHome()
        {
            AppDriver.StartRegistered();
            string Device = AppDriver.Device;

            // Reusing the folder keeps the registration saved on it, while AppDriver resets the
            // app's static state as a new process would.
            AppDriver.Start(Device);
            AppDriver.WaitUntil(() => Host.CurrentActivity is HomeScreen);
            Assert.DoesNotContain("Terms of Use", AppDriver.Shown);
            Assert.DoesNotContain("Register Your App!", AppDriver.Shown);
            Assert.Equal("Ada", Database.Settings.UserName);
        }

        [Fact]
        public void ExampleProjectOpensOnFirstStart()
        {
            AppDriver.StartRegistered();
            AppDriver.Do("tap YES");
            AppDriver.WaitForToast("Example Project.xml Opened!");
            Assert.Equal(2, Database.Project.Beams.Count);
            // Opening the example writes its file, not only an in-memory project.
            Assert.True(File.Exists(Database.ExampleProjectPath));
        }
    }
}
