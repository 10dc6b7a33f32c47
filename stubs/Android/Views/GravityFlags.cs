// Stands in for Android.Views.GravityFlags: where a popup window is placed.
namespace Android.Views
{
    public enum GravityFlags
    {
        NoGravity = 0,
        Center = 17,
    }
}
