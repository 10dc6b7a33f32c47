// Stands in for Android.Graphics.Canvas: the drawing calls, handed on to a SkiaSharp SKCanvas.
// new Canvas(Bitmap) draws into the bitmap (the host draws a View this way); new Canvas() draws nowhere
// (a sink, as the app uses it).
using SkiaSharp;

namespace Android.Graphics
{
    public class Canvas : Java.Lang.Object
    {
        private readonly SKCanvas skCanvas;

        public Canvas() : this(new SKNoDrawCanvas(0, 0), 0, 0) { }

        public Canvas(Bitmap bitmap) : this(new SKCanvas(bitmap.SkBitmap), bitmap.SkBitmap.Width, bitmap.SkBitmap.Height) { }

        private Canvas(SKCanvas skCanvas, int width, int height)
        {
            this.skCanvas = skCanvas;
            Width = width;
            Height = height;
        }

        public int Width { get; }
        public int Height { get; }

        protected override void Dispose(bool disposing)
        {
            if (disposing) skCanvas.Dispose();
        }

        #region Transforms
        public int Save() => skCanvas.Save();

        public void Restore() => skCanvas.Restore();

        public void Translate(float dx, float dy) => skCanvas.Translate(dx, dy);

        public void Scale(float sx, float sy, float px, float py) => skCanvas.Scale(sx, sy, px, py);
        #endregion

        #region Drawing
        /// <summary>Fills the whole drawing area with the paint.</summary>
        public void DrawPaint(Paint paint) => skCanvas.DrawPaint(paint.SkPaint);

        public void DrawLine(float startX, float startY, float stopX, float stopY, Paint paint)
        {
            skCanvas.DrawLine(startX, startY, stopX, stopY, paint.SkPaint);
        }

        public void DrawPath(Path path, Paint paint) => skCanvas.DrawPath(path.SkPath, paint.SkPaint);

        /// <summary>Draws text with its left end at x and its baseline at y, underlined or struck through as the paint says.</summary>
        public void DrawText(string text, float x, float y, Paint paint)
        {
            skCanvas.DrawText(text, x, y, SKTextAlign.Left, paint.SkFont, paint.SkPaint);
            if (paint.UnderlineText || paint.StrikeThruText)
            {
                float width = paint.MeasureText(text), size = paint.TextSize;
                using (SKPaint linePaint = paint.SkPaint.Clone())
                {
                    linePaint.Style = SKPaintStyle.Stroke;
                    linePaint.StrokeWidth = size / 18f;
                    if (paint.UnderlineText) skCanvas.DrawLine(x, y + size / 9f, x + width, y + size / 9f, linePaint);
                    if (paint.StrikeThruText) skCanvas.DrawLine(x, y - size * 0.3f, x + width, y - size * 0.3f, linePaint);
                }
            }
        }
        #endregion
    }
}
