/*
 * Drives the app through its navigation drawer and beam action buttons, then checks the open
 * project in Database, the toasts in Host and the text in AppDriver.Shown. Each test first opens
 * the example project, which holds two beams. Choose queues the file chooser's answer before it
 * picks the drawer item. The tests cover discarding unsaved changes, a save and reopen round trip,
 * a file that is not a project, and copying and removing beams.
 */
using System.IO;
using System.Linq;
using Android.App;
using Android.Views;
using BeamAnalysisGlobal;
using Xunit;

namespace BeamAnalysis.Tests
{
    /// <summary>
    /// Projects and beams: new, save and open a project (navigation drawer), add, switch, copy, paste and remove beams.
    /// </summary>
    public class ProjectTests
    {
        private static string Storage => System.Environment.GetEnvironmentVariable("EXTERNAL_STORAGE");

        /// <summary>Starts on the home screen with the example project open, tips turned off so none lies over a dialog.</summary>
        private static void StartWithExample()
        {
            AppDriver.StartRegistered();
            Database.Settings.ShowTips = false;
            AppDriver.Do("tap YES");
            AppDriver.WaitForToast("Example Project.xml Opened!");
        }

        /// <summary>Chooses an item of the navigation drawer; the file chooser, if asked, answers with File.</summary>
        private static void Choose(int Item, string File = null)
        {
            // With File null, "file " + null gives "file " and Trim leaves the bare command
            // "file". This runs before ChooseInDrawer, so the answer is in place when the chooser
            // asks.
            AppDriver.Do(("file " + File).Trim());
            AppDriver.ChooseInDrawer(Item);
        }

        private static void ExportCopyMenu(int Item) => AppDriver.ChooseOption(Item, "Copy / Paste");

        [Fact]
        public void NewProjectAsksToSaveChangesThenHasOneDefaultBeam()
        {
            StartWithExample();
            AppDriver.Do("tap LayoutActionButton_Add", "tap ADD");

            Choose(Resource.Id.MenuButton_NewProject);
            // The beam added above changed the project, so a new project first asks whether to
            // save.
            Assert.Contains("-- dialog: Save Changes?", AppDriver.Shown);
            AppDriver.Do("tap NO");

            Assert.Contains("New Project Created!", Host.Toasts);
            Assert.Equal(new[] { "Beam 1" }, Database.Project.BeamNames());
            // The single new beam takes its span count from the settings, not from the example.
            Assert.Equal(Database.Settings.DefaultNoOfSpans, Database.Project.Beams[0].NoOfSpans);
            Assert.Equal("New Project", Database.Project.Title);
            Assert.Contains("Unsaved (1 Beam)", AppDriver.Shown);
        }

        [Fact]
        public void SaveThenOpenGivesTheSameBeamsBack()
        {
            StartWithExample();
            // The example's two beams are analyzed, which gives the "2 No." count in the toast.
            Choose(Resource.Id.MenuButton_ForceCalc);
            AppDriver.WaitForToast("2 No. Beam Analysis Successful!");
            Assert.True(Database.Project.Beams[0].BeamLoadcases.ContainsAnalyzedLoadcase());
            // Each beam's text is captured after analysis, so the round trip must also keep
            // analysis results.
            string[] Beams = Database.Project.Beams.Select(b => b.ToString()).ToArray();

            Choose(Resource.Id.MenuButton_SaveProject, "Beams.xml");
            AppDriver.WaitForToast("Beams.xml Saved!");
            // The saved file is read from external storage and passed through UnDistortText before
            // each beam's text is searched for in it.
            string Text = Utility.UnDistortText(Utility.OpenDataFile(Path.Combine(Storage, "Beams.xml")));
            Assert.All(Beams, b => Assert.Contains(b, Text));

            Choose(Resource.Id.MenuButton_NewProject);
            // The saved beams are gone here, so the match after opening can only come from the
            // file.
            Assert.Single(Database.Project.Beams);

            Choose(Resource.Id.MenuButton_OpenProject, "Beams.xml");
            AppDriver.WaitForToast("Beams.xml Opened!");
            Assert.Equal(Beams, Database.Project.Beams.Select(b => b.ToString()));
            Assert.True(Database.Project.Beams[0].BeamLoadcases.ContainsAnalyzedLoadcase());
            Assert.Contains("2 Beams | ", AppDriver.Shown);
        }

        [Fact]
        public void OpeningAFileThatIsNotAProjectShowsOpenError()
        {
            StartWithExample();
            File.WriteAllText(Path.Combine(Storage, "Notes.txt"), "Buy nails and a saw.");

            Choose(Resource.Id.MenuButton_OpenProject, "Notes.txt");

            // WaitFor returns whether the dialog appeared; passing Shown as the message puts the
            // screen into the failure report.
            Assert.True(AppDriver.WaitFor("-- dialog: Open Error!"), AppDriver.Shown);
            Assert.Contains("An error occurred while attempting to open the selected project file.", AppDriver.Shown);
            // A failed open leaves the example project in place, title and both beams.
            Assert.Equal("Example Project.xml", Database.Project.Title);
            Assert.Equal(2, Database.Project.Beams.Count);
        }

        [Fact]
        public void BeamsAreAddedSwitchedPastedAndRemoved()
        {
            StartWithExample();
            AppDriver.Do("tap LayoutActionButton_Add");
            Assert.Contains("ADD", AppDriver.Shown);
            AppDriver.Do("tap ADD");
            // The example's two beams make the added beam the third, and it becomes current.
            Assert.Equal("Beam 3", Database.Project.CurrentBeamName);

            AppDriver.Do("tap Beam 1");
            Assert.Equal("Beam 1", Database.Project.CurrentBeamName);

            ExportCopyMenu(Resource.Id.DisplayMenu_Copy);
            // Copy takes the current Beam 1, and the second item appends a fourth beam and makes
            // it current.
            ExportCopyMenu(Resource.Id.DisplayMenu_Export);
            Assert.Equal(new[] { "Beam 1", "Beam 2", "Beam 3", "Beam 4" }, Database.Project.BeamNames());
            Assert.Equal("Beam 4", Database.Project.CurrentBeamName);
            // Replacing the copy's name with "Beam 1" gives Beam 1's text, so the copy differs
            // only in its name.
            Assert.Equal(Database.Project.Beams[0].ToString(), Database.Project.Beams[3].ToString().Replace("Beam 4", "Beam 1"));

            // The current beam, Beam 4, is the one removed.
            AppDriver.Do("tap LayoutActionButton_Remove", "tap YES");
            Assert.Contains("Beam Deleted!", Host.Toasts);
            Assert.Equal(new[] { "Beam 1", "Beam 2", "Beam 3" }, Database.Project.BeamNames());
        }
    }
}
