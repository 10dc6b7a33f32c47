using System;
using System.Collections.Generic;

using Android.Graphics;

namespace BeamAnalysisGlobal
{
    static partial class Utility
    {
        #region Proportions
        /// <summary>
        /// The value that stands to BaseProportion as Value stands to BaseValue
        /// (BaseProportion x Value / BaseValue); for example Proportions(5, 1, 10) is 2.
        /// </summary>
        public static float Proportions(float BaseValue, float BaseProportion, float Value)
        {
            return BaseProportion * Value / BaseValue;
        }
        #endregion

        #region Bounds
        /// <summary>
        /// The bounds grown to take in the point. A new RectF() (all edges 0) counts as no bounds yet,
        /// and takes the point as it is.
        /// </summary>
        public static RectF UpdateBounds(RectF Bounds, float X, float Y)
        {
            return Union(Bounds, X, Y, X, Y);
        }

        public static RectF UpdateBounds(RectF Bounds, PointF Point)
        {
            return Union(Bounds, Point.X, Point.Y, Point.X, Point.Y);
        }

        /// <summary>
        /// The bounds grown to take in the line.
        /// </summary>
        public static RectF UpdateBounds(RectF Bounds, LineF Line)
        {
            return Union(Bounds, Math.Min(Line.X1, Line.X2), Math.Min(Line.Y1, Line.Y2), Math.Max(Line.X1, Line.X2), Math.Max(Line.Y1, Line.Y2));
        }

        public static RectF UpdateBounds(RectF Bounds, List<LineF> Lines)
        {
            foreach (LineF Line in Lines)
            {
                Bounds = UpdateBounds(Bounds, Line);
            }
            return Bounds;
        }

        /// <summary>
        /// The bounds grown to take in the region; a region with all edges 0 (no bounds) adds nothing.
        /// </summary>
        public static RectF UpdateBounds(RectF Bounds, RectF Region)
        {
            if (IsUnset(Region))
            {
                return Bounds;
            }
            return Union(Bounds, Region.Left, Region.Top, Region.Right, Region.Bottom);
        }

        /// <summary>
        /// The bounds grown to take in the region of the given width and height centred on (CenterX,CenterY).
        /// </summary>
        public static RectF UpdateBounds(RectF Bounds, float CenterX, float CenterY, float Width, float Height)
        {
            return Union(Bounds, CenterX - Width / 2, CenterY - Height / 2, CenterX + Width / 2, CenterY + Height / 2);
        }

        /// <summary>
        /// The bounds grown (or, for a negative value, shrunk) by Percent of their width and height,
        /// about the same centre; for example 20 makes them 1.2 times as wide and as high.
        /// </summary>
        public static RectF ResizeBounds(RectF Bounds, float Percent)
        {
            return ResizeBounds(Bounds, Percent, Percent);
        }

        /// <summary>
        /// The bounds grown (or, for negative values, shrunk) by PercentX of their width and PercentY of
        /// their height, about the same centre.
        /// </summary>
        public static RectF ResizeBounds(RectF Bounds, float PercentX, float PercentY)
        {
            float GrowX = Bounds.Width() * PercentX / 200;
            float GrowY = Bounds.Height() * PercentY / 200;
            return new RectF(Bounds.Left - GrowX, Bounds.Top - GrowY, Bounds.Right + GrowX, Bounds.Bottom + GrowY);
        }

        /// <summary>
        /// The bounds of the given width and height centred on (CenterX,CenterY).
        /// </summary>
        public static RectF CreateBounds(float CenterX, float CenterY, float Width, float Height)
        {
            return new RectF(CenterX - Width / 2, CenterY - Height / 2, CenterX + Width / 2, CenterY + Height / 2);
        }

        /// <summary>
        /// True when an edge is not a finite number, as from plotting a result that divides by zero.
        /// </summary>
        public static bool IsBoundsInvalid(RectF Bounds)
        {
            return !float.IsFinite(Bounds.Left) || !float.IsFinite(Bounds.Top) || !float.IsFinite(Bounds.Right) || !float.IsFinite(Bounds.Bottom);
        }

        /// <summary>
        /// True when the two bounds meet (edges included) once each is grown by PercentX of its width
        /// and PercentY of its height (see ResizeBounds).
        /// </summary>
        public static bool BoundsIntersecting(RectF First, RectF Second, float PercentX, float PercentY)
        {
            float FirstX = First.Width() * PercentX / 200, FirstY = First.Height() * PercentY / 200;
            float SecondX = Second.Width() * PercentX / 200, SecondY = Second.Height() * PercentY / 200;
            return First.Left - FirstX <= Second.Right + SecondX && Second.Left - SecondX <= First.Right + FirstX &&
                   First.Top - FirstY <= Second.Bottom + SecondY && Second.Top - SecondY <= First.Bottom + FirstY;
        }

        private static bool IsUnset(RectF Bounds)
        {
            return Bounds.Left == 0 && Bounds.Top == 0 && Bounds.Right == 0 && Bounds.Bottom == 0;
        }

        private static RectF Union(RectF Bounds, float Left, float Top, float Right, float Bottom)
        {
            if (IsUnset(Bounds))
            {
                return new RectF(Left, Top, Right, Bottom);
            }
            return new RectF(Math.Min(Bounds.Left, Left), Math.Min(Bounds.Top, Top), Math.Max(Bounds.Right, Right), Math.Max(Bounds.Bottom, Bottom));
        }
        #endregion

        #region Points
        /// <summary>
        /// The point at Radius from (CenterX,CenterY) in the direction Angle, in degrees clockwise on
        /// screen (Y downwards) from the positive X axis.
        /// </summary>
        public static PointF PointFromRadius(float CenterX, float CenterY, float Radius, double Angle)
        {
            double Radians = Angle * Math.PI / 180;
            return new PointF(CenterX + (float)(Radius * Math.Cos(Radians)), CenterY + (float)(Radius * Math.Sin(Radians)));
        }

        /// <summary>
        /// The point (X,Y) turned by Angle degrees, clockwise on screen, about (CenterX,CenterY).
        /// </summary>
        public static PointF RotateCenter(float CenterX, float CenterY, float X, float Y, float Angle)
        {
            double Radians = Angle * Math.PI / 180;
            float DX = X - CenterX, DY = Y - CenterY;
            return new PointF(CenterX + (float)(DX * Math.Cos(Radians) - DY * Math.Sin(Radians)), CenterY + (float)(DX * Math.Sin(Radians) + DY * Math.Cos(Radians)));
        }
        #endregion

        #region Grid
        /// <summary>
        /// How FitToGrid moves a value onto the grid: Normal takes the nearest grid line.
        /// </summary>
        public enum FitToGridTypes { Normal }

        /// <summary>
        /// The value moved onto the grid whose lines lie Spacing apart from Origin; a spacing of 0
        /// leaves the value as it is.
        /// </summary>
        public static float FitToGrid(float Origin, float Value, float Spacing, FitToGridTypes FitType)
        {
            if (Spacing == 0)
            {
                return Value;
            }
            return Origin + (float)Math.Round((Value - Origin) / Spacing) * Spacing;
        }
        #endregion
    }
}
