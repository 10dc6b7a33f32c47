// Stands in for Android.Widget.Button: a push button with a caption.
using Android.Content;

namespace Android.Widget
{
    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }
}
