// Stands in for Android.Views.MenuPerformFlags: options for IMenu.PerformIdentifierAction.
namespace Android.Views
{
    public enum MenuPerformFlags
    {
        None = 0,
    }
}
