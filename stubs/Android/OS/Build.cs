// Stands in for Android.OS.Build: the platform version; here API level 23, which asks for permissions at run time.
namespace Android.OS
{
    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.M;
        }
    }
}
