// Stands in for Android.Graphics.Bitmap: a picture in memory, handed on to a SkiaSharp SKBitmap;
// Compress writes it out as a real PNG.
using System.IO;
using SkiaSharp;

namespace Android.Graphics
{
    public class Bitmap : Java.Lang.Object
    {
        internal readonly SKBitmap SkBitmap;

        private Bitmap(SKBitmap skBitmap) { SkBitmap = skBitmap; }

        /// <summary>A new bitmap of the given size, every pixel transparent.</summary>
        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            SKBitmap skBitmap = new SKBitmap(new SKImageInfo(width, height, config.SkColorType, SKAlphaType.Premul));
            skBitmap.Erase(SKColors.Transparent);
            return new Bitmap(skBitmap);
        }

        /// <summary>Writes the bitmap to <paramref name="stream"/> in the given format; false if it could not be encoded.</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            return SkBitmap.Encode(stream, format.SkFormat, quality);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) SkBitmap.Dispose();
        }

        /// <summary>Stands in for Android.Graphics.Bitmap.Config: how a bitmap stores its pixels.</summary>
        public sealed class Config : Java.Lang.Object
        {
            internal readonly SKColorType SkColorType;

            private Config(SKColorType skColorType) { SkColorType = skColorType; }

            public static Config Argb8888 { get; } = new Config(SKImageInfo.PlatformColorType);
        }

        /// <summary>Stands in for Android.Graphics.Bitmap.CompressFormat: the file format Compress writes.</summary>
        public sealed class CompressFormat : Java.Lang.Object
        {
            internal readonly SKEncodedImageFormat SkFormat;

            private CompressFormat(SKEncodedImageFormat skFormat) { SkFormat = skFormat; }

            public static CompressFormat Png { get; } = new CompressFormat(SKEncodedImageFormat.Png);
        }
    }
}
