// Stands in for Android.Views.IMenuItemExtensions: IMenuItem members taking .NET strings.
namespace Android.Views
{
    public static class IMenuItemExtensions
    {
        public static IMenuItem SetTitle(this IMenuItem menuItem, string title) => menuItem.SetTitle(new Java.Lang.String(title));
    }
}
