// Stands in for Android.Animation.ObjectAnimator: animates a property of an object (e.g. a view's "scaleX").
namespace Android.Animation
{
    public sealed class ObjectAnimator : Animator
    {
        private ObjectAnimator() { }

        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values) => new ObjectAnimator();
    }
}
