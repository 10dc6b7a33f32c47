/*
 * Models one piece of a beam that lies on a Beam.Segment between two numbered nodes. From the
 * values stored at its two ends and from Loading[1], it answers queries for shear, moment,
 * deflection and slope along that piece. Nothing in this class computes the end moments, shears,
 * deflections and slopes or the three matrices; it only reads them, apart from restoring them in
 * FromString, so they must be set before any query. GenerateSystemMatrixCoordinates builds a map
 * from the four local degrees of freedom to system-matrix rows and columns, and
 * SystemMatrixCoordinates reads it back. ToString and FromString write and read every field as one
 * delimited string, with each nesting level using its own separator.
 */
using System;
using System.Collections.Generic;
using MatrixLibrary;

namespace BeamAnalysisLibrary
{
    public class Fragment
    {
        /// <summary>
        /// Values at one end of a fragment: the node it sits on, its end type, the moment and shear
        /// there, and the fixed-end moment and shear. MomentAt, ShearAt and the extreme-value
        /// methods start from Moment and Shear.
        /// </summary>
        public class FragmentEnd
        {
            public int Node;
            public Beam.Segment.EndTypes Type = Beam.Segment.EndTypes.OnMember;
            public decimal Moment;
            public decimal Shear;
            public decimal FEF_Moment;
            public decimal FEF_Shear;

            public FragmentEnd(int Node, Beam.Segment.EndTypes Type, decimal Moment = 0.0m, decimal Shear = 0.0m, decimal FEF_Moment = 0.0m, decimal FEF_Shear = 0.0m)
            {
                this.Node = Node;
                this.Type = Type;
                this.Moment = Moment;
                this.Shear = Shear;
                this.FEF_Moment = FEF_Moment;
                this.FEF_Shear = FEF_Shear;
            }

            /// <summary>
            /// Rebuilds an end from the text written by ToString; FromString gives the field order.
            /// </summary>
            internal FragmentEnd(string DataSource)
            {
                FromString(DataSource);
            }

            /// <summary>
            /// Writes node, end type as its integer value, moment, shear, fixed-end moment and
            /// fixed-end shear, in that order, joined with "ç". FromString reads by position, so
            /// the two must change together. Declared without override, so it hides object.ToString
            /// and runs only when called through a FragmentEnd reference.
            /// </summary>
            public string ToString()
            {
                List<string> TransferList = new List<string>();
                TransferList.Add(Node.ToString());
                TransferList.Add(((int)Type).ToString());
                TransferList.Add(Moment.ToString());
                TransferList.Add(Shear.ToString());
                TransferList.Add(FEF_Moment.ToString());
                TransferList.Add(FEF_Shear.ToString());
                return Utility.ListToString(TransferList, "ç");
            }

            public void FromString(string DataSource)
            {
                // Needs at least six entries; a shorter list throws on indexing, and int.Parse or
                // decimal.Parse throws on text it cannot read.
                List<string> TransferList = Utility.ListFromString(DataSource, "ç");
                Node = int.Parse(TransferList[0]);
                // The cast accepts any integer, including one that names no EndTypes member.
                Type = (Beam.Segment.EndTypes)int.Parse(TransferList[1]);
                Moment = decimal.Parse(TransferList[2]);
                Shear = decimal.Parse(TransferList[3]);
                FEF_Moment = decimal.Parse(TransferList[4]);
                FEF_Shear = decimal.Parse(TransferList[5]);
            }
        }

        /// <summary>
        /// A row and column pair in the system matrix as returned by SystemMatrixCoordinates: X is
        /// the row, Y the column.
        /// </summary>
        public struct MatrixCoordinates
        {
            public int X;
            public int Y;

            public MatrixCoordinates(int X, int Y)
            {
                this = new MatrixCoordinates();
                this.X = X;
                this.Y = Y;
            }

            public MatrixCoordinates(string DataaSource)
            {
                // A struct constructor must assign every field before it can call an instance
                // method, so the struct is zeroed first and FromString then sets X and Y.
                this = new MatrixCoordinates();
                FromString(DataaSource);
            }

