using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace BeamAnalysisGlobal
{
    static partial class Utility
    {
        #region Prompt Responses
        /// <summary>
        /// The answer to a prompt: the button picked (Positive, Negative, Neutral), or Cancel when the
        /// prompt was closed without a button (Back, a touch outside).
        /// </summary>
        public enum PromptResponses { Positive, Negative, Neutral, Cancel }

        /// <summary>
        /// Receives a prompt's answer: the ReturnID the prompt was shown with, and true only when the
        /// positive button was picked.
        /// </summary>
        public delegate void PromptResponseCallback(int ReturnID, bool Response);
        #endregion

        #region Alerts and Prompts
        /// <summary>
        /// Shows a message with a single button that closes it. Width and Height size the dialog's
        /// window; -1 for both (the default) leaves the size to the dialog.
        /// </summary>
        public static void ShowAlert(Activity Parent, string Title, string Message, string PositiveAction = "OK", bool Cancelable = true, int Width = -1, int Height = -1)
        {
            Parent.RunOnUiThread(() =>
            {
                AlertDialog Alert = CreateMessageDialog(Parent, Title, Message, Cancelable);
                Alert.SetButton((int)DialogButtonType.Positive, PositiveAction, (c, ev) => { });
                Alert.Show();

                if (Width != -1 || Height != -1)
                {
                    Alert.Window.SetLayout(Width, Height);
                }
            });
        }

        /// <summary>
        /// Asks a question with a positive (YES) and a negative (NO) button, and answers true only
        /// when the positive button is picked.
        /// </summary>
        public static async Task<bool> ShowPrompt(Activity Parent, string Title, string Message, string PositiveAction = "YES", string NegativeAction = "NO")
        {
            return await ShowPrompt(Parent, Title, Message, PositiveAction, NegativeAction, "", true) == PromptResponses.Positive;
        }

        /// <summary>
        /// Asks a question with a positive and a negative button, and hands the answer with ReturnID
        /// to OnPromptResponse (Response is true only for the positive button).
        /// </summary>
        public static void ShowPrompt(Activity Parent, string Title, string Message, string PositiveAction, string NegativeAction, int ReturnID, PromptResponseCallback OnPromptResponse)
        {
            ShowPrompt(Parent, Title, Message, PositiveAction, NegativeAction, "", true, OnPromptResponse, ReturnID);
        }

        /// <summary>
        /// Asks a question with up to three buttons (an empty action leaves its button out) and
        /// answers with the button picked, or Cancel when a cancelable prompt is closed without one.
        /// The answer is also handed to OnPromptResponse, if given, with ReturnID.
        /// </summary>
        public static Task<PromptResponses> ShowPrompt(Activity Parent, string Title, string Message, string PositiveAction, string NegativeAction, string NeutralAction, bool Cancelable, PromptResponseCallback OnPromptResponse = null, int ReturnID = -1)
        {
            // Continuations run later on the UI thread, after the dialog has closed, as on a device.
            TaskCompletionSource<PromptResponses> Response = new TaskCompletionSource<PromptResponses>(TaskCreationOptions.RunContinuationsAsynchronously);

            Parent.RunOnUiThread(() =>
            {
                AlertDialog Prompt = CreateMessageDialog(Parent, Title, Message, Cancelable);

                if (!string.IsNullOrEmpty(PositiveAction))
                {
                    Prompt.SetButton((int)DialogButtonType.Positive, PositiveAction, (c, ev) => Answer(PromptResponses.Positive));
                }
                if (!string.IsNullOrEmpty(NegativeAction))
                {
                    Prompt.SetButton((int)DialogButtonType.Negative, NegativeAction, (c, ev) => Answer(PromptResponses.Negative));
                }
                if (!string.IsNullOrEmpty(NeutralAction))
                {
                    Prompt.SetButton((int)DialogButtonType.Neutral, NeutralAction, (c, ev) => Answer(PromptResponses.Neutral));
                }

                // A button answers before the dialog closes, so closing only answers Cancel when no
                // button was picked.
                Prompt.DismissEvent += (c, ev) => Answer(PromptResponses.Cancel);
                Prompt.Show();
            });

            return Response.Task;

            // local method... the first answer counts
            void Answer(PromptResponses Picked)
            {
                if (Response.TrySetResult(Picked))
                {
                    OnPromptResponse?.Invoke(ReturnID, Picked == PromptResponses.Positive);
                }
            }
        }

        /// <summary>
        /// Builds an alert-style dialog showing Message in the app's alert layout.
        /// </summary>
        private static AlertDialog CreateMessageDialog(Activity Parent, string Title, string Message, bool Cancelable)
        {
            View AlertView = ((LayoutInflater)Parent.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.AlertDialog, null);
            AlertView.FindViewById<TextView>(Resource.Id.txtAlert).Text = Message;

            AlertDialog MessageDialog = new AlertDialog.Builder(Parent, Resource.Style.AppTheme_Dialog_AlertStyle).Create();
            MessageDialog.SetTitle(Title);
            MessageDialog.SetView(AlertView);
            MessageDialog.SetCancelable(Cancelable);

            return MessageDialog;
        }
        #endregion

        #region Progress Dialogs
        /// <summary>
        /// Shows a progress dialog with Message that stays until CloseProgressDialog closes it.
        /// </summary>
        public static ProgressDialog ShowProgressDialog(Activity Parent, string Message)
        {
            ProgressDialog Status = new ProgressDialog(Parent);
            Status.SetMessage(Message);
            Status.SetCancelable(false);
            Parent.RunOnUiThread(Status.Show);

            return Status;
        }

        /// <summary>
        /// Changes the message of a progress dialog; may be called from any thread.
        /// </summary>
        public static void UpdateProgressDialogMessage(Activity Parent, ProgressDialog Status, string Message)
        {
            Parent.RunOnUiThread(() => { Status.SetMessage(Message); });
        }

        /// <summary>
        /// Closes a progress dialog; may be called from any thread.
        /// </summary>
        public static void CloseProgressDialog(Activity Parent, ProgressDialog Status)
        {
            Parent.RunOnUiThread(Status.Dismiss);
        }
        #endregion

        #region Notifications
        /// <summary>
        /// Shows Message in a toast, under Caption when one is given. Short notices go quickly;
        /// others, and errors, stay longer.
        /// </summary>
        public static void Notify(string Message, string Caption = "", bool ShortDuration = true, bool Error = false)
        {
            Toast.MakeText(Application.Context, (Caption == "" ? "" : Caption + NEWLINE) + Message, (ShortDuration && !Error) ? ToastLength.Short : ToastLength.Long).Show();
        }
        #endregion

        #region Keyboard and Clipboard
        /// <summary>
        /// Hides the soft keyboard shown for Field.
        /// </summary>
        public static void HideKeyboard(View Field)
        {
            ((InputMethodManager)Field.Context.GetSystemService(Context.InputMethodService)).HideSoftInputFromWindow(Field.WindowToken, 0);
        }

        /// <summary>
        /// Puts Values, joined, on the system clipboard as plain text; "&lt;p&gt;" entries (the string
        /// list format's paragraph separators) become paragraph breaks.
        /// </summary>
        public static void SetClipBoardText(string[] Values)
        {
            ClipboardManager Clipboard = (ClipboardManager)Application.Context.GetSystemService(Context.ClipboardService);
            Clipboard.PrimaryClip = ClipData.NewPlainText("Values", string.Concat(Values.Select(Value => Value == "<p>" ? PARAGRAPH : Value)));
        }
        #endregion
    }
}
