// Stands in for Android.Graphics.Color: a 32-bit ARGB colour value with the named colours the app uses.
using SkiaSharp;

namespace Android.Graphics
{
    /// <summary>
    /// Packs alpha, red, green and blue into one unsigned 32-bit value, keeping only the low eight
    /// bits of each part, in the ARGB order that SkiaSharp's SKColor reads.
    /// </summary>
    public struct Color
    {
        private readonly uint argb;

        public Color(int argb) { this.argb = (uint)argb; }

        public Color(int r, int g, int b) : this(r, g, b, 255) { }

        public Color(int r, int g, int b, int a)
        {
            argb = ((uint)(a & 0xFF) << 24) | ((uint)(r & 0xFF) << 16) | ((uint)(g & 0xFF) << 8) | (uint)(b & 0xFF);
        }

        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;

        public int ToArgb() => (int)argb;

        public static bool operator ==(Color left, Color right) => left.argb == right.argb;
        public static bool operator !=(Color left, Color right) => left.argb != right.argb;
        public override bool Equals(object obj) => obj is Color other && other.argb == argb;
        public override int GetHashCode() => (int)argb;

        internal SKColor ToSKColor() => new SKColor(argb);

        public static Color Black => new Color(0, 0, 0);
        public static Color DarkGray => new Color(169, 169, 169);
        public static Color DimGray => new Color(105, 105, 105);
        public static Color Gainsboro => new Color(220, 220, 220);
        public static Color GhostWhite => new Color(248, 248, 255);
        public static Color Gray => new Color(128, 128, 128);
        public static Color LightGray => new Color(211, 211, 211);
        public static Color Red => new Color(255, 0, 0);
        public static Color White => new Color(255, 255, 255);
    }
}
