// Stands in for Android.Graphics.Typeface: a font face, handed on to a SkiaSharp SKTypeface.
using SkiaSharp;

namespace Android.Graphics
{
    public class Typeface : Java.Lang.Object
    {
        internal readonly SKTypeface SkTypeface;

        private Typeface(SKTypeface skTypeface) { SkTypeface = skTypeface; }

        public static Typeface Default { get; } = new Typeface(SKTypeface.Default);

        /// <summary>The face of <paramref name="family"/> (or the default face) in the given style.</summary>
        public static Typeface Create(Typeface family, TypefaceStyle style)
        {
            SKFontStyle fontStyle = new SKFontStyle(
                (style & TypefaceStyle.Bold) != 0 ? SKFontStyleWeight.Bold : SKFontStyleWeight.Normal,
                SKFontStyleWidth.Normal,
                (style & TypefaceStyle.Italic) != 0 ? SKFontStyleSlant.Italic : SKFontStyleSlant.Upright);
            return new Typeface(SKTypeface.FromFamilyName((family ?? Default).SkTypeface.FamilyName, fontStyle) ?? SKTypeface.Default);
        }
    }
}