            public string ToString()
            {
                List<string> TransferList = new List<string>();
                TransferList.Add(X.ToString());
                TransferList.Add(Y.ToString());
                return Utility.ListToString(TransferList, "ç");
            }

            public void FromString(string DataSource)
            {
                List<string> TransferList = Utility.ListFromString(DataSource, "ç");
                X = int.Parse(TransferList[0]);
                Y = int.Parse(TransferList[1]);
            }
        }

        private int _Index;
        private decimal _Start;
        private decimal _Length;
        private FragmentEnd _LeftEnd;
        private FragmentEnd _RightEnd;
        private Beam.Segment _OnSpan;
        private Beam.Loads _Loading;
        /// <summary>
        /// Both public constructors start these as 0-by-0 matrices; they are replaced through the
        /// setters.
        /// </summary>
        private Matrix _KMat;
        private Matrix _UMat;
        private Matrix _FMat;
        /// <summary>
        /// DeflectionAndSlopeAt returns the end deflections and slopes unchanged at the two ends
        /// and builds interior values on the left ones. MaxDeflection and its position are only
        /// stored and serialized in this class.
        /// </summary>
        internal decimal LeftEndDeflection;
        internal decimal RightEndDeflection;
        internal decimal LeftEndSlope;
        internal decimal RightEndSlope;
        internal decimal MaxDeflection;
        internal decimal MaxDeflectionPosition;
        /// <summary>
        /// _Coord_X[r, c] and _Coord_Y[r, c] hold the system row and column for local entry (r, c),
        /// with r and c from 1 to 4. Row and column 0 are never written and stay 0; values are kept
        /// as decimal and cast to int on read.
        /// </summary>
        private decimal[,] _Coord_X = new decimal[5, 5];
        private decimal[,] _Coord_Y = new decimal[5, 5];
        private string _Tag = "";

        /// <summary>
        /// LeftEnd and RightEnd stay null here, so they must be assigned before any query or
        /// serialization; Fragments.Add does this right after construction.
        /// </summary>
        public Fragment()
        {
            this._OnSpan = new Beam.Segment();
            this._Loading = new Beam.Loads((Beam.Loadcase)null);
            this._KMat = new Matrix(0, 0);
            this._UMat = new Matrix(0, 0);
            this._FMat = new Matrix(0, 0);
        }

        /// <summary>
        /// OnSpan and Loading are passed by ref but never reassigned. Unlike the parameterless
        /// constructor, which supplies empty objects, a null argument leaves the field null, so the
        /// caller must set Loading before any method that reads Loading.Count.
        /// </summary>
        public Fragment(decimal Start, decimal Length, FragmentEnd LeftEnd, FragmentEnd RightEnd, ref Beam.Segment OnSpan, ref Beam.Loads Loading, int Index = 0, string Tag = "")
        {
            this._Index = Index;
            this._Tag = Tag;
            this._Start = Start;
            this._Length = Length;
            this._LeftEnd = LeftEnd;
            this._RightEnd = RightEnd;
            if (OnSpan != null)
            {
                this._OnSpan = OnSpan;
            }

            if (Loading != null)
            {
                this._Loading = Loading;
            }

            this._KMat = new Matrix(0, 0);
            this._UMat = new Matrix(0, 0);
            this._FMat = new Matrix(0, 0);
        }

        /// <summary>
        /// Rebuilds a fragment from Fragment.ToString text; Beam is used to parse the loads and to
        /// look up the segment.
        /// </summary>
        internal Fragment(Beam Beam, string DataSource)
        {
            FromString(Beam, DataSource);
        }

        ~Fragment()
        {
            _OnSpan = null;
            _Loading = null;
            _KMat = null;
            _UMat = null;
            _FMat = null;
        }

        public int Index
        {
            get { return _Index; }
        }

        public decimal StartPoint
        {
            get { return _Start; }
            internal set { _Start = value; }
        }

        /// <summary>
        /// Derived on each read, so changing Length or StartPoint moves it.
        /// </summary>
        public decimal EndPoint
        {
            get { return _Start + _Length; }
        }

        public decimal Length
        {
            get { return _Length; }
            set { _Length = value; }
        }

        public Beam.Segment OnSpan
        {
            get { return _OnSpan; }
            set { _OnSpan = value; }
        }

