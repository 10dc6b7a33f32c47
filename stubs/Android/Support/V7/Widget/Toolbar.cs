// Stands in for Android.Support.V7.Widget.Toolbar: the bar at the top of a screen.
using Android.Content;
using Android.Views;

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
    }
}
