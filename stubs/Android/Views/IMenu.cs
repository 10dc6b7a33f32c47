// Stands in for Android.Views.IMenu: a menu's items (options menu, popup menu, navigation drawer).
namespace Android.Views
{
    public interface IMenu
    {
        IMenuItem FindItem(int id);

        /// <summary>The number of items, and the item at an index (in the menu's order).</summary>
        int Size();

        IMenuItem GetItem(int index);

        /// <summary>Chooses the item with this id, as a person tapping it: the menu's owner handles it.
        /// False when there is no such visible item or nothing handled it.</summary>
        bool PerformIdentifierAction(int id, MenuPerformFlags flags);
    }
}
