// Stands in for Android.Widget.ImageView: shows a picture; the app's art is a blank placeholder, so nothing is kept.
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        public void SetImageResource(int resId) { }
    }
}
