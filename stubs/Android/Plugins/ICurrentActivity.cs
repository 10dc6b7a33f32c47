// Stands in for Plugin.CurrentActivity.ICurrentActivity: the plugin that follows the app's current activity.
using Android.App;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        void Init(Activity activity, Bundle bundle);
    }
}
