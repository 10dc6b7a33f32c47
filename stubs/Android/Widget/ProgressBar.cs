// Stands in for Android.Widget.ProgressBar: shows progress (or a spinning wheel).
using Android.Content;
using Android.Views;

namespace Android.Widget
{
    public class ProgressBar : View
    {
        private int progress;

        public ProgressBar(Context context) : base(context) { }

        public int Progress
        {
            get { return progress; }
            set
            {
                // Unlike Android, Progress is not clamped to 0..Max here.
                if (progress == value) return;
                progress = value;
                OnProgressSet();
            }
        }

        internal virtual void OnProgressSet() { }
    }
}
