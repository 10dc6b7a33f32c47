/*
 * Supplies one BeamFragment page per beam name to a ViewPager, and the names also serve as tab
 * titles. GetItem reuses a fragment from the manager whose tag is "BF_" plus the beam name if that
 * fragment is not currently added; otherwise it creates a new one. GetItemPosition finds an
 * existing page's new position from the project's beam index, and drops pages whose beam no longer
 * maps to a position. Update swaps in a new name list and makes the pager query the adapter again.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V4.View;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Java.Lang;

using Fragment = Android.Support.V4.App.Fragment;
using FragmentManager = Android.Support.V4.App.FragmentManager;
using FragmentTransaction = Android.Support.V4.App.FragmentTransaction;
using System.Linq;

namespace BeamAnalysisGlobal
{
    public class ContentTabsPagerAdapter : FragmentStatePagerAdapter
    {
        FragmentManager Manager;
        string[] TabTitles;

        public ContentTabsPagerAdapter(FragmentManager Manager, List<string> BeamNames) : base(Manager)
        {
            this.Manager = Manager;
            // The names are copied into an array, so later changes to the list have no effect
            // until Update is called.
            TabTitles = BeamNames.ToArray();
        }

        public override int Count
        {
            get { return TabTitles.Length; }
        }

        public override Fragment GetItem(int Position)
        {
            Fragment Result = null;

            string Tag = "BF_" + TabTitles[Position];

            if (Manager.Fragments != null)
            {
                foreach (Fragment frag in Manager.Fragments)
                {
                    if (frag != null)
                    {
                        // Every non-null fragment in the manager is cast to BeamFragment, so a
                        // fragment of any other type there throws InvalidCastException.
                        if (((BeamFragment)frag).FragmentTag == Tag)
                        {
                            // Only a fragment that is not already added is reused; otherwise a new
                            // fragment is created for the position.
                            if (frag.IsAdded == false)
                            {
                                Result = frag;
                                break;
                            }
                        }
                    }
                }
            }

            //# Create a new fragment if none exists.
            if (Result == null)
            {
                return BeamFragment.NewInstance(TabTitles[Position]);
            }
            else
            {
                return Result;
            }
        }

        public override int GetItemPosition(Java.Lang.Object Item)
        {
            BeamFragment F = (BeamFragment)Item;
            string OldBeamName = F.BeamName;

            // BeamIndexFromName is 1-based, so index 1 gives position 0. A result of 0 or less
            // returns PositionNone, and the pager then removes the page.
            int Position = Database.Project.BeamIndexFromName(OldBeamName) - 1;
            if (Position >= 0)
            {
                return Position;
            }
            return PositionNone;
        }

        public override ICharSequence GetPageTitleFormatted(int Position)
        {
            return new Java.Lang.String(TabTitles[Position]);
        }

        public void Update(List<string> UpdatedBeamNames)
        {
            TabTitles = UpdatedBeamNames.ToArray();
            // Makes the pager call Count and GetItemPosition again for the new titles.
            NotifyDataSetChanged();
        }
    }
}
