/*
 * Drives the options menu and its settings, tips and help screens, then checks saved settings,
 * toasts, popup windows and the intents Host records. Most tests start registered and answer NO to
 * the opening question, which another test class answers with YES to open the example project. One
 * test changes units, precision and a color scheme, then restarts the app on the same device to
 * read them back. Others enter a non-numeric beam breadth, step through the tips dialog, and open
 * the help dialogs and bug report email.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using BeamAnalysisGlobal;
using Xunit;

namespace BeamAnalysis.Tests
{
    /// <summary>
    /// Settings, tips and help from the options menu: settings kept across a restart, a refused value, tips stepped
    /// through, and the FAQ, terms, contact, notifications and bug report.
    /// </summary>
    public class SettingsHelpTests
    {
        [Fact]
        public void SettingsAreSavedAndInForceAfterARestart()
        {
            AppDriver.StartRegistered();
            AppDriver.Do("tap NO");
            AppDriver.ChooseOption(Resource.Id.MenuButton_Settings);
            AppDriver.Do("tap General");
            AppDriver.Do("tap Units");
            AppDriver.Do("tap Imperial");
            AppDriver.Do("tap Precision");
            AppDriver.Do("tap 0.000");
            AppDriver.Do("tap GO BACK");
            AppDriver.Do("tap Colors");
            AppDriver.Do("tap Color Scheme");
            AppDriver.Do("tap <Create New>");
            // The new color scheme is named Mine.
            AppDriver.Do("type 1 Mine", "tap OK");
            AppDriver.Do("tap Background Color");
            AppDriver.Do("tap Navy");
            AppDriver.Do("tap APPLY");

            // Starting again on the same device reads back whatever settings the first run stored.
            AppDriver.Start(AppDriver.Device);
            Assert.True(AppDriver.WaitFor("View Demo"));
            AppDriver.Do("tap NO");
            AppDriver.ChooseOption(Resource.Id.MenuButton_Settings);
            AppDriver.Do("tap Default Beam");
            // The default breadth of 300 mm, divided by 25.4, gives 11.811 in, shown with the
            // three decimals of the 0.000 precision.
            Assert.Contains("11.811 in", AppDriver.Shown);
            Assert.Contains("152.781 pcf", AppDriver.Shown);                                         // 24 kN/m³, a weight per volume
            AppDriver.Do("tap GO BACK");
            AppDriver.Do("tap Colors");
            Assert.Contains("Mine", AppDriver.Shown);
            // Navy is shown as ARGB hex: opaque alpha FF, no red or green, and blue 80.
            Assert.Contains("#FF000080", AppDriver.Shown);
        }

        [Fact]
        public void ASettingRefusesAValueThatIsNoNumber()
        {
            AppDriver.StartRegistered();
            AppDriver.Do("tap NO");
            AppDriver.ChooseOption(Resource.Id.MenuButton_Settings);
            AppDriver.Do("tap Default Beam");
            AppDriver.Do("tap Beam Breadth");
            AppDriver.Do("type 1 abc", "tap OK");
            Assert.Contains("Valid Beam Breadth value expected", Host.Toasts);
            // The refused value leaves the breadth at 300.00 mm.
            Assert.Contains("300.00 mm", AppDriver.Shown);
        }

        [Fact]
        public void TipsShowAfterTheStartAndStepNextAndBack()
        {
            AppDriver.StartRegistered();
            AppDriver.Do("tap YES");
            Assert.True(AppDriver.WaitFor("Do not show tips"));
            // The tip is the most recent popup still showing. Title reads its title view on each
            // call, so it follows the Next and Back steps.
            View Tip = Host.PopupWindows.Last(w => w.IsShowing).ContentView;
            string Title() => Tip.FindViewById<TextView>(Resource.Id.Dialog_Tips_Title).Text;
            string First = Title();

            AppDriver.Do("tap Dialog_Tips_NextButton");
            Assert.NotEqual(First, Title());
            AppDriver.Do("tap Dialog_Tips_BackButton");
            Assert.Equal(First, Title());
            AppDriver.Do("tap Do not show tips");
            // Ticking the box turns ShowTips off at once, before the dialog closes.
            Assert.False(Database.Settings.ShowTips);
            AppDriver.Do("tap Dialog_Tips_CloseButton");
            Assert.DoesNotContain("Do not show tips", AppDriver.Shown);

            // This menu item brings the tips back and sets ShowTips to true again.
            AppDriver.ChooseOption(Resource.Id.MenuButton_EndTip);
            Assert.Contains("Do not show tips", AppDriver.Shown);
            Assert.True(Database.Settings.ShowTips);
        }

        [Fact]
        public void HelpOpensFromTheOptionsMenu()
        {
            AppDriver.StartRegistered();
            AppDriver.Do("tap NO");
            AppDriver.ChooseOption(Resource.Id.MenuButton_FAQ);
            Assert.Contains("-- dialog: Frequently Asked Questions", AppDriver.Shown);
            // The spacing inside the label must match the shown item exactly for the tap to find
            // it.
            AppDriver.Do("tap 1.      Getting Started");
            Assert.Contains("1. How do I get started?", AppDriver.Shown);
            AppDriver.Do("tap GO BACK", "tap CLOSE");
            AppDriver.ChooseOption(Resource.Id.MenuButton_FAQ2);
            Assert.Contains("By using this app, you agree to these outlined terms and conditions.", AppDriver.Shown);
            AppDriver.Do("tap OK");
            AppDriver.ChooseOption(Resource.Id.MenuButton_ContactUs);
            Assert.Contains(Database.CompanyEmail, AppDriver.Shown);
            AppDriver.Do("tap OK");
            // Each OK closes its dialog, so none is left open.
            Assert.DoesNotContain("-- dialog:", AppDriver.Shown);

            AppDriver.ChooseOption(Resource.Id.MenuButton_News);
            Assert.Contains("No Messages Recieved!", Host.Toasts);

            AppDriver.ChooseOption(Resource.Id.MenuButton_SendBugReport);
            // The bug report's last intent carries the email intent in its ExtraIntent extra,
            // which is what the checks below inspect.
            Intent Email = (Intent)Host.Intents.Last().GetParcelableExtra(Intent.ExtraIntent);
            Assert.Equal(Intent.ActionSendto, Email.Action);
            Assert.Equal(new[] { Database.CompanyEmail }, Email.GetStringArrayExtra(Intent.ExtraEmail));
            // The subject embeds the app's AppID in parentheses.
            Assert.Equal("Bug Report (" + Database.Settings.AppID + ")", Email.GetStringExtra(Intent.ExtraSubject));
        }
    }
}
