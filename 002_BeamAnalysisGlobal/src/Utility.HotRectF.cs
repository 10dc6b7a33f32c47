using Android.Graphics;

namespace BeamAnalysisGlobal
{
    static partial class Utility
    {
        #region Hot Regions
        /// <summary>
        /// What a tappable region of a drawing stands for: a beam's support, span, load, bending moment
        /// or shear force diagram, the superimposed diagrams, or a matrix in a set and a matrix cell.
        /// </summary>
        public enum HotRegions { Support, Span, Load, BMD, SFD, SuperImposedDiagrams, MatrixInSet, MatrixCell }
        #endregion

        #region HotRectF
        /// <summary>
        /// A tappable region of a drawing, in drawing units: its kind, its bounds, and a tag naming what
        /// it stands for (for example "Beam|Loadcase|3"). Taps, turned into drawing units, are tested
        /// against it.
        /// </summary>
        public class HotRectF
        {
            public HotRegions Type;
            public RectF Bounds;
            public string Tag;

            public HotRectF(HotRegions Type, RectF Bounds, string Tag)
            {
                this.Type = Type;
                this.Bounds = Bounds;
                this.Tag = Tag;
            }

            /// <summary>
            /// True when (X,Y) lies within the bounds, edges included.
            /// </summary>
            public bool PointWithinBounds(float X, float Y)
            {
                return PointWithinHorizontalBounds(X) && Y >= Bounds.Top && Y <= Bounds.Bottom;
            }

            /// <summary>
            /// True when X lies between the left and right edges, whatever the height: the region taken
            /// as a column.
            /// </summary>
            public bool PointWithinHorizontalBounds(float X)
            {
                return X >= Bounds.Left && X <= Bounds.Right;
            }
        }
        #endregion
    }
}
