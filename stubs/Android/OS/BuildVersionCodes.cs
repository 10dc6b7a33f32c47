// Stands in for Android.OS.BuildVersionCodes: platform API levels.
namespace Android.OS
{
    public enum BuildVersionCodes
    {
        M = 23,
    }
}
