/*
 * Shows one beam of the project in a pager tab as a CustomBeamView, always looking the beam up by
 * its name in Database.Project rather than holding it. When the view is created, the name comes
 * from saved state, or else from the fragment's position in the tab adapter. If the project has no
 * beam of that name, the beam of the pager's current tab is used instead. The view is then tagged
 * "BF_" plus the name, which is how FragmentView and RefreshDisplay find it later in
 * Database.Tabs. On resume, OnShow refreshes the drawing and, for the current beam, shows either
 * the edit panel or the menu button.
 */
using System;
using System.Text;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Android.Support.V4.View;
using Android.Graphics;
using BeamAnalysisLibrary;

namespace BeamAnalysisGlobal
{
    public class BeamFragment : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Empty until set by NewInstance, saved state or OnViewCreated; the Beam and FragmentTag
        /// properties read it on every access.
        /// </summary>
        public string BeamName = "";

        public static BeamFragment NewInstance(string BeamName)
        {
            BeamFragment Fragment = new BeamFragment() { BeamName = BeamName };

            return Fragment;
        }

        public Beam Beam
        {
            get
            {
                return Database.Project.Beam(BeamName);
            }
        }

        public CustomBeamView FragmentView
        {
            get
            {
                // Returns null when no view in the tabs carries this tag, for example before
                // OnViewCreated has run; RefreshDisplay checks for that.
                return (CustomBeamView)Database.Tabs.FindViewWithTag(FragmentTag);
            }
        }

        public string FragmentTag
        {
            get
            {
                return "BF_" + BeamName;
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            CustomBeamView BeamView = new CustomBeamView(Context, null);

            return BeamView;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // Saved state counts only when it holds a non-empty "BeamName".
            if (SavedStateValid(savedInstanceState))
            {
                BeamName = savedInstanceState.GetString("BeamName");                
            }
            else
            {
                BeamName = FindFragmentBeamName();
            }

            // Covers a stale name left behind after a beam was renamed or removed; the fallback
            // reads Beams with the pager's current item as a zero-based index.
            if (!Database.Project.BeamNameInUse(BeamName))
            {
                BeamName = Database.Project.Beams[Database.Tabs.CurrentItem].Name;
            }

            // Set after the name is settled so the tag matches the beam this fragment finally
            // shows.
            view.Tag = FragmentTag;
            
            float DisplayPositionX = 0;
            float DisplayPositionY = 0;
            float DisplayScaleFactor = 1;

            // Beam.Tag holds "x|y|scale"; for example "12.5|-3|1.5" gives X 12.5, Y -3 and scale
            // 1.5. An empty tag keeps 0, 0, 1; fewer than three parts makes the indexing throw.
            if (!string.IsNullOrEmpty(Beam.Tag))
            {
                string[] DisplayOptions = Beam.Tag.Split(char.Parse("|"));

                DisplayPositionX = float.Parse(DisplayOptions[0]);
                DisplayPositionY = float.Parse(DisplayOptions[1]);
                DisplayScaleFactor = float.Parse(DisplayOptions[2]);
            }

            CustomBeamView FragmentView = (CustomBeamView)view;

            FragmentView.Beam = Beam;
            FragmentView.PosX = DisplayPositionX;
            FragmentView.PosY = DisplayPositionY;
            FragmentView.ScaleFactor = DisplayScaleFactor;
        }

        public override void OnResume()
        {
            base.OnResume();
            
            // Skips the refresh and button changes when the name no longer belongs to the project.
            if (Database.Project.BeamNameInUse(BeamName))
            {
                OnShow();
            }
        }

        public override void OnSaveInstanceState(Bundle outState)
        {
            if (BeamName != "")
            {
                // A fragment with no name writes nothing to the bundle.
                outState.PutString("BeamName", BeamName);
                base.OnSaveInstanceState(outState);
            }
        }

        public void OnShow()
        {
            bool Show = true;

            RefreshDisplay();

            int BeamIndex = Database.Project.BeamIndexFromName(BeamName);

            // Only the fragment of the current beam changes the shared panel and button, so pages
            // kept alive beside it leave them alone.
            if (BeamIndex == Database.Project.CurrentBeamIndex)
            {
                if (Database.Project.ActiveEdits.ContainsKey(BeamName))
                {
                    Database.ActionButton.HideMenuButton(Show);
                    Database.Home.ShowEditPanel(BeamIndex);
                }
                else
                {
                    Database.Home.HideEditPanel();
                    Database.ActionButton.ShowMenuButton(Show);
                }
            }
        }

        public void RefreshDisplay(bool ZoomAll = false)
        {
            if (FragmentView != null)
            {
                FragmentView.Refresh(ZoomAll);
            }
        }

        private bool SavedStateValid(Bundle SavedState)
        {
            if (SavedState == null)
            {
                return false;
            }

            if (SavedState.GetString("BeamName", "") == "")
            {
                return false;
            }

            return true;
        }

        private string FindFragmentBeamName()
        {
            // Adapter position 0 maps to Beam(1), so Project.Beam(int) is called with the position
            // plus one.
            int BeamIndex = Database.Tabs.Adapter.GetItemPosition(this) + 1;

            return Database.Project.Beam(BeamIndex).Name;
        }
    }
}
