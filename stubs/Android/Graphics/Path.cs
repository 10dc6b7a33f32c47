// Stands in for Android.Graphics.Path: an outline of straight segments, handed on to a SkiaSharp SKPath.
using SkiaSharp;

namespace Android.Graphics
{
    public class Path : Java.Lang.Object
    {
        internal readonly SKPath SkPath = new SKPath();

        public void MoveTo(float x, float y) => SkPath.MoveTo(x, y);

        public void LineTo(float x, float y) => SkPath.LineTo(x, y);

        public void Close() => SkPath.Close();
    }
}
