using Android.Graphics;

namespace BeamAnalysisGlobal
{
    static partial class Utility
    {
        #region Drawing Kinds
        /// <summary>
        /// The priority a recorded drawing is kept at. High drawings are replayed first and are the
        /// only ones replayed while a gesture is in progress on a crowded view; Low drawings follow.
        /// </summary>
        public enum DrawingGrades { High, Low }

        /// <summary>
        /// The kind of a recorded drawing: a straight line (LineF), a circle or arc (ArcF), or text (TextF).
        /// </summary>
        public enum DrawingTypes { Line, Arc, Text }
        #endregion

        #region IDrawing
        /// <summary>
        /// A drawing recorded in a Drawings list, in drawing units, so that a view can draw it once and
        /// replay it on later frames without working the picture out again.
        /// </summary>
        public interface IDrawing
        {
            /// <summary>
            /// The number of the view's pen the drawing is replayed with.
            /// </summary>
            int PenID { get; }

            /// <summary>
            /// A caller's label, used to find the drawings of one part of the picture again.
            /// </summary>
            string Tag { get; }

            DrawingGrades Priority { get; }

            DrawingTypes Type();

            /// <summary>
            /// True when the drawing lies within or touches the visible region.
            /// </summary>
            bool IsVisible(RectF VisibleBounds);

            /// <summary>
            /// Draws on the canvas with the pen; a null pen draws with the pen recorded in the drawing's
            /// pen data. ScaleFactor is the view's zoom, which a fixed-stroke drawing divides its stroke
            /// width by so that its lines keep their thickness on screen.
            /// </summary>
            void Draw(Canvas DrawingCanvas, Paint Pen, float ScaleFactor = 1);

            /// <summary>
            /// Draws as Draw does, but only when the drawing is visible in the given region.
            /// </summary>
            void DrawLimited(RectF VisibleBounds, Canvas DrawingCanvas, Paint Pen, float ScaleFactor = 1);
        }
        #endregion
    }
}
