// Stands in for Android.App.ProgressDialog: an alert dialog showing that work is going on, with a message.
using Android.Content;
using Android.Widget;

namespace Android.App
{
    public class ProgressDialog : AlertDialog
    {
        private readonly TextView message;

        public ProgressDialog(Context context) : base(context)
        {
            message = new TextView(context);
            SetView(message);
        }

        /// <summary>The message shown (not in the platform's API: for the host and tests to read).</summary>
        public string Message => message.Text;

        public void SetMessage(string message) => this.message.Text = message;
    }
}
