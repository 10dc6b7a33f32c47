// Stands in for Android.Widget.PopupMenu: a menu popping up by a view. Shown, it is listed in Host.PopupMenus until
// it closes; choosing an item (Menu.PerformIdentifierAction) calls the listener and closes it.
using Android.App;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public class PopupMenu : Java.Lang.Object
    {
        private IOnMenuItemClickListener listener;

        public PopupMenu(Context context, View anchor)
        {
            Menu = new MenuBuilder(item =>
            {
                Dismiss();
                return listener != null && listener.OnMenuItemClick(item);
            });
        }

        public IMenu Menu { get; }

        public MenuInflater MenuInflater => new MenuInflater();

        public void SetOnMenuItemClickListener(IOnMenuItemClickListener listener) => this.listener = listener;

        public void Show() => Host.Record(this, true);

        internal void Dismiss() => Host.Record(this, false);

        public interface IOnMenuItemClickListener
        {
            bool OnMenuItemClick(IMenuItem item);
        }
    }
}
