/*
 * Hosts the main screen's beam tabs and its floating action menu. OnViewCreated looks up the pager
 * and buttons and assigns Tabs, ActionButton, ProgressButton, LoadcaseToggleButton and
 * ContentHostFragment, which are declared outside this class and so are shared with other code.
 * OnActivityCreated then fills the pager with one tab per beam name of the current project. While
 * the fragment is resumed, each page change refreshes the shown beam fragment and the edit panel
 * and relabels the analysis button. Menu clicks go through one handler that picks the add, edit,
 * remove or analysis action by view id.
 */
using System;
using System.Timers;

using Clans;
using Clans.Fab;

using Android.OS;
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Graphics;
using Android.Support.V4.App;
using Android.Animation;
using Android.Views.Animations;

using static BeamAnalysisGlobal.Database;
using Fragment = Android.Support.V4.App.Fragment;
using FragmentManager = Android.Support.V4.App.FragmentManager;
using FragmentTransaction = Android.Support.V4.App.FragmentTransaction;
using FloatingActionButton = Clans.Fab.FloatingActionButton;
using Android.Views.InputMethods;
using static BeamAnalysisGlobal.Utility;
using static BeamAnalysisGlobal.Values;

namespace BeamAnalysisGlobal
{
    public class ContentFragment : Fragment
    {
        TabLayout TabLayout;
        /// <summary>
        /// Kept as a field because UpdateAnalysisButton relabels it on every tab change; in
        /// portrait it is moved into the action menu.
        /// </summary>
        FloatingActionButton AnalysisButton;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            View View = inflater.Inflate(Resource.Layout.ContentFragment, container, false);
            return View;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            //# Make the tab-bar for the app.
            TabLayout = view.FindViewById<TabLayout>(Resource.Id.LayoutTabs);
            AnalysisButton = view.FindViewById<FloatingActionButton>(Resource.Id.LayoutActionButton_Analysis);
            Tabs = view.FindViewById<ViewPager>(Resource.Id.LayoutTabPager);
            ActionButton = view.FindViewById<FloatingActionMenu>(Resource.Id.LayoutActionButton);
            ProgressButton = view.FindViewById<FloatingActionButton>(Resource.Id.ActionButtonProgress);
            LoadcaseToggleButton = view.FindViewById<FloatingActionButton>(Resource.Id.LayoutActionButton_Loadcase);
            // Publishes this fragment for other code; it is set before any of the click handlers
            // below can run.
            ContentHostFragment = this;

            // Hide(false) hides the button without animation; once shown, tapping it cancels the
            // running analysis.
            ProgressButton.Hide(false);
            ProgressButton.Click += delegate
            {
                CancelAnalysis();
            };

            ActionButton.MenuToggle += (object sender, FloatingActionMenu.MenuToggleEventArgs e) =>
            {
                // Mirrors the menu's open state so code outside this class can check it.
                IsActionMenuOpen = e.Opened;
            };
            ActionButton.SetClosedOnTouchOutside(true);

            // A view can have only one parent, so in portrait the remove and analysis buttons are
            // detached from their layout parents before being added to the action menu. Only in
            // this branch do they get the shared click handler.
            if (Utility.IsPotriatMode(Activity))
            {
                FloatingActionButton RemoveButton = view.FindViewById<FloatingActionButton>(Resource.Id.LayoutActionButton_Remove);
                ((ViewGroup)RemoveButton.Parent).RemoveView(RemoveButton);

                ((ViewGroup)AnalysisButton.Parent).RemoveView(AnalysisButton);

                RemoveButton.Visibility = ViewStates.Visible;
                AnalysisButton.Visibility = ViewStates.Visible;

                //# We remove these buttons from their default layout to re-arrange to fit in potriat mode.
                ActionButton.AddMenuButton(RemoveButton);
                ActionButton.AddMenuButton(AnalysisButton);
                RemoveButton.Click += ActionButton_Click;
                AnalysisButton.Click += ActionButton_Click;
            }

            //# Action Buttons Click Events.
            view.FindViewById<FloatingActionButton>(Resource.Id.LayoutActionButton_Add).Click += ActionButton_Click;
            view.FindViewById<FloatingActionButton>(Resource.Id.LayoutActionButton_Edit).Click += ActionButton_Click;

            // Starts hidden without animation; a tap switches the loadcase through ToggleLoadcase.
            LoadcaseToggleButton.Hide(false);
            LoadcaseToggleButton.Click += delegate
            {
                ToggleLoadcase();
            };
            
            ApplyCustomActionMenuAnimation(ActionButton);
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);