        public Beam.Loads Loading
        {
            get { return _Loading; }
            set { _Loading = value; }
        }

        public FragmentEnd LeftEnd
        {
            get { return _LeftEnd; }
            set { _LeftEnd = value; }
        }

        public FragmentEnd RightEnd
        {
            get { return _RightEnd; }
            set { _RightEnd = value; }
        }

        public Matrix FMat
        {
            get { return _FMat; }
            set { _FMat = value; }
        }

        public Matrix UMat
        {
            get { return _UMat; }
            set { _UMat = value; }
        }

        public Matrix KMat
        {
            get { return _KMat; }
            set { _KMat = value; }
        }

        public string Tag
        {
            get { return _Tag; }
            set { _Tag = value; }
        }

        /// <summary>
        /// Looks only at Loading[1]: true when it is a UVL, false for any other type or when there
        /// are no loads.
        /// </summary>
        public bool ContainsUVL()
        {
            if (Loading.Count > 0)
            {
                if (Loading[1].Type != Beam.Load.Types.UVL)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }

            return false;
        }

        public MatrixCoordinates SystemMatrixCoordinates(int Row, int Column)
        {
            // Row and Column run from 1 to 4; 0 gives (0, 0), and values above 4 or below 0 throw
            // IndexOutOfRangeException.
            return new MatrixCoordinates((int)_Coord_X[Row, Column], (int)_Coord_Y[Row, Column]);
        }

        /// <summary>
        /// Local degrees of freedom 1 and 2 belong to the left node and 3 and 4 to the right; node
        /// n owns system entries 2n-1 and 2n. For example, left node 2 and right node 3 give i = 3
        /// and j = 5, so local (1, 3) maps to (3, 5) and (4, 4) to (6, 6). Run this after both ends
        /// have their Node set; until then every pair reads as (0, 0).
        /// </summary>
        public void GenerateSystemMatrixCoordinates()
        {
            int i = 0;
            int j = 0;
            i = LeftEnd.Node * 2 - 1;
            j = RightEnd.Node * 2 - 1;
            // New arrays on each call, so no entry from an earlier node numbering survives.
            _Coord_X = new decimal[5, 5];
            _Coord_Y = new decimal[5, 5];
            _Coord_X[1, 1] = i;
            _Coord_Y[1, 1] = i;
            _Coord_X[1, 2] = i;
            _Coord_Y[1, 2] = i + 1;
            _Coord_X[1, 3] = i;
            _Coord_Y[1, 3] = j;
            _Coord_X[1, 4] = i;
            _Coord_Y[1, 4] = j + 1;
            _Coord_X[2, 1] = i + 1;
            _Coord_Y[2, 1] = i;
            _Coord_X[2, 2] = i + 1;
            _Coord_Y[2, 2] = i + 1;
            _Coord_X[2, 3] = i + 1;
            _Coord_Y[2, 3] = j;
            _Coord_X[2, 4] = i + 1;
            _Coord_Y[2, 4] = j + 1;
            _Coord_X[3, 1] = j;
            _Coord_Y[3, 1] = i;
            _Coord_X[3, 2] = j;
            _Coord_Y[3, 2] = i + 1;
            _Coord_X[3, 3] = j;
            _Coord_Y[3, 3] = j;
            _Coord_X[3, 4] = j;
            _Coord_Y[3, 4] = j + 1;
            _Coord_X[4, 1] = j + 1;
            _Coord_Y[4, 1] = i;
            _Coord_X[4, 2] = j + 1;
            _Coord_Y[4, 2] = i + 1;
            _Coord_X[4, 3] = j + 1;
            _Coord_Y[4, 3] = j;
            _Coord_X[4, 4] = j + 1;
            _Coord_Y[4, 4] = j + 1;
        }

