// Stands in for Android.Widget.ISpinnerAdapter: an adapter for a Spinner, with its drop-down rows.
using Android.Views;

namespace Android.Widget
{
    public interface ISpinnerAdapter : IAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }
}
