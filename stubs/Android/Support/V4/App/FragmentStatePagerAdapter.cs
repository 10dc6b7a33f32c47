// Stands in for Android.Support.V4.App.FragmentStatePagerAdapter: a pager adapter whose pages are fragments,
// added to its FragmentManager (their views into the pager) when a page is made, removed when it is dropped.
using Android.Support.V4.View;

namespace Android.Support.V4.App
{
    public abstract class FragmentStatePagerAdapter : PagerAdapter
    {
        private readonly FragmentManager manager;

        public FragmentStatePagerAdapter(FragmentManager fm) { manager = fm; }

        public abstract Fragment GetItem(int position);

        internal override Java.Lang.Object InstantiateItem(ViewPager pager, int position)
        {
            Fragment fragment = GetItem(position);
            manager.Add(fragment, pager);
            return fragment;
        }

        internal override void DestroyItem(ViewPager pager, Java.Lang.Object item) => manager.Remove((Fragment)item);
    }
}
