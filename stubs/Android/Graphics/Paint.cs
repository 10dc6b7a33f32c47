// Stands in for Android.Graphics.Paint: the colour, stroke and text settings a Canvas draws with,
// handed on to a SkiaSharp SKPaint (colour, stroke, style, anti-alias) and SKFont (text size, typeface).
using SkiaSharp;

namespace Android.Graphics
{
    public class Paint : Java.Lang.Object
    {
        internal readonly SKPaint SkPaint = new SKPaint();
        // Linear, unhinted metrics: the app draws text at sizes of a fraction of a unit on a scaled canvas.
        internal readonly SKFont SkFont = new SKFont { Subpixel = true, LinearMetrics = true, Hinting = SKFontHinting.None };

        private Color color = Color.Black;
        private Style style = Style.Fill;

        #region Colour and Stroke
        public bool AntiAlias
        {
            get => SkPaint.IsAntialias;
            set => SkPaint.IsAntialias = value;
        }

        public Color Color
        {
            get => color;
            set
            {
                color = value;
                SkPaint.Color = value.ToSKColor();
            }
        }

        public float StrokeWidth
        {
            get => SkPaint.StrokeWidth;
            set => SkPaint.StrokeWidth = value;
        }

        public Style GetStyle() => style;

        public void SetStyle(Style style)
        {
            this.style = style;
            SkPaint.Style = style.SkStyle;
        }
        #endregion

        #region Text
        public float TextSize
        {
            get => SkFont.Size;
            set => SkFont.Size = value;
        }

        public bool UnderlineText { get; set; }
        public bool StrikeThruText { get; set; }

        public Typeface SetTypeface(Typeface typeface)
        {
            SkFont.Typeface = typeface?.SkTypeface;
            return typeface;
        }

        /// <summary>The advance width of <paramref name="text"/> at the current text size and typeface.</summary>
        public float MeasureText(string text) => SkFont.MeasureText(text, SkPaint);
        #endregion

        /// <summary>Stands in for Android.Graphics.Paint.Style: fill, stroke or both.</summary>
        public sealed class Style : Java.Lang.Object
        {
            internal readonly SKPaintStyle SkStyle;

            private Style(SKPaintStyle skStyle) { SkStyle = skStyle; }

            public static Style Fill { get; } = new Style(SKPaintStyle.Fill);
            public static Style Stroke { get; } = new Style(SKPaintStyle.Stroke);
            public static Style FillAndStroke { get; } = new Style(SKPaintStyle.StrokeAndFill);
        }
    }
}
