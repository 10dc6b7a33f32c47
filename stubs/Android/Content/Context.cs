// Stands in for Android.Content.Context: what the app reaches through any context (an activity or the application):
// system services, resources, assets, files, and starting activities.
using Android.App;
using Android.Content.Res;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string ClipboardService = "clipboard";

        /// <summary>A LayoutInflater for this context, the InputMethodManager or the ClipboardManager; null for other
        /// names.</summary>
        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case LayoutInflaterService: return new LayoutInflater(this);
                case InputMethodService: return new InputMethodManager();
                case ClipboardService: return ClipboardManager.Device;
                default: return null;
            }
        }

        public AssetManager Assets { get; } = new AssetManager();

        public ContentResolver ContentResolver { get; } = new ContentResolver();

        public Resources Resources { get; } = new Resources();

        /// <summary>Starts the activity the intent names (on the looper, as on a device); any other intent is recorded
        /// in Host.Intents and not carried out.</summary>
        public void StartActivity(Intent intent) => Host.Start(intent, this as Activity, -1);

        /// <summary>Recorded in Host.Intents; no receiver here acts on it.</summary>
        public void SendBroadcast(Intent intent) => Host.Start(intent, null, -1);
    }
}
