// Stands in for Android.Widget.Spinner: a drop-down list showing its selected item.
using Android.Content;

namespace Android.Widget
{
    public class Spinner : AbsSpinner
    {
        public Spinner(Context context) : base(context) { }
    }
}
