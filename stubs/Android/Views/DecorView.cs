// Part of the stand-in's runtime (stands in for a window's root view): the root of an activity's, dialog's or popup
// window's view tree. A tree is in a showing window when its root is a DecorView that is attached; the DecorView
// also serves as the window's token.
using System;
using Android.Content;
using Android.OS;
using Android.Widget;

namespace Android.Views
{
    internal sealed class DecorView : FrameLayout, IBinder
    {
        private readonly Func<bool> attached;

        internal DecorView(Context context, Func<bool> attached) : base(context) { this.attached = attached; }

        internal bool IsAttached => attached();
    }
}
