// Stands in for Android.Views.MotionEvent: a touch on the screen, with one position per finger (pointer ids are the
// pointers' indexes). Made by Host.Touch/Host.Tap, positions relative to the touched view.
namespace Android.Views
{
    public sealed class MotionEvent : Java.Lang.Object
    {
        private readonly float[] xs, ys;

        internal MotionEvent(View target, MotionEventActions action, float[] xs, float[] ys)
        {
            Target = target;
            Action = action;
            this.xs = xs;
            this.ys = ys;
        }

        /// <summary>The view the touch lands on.</summary>
        internal View Target { get; }

        internal int PointerCount => xs.Length;

        public MotionEventActions Action { get; }

        public float GetX() => xs[0];
        public float GetY() => ys[0];
        public float GetX(int pointerIndex) => xs[pointerIndex];
        public float GetY(int pointerIndex) => ys[pointerIndex];

        public int GetPointerId(int pointerIndex) => pointerIndex;

        public int FindPointerIndex(int pointerId) => pointerId >= 0 && pointerId < xs.Length ? pointerId : -1;
    }
}
