// Stands in for Android.Views.Animations.Animation: a view's movement; nothing moves here, it is only kept.
namespace Android.Views.Animations
{
    public abstract class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
    }
}
