// Stands in for Android.Support.Design.Widget.TabLayout: a row of tabs, one per page of a ViewPager, showing the
// page titles; clicking a tab shows its page.
using Android.Content;
using Android.Support.V4.View;
using Android.Widget;

namespace Android.Support.Design.Widget
{
    public class TabLayout : FrameLayout
    {
        public const int GravityFill = 0;

        private ViewPager viewPager;

        public TabLayout(Context context) : base(context) { }

        public int TabGravity { get; set; }

        public void SetupWithViewPager(ViewPager viewPager)
        {
            if (this.viewPager != null) this.viewPager.AdapterChanged -= ShowTabs;
            this.viewPager = viewPager;
            viewPager.AdapterChanged += ShowTabs;
            ShowTabs();
        }

        private void ShowTabs()
        {
            RemoveAllViews();
            PagerAdapter adapter = viewPager.Adapter;
            for (int index = 0; adapter != null && index < adapter.Count; index++)
            {
                int position = index;
                TextView tab = new TextView(Context) { Text = adapter.GetPageTitleFormatted(position)?.ToString() };
                tab.DefaultClick = () => viewPager.CurrentItem = position;
                AddView(tab);
            }
        }
    }
}
