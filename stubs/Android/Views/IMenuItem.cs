// Stands in for Android.Views.IMenuItem: one item of a menu.
using Java.Lang;

namespace Android.Views
{
    public interface IMenuItem
    {
        int ItemId { get; }

        bool IsVisible { get; }

        ICharSequence TitleFormatted { get; }

        IMenuItem SetTitle(ICharSequence title);

        IMenuItem SetVisible(bool visible);
    }
}
