// Stands in for Android.Widget.FrameLayout: a view group stacking its children.
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
    }
}
