// Stands in for Android.Views.View: a node of the view tree, with the events a person's actions raise.
// There is no layout pass: a view's size is its layout size if exact, else its parent's, the window being the
// screen (Host.ScreenWidth x Host.ScreenHeight); positions are not computed, but for a ViewPager's pages (Left).
// Drawing happens on the looper after Invalidate (or when first shown): OnDraw gets a canvas over a bitmap of the view's size.
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;

namespace Android.Views
{
    using Animation = Android.Views.Animations.Animation;

    public class View : Java.Lang.Object
    {
        private ViewStates visibility = ViewStates.Visible;

        /// <summary>On the root of a tree: the view of the tree that has the focus.</summary>
        internal View FocusedDescendant;
        /// <summary>True until drawn after the last Invalidate.</summary>
        internal bool Dirty = true;
        /// <summary>What a click does when the app has set no Click handler (a dialog button, a list row, a tab).</summary>
        internal Action DefaultClick;

        public View(Context context) { Context = context; }

        public Context Context { get; }

        public event EventHandler Click;
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        public event EventHandler<TouchEventArgs> Touch;

        public int Id { get; set; } = -1;

        public void SetPadding(int left, int top, int right, int bottom) { }

        public Java.Lang.Object Tag { get; set; }

        public bool Enabled { get; set; } = true;

        public float Alpha { get; set; } = 1f;

        public Animation Animation { get; set; }

        public int Top { get; set; }

        /// <summary>The left edge in the parent: 0, but for a page of a ViewPager (see ViewGroup.ChildLeft).</summary>
        public int Left => Parent is ViewGroup parent ? parent.ChildLeft(this) : 0;

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public IViewParent Parent { get; internal set; }

        public ViewStates Visibility
        {
            get { return visibility; }
            set
            {
                visibility = value;
                Host.ScheduleFrame();
            }
        }

        public int Width => Size(true);
        public int Height => Size(false);
        public int MeasuredWidth => Size(true);
        public int MeasuredHeight => Size(false);

        public float GetX() => 0f;
        public float GetY() => Top;

        /// <summary>True when this view and its parents are visible and the tree is in a window that is showing.</summary>
        public bool IsShown
        {
            get
            {
                View view = this;
                while (view.Visibility == ViewStates.Visible)
                {
                    if (!(view.Parent is View parent)) return view is DecorView decor && decor.IsAttached;
                    view = parent;
                }
                return false;
            }
        }

        /// <summary>True when this view or one inside it has the focus.</summary>
        public bool HasFocus
        {
            get
            {
                for (View view = Root.FocusedDescendant; view != null; view = view.Parent as View)
                {
                    if (view == this) return true;
                }
                return false;
            }
        }

        public IBinder WindowToken => Root is DecorView decor && decor.IsAttached ? decor : null;

        internal View Root
        {
            get
            {
                View view = this;
                while (view.Parent is View parent) view = parent;
                return view;
            }
        }

        /// <summary>Only text fields take the focus in touch mode.</summary>
        internal virtual bool FocusableInTouchMode => false;

        /// <summary>True when a click does something: a Click handler or the view's own click action.</summary>
        public virtual bool Clickable => Click != null || DefaultClick != null;

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public View FindViewById(int id) => Find(view => view.Id == id);

        public View FindViewWithTag(Java.Lang.Object tag) => tag == null ? null : Find(view => tag.Equals(view.Tag));

        /// <summary>This view if it matches, else the first match inside it (depth first).</summary>
        internal virtual View Find(Predicate<View> match) => match(this) ? this : null;

        public void Invalidate()
        {
            Dirty = true;
            Host.ScheduleFrame();
        }

        /// <summary>Invalidates the view after the delay, on the UI thread.</summary>
        public void PostInvalidateDelayed(long delayMilliseconds) => Looper.Post(Invalidate, delayMilliseconds);

        public void RequestLayout() { }

        public void ScrollBy(int x, int y) { }

        public void ScrollTo(int x, int y) { }

        public void SetBackgroundColor(Color color) { }

        /// <summary>Gives this view the focus, taking it from the view of the same tree that had it; only views that
        /// take the focus in touch mode (text fields) can have it.</summary>
        public bool RequestFocus()
        {
            if (!FocusableInTouchMode || Visibility != ViewStates.Visible) return false;
            View root = Root;
            View previous = root.FocusedDescendant;
            if (previous == this) return true;
            root.FocusedDescendant = this;
            previous?.FocusChange?.Invoke(previous, new FocusChangeEventArgs(false));
            FocusChange?.Invoke(this, new FocusChangeEventArgs(true));
            return true;
        }

        /// <summary>Raises Click; a view with no Click handler does its own click action, if it has one.</summary>
        public virtual bool PerformClick()
        {
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
                return true;
            }
            if (DefaultClick != null)
            {
                DefaultClick();
                return true;
            }
            return false;
        }

        /// <summary>A touch reaching this view: Touch handlers first (Handled starts true), else OnTouchEvent.</summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (!Enabled) return false;
            if (Touch != null)
            {
                TouchEventArgs args = new TouchEventArgs(e);
                Touch(this, args);
                if (args.Handled) return true;
            }
            return OnTouchEvent(e);
        }

        /// <summary>A tap (the finger lifted) focuses a text field that has no focus, else clicks a clickable view.</summary>
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if ((e.Action & MotionEventActions.Mask) == MotionEventActions.Up)
            {
                if (FocusableInTouchMode && !HasFocus) RequestFocus();
                else if (Clickable) PerformClick();
            }
            return Clickable || FocusableInTouchMode;
        }

        protected virtual void OnDraw(Canvas canvas) { }

        internal void PerformDraw(Canvas canvas) => OnDraw(canvas);

        private int Size(bool width)
        {
            if (Visibility == ViewStates.Gone) return 0;
            if (LayoutParameters != null && (width ? LayoutParameters.Width : LayoutParameters.Height) >= 0)
            {
                return width ? LayoutParameters.Width : LayoutParameters.Height;
            }
            if (Parent is View parent) return parent.Size(width);
            return this is DecorView ? (width ? Host.ScreenWidth : Host.ScreenHeight) : 0;
        }

        public class FocusChangeEventArgs : EventArgs
        {
            internal FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }

            public bool HasFocus { get; }
        }

        public class TouchEventArgs : EventArgs
        {
            internal TouchEventArgs(MotionEvent e) { Event = e; }

            public MotionEvent Event { get; }

            public bool Handled { get; set; } = true;
        }
    }
}