        public void DeflectionAndSlopeAt(decimal DistanceFromLeft, out decimal Deflection, out decimal Slope)
        {
            Deflection = 0.0m;
            Slope = 0.0m;
            // Exact end positions return the stored end values. This also keeps X nonzero for the
            // division by X further down. The test is exact decimal equality.
            if (DistanceFromLeft == 0.0m)
            {
                Deflection = LeftEndDeflection;
                Slope = LeftEndSlope;
                return;
            }
            else if (DistanceFromLeft == Length)
            {
                Deflection = RightEndDeflection;
                Slope = RightEndSlope;
                return;
            }
            decimal X = DistanceFromLeft;
            decimal M = 0.0m;
            decimal Theta = 0.0m;
            decimal constant = 0.0m;
            decimal LeftTangentialDeviation = 0.0m;
            decimal TangentialDeviationOfA = 0.0m;

            // Only Loading[1] contributes. A UDL passes its Value with 0 as the third argument; a
            // UVL passes UVLStartValue with the value Utility.Interpolate returns for
            // DistanceFromLeft, Length and the two UVL values.
            if (Loading.Count > 0)
            {
                decimal UVLStartValue = 0.0m;
                if (Loading[1].Type == Beam.Load.Types.UVL)
                {
                    UVLStartValue = Utility.Interpolate(DistanceFromLeft, Length, 0.0m, Loading[1].UVLEndValue, Loading[1].UVLStartValue);
                }
                Utility.CalculateFEM(Loading[1].Type, Loading[1].Type == Beam.Load.Types.UDL ? Loading[1].Value : Loading[1].UVLStartValue, UVLStartValue, X, out M, out Theta);
            }
            // The absolute value of M is added to the left-end moment. The absolute value of
            // CalculateFEM's second output is added to the moment at X, and the sum is negated.
            decimal MomentX = MomentAt(DistanceFromLeft);
            decimal LeftMoment = LeftEnd.Moment + Math.Abs(M);
            decimal Moment = -1 * (MomentX + Math.Abs(Theta));
            // The stretch from the left end to X is treated as a member of length X with factor
            // 2EI/X; for example E = 200, I = 3 and X = 2 give 600. Theta is reused from here on
            // as the left moment divided by that factor.
            constant = 2 * OnSpan.YoungsModulus * OnSpan.MomentOfInertia / X;
            Theta = LeftMoment / constant;
            // Deflection and slope both build on LeftEndSlope and LeftEndDeflection, so those must
            // already hold the solved end values.
            LeftTangentialDeviation = Moment / constant - 2 * Theta + 3 * LeftEndSlope;
            TangentialDeviationOfA = LeftTangentialDeviation * X / 3;
            Deflection = Utility.ToZero(TangentialDeviationOfA + LeftEndDeflection, 10);
            Slope = Utility.ToZero(Theta + LeftTangentialDeviation - 2 * LeftEndSlope, 10);
        }

        public decimal DeflectionAt(decimal DistanceFromLeft)
        {
            decimal Deflection = 0.0m;
            decimal Slope = 0.0m;
            DeflectionAndSlopeAt(DistanceFromLeft, out Deflection, out Slope);
            return Deflection;
        }

        public decimal SlopeAt(decimal DistanceFromLeft)
        {
            decimal Deflection = 0.0m;
            decimal Slope = 0.0m;
            DeflectionAndSlopeAt(DistanceFromLeft, out Deflection, out Slope);
            return Slope;
        }

