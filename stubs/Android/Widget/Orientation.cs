// Stands in for Android.Widget.Orientation: a LinearLayout's direction.
namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }
}
