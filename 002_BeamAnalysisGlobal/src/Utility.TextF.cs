using System;
using System.Linq;

using Android.Graphics;

namespace BeamAnalysisGlobal
{
    static partial class Utility
    {
        /// <summary>
        /// Text in drawing units, recorded in a Drawings list or used alone to measure text. The text
        /// is centred vertically on CenterY and, when centralized, horizontally on CenterX (otherwise it
        /// starts at CenterX). It may hold several lines. The draw style says what happens to text
        /// wider than its allowable width.
        /// </summary>
        public class TextF : IDrawing
        {
            #region Enums
            /// <summary>
            /// Normal draws text at its size whatever its width. FitDown shrinks wider text to the
            /// allowable width. IgnoreUnfit leaves wider text out. FitDownIgnore shrinks wider text, but
            /// leaves it out when it would have to shrink to less than half its size.
            /// </summary>
            public enum DrawStyles { Normal, FitDown, IgnoreUnfit, FitDownIgnore }

            /// <summary>
            /// How text at its full size fits its allowable width: it Fits; it is SomewhatTooWide when
            /// the draw style can still shrink it to fit; it is TooWide when the style cannot; and the
            /// width is TooTight when not even ".." fits in it.
            /// </summary>
            public enum TextFitting { Fits, SomewhatTooWide, TooWide, TooTight }
            #endregion

            #region Constants
            /// <summary>
            /// The height of a line, in text sizes.
            /// </summary>
            private const float LineSpacing = 1.2f;

            /// <summary>
            /// How far below the middle of its line the baseline lies, in text sizes, so that capitals
            /// and figures sit centred on the line.
            /// </summary>
            private const float BaselineDrop = 0.35f;

            /// <summary>
            /// Text is measured at this size and scaled, since drawing units make for very small sizes.
            /// </summary>
            private const float MeasuringSize = 100;
            #endregion

            #region Variables
            private static readonly Typeface[] Typefaces = new Typeface[4];

            private readonly float CenterX, CenterY, AllowableWidth, TextSize;
            private readonly string[] Lines;
            private readonly bool Centralize, Underline, StrikeThru, FixedStroke;
            private readonly TypefaceStyle TextStyle;
            private readonly string PenData;
            private readonly DrawStyles DrawStyle;

            /// <summary>
            /// The width of each line at the full text size, once measured.
            /// </summary>
            private float[] LineWidths;

            /// <summary>
            /// The box the text took when it was last drawn; null until then.
            /// </summary>
            private RectF LastBounds;

            public int PenID { get; }
            public string Tag { get; }
            public DrawingGrades Priority { get; }
            #endregion

            #region Constructors
            public TextF(float CenterX, float CenterY, float AllowableWidth, string Text, float TextSize, int PenID, DrawingGrades Grade, string Tag = "",
                         bool Centralize = true, TypefaceStyle TextStyle = TypefaceStyle.Normal, bool Underline = false, bool StrikeThru = false, bool FixedStroke = false,
                         string PenData = "", DrawStyles DrawStyle = DrawStyles.Normal)
            {
                this.CenterX = CenterX;
                this.CenterY = CenterY;
                this.AllowableWidth = AllowableWidth;
                Lines = Text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
                this.TextSize = TextSize;
                this.PenID = PenID;
                Priority = Grade;
                this.Tag = Tag;
                this.Centralize = Centralize;
                this.TextStyle = TextStyle;
                this.Underline = Underline;
                this.StrikeThru = StrikeThru;
                this.FixedStroke = FixedStroke;
                this.PenData = PenData;
                this.DrawStyle = DrawStyle;
            }
            #endregion

            #region Measuring
            /// <summary>
            /// The box the text would take when drawn with the pen; an empty box when its draw style
            /// leaves it out.
            /// </summary>
            public static RectF TextBounds(Paint Pen, DrawStyles DrawStyle, float CenterX, float CenterY, float AllowableWidth, string Text, float TextSize,
                                           bool Centralize, TypefaceStyle TextStyle, bool Underline, bool StrikeThru)
            {
                return new TextF(CenterX, CenterY, AllowableWidth, Text, TextSize, 0, DrawingGrades.High, "", Centralize, TextStyle, Underline, StrikeThru, false, "", DrawStyle).TextBounds(Pen);
            }

            /// <summary>
            /// How the text at its full size fits into AllowableWidth (see TextFitting). The position
            /// does not change the fit.
            /// </summary>
            public static TextFitting TextFit(Paint Pen, DrawStyles DrawStyle, float StartX, float Y, float AllowableWidth, string Text, float TextSize,
                                              bool Centralize, TypefaceStyle TextStyle, bool Underline, bool StrikeThru)
            {
                TextF Test = new TextF(StartX, Y, AllowableWidth, Text, TextSize, 0, DrawingGrades.High, "", Centralize, TextStyle, Underline, StrikeThru, false, "", DrawStyle);
                float Width = Test.NaturalWidth(Pen);

                if (Width <= AllowableWidth)
                {
                    return TextFitting.Fits;
                }
                if (AllowableWidth < Test.LineWidth(Pen, "..", TextSize))
                {
                    return TextFitting.TooTight;
                }
                return DrawStyle == DrawStyles.FitDown || (DrawStyle == DrawStyles.FitDownIgnore && Width <= AllowableWidth * 2) ? TextFitting.SomewhatTooWide : TextFitting.TooWide;
            }

