// Stands in for Android.Views.MotionEventActions: what a touch event is (the finger down, moving, up...).
namespace Android.Views
{
    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
        PointerDown = 5,
        PointerUp = 6,
        PointerIndexShift = 8,
        Mask = 0xff,
        PointerIndexMask = 0xff00,
    }
}
