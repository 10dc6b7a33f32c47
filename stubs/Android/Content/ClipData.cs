// Stands in for Android.Content.ClipData: what is put on the clipboard (here, plain text).
namespace Android.Content
{
    public sealed class ClipData : Java.Lang.Object
    {
        internal readonly string Text;

        private ClipData(string text) { Text = text; }

        public static ClipData NewPlainText(string label, string text) => new ClipData(text);
    }
}
