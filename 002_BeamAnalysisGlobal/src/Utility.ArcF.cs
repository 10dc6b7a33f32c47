using System;

using Android.Graphics;

namespace BeamAnalysisGlobal
{
    static partial class Utility
    {
        /// <summary>
        /// A circle, or an arc of the ellipse within an oval, recorded in a Drawings list. Angles are in
        /// degrees, clockwise on screen from the positive X axis, as PointFromRadius takes them. The curve
        /// is drawn as a run of straight segments: a fixed number per quarter turn on screen, or the
        /// recorded curve quality when drawing in high quality (for exported pictures).
        /// </summary>
        public class ArcF : IDrawing
        {
            #region Constants
            private const int ScreenCurveQuality = 8;
            #endregion

            #region Properties
            public RectF Oval { get; }
            public float StartAngle { get; }
            public float SweepAngle { get; }

            public int PenID { get; internal set; }
            public string Tag { get; internal set; } = "";
            public DrawingGrades Priority { get; internal set; } = DrawingGrades.High;
            internal bool FixedStroke { get; set; }
            internal string PenData { get; set; } = "";

            private readonly int Segments;
            private Path Outline;
            #endregion

            #region Constructors
            /// <summary>
            /// The arc from StartAngle sweeping SweepAngle degrees; a sweep of a whole turn or more
            /// gives the closed ellipse. CurveQuality is the number of segments per quarter turn used
            /// when HighQuality is set.
            /// </summary>
            public ArcF(RectF Oval, float StartAngle, float SweepAngle, bool HighQuality, int CurveQuality)
            {
                this.Oval = new RectF(Oval.Left, Oval.Top, Oval.Right, Oval.Bottom);
                this.StartAngle = StartAngle;
                this.SweepAngle = SweepAngle;
                Segments = Math.Max(1, (int)Math.Ceiling(Math.Abs(SweepAngle) / 90f * (HighQuality ? CurveQuality : ScreenCurveQuality)));
            }
            #endregion

            #region Methods
            public DrawingTypes Type()
            {
                return DrawingTypes.Arc;
            }

            public bool IsVisible(RectF VisibleBounds)
            {
                return BoundsIntersecting(Oval, VisibleBounds, 0, 0);
            }

            public void Draw(Canvas DrawingCanvas, Paint Pen, float ScaleFactor = 1)
            {
                if (Outline == null)
                {
                    Outline = new Path();
                    for (int i = 0; i <= Segments; i++)
                    {
                        double Angle = (StartAngle + SweepAngle * i / Segments) * Math.PI / 180;
                        float X = Oval.CenterX() + (float)(Oval.Width() / 2 * Math.Cos(Angle));
                        float Y = Oval.CenterY() + (float)(Oval.Height() / 2 * Math.Sin(Angle));
                        if (i == 0)
                        {
                            Outline.MoveTo(X, Y);
                        }
                        else
                        {
                            Outline.LineTo(X, Y);
                        }
                    }

                    if (Math.Abs(SweepAngle) >= 360)
                    {
                        Outline.Close();
                    }
                }

                Pen = Drawings.PenOf(Pen, PenData);
                float StrokeWidth = Pen.StrokeWidth;
                if (FixedStroke)
                {
                    Pen.StrokeWidth = StrokeWidth / ScaleFactor;
                }

                DrawingCanvas.DrawPath(Outline, Pen);
                Pen.StrokeWidth = StrokeWidth;
            }

            public void DrawLimited(RectF VisibleBounds, Canvas DrawingCanvas, Paint Pen, float ScaleFactor = 1)
            {
                if (IsVisible(VisibleBounds))
                {
                    Draw(DrawingCanvas, Pen, ScaleFactor);
                }
            }
            #endregion
        }
    }
}
