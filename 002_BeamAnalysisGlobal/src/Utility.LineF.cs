using System;

using Android.Graphics;

namespace BeamAnalysisGlobal
{
    static partial class Utility
    {
        /// <summary>
        /// A straight line from (X1,Y1) to (X2,Y2) in drawing units. It serves both as geometry (built
        /// already turned by an angle about a centre) and as a line recorded in a Drawings list.
        /// </summary>
        public class LineF : IDrawing
        {
            #region Properties
            public float X1 { get; set; }
            public float Y1 { get; set; }
            public float X2 { get; set; }
            public float Y2 { get; set; }

            public int PenID { get; internal set; }
            public string Tag { get; internal set; } = "";
            public DrawingGrades Priority { get; internal set; } = DrawingGrades.High;

            /// <summary>
            /// When set, the stroke keeps its thickness on screen whatever the zoom.
            /// </summary>
            internal bool FixedStroke { get; set; }

            /// <summary>
            /// The pen the line is drawn with when no pen is given (see Drawings.ReadPenProperties).
            /// </summary>
            internal string PenData { get; set; } = "";
            #endregion

            #region Constructors
            public LineF() { }

            /// <summary>
            /// The line from (X1,Y1) to (X2,Y2), turned by Angle degrees (clockwise on screen) about
            /// (CenterX,CenterY).
            /// </summary>
            public LineF(float X1, float Y1, float X2, float Y2, float Angle = 0, float CenterX = 0, float CenterY = 0, string Tag = "")
            {
                this.X1 = X1;
                this.Y1 = Y1;
                this.X2 = X2;
                this.Y2 = Y2;
                this.Tag = Tag;

                if (Angle != 0)
                {
                    Rotate(Angle, CenterX, CenterY);
                }
            }

            public LineF(PointF Start, PointF End, float Angle, float CenterX, float CenterY) : this(Start.X, Start.Y, End.X, End.Y, Angle, CenterX, CenterY) { }
            #endregion

            #region Methods
            /// <summary>
            /// Turns both ends by Angle degrees (clockwise on screen) about (CenterX,CenterY).
            /// </summary>
            public void Rotate(float Angle, float CenterX, float CenterY)
            {
                PointF Start = RotateCenter(CenterX, CenterY, X1, Y1, Angle);
                PointF End = RotateCenter(CenterX, CenterY, X2, Y2, Angle);
                X1 = Start.X;
                Y1 = Start.Y;
                X2 = End.X;
                Y2 = End.Y;
            }

            public DrawingTypes Type()
            {
                return DrawingTypes.Line;
            }

            public bool IsVisible(RectF VisibleBounds)
            {
                return Math.Min(X1, X2) <= VisibleBounds.Right && Math.Max(X1, X2) >= VisibleBounds.Left &&
                       Math.Min(Y1, Y2) <= VisibleBounds.Bottom && Math.Max(Y1, Y2) >= VisibleBounds.Top;
            }

            public void Draw(Canvas DrawingCanvas, Paint Pen, float ScaleFactor = 1)
            {
                Pen = Drawings.PenOf(Pen, PenData);
                float StrokeWidth = Pen.StrokeWidth;
                if (FixedStroke)
                {
                    Pen.StrokeWidth = StrokeWidth / ScaleFactor;
                }

                DrawingCanvas.DrawLine(X1, Y1, X2, Y2, Pen);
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
