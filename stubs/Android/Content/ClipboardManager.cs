// Stands in for Android.Content.ClipboardManager: the device's one clipboard, shared by every context.
namespace Android.Content
{
    public sealed class ClipboardManager : Java.Lang.Object
    {
        internal static ClipboardManager Device { get; } = new ClipboardManager();

        private ClipboardManager() { }

        public ClipData PrimaryClip { get; set; }

        /// <summary>The text on the clipboard; null when it is empty.</summary>
        public string Text => PrimaryClip?.Text;
    }
}
