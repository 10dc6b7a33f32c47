// Stands in for Android.Content.PM.ScreenOrientation: an activity's fixed orientation (manifest attribute).
namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Portrait = 1,
    }
}
