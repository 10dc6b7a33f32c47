// Stands in for Android.Support.V4.View.PagerAdapter: the pages of a ViewPager. NotifyDataSetChanged makes the pager
// ask GetItemPosition of each page it holds (PositionNone drops it) and make the pages now missing.
using System;
using Java.Lang;

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;

        internal event Action DataSetChanged;

        public abstract int Count { get; }

        public virtual int GetItemPosition(Java.Lang.Object item) => PositionUnchanged;

        public virtual ICharSequence GetPageTitleFormatted(int position) => null;

        public void NotifyDataSetChanged() => DataSetChanged?.Invoke();

        internal abstract Java.Lang.Object InstantiateItem(ViewPager pager, int position);

        internal abstract void DestroyItem(ViewPager pager, Java.Lang.Object item);
    }
}
