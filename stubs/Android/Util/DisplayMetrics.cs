// Stands in for Android.Util.DisplayMetrics: the size of the screen in pixels and its density (pixels per dp).
namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Density { get; set; }
    }
}
