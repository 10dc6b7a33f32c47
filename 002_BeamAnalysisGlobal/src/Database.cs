/*
 * Keeps the app's shared state and user-level actions on one static class: project files, beams,
 * loadcase cycling, the edit panel, the clipboard, tips and ads. Project new, open and save run in
 * two steps. StartChooseFile records a pending mode and opens a picker, and FinishChooseFile later
 * sends the chosen URI to the open or save routine. Beam edits live in Project.ActiveEdits, keyed
 * by beam name; CancelEdit and DiscardEditChanges remove them. The ChangesMade flag is set by
 * every beam change and cleared by a successful save or by NewProject or OpenProject, and
 * SaveProjectChanges reads it. Tips are shown in shuffled order through TipDisplayList, while
 * TipViewList records which tips have been seen.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Gms.Ads;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;
using Android.Widget;

using Clans.Fab;

using Plugin.InAppBilling;

using BeamAnalysisLibrary;

namespace BeamAnalysisGlobal
{
    internal static partial class Database
    {
        /// <summary>
        /// MIME type passed to both the open and save pickers, so the picker filters for, and saves
        /// as, XML.
        /// </summary>
        public const string PROJECT_FILE_TYPE = "text/xml";
        public const string PROJECT_FILE_EXT = "xml";
        
        private const string TYPE_INTEGER = "INT";
        private const string TYPE_STRING = "STR";
        private const string TYPE_BIT = "BIT";

        private const int MAX_RETRIES = 5;

        /// <summary>
        /// Each export folder getter asks Utility.CreateFolder with createIfNotFound set, so every
        /// read of the property can create the folder on external storage.
        /// </summary>
        public static string ExportDiagramsFolder
        {
            get { return Utility.CreateFolder(ExportRootFolder, "Diagrams", createIfNotFound: true); }
        }

        public static string ExportMatrixImagesFolder
        {
            // The matrix folders nest two levels: first Matrices under the export root, then
            // Images or CSV inside it.
            get { return Utility.CreateFolder(Utility.CreateFolder(ExportRootFolder, "Matrices", createIfNotFound: true), "Images", createIfNotFound: true); }
        }

        public static string ExportMatrixCSVFolder
        {
            get { return Utility.CreateFolder(Utility.CreateFolder(ExportRootFolder, "Matrices", createIfNotFound: true), "CSV", createIfNotFound: true); }
        }

        public static string ExportReportsFolder
        {
            get { return Utility.CreateFolder(ExportRootFolder, "Reports", createIfNotFound: true); }
        }

        /// <summary>
        /// Both of these files sit in the app's MyDocuments special folder rather than under the
        /// export root on external storage.
        /// </summary>
        public static string CustomColorsFilePath
        {
            get { return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "CustomColors.dat"); }
        }

        public static string ExampleProjectPath
        {
            get { return Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyDocuments), "Example Project.xml"); }
        }

        /// <summary>
        /// The root of all export folders; each access resolves the external storage directory
        /// again and makes sure "Export Files" exists under it.
        /// </summary>
        private static string ExportRootFolder
        {
            get { return Utility.CreateFolder(Android.OS.Environment.ExternalStorageDirectory.ToString(), "Export Files", createIfNotFound: true); }
        }

        /// <summary>
        /// This is the WrapContent layout flag (-2), not a pixel width, so the scaled widths below
        /// act on that flag.
        /// </summary>
        internal static int DIALOG_WIDTH { get { return DIALOG_WRAP; } }

        /// <summary>
        /// Seven eighths of the screen height, truncated to an int; for example, a reported height
        /// of 1920 gives 1680.
        /// </summary>
        internal static int DIALOG_HEIGHT { get { return (int)(Utility.ScreenHeight(true) * 7f / 8f); } }

        /// <summary>
        /// With DIALOG_WIDTH at -2, the product truncates toward zero: -2 × 0.9 = -1.8 gives -1,
        /// and the alert width, -2 × 0.95 = -1.9, also gives -1, which is the MatchParent value.
        /// </summary>
        internal static int CHILD_DIALOG_WIDTH { get { return (int)(DIALOG_WIDTH * 0.9f); } }

        internal static int ALERT_DIALOG_WIDTH { get { return (int)(DIALOG_WIDTH * 0.95f); } }

        internal static int DIALOG_WRAP { get { return ViewGroup.LayoutParams.WrapContent; } }

        internal static int DIALOG_FILL { get { return ViewGroup.LayoutParams.MatchParent; } }

        #region Tips

        /// <summary>
        /// Appends 28 (title, text) pairs to AllTips without clearing it first, so calling this
        /// twice doubles the list. The tip code below works only with indices into AllTips.
        /// </summary>
        public static void CompileTips()
        {
            AllTips.Add(new Tuple<string, string>("Configuring Your Beam", "Tap any blank space on your screen to view shortcuts for quickly editing beam spans and loading."));
            AllTips.Add(new Tuple<string, string>("Superimpose BMD and SFD", "After analysis, tap the bending moment or shear force diagram and select Superimpose Diagrams."));
            AllTips.Add(new Tuple<string, string>("Change Support Type", "Tap any beam support and select Change from the options menu to switch to a different support type."));
            AllTips.Add(new Tuple<string, string>("Delete Support", "Tap any beam support and select Delete to remove the selected support."));
            AllTips.Add(new Tuple<string, string>("Frequently Asked Questions (FAQ)", "Get more help with using this app from the frequently asked questions in the options menu."));
            AllTips.Add(new Tuple<string, string>("Edit Load", "To edit load properties such as its value, position etc, tap the load value text in the drawing and select Edit."));
            AllTips.Add(new Tuple<string, string>("Delete Load", "To delete any load item, tap the load value text in the drawing and select Delete."));
            AllTips.Add(new Tuple<string, string>("Add, Edit and Delete Span", "Tap any blank space between supports to view add, edit or delete options for the selected beam span."));
            AllTips.Add(new Tuple<string, string>("Magnify Deflection", "To exaggerate span deflection, tap the bending moment or shear force diagram and select Magnify Deflection."));
            AllTips.Add(new Tuple<string, string>("Internal Force Calculator", "To calculate moment, shear, deflection and slope at any point on the beam, tap the BMD or SFD and select Calculator."));
            AllTips.Add(new Tuple<string, string>("Analysis Report", "After analysis, swipe fast from left to right across your screen and select Reports."));
            AllTips.Add(new Tuple<string, string>("Run/Clear Beam Analysis", "Tap the red button at the bottom right end of the screen and select Analyze this Beam or Clear this Analysis."));
            AllTips.Add(new Tuple<string, string>("Add Load", "To add point, moment, UDLs or UVLs, tap any blank space on your screen, select Add New Loading and then select the type of load."));
            AllTips.Add(new Tuple<string, string>("Change BMD/SFD Color", "Tap the bending moment or shear force diagram and select Change Color. Tap the icon on the right to select a color from a list."));
            AllTips.Add(new Tuple<string, string>("Customize Colors", "To change the color of the background, outline, axis, dimensions etc, go to Diagrams in your app settings."));
            AllTips.Add(new Tuple<string, string>("Customize Drawing", "To alter the size, spacing, style etc of various parts of the beam drawings, go to Diagrams in your app settings."));
            AllTips.Add(new Tuple<string, string>("Invert Axis", "To reverse the positive and negative sides of the BMD and SFD, see the Invert Axis setting under Diagrams in your app settings."));
            AllTips.Add(new Tuple<string, string>("Change Plot Spacing", "To adjust the spacing used in ploting BMDs and SFDs, see the Plot Spacing settings under Diagrams in your app settings."));
            AllTips.Add(new Tuple<string, string>("Change Units", "To switch between Metric, Imperial or No Units, see the Units settings under General in your app settings."));
            AllTips.Add(new Tuple<string, string>("View Max. Deflection", "To view max. deflection and position on beam, tap the BMD or SFD, select Calculator and tap the info icon beside deflection."));
            AllTips.Add(new Tuple<string, string>("Switch Between Loadcases", "For beams with multiple loadcases, tap the small blue button beside the red button at the bottom of the screen to cycle through all loadcases."));
            AllTips.Add(new Tuple<string, string>("Change Precision", "To adjust the number of decimal places used for quantities such as dimensions and forces, see Precision setting under General in your app settings."));
            AllTips.Add(new Tuple<string, string>("Change UDL/UVL Style", "To change the style used in drawing distributed loads from lines to arches, see UDL/UVL Style under Diagrams in your app settings."));
            AllTips.Add(new Tuple<string, string>("Zooming and Panning", "Pinch your fingers on your screen to zoom in and push apart to zoom out. Tap your screen and drag your finger in any direction to pan."));
            AllTips.Add(new Tuple<string, string>("New, Open and Save", "Fast swipe your finger across your screen from left to right to open the project menu for New, Open and Save Project options."));
            AllTips.Add(new Tuple<string, string>("Copy and Paste", "Quickly add new beams to your project by copying and pasting beams. Use the share icon (ring icon) at the top right corner of your screen to copy and paste beams."));
            AllTips.Add(new Tuple<string, string>("Export Output", "Use the share icon (ring icon) at the top right corner of your screen to export diagrams, analysis reports and matrices to popular file formats for use externally."));
            AllTips.Add(new Tuple<string, string>("Resize Edit Panel", "Resize the edit beam or loading panel by tapping any blank space at the top of the panel (just before the close button) and dragging up or down."));
        }

        /// <summary>
        /// Builds a random permutation of the indices 0..AllTips.Count-1 into TipDisplayList and
        /// resets the position to 0. TipViewList is used as a scratch pool during the shuffle and
        /// ends empty, ready to record viewed tips.
        /// </summary>
        public static void CreateTipDisplayList()
        {
            TipViewIndex = 0;
            TipDisplayList = new List<int>();
            TipViewList = new List<int>();

            // The seed is the hour, minute and second joined as text without padding; at 13:05:09
            // the text is "1359", giving the seed 1359. The largest possible text, "235959", still
            // fits in an int.
            Random rnd = new Random(int.Parse(DateTime.Now.Hour.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString()));

            // Fills the pool with every index, so each draw below removes one unique index and no
            // tip is chosen twice.
            for (int l = 0; l < AllTips.Count; l++)
            {
                TipViewList.Add(l);
            }

            // Draw without replacement: after k draws the pool holds n-k entries, and
            // rnd.Next(n-k) picks a slot in [0, n-k). With no tips, the loop body never runs.
            for (int i = 0; i < AllTips.Count; i++)
            {
                // This upper bound always equals the current pool size, so the two clamps below
                // only guard against the counts drifting apart.
                int newIndex = rnd.Next(AllTips.Count - TipDisplayList.Count);

                if (newIndex >= TipViewList.Count)
                {
                    newIndex = TipViewList.Count - 1;
                }
                else if (newIndex < 0)
                {
                    newIndex = 0;
                }

                int value = TipViewList[newIndex];
                TipDisplayList.Add(value);
                TipViewList.Remove(value);
            }
        }

        /// <summary>
        /// Returns the position of a tip to show now and marks it as viewed. It reshuffles when
        /// every tip has been seen. Callers must run CreateTipDisplayList first, because both lists
        /// are read here.
        /// </summary>
        public static int ValidateTipIndex()
        {
            // TipViewList only ever gains unique indices, so equal counts mean every tip has been
            // viewed; the reshuffle resets the position to 0 and marks that tip.
            if (TipViewList.Count == TipDisplayList.Count)
            {
                CreateTipDisplayList();
                AddTipToViewList(TipViewIndex);
                return TipViewIndex;
            }
            else
            {
                if (!IsTipViewed(TipViewIndex))
                {
                    AddTipToViewList(TipViewIndex);
                    return TipViewIndex;
                }
                else
                {
                    // Searches only forward from the current position. If every later tip has been
                    // viewed, the lists are reshuffled even when earlier positions are still
                    // unviewed.
                    for (int i = TipViewIndex; i < TipDisplayList.Count; i++)
                    {
                        if (!IsTipViewed(i))
                        {
                            TipViewIndex = i;
                            AddTipToViewList(TipViewIndex);
                            return TipViewIndex;
                        }
                    }

                    CreateTipDisplayList();
                    AddTipToViewList(TipViewIndex);
                    return TipViewIndex;
                }
            }
        }

        /// <summary>
        /// Moves to the next position, wrapping from the last back to 0. The full-view check runs
        /// before the new tip is marked, so with 28 tips the call after the 28th is marked starts a
        /// fresh shuffle at position 0.
        /// </summary>
        public static int NextTipIndex()
        {
            TipViewIndex += 1;

            if (TipViewIndex >= TipDisplayList.Count)
            {
                TipViewIndex = 0;
            }

            // Once every tip is viewed, CreateTipDisplayList replaces the order and sets
            // TipViewIndex back to 0, discarding the position just computed.
            if (TipViewList.Count >= TipDisplayList.Count)
            {
                CreateTipDisplayList();
                AddTipToViewList(TipViewIndex);
                return TipViewIndex;
            }
            else
            {
                AddTipToViewList(TipViewIndex);
                return TipViewIndex;
            }
        }

        /// <summary>
        /// Mirror of NextTipIndex: it steps back and wraps from 0 to the last position, reshuffling
        /// once all tips are viewed.
        /// </summary>
        public static int PreviousTipIndex()
        {
            TipViewIndex -= 1;

            if (TipViewIndex < 0)
            {
                TipViewIndex = TipDisplayList.Count - 1;
            }

            // After a reshuffle, the position becomes 0 whichever direction the user was stepping.
            if (TipViewList.Count == TipDisplayList.Count)
            {
                CreateTipDisplayList();
                AddTipToViewList(TipViewIndex);
                return TipViewIndex;
            }
            else
            {
                AddTipToViewList(TipViewIndex);
                return TipViewIndex;
            }
        }

        /// <summary>
        /// TipDisplayList maps a display position to a tip index, and membership of that tip index
        /// in TipViewList means the tip has been seen.
        /// </summary>
        private static bool IsTipViewed(int IndexOfTip)
        {
            int value = TipDisplayList[IndexOfTip];

            return TipViewList.Contains(value);
        }

        /// <summary>
        /// Adds a tip index only once, which keeps TipViewList.Count at or below the tip count so
        /// the equality checks above can detect "all viewed".
        /// </summary>
        private static void AddTipToViewList(int IndexOfTip)
        {
            int value = TipDisplayList[IndexOfTip];

            if (!TipViewList.Contains(value))
            {
                TipViewList.Add(value);
            }           
        }

        #endregion

        /// <summary>
        /// Asks whether to save only when ChangesMade is set. It returns Saved when there is
        /// nothing to save or the write succeeds, Discarded when the user answers NO, and Error
        /// when SaveProject returns false.
        /// </summary>
        public static async Task<SaveChangesResult> SaveProjectChanges(string PromptTitle = "Save Changes?", string PromptMessage = "Do you want to save the changes made to the current project?")
        {
            SaveChangesResult result = SaveChangesResult.Error;

            // For a project that has never been saved, SaveProject only opens the save picker and
            // returns false, so this gives Error; callers then stop, and the real write happens
            // later in FinishChooseFile.
            if (ChangesMade)
            {        
                if (await Utility.ShowPrompt(Home, PromptTitle, PromptMessage, "YES", "NO"))
                {
                    if (SaveProject())
                    {
                        result = SaveChangesResult.Saved;
                    }
                    else
                    {
                        result = SaveChangesResult.Error;
                    }                    
                }
                else
                {
                    result = SaveChangesResult.Discarded;
                }
            }
            else
            {
                result = SaveChangesResult.Saved;
            }

            return result;
        }

        /// <summary>
        /// Pending edits are resolved first, then unsaved project changes; either one can cancel
        /// the new project. Because the method is async void, callers continue before the prompts
        /// are answered.
        /// </summary>
        public static async void NewProject()
        {
            if (!await DiscardEditChanges())
            {
                return;
            }

            SaveChangesResult okToCreateNewProject = await SaveProjectChanges();

            if (okToCreateNewProject == SaveChangesResult.Error)
            {
                return;
            }
            else
            {
                // The flag is cleared before Project.New so the fresh project starts unchanged; a
                // Discarded answer drops the old changes here.
                ChangesMade = false;
                Project.New();

                // Tabs are rebuilt from the new project's beams, and tab 1 is selected, because
                // beam tab numbers start at 1 in this class.
                ContentHostFragment.LoadTabs(Tabs);
                ContentHostFragment.SelectTab(1, true);

                Home.UpdateProjectMenuInformation();

                Toast.MakeText(Home, "New Project Created!", ToastLength.Short).Show();

                EventLogs.Write(EventLogger.LogValues.NewProjectCount, "");

                Home.ShowTips(4, 8);
            }        
        }

        /// <summary>
        /// Same guard order as NewProject. The project is not opened here; the picker's result
        /// reaches OpenProjectFile through FinishChooseFile.
        /// </summary>
        public static async void OpenProject()
        {
            if (!await DiscardEditChanges())
            {
                return;
            }

            SaveChangesResult okToOpenNewProject = await SaveProjectChanges();

            if (okToOpenNewProject == SaveChangesResult.Error)
            {
                return;
            }
            else
            {           
                // Cleared before the picker opens, so cancelling the picker leaves the current
                // project marked as unchanged.
                ChangesMade = false;
                StartChooseFile(FileSelectionModes.OpenProject);
            }      
        }

        /// <summary>
        /// URI variant used for picker results: it requests access to the URI before Project.Open
        /// reads it. On failure it shows an alert and leaves the current tabs as they were.
        /// </summary>
        private static bool OpenProjectFile(Android.Net.Uri Path)
        {
             Utility.RequestFileTypePermission(Home, Path);

            if (Project.Open(Path))
            {
                FinishOpenProjectFile();
                return true;
            }
            else
            {
                Utility.ShowAlert(Home, "Open Error!", "An error occurred while attempting to open the selected project file.");
                return false;
            }
        }

        /// <summary>
        /// Path-based variant with no permission request; success and failure are handled the same
        /// way as for the URI.
        /// </summary>
        internal static bool OpenProjectFile(string Path)
        {
            if (Project.Open(Path))
            {
                FinishOpenProjectFile();
                return true;
            }
            else
            {
                Utility.ShowAlert(Home, "Open Error!", "An error occurred while attempting to open the selected project file.");
                return false;
            }
        }

        /// <summary>
        /// Runs only after a successful open. It rebuilds the tabs and reselects the beam index
        /// that was stored in the file.
        /// </summary>
        private static void FinishOpenProjectFile()
        {
            ContentHostFragment.LoadTabs(Tabs);
            ContentHostFragment.SelectTab(Project.SavedCurrentBeamIndex, true);

            Home.UpdateProjectMenuInformation();

            EventLogs.Write(EventLogger.LogValues.OpenProjectCount, "");

            Toast.MakeText(Home, Project.Title + " Opened!", ToastLength.Short).Show();

            Home.ShowTips(4, 8);
        }

        /// <summary>
        /// Writes straight to the known project file when there is one. Otherwise it starts the
        /// save picker and returns false, because the result only arrives later through
        /// FinishChooseFile.
        /// </summary>
        public static bool SaveProject()
        {
            if (Project.IsSaved())
            {
                return SaveToProjectFile(Project.ProjectFile);
            }
            else
            {
                StartChooseFile(FileSelectionModes.SaveProject);
                return false;
            }           
        }

        /// <summary>
        /// Saving to a chosen or stored URI: the write goes through Project.Save. Only on success
        /// are ChangesMade cleared and the menu information refreshed; on failure an alert is shown
        /// and the flag stays set.
        /// </summary>
        private static bool SaveToProjectFile(Android.Net.Uri Path)
        {
            Utility.RequestFileTypePermission(Home, Path);

            if (Project.Save(Path))
            {            
                ChangesMade = false;

                Home.UpdateProjectMenuInformation();

                EventLogs.Write(EventLogger.LogValues.SaveProjectCount, "");

                Toast.MakeText(Home, Project.Title + " Saved!", ToastLength.Short).Show();

                return true;
            }
            else
            {
                Utility.ShowAlert(Home, "Save Error!", "An error occurred while attempting to save the project to file. The project was not saved.");
                return false;
            }           
        }

        /// <summary>
        /// Copies the bundled EXAMPLE.txt asset to ExampleProjectPath once, only when that file
        /// does not already exist. Any exception is swallowed, so a failed copy leaves no file and
        /// raises nothing.
        /// </summary>
        internal static void CreateExampleProject(Activity Parent)
        {
            try
            {
                if (!File.Exists(ExampleProjectPath))
                {
                    using (var fileStream = Parent.Assets.Open("EXAMPLE.txt"))
                    {
                        Utility.SaveDataFile(ExampleProjectPath, Utility.OpenDataFile(fileStream));
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// First half of the picker round trip: it stores the purpose in PendingFileSelection,
        /// because the chosen URI arrives later in FinishChooseFile, which needs to know whether to
        /// open or save.
        /// </summary>
        public static void StartChooseFile(FileSelectionModes Purpose)
        {
            if (Purpose == FileSelectionModes.None)
            {
                return;
            }
            else
            {
                PendingFileSelection = Purpose;

                switch (PendingFileSelection)
                {
                    case FileSelectionModes.None:
                        return;

                    case FileSelectionModes.OpenProject:
                        Utility.FileOpenDialog(Home, PROJECT_FILE_TYPE);
                        break;

                    case FileSelectionModes.SaveProject:
                        // The suggested file name is the project title with the .xml extension.
                        Utility.FileSaveDialog(Home, PROJECT_FILE_TYPE, Project.Title + ".xml");
                        break;
                }
            }
        }

        /// <summary>
        /// Second half of the picker round trip: it sends the URI to open or save according to the
        /// stored mode, then resets the mode.
        /// </summary>
        public static void FinishChooseFile(Android.Net.Uri Path)
        {
            // A null URI, for example from a cancelled picker, returns before the reset, so
            // PendingFileSelection keeps its old mode.
            if (Path == null)
            {
                return;
            }
            else
            {
                switch (PendingFileSelection)
                {
                    case FileSelectionModes.None:
                        return;

                    case FileSelectionModes.OpenProject:
                        OpenProjectFile(Path);
                        break;

                    case FileSelectionModes.SaveProject:
                        SaveToProjectFile(Path);
                        break;
                }

                // Resetting to None makes any later result with no new StartChooseFile do nothing.
                PendingFileSelection = FileSelectionModes.None;
            }        
        }

        /// <summary>
        /// Adds a beam built from the edit panel's parameters when FromEdit is given, or a default
        /// beam otherwise, then selects it as the last tab. Input errors in the selected edit tab
        /// stop the whole action.
        /// </summary>
        public static void AddNewBeam(EditState FromEdit = null)
        {
            if (FromEdit != null && ((EditTabPagerAdapter.IEditBeamTab)FromEdit.SelectedEditTab).HasInputErrors())
            {
                return;
            }

            ContentTabsPagerAdapter tabsAdapter = (ContentTabsPagerAdapter)Tabs.Adapter;
            Beam newBeam = null;

            if (FromEdit != null)
            {
                // The beam is rebuilt from the edit parameters' string form, and on a name clash
                // with an existing beam it gets a fresh name from the project.
                newBeam = new Beam(GetToken(Utility.RandomInt(false)), FromEdit.EditParameters.ToString(), ColorNames.Count);

                if (Project.BeamNameInUse(newBeam.Name))
                {
                    newBeam.Name = Project.CreateNewBeamName();
                }
            }
            else
            {
                newBeam = AppProject.CreateDefaultBeam();
            }

            // With IgnoreChanges true, CancelEdit reaches no await, so the async void call
            // finishes synchronously: the edit entry is removed and the panel hidden before the
            // beam is added.
            CancelEdit(true, true);

            Project.Beams.Add(newBeam);
            // Only the tab titles are refreshed here; then SelectTab(Beams.Count) shows the new
            // last beam, because tab numbers start at 1.
            tabsAdapter.Update(Project.BeamNames(""));

            ContentHostFragment.SelectTab(Project.Beams.Count, true);
            Home.UpdateProjectMenuInformation();
            ContentHostFragment.UpdateAnalysisButton();

            ChangesMade = true;

            Toast.MakeText(Home, "New Beam Added!", ToastLength.Short).Show();
            EventLogs.Write(EventLogger.LogValues.AddBeamCount, "");
        }

        /// <summary>
        /// Applies the edit panel's beam parameters to the existing beam, refreshes the tabs and
        /// re-runs the analysis when needed. When nothing changed, it only closes the panel.
        /// </summary>
        public static void UpdateBeam(EditState FromEdit = null)
        {
            if (FromEdit != null && ((EditTabPagerAdapter.IEditBeamTab)FromEdit.SelectedEditTab).HasInputErrors())
            {
                return;
            }

            if (!FromEdit.ChangesMade)
            {
                CancelEdit(true, true);
                return;
            }

            Beam currentBeam = null;
            string currentBeamName = "";
            int currentBeamIndex = -1;
            ContentTabsPagerAdapter tabsAdapter = (ContentTabsPagerAdapter)Tabs.Adapter;

        
            // The edit is closed first, and the beam is then looked up by its name before the
            // edit, because the parameters applied next may rename it.
            CancelEdit(true, true);
            currentBeam = Project.Beam(FromEdit.EditBeamName);
            currentBeam.FromString(FromEdit.EditParameters.ToString());
            currentBeamName = currentBeam.Name;
            // The index comes from the name after the edit, so a renamed beam is still found.
            currentBeamIndex = Project.BeamIndexFromName(currentBeamName);          

            // A rename changes tab titles and identity, so all tabs are reloaded; otherwise only
            // the titles are refreshed.
            if (FromEdit.EditBeamName != FromEdit.EditParameters.Name)
            {
                ContentHostFragment.LoadTabs(Tabs);
            }
            else
            {
                tabsAdapter.Update(Project.BeamNames());
            }
           
            // The pager is numbered from 0 while beam indices start at 1, hence the -1; beam 3,
            // for example, is pager item 2.
            Tabs.CurrentItem = currentBeamIndex - 1;

            // Re-analysis runs only when the beam had results before the edit and is not mobile,
            // so a mobile or invalid beam is shown without results and only the warning toast
            // below appears.
            if (FromEdit.WasAnalyzed && !currentBeam.IsMobile)
            {
                currentBeam.PerformAnalysis(GetToken(Utility.RandomInt(true)));
            }

            Project.CurrentBeamFragment.RefreshDisplay(FromEdit.RequiresZoomAll);
            Home.UpdateProjectMenuInformation();
            ContentHostFragment.UpdateAnalysisButton();

            ChangesMade = true;

            if (currentBeam.IsMobile)
            {
                Toast.MakeText(Home, "Beam is Mobile/Invalid!", ToastLength.Short).Show();
            }
            else
            {
                Toast.MakeText(Home, "Beam Updated!", ToastLength.Short).Show();
            }
            
            EventLogs.Write(EventLogger.LogValues.EditBeamCount, "");
        }

        /// <summary>
        /// Deletes a beam by its index, which starts at 1, after confirmation. At least one beam
        /// must remain; with a single beam, only a toast appears.
        /// </summary>
        public static async void RemoveBeam(int BeamIndex)
        {
            if (Project.Beams.Count > 1)
            {
                if (await Utility.ShowPrompt(Home, "Delete?", "Are you sure you want to permanently delete " + Project.Beam(BeamIndex).Name + "?"))
                {
                    if (Home.IsEditPanelOpen())
                    {
                        // The open edit is closed without a prompt, since the user has already
                        // agreed to delete.
                        CancelEdit(false, true);
                    }

                    // BeamIndex starts at 1, so the list element is at BeamIndex - 1; deleting
                    // beam 2 removes Beams[1].
                    Project.Beams.Remove(Project.Beams[BeamIndex - 1]);
                    ContentHostFragment.LoadTabs(Tabs);
                    ContentHostFragment.SelectTab(Project.CurrentBeamIndex, true);
                    Home.UpdateProjectMenuInformation();
                    ContentHostFragment.UpdateAnalysisButton();

                    ChangesMade = true;

                    Toast.MakeText(Home, "Beam Deleted!", ToastLength.Short).Show();

                    EventLogs.Write(EventLogger.LogValues.DeleteBeamCount, "");
                }
            }
            else
            {
                Toast.MakeText(Android.App.Application.Context, "Cannot Delete Beam!", ToastLength.Short).Show();
            }
        }

        public static string CopyCaption()
        {
            return "Copy " + Project.CurrentBeamName;
        }

        /// <summary>
        /// Shows the name of the beam on the clipboard, read by parsing the stored beam text into
        /// key/value pairs.
        /// </summary>
        public static string PasteCaption()
        {
            if (!CanPaste())
            {
                return "Paste";
            }

            // The two separators are single characters built from code points and must match the
            // ones used in the beam's text form; the parsed text is expected to hold a "Name"
            // entry.
            string separator1 = Char.ConvertFromUtf32(177);
            string separator2 = Char.ConvertFromUtf32(215);

            Dictionary<string, string> testRead = Utility.DictionaryFromString(ClipBoard, separator1, separator2);
            string newName = testRead["Name"];

            return "Paste (" + newName + ")";
        }

        public static bool CanPaste()
        {
            return !string.IsNullOrEmpty(ClipBoard);
        }

        /// <summary>
        /// Copies the current beam's text form to the in-memory clipboard and also stores it in
        /// Settings, so the copy persists after Settings.Save.
        /// </summary>
        public static void CopyBeam()
        {
            // Beams with more than 20 spans are refused, and the clipboard keeps its previous
            // contents.
            if (Project.CurrentBeam.NoOfSpans > 20)
            {
                Utility.Notify("Beam to large for clipboard!");
                return;
            }

            ClipBoard = Project.CurrentBeam.ToString();
            Settings.ClipboardSaveData = ClipBoard;
            Settings.Save();

            Toast.MakeText(Home, Project.CurrentBeamName + " Copied!", ToastLength.Short).Show();

            EventLogs.Write(EventLogger.LogValues.CopyCount, "");
        }

        /// <summary>
        /// Builds a new beam from the clipboard text and appends it as the last tab. An empty
        /// clipboard does nothing.
        /// </summary>
        public static void PasteBeam()
        {
            if (string.IsNullOrEmpty(ClipBoard))
            {
                return;
            }

            Beam newBeam = new Beam(GetToken(Utility.RandomInt(false)), ClipBoard, ColorNames.Count);
            ContentTabsPagerAdapter tabsAdapter = (ContentTabsPagerAdapter)Tabs.Adapter;

            // Pasting the same beam twice would repeat its name, so a clash gets a fresh
            // project-generated name.
            if (Project.BeamNameInUse(newBeam.Name))
            {
                newBeam.Name = Project.CreateNewBeamName();
            }

            Project.Beams.Add(newBeam);
            tabsAdapter.Update(Project.BeamNames(""));

            ContentHostFragment.SelectTab(Project.Beams.Count, true);
            Home.UpdateProjectMenuInformation();
            ContentHostFragment.UpdateAnalysisButton();

            ChangesMade = true;

            Toast.MakeText(Home, "Beam Pasted from Clipboard!", ToastLength.Short).Show();
            EventLogs.Write(EventLogger.LogValues.PasteCount, "");
        }

        /// <summary>
        /// Cycles the current beam's display through its loadcases, with a superimposed "all" view
        /// after the last. It needs at least two loadcases; with fewer, it only shows a toast.
        /// </summary>
        public static void ToggleLoadcase()
        {
            if (Project.CurrentBeam.BeamLoadcases.Count == 0)
            {
                Toast.MakeText(Home, "No loadcase(s) defined for " + Project.CurrentBeam.Name, ToastLength.Short).Show();
                return;
            }
            else if (Project.CurrentBeam.BeamLoadcases.Count == 1)
            {
                Toast.MakeText(Home, "Only one loadcase defined for " + Project.CurrentBeam.Name, ToastLength.Short).Show();
                return;
            }
            else
            {
                Project.CurrentBeamFragment.FragmentView.DelayToggleHide = true;

                // Leaving the superimposed view turns PLOT_ALL off and advances the active
                // loadcase.
                if (Project.CurrentBeamFragment.FragmentView.PLOT_ALL)
                {
                    Project.CurrentBeamFragment.FragmentView.PLOT_ALL = false;
                    Project.CurrentBeam.BeamLoadcases.MakeNextLoadcaseActive();
                }
                else
                {
                    // Loadcase Index is compared with Count, so the superimposed view follows only
                    // when the active loadcase is the last one and at least one loadcase has been
                    // analyzed. With three analyzed loadcases the order is 1, 2, 3, all, then the
                    // next loadcase.
                    if (Project.CurrentBeam.BeamLoadcases.ContainsAnalyzedLoadcase() && Project.CurrentBeam.BeamLoadcases.ActiveLoadcase.Index == Project.CurrentBeam.BeamLoadcases.Count)
                    {
                        Project.CurrentBeamFragment.FragmentView.PLOT_ALL = true;
                    }
                    else
                    {
                        Project.CurrentBeam.BeamLoadcases.MakeNextLoadcaseActive();
                    }                 
                }

                Project.CurrentBeamFragment.RefreshDisplay(false);

                if (!Project.CurrentBeamFragment.FragmentView.PLOT_ALL)
                {
                    Toast.MakeText(Home, Project.CurrentBeam.BeamLoadcases.ActiveLoadcase.Title + " Active!", ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(Home, "Superimposed Loadcases!", ToastLength.Short).Show();
                }            
            }       
        }

        /// <summary>
        /// Loading counterpart of UpdateBeam: it applies the edited loadcases to the beam and
        /// re-analyzes when needed. The tabs are not reloaded, since loading edits leave the beam
        /// name unchanged.
        /// </summary>
        public static void UpdateLoadcases(EditState FromEdit = null)
        {
            if (FromEdit != null && ((EditTabPagerAdapter.IEditBeamTab)FromEdit.SelectedEditTab).HasInputErrors())
            {
                return;
            }

            // Runs before the ChangesMade check, so a different active loadcase chosen in the
            // panel is applied even when nothing else changed and the panel simply closes.
            CheckForActiveLoadcaseChanges(FromEdit);

            if (!FromEdit.ChangesMade)
            {
                CancelEdit(true, true);
                return;
            }

            Beam currentBeam = null;
            ContentTabsPagerAdapter tabsAdapter = (ContentTabsPagerAdapter)Tabs.Adapter;


            CancelEdit(true, true);
            currentBeam = Project.Beam(FromEdit.EditBeamName);
            currentBeam.FromString(FromEdit.EditParameters.ToString());

            if (FromEdit.WasAnalyzed && !currentBeam.IsMobile)
            {
                currentBeam.PerformAnalysis(GetToken(Utility.RandomInt(true)));
            }

            Project.CurrentBeamFragment.RefreshDisplay(FromEdit.RequiresZoomAll);
            ContentHostFragment.UpdateAnalysisButton();

            ChangesMade = true;

            if (currentBeam.IsMobile)
            {
                Toast.MakeText(Home, "Beam is Mobile/Invalid!", ToastLength.Short).Show();
            }
            else
            {
                Toast.MakeText(Home, "Beam Loading Updated!", ToastLength.Short).Show();
            }

            EventLogs.Write(EventLogger.LogValues.EditLoadCount, "");
        }

        /// <summary>
        /// Copies the active loadcase chosen in the edit panel onto the live beam and redraws it.
        /// Nothing happens if either side has no active loadcase.
        /// </summary>
        private static void CheckForActiveLoadcaseChanges(EditState FromEdit)
        {
            if (Project.CurrentBeam.BeamLoadcases.ActiveLoadcase == null || FromEdit.EditParameters.BeamLoadcases.ActiveLoadcase == null)
            {
                return;
            }

            // Matching counts are required, so the edit's loadcase Index is looked up in the live
            // list only when both lists hold the same number of loadcases.
            if (Project.CurrentBeam.BeamLoadcases.ActiveLoadcase.Index != FromEdit.EditParameters.BeamLoadcases.ActiveLoadcase.Index &&
                FromEdit.EditParameters.BeamLoadcases.Count == Project.CurrentBeam.BeamLoadcases.Count)
            {
                Project.CurrentBeam.BeamLoadcases.ActiveLoadcase = Project.CurrentBeam.BeamLoadcases[FromEdit.EditParameters.BeamLoadcases.ActiveLoadcase.Index];      
                Project.CurrentBeamFragment.RefreshDisplay(false);
            }
        }

        /// <summary>
        /// Returns true when the caller may go on, either because there was nothing to discard or
        /// because the user agreed to drop it, and false when the user chose to keep the edits.
        /// </summary>
        public static async Task<bool> DiscardEditChanges(bool CheckCurrentOnly = false)
        {
            bool result = false;

            // Current-only mode checks just the open panel's edit and, on YES, removes only that
            // beam's entry.
            if (CheckCurrentOnly)
            {
                if (!Home.IsEditPanelOpen())
                {
                    result = true;
                }
                else
                {
                    CheckForActiveLoadcaseChanges(Project.CurrentEdit);

                    if (Project.CurrentEdit.ChangesMade)
                    {
                        if (await Utility.ShowPrompt(Home, "Discard Changes?", "Do you want to discard the edit changes made so far?"))
                        {
                            Project.ActiveEdits.Remove(Project.CurrentEdit.EditBeamName);
                            result = true;
                        }
                        else
                        {
                            result = false;
                        }
                    }
                    else
                    {
                        result = true;
                    }
                }              
            }
            else
            {
                // Otherwise every beam with a pending edit is listed in one prompt, and YES clears
                // all entries at once.
                List<string> Edits = Project.PendingEditNames();

                if (Edits.Count > 0)
                {
                    if (await Utility.ShowPrompt(Home, "Discard Changes?", "Do you want to cancel all pending edits (i.e. for " + Utility.ListToString(Edits, ", ") + ") in this project?"))
                    {
                        Project.ActiveEdits.Clear();
                        result = true;
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    result = true;
                }
            }

            return result;
        }
      
        /// <summary>
        /// Closes the edit panel and removes the current beam's edit state. It is async void, so
        /// when a discard prompt is shown the caller carries on before it is answered.
        /// </summary>
        public static async void CancelEdit(bool CheckCurrentEditOnly = false, bool IgnoreChanges = false)
        {
            if (Project.CurrentEdit != null)
            {
                // Invalid input in the selected tab keeps the panel open, so no later step,
                // including the discard prompt, runs.
                if (((EditTabPagerAdapter.IEditBeamTab)Project.CurrentEdit.SelectedEditTab).HasInputErrors())
                {
                    return;
                }

                if (Project.CurrentEdit.EditFieldWithFocus != null)
                {
                    Utility.HideKeyboard(Project.CurrentEdit.EditFieldWithFocus);
                }
            }
           
            // With IgnoreChanges true the prompt is skipped and no await occurs, so the whole
            // method finishes during the call.
            if (!IgnoreChanges)
            {
                if (!await DiscardEditChanges(CheckCurrentEditOnly))
                {
                    return;
                }
            }

            // Only the current edit's entry is removed; when all edits were confirmed for discard,
            // DiscardEditChanges has already cleared the rest.
            if (Project.CurrentEdit != null)
            {
                Project.ActiveEdits.Remove(Project.CurrentEdit.EditBeamName);
            }
           
            Home.HideEditPanel();
            ActionButton.ShowMenuButton(true);
            Project.CurrentBeamFragment.RefreshDisplay(false);
        }

        /// <summary>
        /// Opens the beam edit panel with a new EditState for the current beam, replacing any
        /// earlier state for that beam.
        /// </summary>
        public static void StartEditBeam(int SelectedSpanIndex = -1)
        {
            LoadAds();

            int selectedTab = 0;

            // A positive span index opens the span tab on that span. The default -1 opens tab 0
            // with span 1, while 0 opens tab 0 and passes span 0 through unchanged.
            if (SelectedSpanIndex > 0)
            {
                selectedTab = 1;
            }

            if (SelectedSpanIndex == -1)
            {
                SelectedSpanIndex = 1;
            }

            // Adding only when the key is absent avoids the exception Dictionary.Add throws on a
            // duplicate key; otherwise the existing entry is overwritten.
            if (!Project.ActiveEdits.ContainsKey(Project.CurrentBeamName))
            {
                Project.ActiveEdits.Add(Project.CurrentBeamName, new EditState(EditTabPagerAdapter.EditTypes.EditBeam, Project.CurrentBeamName, SelectedSpanIndex, selectedTab));
            }
            else
            {
                Project.ActiveEdits[Project.CurrentBeamName] = new EditState(EditTabPagerAdapter.EditTypes.EditBeam, Project.CurrentBeamName, SelectedSpanIndex, selectedTab);
            }

            Home.ShowEditPanel(Project.CurrentBeamIndex);
            ActionButton.HideMenuButton(true);          
        }

        /// <summary>
        /// Opens the loading edit panel for the current beam. By default it uses the project's
        /// current loadcase title, or an empty string when there is none.
        /// </summary>
        public static void StartEditLoading(int LoadcaseIndex = -1, int LoadIndex = -1, int SelectedTab = 0, bool OpenColorChooser = false)
        {
            LoadAds();

            string currentLoadcase = "";

            if (Project.CurrentLoadcase != null)
            {
                currentLoadcase = Project.CurrentLoadcase.Title;
            }

            // An explicit loadcase replaces the default title and forces tab 0. A load index given
            // as well then switches to tab 1: StartEditLoading(2, 3), for example, opens the
            // loadcase stored at position 2 on the load tab.
            if (LoadcaseIndex != -1)
            {
                currentLoadcase = Project.CurrentBeam.BeamLoadcases[LoadcaseIndex].Title;
                SelectedTab = 0;
            }

            if (LoadIndex != -1)
            {
                SelectedTab = 1;
            }

            if (OpenColorChooser)
            {
                // This only raises a flag; nothing here opens the color selector, so some later
                // code must read AwaitingOpenColorSelector.
                AwaitingOpenColorSelector = true;
            }

            //SelectedTab - > 0 = Loadcase, 1 = Selected Load

            if (!Project.ActiveEdits.ContainsKey(Project.CurrentBeamName))
            {
                Project.ActiveEdits.Add(Project.CurrentBeamName, new EditState(EditTabPagerAdapter.EditTypes.EditLoading, Project.CurrentBeamName, currentLoadcase, LoadIndex, SelectedTab));
            }
            else
            {
                Project.ActiveEdits[Project.CurrentBeamName] = new EditState(EditTabPagerAdapter.EditTypes.EditLoading, Project.CurrentBeamName, currentLoadcase, LoadIndex, SelectedTab);
            }

            Home.ShowEditPanel(Project.CurrentBeamIndex);
            ActionButton.HideMenuButton(true);
        }

        /// <summary>
        /// When Settings.IsUnlocked is set, the ad panel is hidden and no request is made.
        /// Otherwise a new default AdRequest is loaded on every call, once each time an edit panel
        /// opens, and the panel is shown.
        /// </summary>
        internal static void LoadAds()
        {
            if (Settings.IsUnlocked)
            {
                AdPanel.Visibility = ViewStates.Gone;
                return;
            }

            AdRequest adRequest = new AdRequest.Builder().Build();
            AdViewer.LoadAd(adRequest);
            AdPanel.Visibility = ViewStates.Visible;
        }
    }    
}
