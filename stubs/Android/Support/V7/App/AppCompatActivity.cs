// Stands in for Android.Support.V7.App.AppCompatActivity: an activity whose action bar is a toolbar of its layout.
using Android.Support.V4.App;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace Android.Support.V7.App
{
    public class AppCompatActivity : FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(Toolbar toolbar) => SupportActionBar = new ActionBar();
    }
}
