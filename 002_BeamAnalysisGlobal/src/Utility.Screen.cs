using System;

using Android.App;
using Android.Content;
using Android.Util;

namespace BeamAnalysisGlobal
{
    static partial class Utility
    {
        #region Screen
        /// <summary>
        /// The length in device-independent pixels (dp) as screen pixels.
        /// </summary>
        public static int ToPixels(int DIP)
        {
            return (int)Math.Round(DIP * Application.Context.Resources.DisplayMetrics.Density);
        }

        /// <summary>
        /// The height of the screen, in screen pixels when InPixels is set, else in dp.
        /// </summary>
        public static int ScreenHeight(bool InPixels)
        {
            DisplayMetrics Metrics = Application.Context.Resources.DisplayMetrics;
            return InPixels ? Metrics.HeightPixels : (int)Math.Round(Metrics.HeightPixels / Metrics.Density);
        }

        /// <summary>
        /// The screen's size in pixels as text, "WIDTHxHEIGHT".
        /// </summary>
        public static string ScreenSize(Context Context)
        {
            DisplayMetrics Metrics = Context.Resources.DisplayMetrics;
            return Metrics.WidthPixels + "x" + Metrics.HeightPixels;
        }

        /// <summary>
        /// True when the screen, as the context sees it now, is at least as high as it is wide.
        /// </summary>
        public static bool IsPotriatMode(Context Context)
        {
            DisplayMetrics Metrics = Context.Resources.DisplayMetrics;
            return Metrics.HeightPixels >= Metrics.WidthPixels;
        }

        public static bool IsLandscapeMode(Context Context)
        {
            return !IsPotriatMode(Context);
        }
        #endregion
    }
}
