// Stands in for Android.Views.SoftInput: how a window makes room for the on-screen keyboard.
namespace Android.Views
{
    public enum SoftInput
    {
        AdjustResize = 16,
        AdjustPan = 32,
    }
}
