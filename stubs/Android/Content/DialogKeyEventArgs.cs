// Stands in for Android.Content.DialogKeyEventArgs: a key pressed while a dialog is shown. Handled starts true, so
// a KeyPress handler consumes the key unless it sets Handled to false.
using System;
using Android.Views;

namespace Android.Content
{
    public class DialogKeyEventArgs : EventArgs
    {
        internal DialogKeyEventArgs(Keycode keyCode) { KeyCode = keyCode; }

        public Keycode KeyCode { get; }

        public bool Handled { get; set; } = true;
    }
}
