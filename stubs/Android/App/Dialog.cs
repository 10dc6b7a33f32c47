// Stands in for Android.App.Dialog: a window over the activity. Shown, it is recorded in Host.Dialogs; IsShowing,
// Title and FindViewById tell what it shows. ShowEvent and DismissEvent are raised as it shows and goes.
using System;
using Android.Content;
using Android.Views;

namespace Android.App
{
    public class Dialog : Java.Lang.Object
    {
        private bool created;
        private bool cancelable = true;

        protected Dialog(Context context)
        {
            Context = context;
            Decor = new DecorView(context, () => IsShowing);
        }

        internal DecorView Decor { get; }

        private Window window;

        public Context Context { get; }

        public event EventHandler ShowEvent;
        public event EventHandler DismissEvent;
        public event EventHandler<DialogKeyEventArgs> KeyPress;

        public bool IsShowing { get; private set; }

        /// <summary>The title shown (not in the platform's API: for the host and tests to read).</summary>
        public string Title { get; private set; }

        public Window Window => window ??= new Window(Decor);

        public void SetTitle(string title) => Title = title;

        public void SetCancelable(bool flag) => cancelable = flag;

        public T FindViewById<T>(int id) where T : View => Decor.FindViewById<T>(id);

        public void Show()
        {
            if (IsShowing) return;
            if (!created)
            {
                created = true;
                OnCreate();
            }
            IsShowing = true;
            Host.Record(this);
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        public void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Builds the dialog's view tree, when it is first shown.</summary>
        internal virtual void OnCreate() { }

        /// <summary>The Back key: KeyPress handlers get its down and up (Handled starts true); if none handled it, a
        /// cancelable dialog is dismissed.</summary>
        internal void PressBack()
        {
            if (KeyPress != null)
            {
                DialogKeyEventArgs down = new DialogKeyEventArgs(Keycode.Back);
                KeyPress(this, down);
                DialogKeyEventArgs up = new DialogKeyEventArgs(Keycode.Back);
                KeyPress(this, up);
                if (down.Handled || up.Handled) return;
            }
            if (cancelable) Dismiss();
        }
    }
}
