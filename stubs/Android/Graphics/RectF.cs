// Stands in for Android.Graphics.RectF: a rectangle with float edges.
namespace Android.Graphics
{
    public class RectF : Java.Lang.Object
    {
        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }

        public RectF() { }

        public RectF(float left, float top, float right, float bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        /// <summary>True when the rectangle has no area (Left &gt;= Right or Top &gt;= Bottom).</summary>
        public bool IsEmpty => Left >= Right || Top >= Bottom;

        public float Width() => Right - Left;
        public float Height() => Bottom - Top;
        public float CenterX() => (Left + Right) * 0.5f;
        public float CenterY() => (Top + Bottom) * 0.5f;
    }
}
