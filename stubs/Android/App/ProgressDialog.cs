// Stands in for Android.App.ProgressDialog: an alert dialog showing that work is going on.
using Android.Content;

namespace Android.App
{
    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
    }
}
