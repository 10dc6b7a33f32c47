using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using Android.Graphics;

namespace BeamAnalysisGlobal
{
    static partial class Utility
    {
        /// <summary>
        /// The record of what a view has drawn: each Add records a line, circle, arc or text by its
        /// grade and hands it back to be drawn at once, and a later frame replays the record instead
        /// of working the picture out again. Enumerating gives the High drawings, then the Low ones.
        /// </summary>
        public class Drawings : IEnumerable<IDrawing>
        {
            #region Variables
            /// <summary>
            /// Pens made from pen data, shared by every drawing recorded with the same data.
            /// </summary>
            private static readonly Dictionary<string, Paint> DataPens = new Dictionary<string, Paint>();

            public List<IDrawing> HighPriorityDrawings = new List<IDrawing>();
            public List<IDrawing> LowPriorityDrawings = new List<IDrawing>();
            #endregion

            #region Properties
            public int Count
            {
                get { return HighPriorityDrawings.Count + LowPriorityDrawings.Count; }
            }
            #endregion

            #region Recording
            /// <summary>
            /// Records the line from (X1,Y1) to (X2,Y2). PenData, when given, is the pen the line is
            /// replayed with when the view has no pen for PenID.
            /// </summary>
            public LineF Add(float X1, float Y1, float X2, float Y2, int PenID, DrawingGrades Grade, bool FixedStroke = false, string Tag = "", string PenData = "")
            {
                return Record(new LineF(X1, Y1, X2, Y2) { PenID = PenID, Priority = Grade, FixedStroke = FixedStroke, Tag = Tag, PenData = PenData });
            }

            /// <summary>
            /// Records the circle of the given radius about (CenterX,CenterY); HighQuality draws it with
            /// CurveQuality segments per quarter turn.
            /// </summary>
            public ArcF Add(float CenterX, float CenterY, float Radius, int PenID, DrawingGrades Grade, bool FixedStroke, bool HighQuality, int CurveQuality, string Tag = "", string PenData = "")
            {
                return Add(CreateBounds(CenterX, CenterY, Radius * 2, Radius * 2), 0, 360, PenID, Grade, FixedStroke, HighQuality, CurveQuality, Tag, PenData);
            }

            /// <summary>
            /// Records the arc of the ellipse within Oval from StartAngle, sweeping SweepAngle degrees.
            /// </summary>
            public ArcF Add(RectF Oval, float StartAngle, float SweepAngle, int PenID, DrawingGrades Grade, bool FixedStroke, bool HighQuality, int CurveQuality, string Tag = "", string PenData = "")
            {
                return Record(new ArcF(Oval, StartAngle, SweepAngle, HighQuality, CurveQuality) { PenID = PenID, Priority = Grade, FixedStroke = FixedStroke, Tag = Tag, PenData = PenData });
            }

            /// <summary>
            /// Records text (see TextF).
            /// </summary>
            public TextF Add(float CenterX, float CenterY, float AllowableWidth, string Text, float TextSize, int PenID, DrawingGrades Grade, string Tag = "",
                             bool Centralize = true, TypefaceStyle TextStyle = TypefaceStyle.Normal, bool Underline = false, bool StrikeThru = false, bool FixedStroke = false,
                             string PenData = "", TextF.DrawStyles DrawStyle = TextF.DrawStyles.Normal)
            {
                return Record(new TextF(CenterX, CenterY, AllowableWidth, Text, TextSize, PenID, Grade, Tag, Centralize, TextStyle, Underline, StrikeThru, FixedStroke, PenData, DrawStyle));
            }

            public void RemoveAll()
            {
                HighPriorityDrawings.Clear();
                LowPriorityDrawings.Clear();
            }

            private T Record<T>(T Drawing) where T : IDrawing
            {
                (Drawing.Priority == DrawingGrades.High ? HighPriorityDrawings : LowPriorityDrawings).Add(Drawing);
                return Drawing;
            }
            #endregion

            #region Pens
            /// <summary>
            /// The pen's colour, stroke width, style and anti-aliasing as pen data, from which a drawing
            /// recorded with it makes the same pen again.
            /// </summary>
            public static string ReadPenProperties(Paint Pen)
            {
                return ColorToString(Pen.Color) + "|" + Pen.StrokeWidth.ToString(CultureInfo.InvariantCulture) + "|" +
                       (Pen.GetStyle() == Paint.Style.Stroke ? "Stroke" : "FillAndStroke") + "|" + Pen.AntiAlias;
            }

            /// <summary>
            /// The pen to draw with: the given one, or when that is null the pen the pen data describes.
            /// </summary>
            internal static Paint PenOf(Paint Pen, string PenData)
            {
                if (Pen != null)
                {
                    return Pen;
                }

                if (!DataPens.TryGetValue(PenData, out Pen))
                {
                    string[] Properties = PenData.Split('|');
                    Pen = new Paint();
                    Pen.Color = ColorFromString(Properties[0]);
                    Pen.StrokeWidth = float.Parse(Properties[1], CultureInfo.InvariantCulture);
                    Pen.SetStyle(Properties[2] == "Stroke" ? Paint.Style.Stroke : Paint.Style.FillAndStroke);
                    Pen.AntiAlias = bool.Parse(Properties[3]);
                    DataPens.Add(PenData, Pen);
                }
                return Pen;
            }
            #endregion

            #region Enumeration
            public IEnumerator<IDrawing> GetEnumerator()
            {
                foreach (IDrawing Drawing in HighPriorityDrawings)
                {
                    yield return Drawing;
                }
                foreach (IDrawing Drawing in LowPriorityDrawings)
                {
                    yield return Drawing;
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
            #endregion
        }
    }
}
