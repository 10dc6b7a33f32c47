// Stands in for Android.Views.ViewGroup: a view holding child views.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Android.Views
{
    /// <summary>
    /// Adding or removing a child runs no measure or layout pass here, unlike in Android, where it
    /// requests one.
    /// </summary>
    public abstract class ViewGroup : View, IViewParent
    {
        private readonly List<View> children = new List<View>();

        protected ViewGroup(Context context) : base(context) { }

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

        public void AddView(View child) => AddView(child, children.Count);

        internal void AddView(View child, int index)
        {
            if (child.Parent != null)
            {
                // Android throws Java.Lang.IllegalStateException here, which a handler for
                // InvalidOperationException would not catch, and the reverse is also true.
                throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            children.Insert(index, child);
            child.Parent = this;
            if (child.LayoutParameters == null) child.LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
            if (child.FocusedDescendant != null)
            {
                View root = Root;
                if (root.FocusedDescendant == null) root.FocusedDescendant = child.FocusedDescendant;
                child.FocusedDescendant = null;
            }
            Host.ScheduleFrame();
        }

        /// <summary>Takes the child out; if the focus was inside it, no view of the tree has the focus any more.</summary>
        public void RemoveView(View view)
        {
            View root = Root;
            if (!children.Remove(view)) return;
            if (root.FocusedDescendant != null && view.Find(v => v == root.FocusedDescendant) != null) root.FocusedDescendant = null;
            view.Parent = null;
            Host.ScheduleFrame();
        }

        internal void RemoveAllViews()
        {
            foreach (View child in children.ToArray()) RemoveView(child);
        }

        internal IReadOnlyList<View> Children => children.ToArray();

        /// <summary>Where a child's left edge lies: at the group's, as there is no layout pass.</summary>
        internal virtual int ChildLeft(View child) => 0;

        internal override View Find(Predicate<View> match)
        {
            if (match(this)) return this;
            foreach (View child in children)
            {
                View found = child.Find(match);
                if (found != null) return found;
            }
            return null;
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }
    }
}
