// Stands in for Android.Support.Design.Widget.NavigationView: the navigation drawer's menu (from the layout's
// app:menu) under its header (app:headerLayout). Choosing an item (Menu.PerformIdentifierAction) raises
// NavigationItemSelected.
using System;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.Support.Design.Widget
{
    public class NavigationView : FrameLayout
    {
        public NavigationView(Context context) : base(context)
        {
            Menu = new MenuBuilder(item =>
            {
                NavigationItemSelected?.Invoke(this, new NavigationItemSelectedEventArgs(item));
                return NavigationItemSelected != null;
            });
        }

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        public IMenu Menu { get; }

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            internal NavigationItemSelectedEventArgs(IMenuItem menuItem) { MenuItem = menuItem; }

            public IMenuItem MenuItem { get; }
        }
    }
}
