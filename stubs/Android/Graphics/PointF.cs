// Stands in for Android.Graphics.PointF: a point with float coordinates.
namespace Android.Graphics
{
    public class PointF : Java.Lang.Object
    {
        public float X { get; set; }
        public float Y { get; set; }

        public PointF() { }

        public PointF(float x, float y)
        {
            X = x;
            Y = y;
        }
    }
}
