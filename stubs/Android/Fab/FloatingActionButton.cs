// Stands in for Clans.Fab.FloatingActionButton: a round action button, with a label; hidden, it is invisible.
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Clans.Fab
{
    public class FloatingActionButton : ImageView
    {
        public FloatingActionButton(Context context) : base(context) { }

        public bool IsHidden => Visibility == ViewStates.Invisible;

        public string LabelText { get; set; }

        public int Max { get; set; }

        public void Hide(bool animate) => Visibility = ViewStates.Invisible;

        public void Show(bool animate)
        {
            if (IsHidden) Visibility = ViewStates.Visible;
        }

        public void SetIndeterminate(bool indeterminate) { }

        public void SetShowProgressBackground(bool show) { }
    }
}
