// Stands in for Android.Support.V7.App.ActionBarDrawerToggle: the toolbar's drawer button, kept in step with the
// drawer; there is no button to draw here.
using Android.App;
using Android.Support.V4.Widget;
using Android.Views;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace Android.Support.V7.App
{
    public class ActionBarDrawerToggle : Java.Lang.Object, DrawerLayout.IDrawerListener
    {
        public ActionBarDrawerToggle(Activity activity, DrawerLayout drawerLayout, Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes) { }

        public void SyncState() { }

        public void OnDrawerClosed(View drawerView) { }

        public void OnDrawerOpened(View drawerView) { }

        public void OnDrawerSlide(View drawerView, float slideOffset) { }

        public void OnDrawerStateChanged(int newState) { }
    }
}
