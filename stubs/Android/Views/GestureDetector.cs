// Stands in for Android.Views.GestureDetector: turns touch events into taps, double taps, long presses and
// scrolls, with the platform's timings (a single tap is confirmed 300 ms after it, if no second tap came).
using System;
using Android.Content;
using Android.OS;

namespace Android.Views
{
    /// <summary>
    /// Unlike Android's GestureDetector, this one never calls OnFling or OnShowPress, so a fast
    /// swipe ends with scrolls only and no press feedback comes before a long press. Any second
    /// Down while a single tap is pending counts as a double tap, with no check of the distance
    /// between the two taps or of a minimum time between them, both of which Android checks.
    /// </summary>
    public class GestureDetector : Java.Lang.Object
    {
        private const int DoubleTapTimeout = 300;
        private const int LongPressTimeout = 500;
        private const float TouchSlop = 8f;

        private readonly IOnGestureListener listener;
        private readonly IOnDoubleTapListener doubleTapListener;
        private MotionEvent down;
        private float lastX, lastY;
        private bool stillDown, moved, longPressed, inDoubleTap, tapPending;
        private int pressCount, tapCount;

        public GestureDetector(Context context, IOnGestureListener listener)
        {
            this.listener = listener;
            doubleTapListener = listener as IOnDoubleTapListener;
        }

        public bool OnTouchEvent(MotionEvent e)
        {
            switch (e.Action & MotionEventActions.Mask)
            {
                case MotionEventActions.Down:
                    bool handled = false;
                    if (tapPending)
                    {
                        tapPending = false;
                        inDoubleTap = true;
                        handled |= doubleTapListener.OnDoubleTap(down);
                        handled |= doubleTapListener.OnDoubleTapEvent(e);
                    }
                    down = e;
                    lastX = e.GetX();
                    lastY = e.GetY();
                    stillDown = true;
                    moved = longPressed = false;
                    int press = ++pressCount;
                    Looper.Post(() =>
                    {
                        if (press == pressCount && stillDown && !moved && !inDoubleTap)
                        {
                            longPressed = true;
                            listener.OnLongPress(down);
                        }
                    }, LongPressTimeout);
                    return listener.OnDown(e) | handled;

                case MotionEventActions.Move:
                    if (!stillDown) return false;
                    if (inDoubleTap) return doubleTapListener.OnDoubleTapEvent(e);
                    if (!moved && Math.Abs(e.GetX() - down.GetX()) <= TouchSlop && Math.Abs(e.GetY() - down.GetY()) <= TouchSlop) return false;
                    moved = true;
                    bool scrolled = listener.OnScroll(down, e, lastX - e.GetX(), lastY - e.GetY());
                    lastX = e.GetX();
                    lastY = e.GetY();
                    return scrolled;

                case MotionEventActions.Up:
                    stillDown = false;
                    if (inDoubleTap)
                    {
                        inDoubleTap = false;
                        return doubleTapListener.OnDoubleTapEvent(e);
                    }
                    if (moved || longPressed) return false;
                    if (doubleTapListener != null)
                    {
                        MotionEvent tap = down;
                        int count = ++tapCount;
                        tapPending = true;
                        Looper.Post(() =>
                        {
                            if (count == tapCount && tapPending)
                            {
                                tapPending = false;
                                doubleTapListener.OnSingleTapConfirmed(tap);
                            }
                        }, DoubleTapTimeout);
                    }
                    return listener.OnSingleTapUp(e);

                case MotionEventActions.Cancel:
                    stillDown = inDoubleTap = tapPending = false;
                    return false;
            }
            return false;
        }

        public interface IOnGestureListener
        {
            bool OnDown(MotionEvent e);
            bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
            void OnLongPress(MotionEvent e);
            bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
            void OnShowPress(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
        }

        public interface IOnDoubleTapListener
        {
            bool OnDoubleTap(MotionEvent e);
            bool OnDoubleTapEvent(MotionEvent e);
            bool OnSingleTapConfirmed(MotionEvent e);
        }
    }
}
