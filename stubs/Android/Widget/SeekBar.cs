// Stands in for Android.Widget.SeekBar: a slider; a change of Progress raises ProgressChanged.
using System;
using Android.Content;

namespace Android.Widget
{
    public class SeekBar : ProgressBar
    {
        public SeekBar(Context context) : base(context) { }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        internal override void OnProgressSet() => ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(Progress));

        /// <summary>
        /// Unlike Xamarin's args, these carry no FromUser or SeekBar.
        /// </summary>
        public class ProgressChangedEventArgs : EventArgs
        {
            internal ProgressChangedEventArgs(int progress) { Progress = progress; }

            public int Progress { get; }
        }
    }
}