        /// <summary>
        /// Subtracts from the left-end shear the resultant of the load between the left end and
        /// DistanceFromLeft. Only Loading[1] counts; with no loads, the shear is the left-end shear
        /// everywhere.
        /// </summary>
        public decimal ShearAt(decimal DistanceFromLeft)
        {
            if (Loading.Count > 0)
            {
                // UDL: V = V_L - w·x, so V_L = 10, w = 2 and x = 3 give 4.
                if (Loading[1].Type == Beam.Load.Types.UDL)
                {
                    decimal SlidingComponent = Loading[1].Value * DistanceFromLeft;
                    return Utility.ToZero(LeftEnd.Shear - SlidingComponent, 10);
                }
                else
                {
                    decimal NormalComponent = 0.0m;
                    decimal SlidingComponent = 0.0m;
                    decimal X = DistanceFromLeft;
                    decimal L = Length;
                    // On the IsUVLNormal path, the formulas integrate a load rising linearly from
                    // the smaller UVL value at the left end to the larger at Length, whichever
                    // value was given as start. With a zero smaller value, the load up to x is one
                    // triangle of area R·x²/(2L); R = 6, L = 3 and x = 2 give 4.
                    if (Loading[1].IsUVLNormal())
                    {
                        decimal LeftUVLValue = Math.Min(Loading[1].UVLStartValue, Loading[1].UVLEndValue);
                        decimal RightUVLValue = Math.Max(Loading[1].UVLStartValue, Loading[1].UVLEndValue);
                        if (LeftUVLValue == 0.0m)
                        {
                            NormalComponent = X * RightUVLValue / L * (X / 2);
                            SlidingComponent = 0m;
                        }
                        else
                        {
                            // A nonzero smaller value becomes a rectangle (SlidingComponent) under
                            // a triangle of the difference (NormalComponent).
                            decimal ComponentByTriangle = RightUVLValue - LeftUVLValue;
                            NormalComponent = X * ComponentByTriangle / L * (X / 2);
                            SlidingComponent = LeftUVLValue * X;
                        }
                    }
                    else
                    {
                        // This path integrates a load falling from the larger value at the left
                        // end to the smaller at Length. The rectangle up to x has the height of
                        // the load at x, and the triangle on top is tallest at the left end.
                        // Values 1 and 3 with L = 4 and x = 2 give TriangleOnLeft 1,
                        // NormalComponent 1 and SlidingComponent 4, total 5: the trapezoid from 3
                        // down to 2 over length 2.
                        decimal ComponentByRectangle = Math.Min(Loading[1].UVLStartValue, Loading[1].UVLEndValue);
                        decimal ComponentByTriangle = Math.Max(Loading[1].UVLStartValue, Loading[1].UVLEndValue) - ComponentByRectangle;
                        decimal TriangleOnLeft = ComponentByTriangle * (L - X) / L;
                        NormalComponent = (ComponentByTriangle - TriangleOnLeft) * (X / 2);
                        SlidingComponent = TriangleOnLeft * X;
                        decimal ComponentByRectangle1 = ComponentByRectangle * X;
                        SlidingComponent = SlidingComponent + ComponentByRectangle1;
                    }
                    return Utility.ToZero(LeftEnd.Shear - SlidingComponent - NormalComponent, 10);
                }
            }
            else
            {
                return Utility.ToZero(LeftEnd.Shear, 10);
            }
        }

        /// <summary>
        /// Moment at the section: M_L + V_L·x minus each load piece times its lever arm measured
        /// back from the section. For a UDL, M_L = 0, V_L = 10, w = 2 and x = 3 give 30 - 9 = 21.
        /// </summary>
        public decimal MomentAt(decimal DistanceFromLeft)
        {
            if (Loading.Count > 0)
            {
                if (Loading[1].Type == Beam.Load.Types.UDL)
                {
                    decimal X = DistanceFromLeft;
                    decimal Y = Loading[1].Value * X;
                    decimal Z = X / 2;
                    return Utility.ToZero(LeftEnd.Moment + LeftEnd.Shear * X - Y * Z, 10);
                }
                else
                {
                    decimal NormalComponent = 0.0m;
                    decimal SlidingComponent = 0.0m;
                    decimal X = DistanceFromLeft;
                    decimal L = Length;
                    // The component areas are computed exactly as in ShearAt.
                    if (Loading[1].IsUVLNormal())
                    {
                        decimal LeftUVLValue = Math.Min(Loading[1].UVLStartValue, Loading[1].UVLEndValue);
                        decimal RightUVLValue = Math.Max(Loading[1].UVLStartValue, Loading[1].UVLEndValue);
                        if (LeftUVLValue == 0.0m)
                        {
                            NormalComponent = X * RightUVLValue / L * (X / 2);
                            SlidingComponent = 0m;
                        }
                        else
                        {
                            decimal ComponentByTriangle = RightUVLValue - LeftUVLValue;
                            NormalComponent = X * ComponentByTriangle / L * (X / 2);
                            SlidingComponent = LeftUVLValue * X;
                        }
                    }
                    else
                    {
                        decimal ComponentByRectangle = Math.Min(Loading[1].UVLStartValue, Loading[1].UVLEndValue);
                        decimal ComponentByTriangle = Math.Max(Loading[1].UVLStartValue, Loading[1].UVLEndValue) - ComponentByRectangle;
                        decimal TriangleOnLeft = ComponentByTriangle * (L - X) / L;
                        NormalComponent = (ComponentByTriangle - TriangleOnLeft) * (X / 2);
                        SlidingComponent = TriangleOnLeft * X;
                        decimal ComponentByRectangle1 = ComponentByRectangle * X;
                        SlidingComponent = SlidingComponent + ComponentByRectangle1;
                    }
                    // Rectangle resultants act x/2 back from the section. The triangle's resultant
                    // acts x/3 back on the rising-load path, where the triangle is tallest at the
                    // section, and 2x/3 back on the falling-load path, where it is tallest at the
                    // left end.
                    decimal COGSlidingComponent = X / 2;
                    decimal COGNormalComponent = Loading[1].IsUVLNormal() ? X * 0.3333333333333333333333333333m : X * 0.6666666666666666666666666667m;
                    return Utility.ToZero(LeftEnd.Moment + LeftEnd.Shear * X - SlidingComponent * COGSlidingComponent - NormalComponent * COGNormalComponent, 10);
                }
            }
            else
            {
                // No load: the moment changes linearly with slope V_L.
                return Utility.ToZero(LeftEnd.Moment + LeftEnd.Shear * DistanceFromLeft, 10);
            }
        }

