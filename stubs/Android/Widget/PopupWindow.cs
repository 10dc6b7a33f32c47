// Stands in for Android.Widget.PopupWindow: a window floating over the activity, showing a view tree. Shown, it is
// recorded in Host.PopupWindows; IsShowing and ContentView tell what it shows.
using System;
using Android.App;
using Android.Graphics.Drawables;
using Android.Views;

namespace Android.Widget
{
    public class PopupWindow : Java.Lang.Object
    {
        private DecorView decor;

        public PopupWindow(View contentView, int width, int height, bool focusable) { ContentView = contentView; }

        public event EventHandler DismissEvent;

        public View ContentView { get; }

        public bool IsShowing { get; private set; }

        public int AnimationStyle { get; set; }

        public void SetBackgroundDrawable(Drawable background) { }

        public void ShowAtLocation(View parent, GravityFlags gravity, int x, int y)
        {
            if (IsShowing) return;
            IsShowing = true;
            decor = new DecorView(ContentView.Context, () => IsShowing);
            decor.AddView(ContentView);
            Host.Record(this);
        }

        public void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            decor.RemoveView(ContentView);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