            // Runs after OnViewCreated, so Tabs and TabLayout are already assigned when the tabs
            // are built.
            LoadTabs(Tabs);
        }

        public override void OnResume()
        {
            base.OnResume();

            // Subscribed on resume and removed in OnPause, so page changes are handled only while
            // the fragment is visible and the handler is never attached twice.
            Tabs.PageSelected += Tab_Selected;
            SelectTab(Project.CurrentBeamIndex);

            if (IsAnalyzing == true)
            {
                // Restores the progress display for an analysis still running, using the stored
                // AnalysisProgress and whether it is still zero.
                Home.ShowProgress(AnalysisProgress == 0, AnalysisProgress);
            }
        }

        public override void OnPause()
        {
            base.OnPause();

            Tabs.PageSelected -= Tab_Selected;
        }

        /// <summary>
        /// Selects a beam screen tab.
        /// </summary>
        public void SelectTab(int BeamIndex, bool ForceRefresh = false)
        {
            // BeamIndex is 1-based, so beam 3 selects pager item 2. Setting CurrentItem to the
            // page already shown raises no PageSelected, so ForceRefresh is how a caller refreshes
            // that page.
            Tabs.CurrentItem = (BeamIndex - 1);
            if (ForceRefresh)
            {
                RefreshCurrentTab();
            }

            UpdateAnalysisButton();
        }

        /// <summary>
        /// Loads the tabs for this fragment.
        /// </summary>
        internal void LoadTabs(ViewPager TabPager)
        {
            //# Create the tabs.
            ContentTabsPagerAdapter Adapter = new ContentTabsPagerAdapter(ChildFragmentManager, Database.Project.BeamNames());
            // A new adapter is built from the current beam names each time and replaces any
            // earlier one.
            TabPager.Adapter = Adapter;

            TabLayout.TabGravity = TabLayout.GravityFill;
            // The tab titles come from the adapter's GetPageTitleFormatted.
            TabLayout.SetupWithViewPager(TabPager);
        }

        private void ActionButton_Click(object sender, EventArgs e)
        {
            FloatingActionButton Button = (sender as FloatingActionButton);

            // Senders that are not floating action buttons are ignored.
            if (Button != null)
            {
                //# Close the fab menu.
                ActionButton.Close(true);

                switch (((View)sender).Id)
                {
                    case Resource.Id.LayoutActionButton_Add:
                        StartEditBeam();
                        break;

                    case Resource.Id.LayoutActionButton_Edit:
                        StartEditLoading();
                        break;

                    case Resource.Id.LayoutActionButton_Remove:
                        // Removes the beam at the current 1-based index.
                        RemoveBeam(Database.Project.CurrentBeamIndex);
                        break;

                    case Resource.Id.LayoutActionButton_Analysis:
                        // The same button starts an analysis or clears it, depending on whether
                        // this beam and its active loadcase have been analyzed.
                        if (Project.CurrentBeam.HasPerformedAnalysis == false || !Project.CurrentBeam.BeamLoadcases.IsActiveLoadcaseAnalyzed())
                        {
                            StartAnalysis(true);
                        }
                        else
                        {
                            ClearAnalysis(true);
                        }
                        break;
                }
            }
        }

        private void Tab_Selected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            // An open menu is closed on a page change so it does not stay over the newly shown
            // beam.
            if (ActionButton.IsOpened == true)
            {
                ActionButton.Close(true);
            }

            RefreshCurrentTab();
            UpdateAnalysisButton();
        }

        void RefreshCurrentTab()
        {
            // Tells the beam fragment that is now current that it is shown. The edit panel is then
            // shown only if that beam has an entry in ActiveEdits, and hidden otherwise.
            Project.CurrentBeamFragment.OnShow();

            if (Database.Project.ActiveEdits.ContainsKey(Database.Project.CurrentBeamName))
            {
                Home.ShowEditPanel(Database.Project.BeamIndexFromName(Project.CurrentBeamFragment.BeamName));
            }
            else
            {
                Home.HideEditPanel();
            }
        }

        /// <summary>
        /// Replaces the menu's icon toggle animation. The icon shrinks to 20% in 50 ms, then grows
        /// back over 150 ms.
        /// </summary>
        private void ApplyCustomActionMenuAnimation(FloatingActionMenu ActionMenu)
        {
            AnimatorSet Aset = new AnimatorSet();

            ObjectAnimator IconAnimator = ObjectAnimator.OfFloat(ActionMenu.MenuIconView, "scaleX", 1f, 0.2f);
            ObjectAnimator IconAnimator2 = ObjectAnimator.OfFloat(ActionMenu.MenuIconView, "scaleY", 1f, 0.2f);
            ObjectAnimator IconAnimator3 = ObjectAnimator.OfFloat(ActionMenu.MenuIconView, "scaleX", 0.2f, 1f);
            ObjectAnimator IconAnimator4 = ObjectAnimator.OfFloat(ActionMenu.MenuIconView, "scaleY", 0.2f, 1f);

            IconAnimator.SetDuration(50);
            IconAnimator2.SetDuration(50);
            IconAnimator3.SetDuration(150);
            IconAnimator4.SetDuration(150);

            // The icon is swapped at the start of the grow phase, while it is still small: Done
            // when the menu is open, Edit when it is closed.
            IconAnimator3.AnimationStart += (object sender, EventArgs e) => { ActionMenu.MenuIconView.SetImageResource(ActionMenu.IsOpened ? Resource.Drawable.Icon_Done : Resource.Drawable.Icon_Edit); };

            Aset.Play(IconAnimator).With(IconAnimator2);
            Aset.Play(IconAnimator3).With(IconAnimator4).After(IconAnimator);
            // Setting the interpolator on the set applies an overshoot to both phases.
            Aset.SetInterpolator(new OvershootInterpolator(2));

            ActionMenu.IconToggleAnimatorSet = Aset;
        }
        
        internal void UpdateAnalysisButton()
        {
            // The label reads Analyze when the beam has no analysis or its active loadcase is not
            // analyzed. This is the same test ActionButton_Click uses, so the label always matches
            // what a tap will do.
            if (!Project.CurrentBeam.HasPerformedAnalysis || (Project.CurrentBeam.HasPerformedAnalysis && !Project.CurrentBeam.BeamLoadcases.IsActiveLoadcaseAnalyzed()))
            {
                AnalysisButton.LabelText = "Analyze this Beam";
                AnalysisButton.SetImageResource(Resource.Drawable.Icon_Analysis);
            }
            else
            {
                AnalysisButton.LabelText = "Clear this Analysis";
                AnalysisButton.SetImageResource(Resource.Drawable.Icon_Calculator);
            }
        }
    }
}