        /// <summary>
        /// Reports the moment where the shear from ShearAt's load model reaches zero, and its
        /// distance from the left end. With no loads, or a zero Loading[1].Value, it reports the
        /// larger end moment instead, the left one on a tie. The incoming Value and Distance are
        /// not read.
        /// </summary>
        public void GetMaxMomentParameters(ref decimal Value, ref decimal Distance)
        {
            if (Loading.Count > 0 && Loading[1].Value != 0)
            {
                if (Loading[1].Type == Beam.Load.Types.UDL)
                {
                    // UDL: shear is zero at x = V/w, and there M = M_L + V²/(2w). For example, V=6
                    // and w=2 give x=3 and M=M_L+9. A point outside 0..Length is clamped to the
                    // nearer end, as on the UVL paths; a zero w is taken as no load.
                    Distance = Math.Min(Math.Max(LeftEnd.Shear / Loading[1].Value, 0), Length);
                    Value = MomentAt(Distance);
                    return;
                }
                else
                {
                    if (Loading[1].IsUVLNormal())
                    {
                        decimal LeftUVLValue = Math.Min(Loading[1].UVLStartValue, Loading[1].UVLEndValue);
                        decimal RightUVLValue = Math.Max(Loading[1].UVLStartValue, Loading[1].UVLEndValue);
                        decimal L = Length;
                        if (LeftUVLValue == 0)
                        {
                            // Rising triangle only: R·x²/(2L) = |V_L| gives x = √(2L·|V_L|/R),
                            // computed through double. L = 3, R = 6 and V_L = 4 give x = 2.
                            Distance = (decimal)Math.Sqrt((double)(2 * L * Math.Abs(LeftEnd.Shear) / RightUVLValue));
                        }
                        else
                        {
                            // Rising trapezoid: V_L - Lf·x - (R - Lf)·x²/(2L) = 0, rearranged to
                            // A·x² + B·x + C = 0.
                            decimal A = (RightUVLValue - LeftUVLValue) / (2 * L);
                            decimal B = LeftUVLValue;
                            decimal C = -1 * LeftEnd.Shear;
                            decimal X1 = 0.0m;
                            decimal X2 = 0.0m;
                            Utility.SolveQuadraticEquation(A, B, C, out X1, out X2);
                            // Root choice: X1 if it lies in 0..Length, otherwise X2 whatever its
                            // value; a smaller X2 that is also in range then replaces X1. An
                            // out-of-range result is handled by the clamp below.
                            if (X1 >= 0 && X1 <= Length)
                            {
                                Distance = X1;
                            }
                            else
                            {
                                Distance = X2;
                            }
                            if (Distance == X1)
                            {
                                if (X2 >= 0 && X2 <= Length)
                                {
                                    if (X2 < X1)
                                    {
                                        Distance = X2;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        decimal ComponentByRectangle = Math.Min(Loading[1].UVLStartValue, Loading[1].UVLEndValue);
                        decimal ComponentByTriangle = Math.Max(Loading[1].UVLStartValue, Loading[1].UVLEndValue) - ComponentByRectangle;
                        decimal L = Length;
                        // Falling load: V_L - (T + Rect)·x + T·x²/(2L) = 0 with both sides
                        // negated, so A is negative.
                        decimal A = -1 * (ComponentByTriangle / (2 * L));
                        decimal B = ComponentByTriangle + ComponentByRectangle;
                        decimal C = -1 * LeftEnd.Shear;
                        decimal X1 = 0.0m;
                        decimal X2 = 0.0m;
                        Utility.SolveQuadraticEquation(A, B, C, out X1, out X2);
                        // Same root choice as on the rising-trapezoid path.
                        if (X1 >= 0 && X1 <= Length)
                        {
                            Distance = X1;
                        }
                        else
                        {
                            Distance = X2;
                        }
                        if (Distance == X1)
                        {
                            if (X2 >= 0 && X2 <= Length)
                            {
                                if (X2 < X1)
                                {
                                    Distance = X2;
                                }
                            }
                        }
                    }
                    // Clamp for all UVL paths, including the square-root one: a point at or before
                    // 0 reports the left-end moment at 0, and one at or past Length reports the
                    // right-end moment at Length. Only an interior point is evaluated with
                    // MomentAt.
                    if (Distance <= 0 | Distance == 0.0m)
                    {
                        Value = LeftEnd.Moment;
                        Distance = 0.0m;
                        return;
                    }
                    else if (Distance >= Length)
                    {
                        Value = RightEnd.Moment;
                        Distance = Length;
                        return;
                    }
                    else
                    {
                        Value = MomentAt(Distance);
                        return;
                    }
                }
            }
            else
            {
                if (LeftEnd.Moment >= RightEnd.Moment)
                {
                    Value = LeftEnd.Moment;
                    Distance = 0.0m;
                    return;
                }
                else
                {
                    Value = RightEnd.Moment;
                    Distance = Length;
                    return;
                }
            }
        }

        /// <summary>
        /// Starts from the smaller end moment (left on a tie). When there are loads, it swaps in
        /// the zero-shear moment from GetMaxMomentParameters if that is smaller. No other interior
        /// point is considered.
        /// </summary>
        public void GetMinMomentParameters(ref decimal Value, ref decimal Distance)
        {
            decimal LoadeExtreme = 0.0m;
            decimal DistanceLoadedExtreme = 0.0m;
            if (Loading.Count > 0)
            {
                GetMaxMomentParameters(ref LoadeExtreme, ref DistanceLoadedExtreme);
                if (LeftEnd.Moment <= RightEnd.Moment)
                {
                    Value = LeftEnd.Moment;
                    Distance = 0.0m;
                }
                else
                {
                    Value = RightEnd.Moment;
                    Distance = Length;
                }
                if (LoadeExtreme < Value)
                {
                    Value = LoadeExtreme;
                    Distance = DistanceLoadedExtreme;
                    return;
                }
            }
            else
            {
                if (LeftEnd.Moment <= RightEnd.Moment)
                {
                    Value = LeftEnd.Moment;
                    Distance = 0.0m;
                    return;
                }
                else
                {
                    Value = RightEnd.Moment;
                    Distance = Length;
                    return;
                }
            }
        }

        /// <summary>
        /// Compares only the two end shears; a tie reports the right end.
        /// </summary>
        public void GetMaxShearParameters(ref decimal Value, ref decimal Distance)
        {
            if (LeftEnd.Shear > RightEnd.Shear)
            {
                Value = LeftEnd.Shear;
                Distance = 0.0m;
                return;
            }
            else
            {
                Value = RightEnd.Shear;
                Distance = Length;
                return;
            }
        }

        /// <summary>
        /// Same end-only comparison for the smaller shear, again the right end on a tie.
        /// </summary>
        public void GetMinShearParameters(ref decimal Value, ref decimal Distance)
        {
            if (LeftEnd.Shear < RightEnd.Shear)
            {
                Value = LeftEnd.Shear;
                Distance = 0.0m;
                return;
            }
            else
            {
                Value = RightEnd.Shear;
                Distance = Length;
                return;
            }
        }

        /// <summary>
        /// Writes 19 fields joined with "ª": index, start, length, both ends, the segment index (-1
        /// without a segment), Loading, the three matrices and both coordinate maps with "¦", the
        /// tag, then the six deflection and slope values. FromString reads by position, so the
        /// order must match.
        /// </summary>
        public string ToString()
        {
            int I = -1;
            if (_OnSpan != null)
            {
                I = _OnSpan.Index;
            }

            // The coordinate arrays are wrapped in Matrix objects so they can use Matrix's text
            // form.
            Matrix X = new Matrix();
            Matrix Y = new Matrix();
            X.CreateFromArray(_Coord_X, 5, 5);
            Y.CreateFromArray(_Coord_Y, 5, 5);
            List<string> TransferList = new List<string>();
            TransferList.Add(_Index.ToString());
            TransferList.Add(_Start.ToString());
            TransferList.Add(_Length.ToString());
            TransferList.Add(_LeftEnd.ToString());
            TransferList.Add(_RightEnd.ToString());
            TransferList.Add(I.ToString());
            TransferList.Add(_Loading.ToString());
            TransferList.Add(_KMat.ToString("¦"));
            TransferList.Add(_UMat.ToString("¦"));
            TransferList.Add(_FMat.ToString("¦"));
            TransferList.Add(X.ToString("¦"));
            TransferList.Add(Y.ToString("¦"));
            TransferList.Add(_Tag.ToString());
            TransferList.Add(LeftEndDeflection.ToString());
            TransferList.Add(RightEndDeflection.ToString());
            TransferList.Add(LeftEndSlope.ToString());
            TransferList.Add(RightEndSlope.ToString());
            TransferList.Add(MaxDeflection.ToString());
            TransferList.Add(MaxDeflectionPosition.ToString());
            return Utility.ListToString(TransferList, "ª");
        }

        /// <summary>
        /// Entries 0 to 12 are required. The six deflection and slope values are read only when
        /// more than 13 entries exist; otherwise they keep their current values.
        /// </summary>
        public void FromString(Beam Beam, string DataSource)
        {
            int I = -1;
            Matrix X = null;
            Matrix Y = null;
            List<string> TransferList = Utility.ListFromString(DataSource, "ª");
            _Index = int.Parse(TransferList[0]);
            _Start = decimal.Parse(TransferList[1]);
            _Length = decimal.Parse(TransferList[2]);
            _LeftEnd = new FragmentEnd(TransferList[3]);
            _RightEnd = new FragmentEnd(TransferList[4]);
            I = int.Parse(TransferList[5]);
            // Loading is rebuilt with a null load case, as in the parameterless constructor.
            _Loading = new Beam.Loads(Beam, (Beam.Loadcase)null, TransferList[6]);
            _KMat = new Matrix(TransferList[7], "¦");
            _UMat = new Matrix(TransferList[8], "¦");
            _FMat = new Matrix(TransferList[9], "¦");
            X = new Matrix(TransferList[10], "¦");
            Y = new Matrix(TransferList[11], "¦");
            _Tag = TransferList[12];
            if (TransferList.Count > 13)
            {
                LeftEndDeflection = decimal.Parse(TransferList[13]);
                RightEndDeflection = decimal.Parse(TransferList[14]);
                LeftEndSlope = decimal.Parse(TransferList[15]);
                RightEndSlope = decimal.Parse(TransferList[16]);
                MaxDeflection = decimal.Parse(TransferList[17]);
                MaxDeflectionPosition = decimal.Parse(TransferList[18]);
            }

            _Coord_X = X.CopyToArray();
            _Coord_Y = Y.CopyToArray();
            // The segment is looked up only for a positive stored index; otherwise _OnSpan is left
            // as it was, which is null when called from the string constructor.
            if (I > 0)
            {
                _OnSpan = Beam.BeamSegments[I];
            }
        }

        /// <summary>
        /// Internal, so Index cannot be changed from outside this assembly; the ends' Node values
        /// are not touched.
        /// </summary>
        internal void SetIndex(int Index)
        {
            _Index = Index;
            return;
        }
    }
}
