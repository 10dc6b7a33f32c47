// Stands in for Android.Support.V4.App.FragmentActivity: an activity holding fragments, which follow its lifecycle.
using Android.App;

namespace Android.Support.V4.App
{
    public class FragmentActivity : Activity
    {
        private FragmentManager supportFragmentManager;

        public FragmentManager SupportFragmentManager => supportFragmentManager ?? (supportFragmentManager = new FragmentManager(this, null));

        internal override void OnCreated() => SupportFragmentManager.DispatchActivityCreated();

        protected override void OnPostResume()
        {
            base.OnPostResume();
            SupportFragmentManager.DispatchResume();
        }

        /// <summary>
        /// Unlike the support library, this stub never stops or destroys its fragments.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            SupportFragmentManager.DispatchPause();
        }
    }
}
