// Stands in for Android.Content.ContentResolver: opens the file a Uri names.
using System.IO;

namespace Android.Content
{
    public sealed class ContentResolver : Java.Lang.Object
    {
        internal ContentResolver() { }

        public Stream OpenInputStream(Android.Net.Uri uri) => File.OpenRead(uri.Path);

        /// <summary>Nothing to keep: every file a Uri names stays open to the app here.</summary>
        public void TakePersistableUriPermission(Android.Net.Uri uri, ActivityFlags modeFlags) { }

        /// <summary>Opens the file for writing from its start, emptying it, as the "w" mode does.</summary>
        public Stream OpenOutputStream(Android.Net.Uri uri) => new FileStream(uri.Path, FileMode.Create, FileAccess.Write);
    }
}
