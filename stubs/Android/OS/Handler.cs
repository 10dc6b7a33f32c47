// Stands in for Android.OS.Handler: puts work on the UI thread's looper, now or after a delay.
using System;

namespace Android.OS
{
    public class Handler : Java.Lang.Object
    {
        public bool Post(Action action)
        {
            Looper.Post(action, 0);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            Looper.Post(action, delayMillis);
            return true;
        }
    }
}
