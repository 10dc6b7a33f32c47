// Stands in for Android.Support.V4.Widget.DrawerLayout: a screen with a drawer (its last child) sliding in from the
// side. OpenDrawer and CloseDrawers raise DrawerOpened / DrawerClosed and tell the drawer listener.
using System;
using Android.Content;
using Android.Views;

namespace Android.Support.V4.Widget
{
    using View = Android.Views.View;

    public class DrawerLayout : ViewGroup
    {
        private IDrawerListener listener;
        private bool isOpen;

        public DrawerLayout(Context context) : base(context) { }

        public event EventHandler<DrawerOpenedEventArgs> DrawerOpened;
        public event EventHandler<DrawerClosedEventArgs> DrawerClosed;

        private View Drawer => GetChildAt(ChildCount - 1);

        public void SetDrawerListener(IDrawerListener listener) => this.listener = listener;

        /// <summary>Opens the drawer, as a person swiping it in; the gravity is not looked at.</summary>
        public void OpenDrawer(int gravity)
        {
            if (isOpen) return;
            isOpen = true;
            listener?.OnDrawerOpened(Drawer);
            DrawerOpened?.Invoke(this, new DrawerOpenedEventArgs(Drawer));
        }

        public void CloseDrawers()
        {
            if (!isOpen) return;
            isOpen = false;
            listener?.OnDrawerClosed(Drawer);
            DrawerClosed?.Invoke(this, new DrawerClosedEventArgs(Drawer));
        }

        public interface IDrawerListener
        {
            void OnDrawerClosed(View drawerView);
            void OnDrawerOpened(View drawerView);
            void OnDrawerSlide(View drawerView, float slideOffset);
            void OnDrawerStateChanged(int newState);
        }

        public class DrawerOpenedEventArgs : EventArgs
        {
            internal DrawerOpenedEventArgs(View drawerView) { DrawerView = drawerView; }

            public View DrawerView { get; }
        }

        public class DrawerClosedEventArgs : EventArgs
        {
            internal DrawerClosedEventArgs(View drawerView) { DrawerView = drawerView; }

            public View DrawerView { get; }
        }
    }
}
