// Stands in for Android.Widget.ListView: shows one row per adapter item; clicking a row that has no Click handler
// of its own raises ItemClick.
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context) { }

        public IListAdapter Adapter
        {
            get { return (IListAdapter)Source; }
            set { Source = value; }
        }

        internal override void Populate()
        {
            RemoveAllViews();
            for (int index = 0; Source != null && index < Source.Count; index++)
            {
                int position = index;
                View row = Source.GetView(position, null, this);
                row.DefaultClick = () => OnItemClick(row, position);
                AddView(row);
            }
        }
    }
}
