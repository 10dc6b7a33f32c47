// Stands in for Android.Views.Animations.TranslateAnimation: a view sliding from one place to another.
namespace Android.Views.Animations
{
    public class TranslateAnimation : Animation
    {
        public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta) { }
    }
}
