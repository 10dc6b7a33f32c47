// Stands in for Android.Widget.ScrollView: a view group whose content scrolls; nothing to scroll without layout.
using Android.Content;

namespace Android.Widget
{
    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
    }
}
