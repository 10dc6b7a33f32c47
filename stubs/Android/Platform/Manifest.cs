// Stands in for Android.Manifest: the names of the platform permissions the app requests.
namespace Android
{
    public sealed class Manifest
    {
        public static class Permission
        {
            public const string Internet = "android.permission.INTERNET";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}
