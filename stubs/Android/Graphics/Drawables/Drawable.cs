// Stands in for Android.Graphics.Drawables.Drawable: a piece of art from the app's resources (popup backgrounds).
// The art itself is a blank placeholder, so a Drawable carries nothing to draw.
namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }
}
