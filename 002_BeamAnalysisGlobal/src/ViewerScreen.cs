/*
 * Activity that shows one tab per entry of a name list passed in the launching intent, as matrices
 * or as reports depending on the ViewMode extra. The selected tab, and whether an export was
 * already launched, survive recreation through the saved-state bundle. On resume it reselects the
 * saved tab, else the tab for the project's current beam name, else the first tab. When opened for
 * export, it starts the export once after a one-second delay. The pager is published through the
 * shared ViewerTabs field, which is cleared on destroy.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Animation;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Java.Lang;

using Math = System.Math;

using Fragment = Android.Support.V4.App.Fragment;
using FragmentManager = Android.Support.V4.App.FragmentManager;
using FragmentTransaction = Android.Support.V4.App.FragmentTransaction;
using Android.Support.V4.App;

using Clans.Fab;
using static BeamAnalysisGlobal.Database;
using static BeamAnalysisGlobal.Utility;
using static BeamAnalysisGlobal.Values;
using static BeamAnalysisGlobal.ViewerFragment;

namespace BeamAnalysisGlobal
{
    [Activity(Label = "Simple Beam", MainLauncher = false, Icon = "@drawable/icon", Theme = "@style/AppTheme")]
    public class ViewerScreen : AppCompatActivity
    {
        /// <summary>
        /// -1 means no tab has been chosen yet, which makes OnResume pick one from the current beam
        /// name.
        /// </summary>
        int SelectedTab = -1;

        TabLayout TabLayout;

        ViewTypes ViewMode;
        List<string> ViewList;
        bool OpeningForExport;
        /// <summary>
        /// Saved with the instance state so a recreated activity does not export a second time.
        /// </summary>
        bool HasLaunchedExport = false;

        protected override void OnDestroy()
        {
            // Cleared so the shared field does not keep pointing at this activity's pager after it
            // is destroyed.
            ViewerTabs = null;
            base.OnDestroy();
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            outState.PutInt("SelectedTab", SelectedTab);
            outState.PutBoolean("HasLaunchedExport", HasLaunchedExport);

            base.OnSaveInstanceState(outState);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.ViewerScreen);

            // A missing ViewMode extra defaults to 0, and a missing export flag defaults to false.
            ViewMode = (ViewTypes)Intent.GetIntExtra("ViewMode", 0);
            ViewList = Utility.ListFromString(Intent.GetStringExtra("ViewList"));
            OpeningForExport = Intent.GetBooleanExtra("OpenForExport", false);

            // A non-null bundle means the activity is being recreated, so the saved tab and export
            // flag are restored.
            if (bundle != null)
            {
                SelectedTab = bundle.GetInt("SelectedTab", -1);
                HasLaunchedExport = bundle.GetBoolean("HasLaunchedExport");
            }

            Android.Support.V7.Widget.Toolbar actionBar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.ActionBarToolbar);

            SetSupportActionBar(actionBar);

            SupportActionBar.Title = (ViewMode == ViewTypes.Matrix ? "View Matrices" : "View Report(s)");
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeButtonEnabled(true);

            //# Make the tab-bar for the viewer.
            TabLayout = FindViewById<TabLayout>(Resource.Id.LayoutTabs);
            ViewerTabs = FindViewById<ViewPager>(Resource.Id.LayoutTabPager);
            LoadTabs(ViewerTabs);
        }

        protected override void OnResume()
        {
            base.OnResume();

            ViewerTabs.PageSelected += Tab_Selected;

            if (SelectedTab != -1)
            {
                SelectTab(SelectedTab);
            }
            else
            {
                // For example, ViewList [B1, B2] with current beam B2 gives 1. If the name is not
                // in the list, IndexOf returns the given default of -1 and the first tab is
                // selected.
                SelectedTab = Utility.IndexOf(Database.Project.CurrentBeamName, ViewList, -1);
                if (SelectedTab == -1)
                {
                    SelectTab(0);
                }
                else
                {
                    SelectTab(SelectedTab);
                }
            }

            // Start export if directly opened for export.
            if (OpeningForExport && !HasLaunchedExport)
            {
                // The flag is set before posting, so another resume within the delay does not
                // queue a second export.
                HasLaunchedExport = true;
                new Handler().PostDelayed(() => StartExport(), 1000);
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

            ViewerTabs.PageSelected -= Tab_Selected;
        }

        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.ViewerScreenMenu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem Item)
        {
            switch (Item.ItemId)
            {
                // The toolbar's up button closes the viewer.
                case Android.Resource.Id.Home:
                    Finish();
                    return true;

                case Resource.Id.MenuViewScreen_Save:
                    StartExport();
                    return true;
            }

            return base.OnOptionsItemSelected(Item);
        }

        /// <summary>
        /// Selects a viewer screen tab.
        /// </summary>
        public void SelectTab(int TabIndex, bool ForceRefresh = false)
        {
            // The index is stored before changing the page, because the change can raise
            // PageSelected, which also writes SelectedTab.
            SelectedTab = TabIndex;
            ViewerTabs.CurrentItem = TabIndex;

            if (ForceRefresh)
            {
                RefreshCurrentTab();
            }
        }

        void StartExport()
        {
            if (ViewMode == ViewTypes.Matrix)
            {
                Database.ExportMatrices(this);
            }
            else
            {
                Database.ExportReports(this);
            }
        }

        /// <summary>
        /// Loads the tabs for this fragment.
        /// </summary>
        internal void LoadTabs(ViewPager TabPager)
        {
            ViewerTabsPagerAdapter Adapter = new ViewerTabsPagerAdapter(SupportFragmentManager, ViewMode, ViewList);
            TabPager.Adapter = Adapter;

            TabLayout.TabGravity = TabLayout.GravityFill;
            TabLayout.SetupWithViewPager(TabPager);
        }

        /// <summary>
        /// Updates the current tab.
        /// </summary>
        void RefreshCurrentTab()
        {
            (((ViewerTabsPagerAdapter)ViewerTabs.Adapter).GetItem(ViewerTabs.CurrentItem) as ViewerFragment).RefreshDisplay(true);
        }

        /// <summary>
        /// Records the new position so it is kept in the saved state, then refreshes the display
        /// for the current item.
        /// </summary>
        private void Tab_Selected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            SelectedTab = e.Position;
            RefreshCurrentTab();
        }
    }
}
