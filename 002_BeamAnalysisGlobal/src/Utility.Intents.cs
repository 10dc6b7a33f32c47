using System.Collections.Generic;

using Android.App;
using Android.Content;

using Uri = Android.Net.Uri;

namespace BeamAnalysisGlobal
{
    static partial class Utility
    {
        #region System Intents
        /// <summary>
        /// Opens an e-mail app with a new message to Recipients under Subject, through a chooser
        /// titled ChooserTitle; ErrorMessage is shown when no app can send it.
        /// </summary>
        public static void ComposeEmail(Activity Parent, List<string> Recipients, string Subject, string ChooserTitle, string ErrorMessage)
        {
            try
            {
                Intent Email = new Intent(Intent.ActionSendto, Uri.Parse("mailto:"));
                Email.PutExtra(Intent.ExtraEmail, Recipients.ToArray());
                Email.PutExtra(Intent.ExtraSubject, Subject);
                Parent.StartActivity(Intent.CreateChooser(Email, ChooserTitle));
            }
            catch { Notify(ErrorMessage, Error: true); }
        }

        /// <summary>
        /// Opens a messaging app with Message to PhoneNumber, through a chooser titled ChooserTitle;
        /// ErrorMessage is shown when no app can send it.
        /// </summary>
        public static void SendSMS(Activity Parent, string Message, string PhoneNumber, string ChooserTitle, string ErrorMessage)
        {
            try
            {
                Intent Sms = new Intent(Intent.ActionSendto, Uri.Parse("smsto:" + PhoneNumber));
                Sms.PutExtra("sms_body", Message);
                Parent.StartActivity(Intent.CreateChooser(Sms, ChooserTitle));
            }
            catch { Notify(ErrorMessage, Error: true); }
        }

        /// <summary>
        /// Shows the picture at FilePath in the system image viewer.
        /// </summary>
        public static void ShowPictureInSystemImageViewer(Activity Parent, string FilePath)
        {
            Intent Viewer = new Intent(Intent.ActionView);
            Viewer.SetDataAndType(Uri.FromFile(new Java.IO.File(FilePath)), "image/*");
            Viewer.AddFlags(ActivityFlags.GrantReadUriPermission);
            Parent.StartActivity(Viewer);
        }

        /// <summary>
        /// Opens the folder holding FilePath in a file manager, listing files of MimeType, through a
        /// chooser titled ChooserTitle.
        /// </summary>
        public static void OpenFilePathInSystemFileManager(Activity Parent, string FilePath, string MimeType, string ChooserTitle)
        {
            Intent Browser = new Intent(Intent.ActionGetContent);
            Browser.SetDataAndType(Uri.FromFile(new Java.IO.File(FilePath).ParentFile), MimeType);
            Browser.AddCategory(Intent.CategoryOpenable);
            Parent.StartActivity(Intent.CreateChooser(Browser, ChooserTitle));
        }

        /// <summary>
        /// Asks the media scanner to add the file at FilePath, so that it shows in the gallery.
        /// </summary>
        public static void AddMediaFileToGallery(Activity Parent, string FilePath)
        {
            Parent.SendBroadcast(new Intent(Intent.ActionMediaScannerScanFile, Uri.FromFile(new Java.IO.File(FilePath))));
        }
        #endregion
    }
}
