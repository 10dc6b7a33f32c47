// Stands in for Android.Widget.ArrayAdapter: rows showing a list's items as text, each row made from a layout
// (the app's, or the platform's one-line drop-down row) whose text view gets the item's ToString().
using System.Collections;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public class ArrayAdapter : BaseAdapter
    {
        private readonly Context context;
        private readonly int resource;
        private readonly IList objects;
        private int dropDownResource;

        public ArrayAdapter(Context context, int textViewResourceId, IList objects)
        {
            this.context = context;
            resource = dropDownResource = textViewResourceId;
            this.objects = objects;
        }

        public void SetDropDownViewResource(int resource) => dropDownResource = resource;

        public override int Count => objects.Count;

        public override Java.Lang.Object GetItem(int position) => objects[position] as Java.Lang.Object ?? objects[position]?.ToString();

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent) => Row(resource, position, convertView, parent);

        public override View GetDropDownView(int position, View convertView, ViewGroup parent) => Row(dropDownResource, position, convertView, parent);

        private View Row(int layout, int position, View convertView, ViewGroup parent)
        {
            View row = convertView
                ?? (layout == Android.Resource.Layout.SimpleSpinnerDropDownItem ? new TextView(context) : new LayoutInflater(context).Inflate(layout, parent, false));
            // Unlike Android, which throws when the row layout's root is not a TextView, this stub
            // writes into the first TextView it finds in the row.
            TextView text = row as TextView ?? (TextView)row.Find(view => view is TextView);
            text.Text = objects[position]?.ToString();
            return row;
        }
    }
}
