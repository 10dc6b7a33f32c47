// Stands in for Android.App.ActivityManager: the activity system service; the app only imports it.
namespace Android.App
{
    public class ActivityManager : Java.Lang.Object
    {
        private ActivityManager() { }
    }
}