            /// <summary>
            /// The box the text takes when drawn with the pen; an empty box when its draw style leaves
            /// it out.
            /// </summary>
            public RectF TextBounds(Paint Pen)
            {
                float Width = NaturalWidth(Pen);
                float Size = FittedSize(Width);
                if (Size == 0)
                {
                    return new RectF();
                }

                Width = Width * Size / TextSize;
                float Height = Lines.Length * Size * LineSpacing;
                float Left = Centralize ? CenterX - Width / 2 : CenterX;
                return new RectF(Left, CenterY - Height / 2, Left + Width, CenterY + Height / 2);
            }

            /// <summary>
            /// The largest text size at which the text fits a box of the given width and height.
            /// </summary>
            public float FindFittingTextSize(float Width, float Height, Paint Pen)
            {
                float NaturalTextWidth = NaturalWidth(Pen);
                float Size = NaturalTextWidth > 0 ? TextSize * Width / NaturalTextWidth : TextSize;
                return Math.Min(Size, Height / (Lines.Length * LineSpacing));
            }

            /// <summary>
            /// The width of the widest line at the full text size.
            /// </summary>
            private float NaturalWidth(Paint Pen)
            {
                if (LineWidths == null)
                {
                    LineWidths = Lines.Select(Line => LineWidth(Pen, Line, TextSize)).ToArray();
                }
                return LineWidths.Max();
            }

            private float LineWidth(Paint Pen, string Line, float Size)
            {
                if (Typefaces[(int)TextStyle] == null)
                {
                    Typefaces[(int)TextStyle] = Typeface.Create(Typeface.Default, TextStyle);
                }

                Pen.SetTypeface(Typefaces[(int)TextStyle]);
                Pen.TextSize = MeasuringSize;
                return Pen.MeasureText(Line) * Size / MeasuringSize;
            }

            /// <summary>
            /// The size the text is drawn at, given its width at full size; 0 when it is left out.
            /// </summary>
            private float FittedSize(float Width)
            {
                if (Width <= AllowableWidth || DrawStyle == DrawStyles.Normal)
                {
                    return TextSize;
                }
                if (DrawStyle == DrawStyles.IgnoreUnfit || (DrawStyle == DrawStyles.FitDownIgnore && Width > AllowableWidth * 2))
                {
                    return 0;
                }
                return TextSize * AllowableWidth / Width;
            }
            #endregion

            #region Drawing
            public DrawingTypes Type()
            {
                return DrawingTypes.Text;
            }

            /// <summary>
            /// True when the text's box meets the region; text not yet drawn counts as visible.
            /// </summary>
            public bool IsVisible(RectF VisibleBounds)
            {
                return LastBounds == null || BoundsIntersecting(LastBounds, VisibleBounds, 0, 0);
            }

            /// <summary>
            /// Draws the text and gives back the box it took (empty when left out).
            /// </summary>
            public void Draw(ref RectF Bounds, ref Canvas DrawingCanvas, Paint Pen)
            {
                Draw(DrawingCanvas, Pen);
                Bounds = LastBounds;
            }

            public void Draw(Canvas DrawingCanvas, Paint Pen, float ScaleFactor = 1)
            {
                Pen = Drawings.PenOf(Pen, PenData);
                LastBounds = TextBounds(Pen);
                if (LastBounds.IsEmpty)
                {
                    return;
                }

                float Size = LastBounds.Height() / (Lines.Length * LineSpacing);
                float StrokeWidth = Pen.StrokeWidth;
                if (FixedStroke)
                {
                    Pen.StrokeWidth = StrokeWidth / ScaleFactor;
                }

                Pen.SetTypeface(Typefaces[(int)TextStyle]);
                Pen.TextSize = Size;
                Pen.UnderlineText = Underline;
                Pen.StrikeThruText = StrikeThru;
                for (int i = 0; i < Lines.Length; i++)
                {
                    DrawingCanvas.DrawText(Lines[i], Centralize ? CenterX - LineWidths[i] * Size / TextSize / 2 : CenterX, LastBounds.Top + (i + 0.5f) * Size * LineSpacing + Size * BaselineDrop, Pen);
                }
                Pen.StrokeWidth = StrokeWidth;
            }

            public void DrawLimited(RectF VisibleBounds, Canvas DrawingCanvas, Paint Pen, float ScaleFactor = 1)
            {
                if (IsVisible(VisibleBounds))
                {
                    Draw(DrawingCanvas, Pen, ScaleFactor);
                }
            }

            /// <summary>
            /// Stands in for text too small to read: a bar through the middle of the text's box, whose
            /// stroke is the pen's width divided by Scale, so the layout stays visible cheaply.
            /// </summary>
            public void DrawTiny(ref Canvas DrawingCanvas, float Scale, Paint Pen)
            {
                RectF Box = LastBounds ?? TextBounds(Pen);
                if (Box.IsEmpty)
                {
                    return;
                }

                float StrokeWidth = Pen.StrokeWidth;
                Pen.StrokeWidth = StrokeWidth / Scale;
                DrawingCanvas.DrawLine(Box.Left, Box.CenterY(), Box.Right, Box.CenterY(), Pen);
                Pen.StrokeWidth = StrokeWidth;
            }
            #endregion
        }
    }
}
