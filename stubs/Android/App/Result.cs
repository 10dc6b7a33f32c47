// Stands in for Android.App.Result: how a started activity (or the file chooser) ended.
namespace Android.App
{
    public enum Result
    {
        Canceled = 0,
        Ok = -1,
    }
}
