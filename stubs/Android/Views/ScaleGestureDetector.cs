// Stands in for Android.Views.ScaleGestureDetector: turns two-finger touches into pinch scaling.
using System;
using Android.Content;

namespace Android.Views
{
    /// <summary>
    /// Unlike Android's detector, scaling begins at the first event with two fingers, with no
    /// minimum span or slop. The span is the distance between the first two fingers only, where
    /// Android averages it over all of them.
    /// </summary>
    public class ScaleGestureDetector : Java.Lang.Object
    {
        private readonly IOnScaleGestureListener listener;
        private float previousSpan, currentSpan;

        public ScaleGestureDetector(Context context, IOnScaleGestureListener listener) { this.listener = listener; }

        public bool IsInProgress { get; private set; }

        /// <summary>The distance between the fingers now over that at the last scale step.</summary>
        public float ScaleFactor => previousSpan > 0 ? currentSpan / previousSpan : 1f;

        public bool OnTouchEvent(MotionEvent e)
        {
            MotionEventActions action = e.Action & MotionEventActions.Mask;
            if (action == MotionEventActions.Up || action == MotionEventActions.Cancel || action == MotionEventActions.PointerUp)
            {
                if (IsInProgress) listener.OnScaleEnd(this);
                IsInProgress = false;
                previousSpan = currentSpan = 0;
                return true;
            }
            if (e.PointerCount < 2) return true;

            currentSpan = (float)Math.Sqrt(Math.Pow(e.GetX(1) - e.GetX(0), 2) + Math.Pow(e.GetY(1) - e.GetY(0), 2));
            if (!IsInProgress)
            {
                previousSpan = currentSpan;
                IsInProgress = listener.OnScaleBegin(this);
            }
            else if (action == MotionEventActions.Move && listener.OnScale(this))
            {
                previousSpan = currentSpan;
            }
            return true;
        }

        public interface IOnScaleGestureListener
        {
            bool OnScale(ScaleGestureDetector detector);
            bool OnScaleBegin(ScaleGestureDetector detector);
            void OnScaleEnd(ScaleGestureDetector detector);
        }

        public class SimpleOnScaleGestureListener : Java.Lang.Object, IOnScaleGestureListener
        {
            public virtual bool OnScale(ScaleGestureDetector detector) => false;

            public virtual bool OnScaleBegin(ScaleGestureDetector detector) => true;

            public virtual void OnScaleEnd(ScaleGestureDetector detector) { }
        }
    }
}
