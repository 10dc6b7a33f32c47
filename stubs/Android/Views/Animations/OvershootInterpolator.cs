// Stands in for Android.Views.Animations.OvershootInterpolator: an animation's pace that passes its end and comes back.
using Android.Animation;

namespace Android.Views.Animations
{
    public class OvershootInterpolator : Java.Lang.Object, ITimeInterpolator
    {
        public OvershootInterpolator(float tension) { }
    }
}
