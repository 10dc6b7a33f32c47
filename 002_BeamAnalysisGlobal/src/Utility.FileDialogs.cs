using Android.App;
using Android.Content;

using Uri = Android.Net.Uri;

namespace BeamAnalysisGlobal
{
    static partial class Utility
    {
        #region File Dialogs
        /// <summary>
        /// Lets the person pick a document of MimeType to open. The picked document comes back to
        /// Parent's OnActivityResult with request code 0, its Uri in the result's Data.
        /// </summary>
        public static void FileOpenDialog(Activity Parent, string MimeType)
        {
            Intent Chooser = new Intent(Intent.ActionOpenDocument);
            Chooser.AddCategory(Intent.CategoryOpenable);
            Chooser.SetType(MimeType);
            Chooser.AddFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission | ActivityFlags.GrantPersistableUriPermission);
            Parent.StartActivityForResult(Chooser, 0);
        }

        /// <summary>
        /// Lets the person pick where to save a document of MimeType, suggesting FileName. The new
        /// document comes back to Parent's OnActivityResult with request code 1, its Uri in the result's Data.
        /// </summary>
        public static void FileSaveDialog(Activity Parent, string MimeType, string FileName)
        {
            Intent Chooser = new Intent(Intent.ActionCreateDocument);
            Chooser.AddCategory(Intent.CategoryOpenable);
            Chooser.SetType(MimeType);
            Chooser.PutExtra(Intent.ExtraTitle, FileName);
            Chooser.AddFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission | ActivityFlags.GrantPersistableUriPermission);
            Parent.StartActivityForResult(Chooser, 1);
        }

        /// <summary>
        /// Keeps read and write access to a document picked in the file chooser, so that it can
        /// be saved to again later.
        /// </summary>
        public static void RequestFileTypePermission(Activity Parent, Uri Path)
        {
            try
            {
                Parent.ContentResolver.TakePersistableUriPermission(Path, ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);
            }
            catch
            {
                // A document without a lasting grant is still open to this access through the
                // chooser's own grant.
            }
        }

        /// <summary>
        /// Offers the apps that can open the file at FilePath as MimeType.
        /// </summary>
        public static void ShowOpenFileChooser(Activity Parent, string FilePath, string MimeType)
        {
            Intent Viewer = new Intent(Intent.ActionView);
            Viewer.SetDataAndType(Uri.FromFile(new Java.IO.File(FilePath)), MimeType);
            Viewer.AddFlags(ActivityFlags.GrantReadUriPermission);
            Parent.StartActivity(Intent.CreateChooser(Viewer, "Open With..."));
        }
        #endregion
    }
}
