// Stands in for Plugin.CurrentActivity.CrossCurrentActivity: the plugin's single instance. The stand-in's
// host already knows the current activity, so Init has nothing to keep.
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public class CrossCurrentActivity : ICurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CrossCurrentActivity();

        public void Init(Activity activity, Bundle bundle) { }
    }
}
