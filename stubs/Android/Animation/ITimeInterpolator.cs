// Stands in for Android.Animation.ITimeInterpolator: an animation's pace.
namespace Android.Animation
{
    public interface ITimeInterpolator
    {
    }
}
