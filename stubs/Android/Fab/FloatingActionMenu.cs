// Stands in for Clans.Fab.FloatingActionMenu: a round menu button opening its action buttons (its children).
// Clicking the menu button (its first child) opens or closes the menu: the icon animation starts and MenuToggle
// is raised.
using System;
using Android.Animation;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Clans.Fab
{
    public class FloatingActionMenu : ViewGroup
    {
        private readonly FloatingActionButton menuButton;

        public FloatingActionMenu(Context context) : base(context)
        {
            MenuIconView = new ImageView(context);
            menuButton = new FloatingActionButton(context) { DefaultClick = () => Toggle(!IsOpened) };
            AddView(menuButton);
        }

        public event EventHandler<MenuToggleEventArgs> MenuToggle;

        public bool IsOpened { get; private set; }

        public ImageView MenuIconView { get; }

        public AnimatorSet IconToggleAnimatorSet { get; set; }

        public void AddMenuButton(FloatingActionButton fab) => AddView(fab);

        public void Close(bool animate) => Toggle(false);

        /// <summary>Closes the menu and hides its button.</summary>
        public void HideMenuButton(bool animate)
        {
            Close(animate);
            menuButton.Hide(animate);
        }

        public void ShowMenuButton(bool animate) => menuButton.Show(animate);

        public void SetClosedOnTouchOutside(bool close) { }

        private void Toggle(bool open)
        {
            if (IsOpened == open) return;
            IsOpened = open;
            IconToggleAnimatorSet?.Start();
            MenuToggle?.Invoke(this, new MenuToggleEventArgs(open));
        }

        public class MenuToggleEventArgs : EventArgs
        {
            internal MenuToggleEventArgs(bool opened) { Opened = opened; }

            public bool Opened { get; }
        }
    }
}
