// Stands in for Android.Net.Uri: names a file, as "file://PATH" or a plain path.
namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        private readonly string text;

        internal Uri(string text) { this.text = text; }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.Path);

        /// <summary>The file's path.</summary>
        public string Path => text.StartsWith("file://") ? text.Substring("file://".Length) : text;

        public override string ToString() => text;
    }
}
