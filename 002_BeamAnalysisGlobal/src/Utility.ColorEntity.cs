namespace BeamAnalysisGlobal
{
    static partial class Utility
    {
        /// <summary>
        /// A named colour of the colour library.
        /// </summary>
        public class ColorEntity
        {
            #region Enums
            /// <summary>
            /// Which colours a pick may take: any, dark or light ones, or very dark or very light ones.
            /// </summary>
            public enum ColorKinds { All, Dark, Light, VeryDark, VeryLight }
            #endregion

            #region Variables
            public Android.Graphics.Color Value;
            public string Name;
            #endregion

            #region Constructors
            public ColorEntity(Android.Graphics.Color Value, string Name)
            {
                this.Value = Value;
                this.Name = Name;
            }
            #endregion

            #region Methods
            /// <summary>
            /// True when the colour's brightness is below the threshold (see the static IsDarkColor).
            /// </summary>
            public bool IsDarkColor(float Threshold)
            {
                return IsDarkColor(Value, Threshold);
            }

            /// <summary>
            /// True when the colour's perceived brightness (0.299 R + 0.587 G + 0.114 B, from 0 to 255)
            /// is below the threshold.
            /// </summary>
            public static bool IsDarkColor(Android.Graphics.Color Color, float Threshold = 128)
            {
                return 0.299f * Color.R + 0.587f * Color.G + 0.114f * Color.B < Threshold;
            }
            #endregion
        }
    }
}
