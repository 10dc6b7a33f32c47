// Stands in for Android.Views.Keycode: a device key.
namespace Android.Views
{
    public enum Keycode
    {
        Back = 4,
    }
}
