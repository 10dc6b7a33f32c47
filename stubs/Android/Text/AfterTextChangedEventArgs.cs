// Stands in for Android.Text.AfterTextChangedEventArgs: a text view's text has been set or edited.
using System;

namespace Android.Text
{
    public class AfterTextChangedEventArgs : EventArgs
    {
        internal AfterTextChangedEventArgs() { }
    }
}
