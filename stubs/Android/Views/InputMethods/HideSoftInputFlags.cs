// Stands in for Android.Views.InputMethods.HideSoftInputFlags: options for hiding the on-screen keyboard.
namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0,
    }
}
