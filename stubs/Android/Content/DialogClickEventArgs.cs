// Stands in for Android.Content.DialogClickEventArgs: the button of a dialog that was clicked.
using System;

namespace Android.Content
{
    public class DialogClickEventArgs : EventArgs
    {
        internal DialogClickEventArgs(int which) { Which = which; }

        public int Which { get; }
    }
}
