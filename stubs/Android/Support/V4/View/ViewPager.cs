// Stands in for Android.Support.V4.View.ViewPager: shows an adapter's pages, one at a time, keeping the current
// page and one on each side made (as a device does). Setting CurrentItem to another page raises PageSelected.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;

namespace Android.Support.V4.View
{
    public class ViewPager : ViewGroup
    {
        private readonly List<(int Position, Java.Lang.Object Item)> pages = new List<(int, Java.Lang.Object)>();
        private PagerAdapter adapter;
        private int currentItem;

        public ViewPager(Context context) : base(context) { }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        /// <summary>Raised when the adapter is set or its data changes (for TabLayout).</summary>
        internal event Action AdapterChanged;

        public PagerAdapter Adapter
        {
            get { return adapter; }
            set
            {
                if (adapter != null)
                {
                    adapter.DataSetChanged -= OnDataSetChanged;
                    foreach (var page in pages.ToArray()) Drop(page);
                }
                adapter = value;
                currentItem = 0;
                if (adapter != null)
                {
                    adapter.DataSetChanged += OnDataSetChanged;
                    Populate();
                }
                AdapterChanged?.Invoke();
            }
        }

        /// <summary>The page shown; set without an adapter or pages, nothing changes.</summary>
        public int CurrentItem
        {
            get { return currentItem; }
            set
            {
                if (adapter == null || adapter.Count <= 0) return;
                Select(value);
            }
        }

        private void Select(int item)
        {
            item = Math.Max(0, Math.Min(item, adapter.Count - 1));
            bool changed = item != currentItem;
            currentItem = item;
            Populate();
            if (changed) PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
        }

        /// <summary>Drops the pages out of reach and makes those missing: the current one first, then its sides.</summary>
        private void Populate()
        {
            int count = adapter.Count;
            foreach (var page in pages.ToArray())
            {
                if (page.Position >= count || Math.Abs(page.Position - currentItem) > 1) Drop(page);
            }
            foreach (int position in new[] { currentItem, currentItem - 1, currentItem + 1 })
            {
                if (position >= 0 && position < count && !pages.Any(p => p.Position == position))
                {
                    pages.Add((position, adapter.InstantiateItem(this, position)));
                }
            }
        }

        /// <summary>Pages lie side by side, a page's width apart, the current one in view.</summary>
        internal override int ChildLeft(Android.Views.View child) => pages.Where(p => (p.Item as App.Fragment)?.View == child).Select(p => (p.Position - currentItem) * Width).FirstOrDefault();

        private void OnDataSetChanged()
        {
            int item = currentItem;
            foreach (var page in pages.ToArray())
            {
                int position = adapter.GetItemPosition(page.Item);
                if (position == PagerAdapter.PositionUnchanged || position == page.Position) continue;
                if (position == PagerAdapter.PositionNone)
                {
                    Drop(page);
                    continue;
                }
                pages.Remove(page);
                pages.Add((position, page.Item));
                if (page.Position == currentItem) item = position;
            }
            if (adapter.Count > 0) Select(item);
            else Populate();
            AdapterChanged?.Invoke();
        }

        private void Drop((int Position, Java.Lang.Object Item) page)
        {
            pages.Remove(page);
            adapter.DestroyItem(this, page.Item);
        }

        public class PageSelectedEventArgs : EventArgs
        {
            internal PageSelectedEventArgs(int position) { Position = position; }

            public int Position { get; }
        }
    }
}
