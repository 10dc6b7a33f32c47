// Stands in for Android.Content.Res.Resources: the app's resource values, looked up by id in the app's Resource class
// and read from Resources/values/*.xml in the output folder.
using Android.Graphics.Drawables;
using Android.Runtime;

namespace Android.Content.Res
{
    public sealed class Resources : Java.Lang.Object
    {
        internal Resources() { }

        /// <summary>A dimension (e.g. "8dp") as whole pixels, one pixel to the dp.</summary>
        public int GetDimensionPixelSize(int id) => (int)AppResources.Dimension("@dimen/" + AppResources.Name("Dimension", id));

        /// <summary>The art is a blank placeholder, so every drawable is an empty one.</summary>
        public Drawable GetDrawable(int id) => new Drawable();

        /// <summary>The host's screen (Host.ScreenWidth x Host.ScreenHeight), one pixel to the dp.</summary>
        public Android.Util.DisplayMetrics DisplayMetrics => new Android.Util.DisplayMetrics { WidthPixels = Android.App.Host.ScreenWidth, HeightPixels = Android.App.Host.ScreenHeight, Density = 1 };
    }
}
