// Stands in for Android.Widget.AdapterView: a view group showing an adapter's rows (list, spinner).
using System;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public abstract class AdapterView : ViewGroup
    {
        private IAdapter source;

        protected AdapterView(Context context) : base(context) { }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;

        public int SelectedItemPosition { get; internal set; } = -1;

        internal IAdapter Source
        {
            get { return source; }
            set
            {
                if (source is BaseAdapter previous) previous.DataSetChanged -= Populate;
                source = value;
                // Only a BaseAdapter's NotifyDataSetChanged rebuilds the rows here, while Android
                // follows any adapter through its data-set observers.
                if (source is BaseAdapter next) next.DataSetChanged += Populate;
                // Rows are made at once here, not at the next layout pass as on a device.
                Populate();
            }
        }

        /// <summary>Makes the rows shown from the adapter.</summary>
        internal abstract void Populate();

        internal void OnItemClick(View view, int position) => ItemClick?.Invoke(this, new ItemClickEventArgs(view, position));

        internal void OnItemSelected(View view, int position) => ItemSelected?.Invoke(this, new ItemSelectedEventArgs(view, position));

        public class ItemClickEventArgs : EventArgs
        {
            internal ItemClickEventArgs(View view, int position)
            {
                View = view;
                Position = position;
            }

            public View View { get; }

            public int Position { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            internal ItemSelectedEventArgs(View view, int position)
            {
                View = view;
                Position = position;
            }

            public View View { get; }

            public int Position { get; }
        }
    }
}
