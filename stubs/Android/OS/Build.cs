// Stands in for Android.OS.Build: the platform version (here API level 23, which asks for permissions at run time)
// and the device's maker, model and serial, which a stand-in device does not have ("unknown", as Android reports).
namespace Android.OS
{
    public static class Build
    {
        public const string Manufacturer = "unknown";
        public const string Model = "unknown";
        public const string Serial = "unknown";

        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.M;
        }
    }
}
