using System;
using System.Collections.Generic;
using System.Linq;
using MatrixLibrary;

namespace BeamAnalysisLibrary
{
    /// <summary>
    /// The library's text and list helpers, and the steps of the stiffness-method analysis that AnalysisSolver runs for
    /// each loadcase. The analysis works on nodal degrees of freedom (DOFs): node n has the deflection 2n-1 (downward
    /// positive) and the rotation 2n (clockwise positive); nodal forces and moments take the same signs.
    /// </summary>
    internal static class Utility
    {
        #region "Properties"

        /// <summary>
        /// The token of the last loadcase analysis that passed the licence check.
        /// </summary>
        public static string AnalysisToken { get; set; } = "";

        /// <summary>
        /// What the last analysis left behind for Beam.Dispose.
        /// </summary>
        public static string Dump { get; set; } = "";

        #endregion

        #region "Text and List Helpers"

        /// <summary>
        /// Value with Precision decimals; every value that rounds to zero gives the text of zero.
        /// </summary>
        public static string FormatNumber(decimal Value, int Precision)
        {
            decimal Rounded = Math.Round(Value, Precision);
            if (Rounded == 0) Rounded = 0;
            return Rounded.ToString("F" + Precision);
        }

        /// <summary>
        /// 1st, 2nd, 3rd, 4th, ..., 11th, 12th, 13th, ..., 21st, ...
        /// </summary>
        public static string FormatCount(int Count)
        {
            string Suffix = "th";
            if (Count % 100 < 11 || Count % 100 > 13)
            {
                if (Count % 10 == 1) Suffix = "st";
                if (Count % 10 == 2) Suffix = "nd";
                if (Count % 10 == 3) Suffix = "rd";
            }
            return Count + Suffix;
        }

        /// <summary>
        /// The value with the unit of the load type: kN for a point load, kNm for a moment, kN/m for a UDL or UVL.
        /// </summary>
        public static string FormatLoadValue(decimal Value, Beam.Load.Types Type, int Precision)
        {
            string Unit = Type == Beam.Load.Types.PointLoad ? "kN" : (Type == Beam.Load.Types.Moment ? "kNm" : "kN/m");
            return FormatNumber(Value, Precision) + " " + Unit;
        }

        /// <summary>
        /// The number in Unicode subscript digits, e.g. 12 gives "₁₂".
        /// </summary>
        public static string IndexToSubscript(int Index)
        {
            string Result = "";
            foreach (char Digit in Index.ToString())
                Result += Digit == '-' ? '₋' : (char)('₀' + (Digit - '0'));
            return Result;
        }

        /// <summary>
        /// Zero for a value that rounds to zero at Precision decimals, else the value itself.
        /// </summary>
        public static decimal ToZero(decimal Value, int Precision)
        {
            return Math.Round(Value, Precision) == 0 ? 0 : Value;
        }

        public static double ToDeg(double Radians)
        {
            return Radians * 180 / Math.PI;
        }

        /// <summary>
        /// The decimals that show Precision significant digits of a value below 0.1, and Precision for any other value.
        /// </summary>
        public static int FindSmallNumberPrecision(int Precision, decimal Value)
        {
            decimal Size = Math.Abs(Value);
            int Zeros = 0;
            while (Size != 0 && Size < 0.1m && Zeros < 20)
            {
                Size *= 10;
                Zeros++;
            }
            return Precision + Zeros;
        }

        /// <summary>
        /// The item at the 0-based Index, or Default when Index is out of range.
        /// </summary>
        public static T Choose<T>(int Index, IList<T> List, T Default)
        {
            return Index >= 0 && Index < List.Count ? List[Index] : Default;
        }

        /// <summary>
        /// The real roots of A.x² + B.x + C = 0. Without real roots, or with A = 0, both are -1.
        /// </summary>
        public static void SolveQuadraticEquation(decimal A, decimal B, decimal C, out decimal X1, out decimal X2)
        {
            X1 = -1;
            X2 = -1;
            decimal Discriminant = B * B - 4 * A * C;
            if (A == 0 || Discriminant < 0) return;
            decimal Root = (decimal)Math.Sqrt((double)Discriminant);
            X1 = (-B + Root) / (2 * A);
            X2 = (-B - Root) / (2 * A);
        }

        /// <summary>
        /// The value at X on the straight line through (X1, Y1) and (X2, Y2).
        /// </summary>
        public static decimal Interpolate(decimal X, decimal X1, decimal X2, decimal Y1, decimal Y2)
        {
            if (X1 == X2) return Y1;
            return Y1 + (X - X1) * (Y2 - Y1) / (X2 - X1);
        }

        /// <summary>
        /// Magnitudes of the fixed-end moments at the left (FEM1) and right (FEM2) ends of a fixed span of the given
        /// length, under a UDL W1, or a UVL from W1 at the left to W2 at the right.
        /// </summary>
        public static void CalculateFEM(Beam.Load.Types Type, decimal W1, decimal W2, decimal Length, out decimal FEM1, out decimal FEM2)
        {
            FEM1 = 0;
            FEM2 = 0;
            if (Type == Beam.Load.Types.UDL)
            {
                FEM1 = W1 * Length * Length / 12;
                FEM2 = FEM1;
            }
            else if (Type == Beam.Load.Types.UVL)
            {
                FEM1 = Length * Length * (3 * W1 + 2 * W2) / 60;
                FEM2 = Length * Length * (2 * W1 + 3 * W2) / 60;
            }
        }

        public static string ListToString<T>(List<T> List, string Separator)
        {
            return string.Join(Separator, List);
        }

        /// <summary>
        /// Splits at Separator, keeping empty fields; "" gives an empty list.
        /// </summary>
        public static List<string> ListFromString(string DataSource, string Separator)
        {
            if (string.IsNullOrEmpty(DataSource)) return new List<string>();
            return DataSource.Split(new[] { Separator }, StringSplitOptions.None).ToList();
        }

        public static List<int> NumericListFromString(string DataSource, string Separator)
        {
            return ListFromString(DataSource, Separator).ConvertAll(int.Parse);
        }

        /// <summary>
        /// Key and value joined by KeyValueSeparator, the pairs joined by ItemSeparator.
        /// </summary>
        public static string DictionaryToString(Dictionary<string, string> Dictionary, string ItemSeparator, string KeyValueSeparator)
        {
            return string.Join(ItemSeparator, Dictionary.Select(Item => Item.Key + KeyValueSeparator + Item.Value));
        }

        public static Dictionary<string, string> DictionaryFromString(string DataSource, string ItemSeparator, string KeyValueSeparator)
        {
            Dictionary<string, string> Result = new Dictionary<string, string>();
            foreach (string Item in ListFromString(DataSource, ItemSeparator))
            {
                int Split = Item.IndexOf(KeyValueSeparator);
                Result[Item.Substring(0, Split)] = Item.Substring(Split + KeyValueSeparator.Length);
            }
            return Result;
        }

        #endregion

        #region "Analysis Engine"

        /// <summary>
        /// Step 1: splits the beam into fragments at its ends, span ends, supports, load points and distributed-load
        /// ends. Each fragment carries the part of the distributed load over it, if any; spot loads act on the nodes.
        /// </summary>
        internal static void FragmentizeBeam(Beam Beam, Beam.Loadcase Loadcase)
        {
            List<decimal> Points = Loadcase.Loading.FindNodePoints();
            foreach (Beam.Segment Span in Beam.BeamSegments)
                if (!Points.Contains(Span.StartPoint)) Points.Add(Span.StartPoint);
            Points.Sort();

            for (int i = 1; i < Points.Count; i++)
            {
                decimal Start = Points[i - 1], End = Points[i];
                Beam.Segment.EndTypes LeftType, RightType;
                Beam.Segment Span;
                Beam.Load Load = Loadcase.Loading.FindDistributedLoadInSection(Start, End, out LeftType, out RightType, out Span);
                Fragment Section = Loadcase.Analysis.Sections.Add(Start, End - Start, ref Span, new Fragment.FragmentEnd(0, LeftType), new Fragment.FragmentEnd(0, RightType));
                if (Load == null) continue;

                // A fragment carries one distributed load: the sum of all those over it.
                decimal W1 = 0, W2 = 0;
                bool Varying = false;
                foreach (Beam.Load Each in Loadcase.Loading)
                {
                    if (!Each.IsDistributedLoad || Each.StartPointOnBeam() > Start || Each.EndPointOnBeam() < End) continue;
                    Varying |= Each.Type == Beam.Load.Types.UVL;
                    W1 += Each.Type == Beam.Load.Types.UDL ? Each.Value : Interpolate(Start, Each.StartPointOnBeam(), Each.EndPointOnBeam(), Each.UVLStartValue, Each.UVLEndValue);
                    W2 += Each.Type == Beam.Load.Types.UDL ? Each.Value : Interpolate(End, Each.StartPointOnBeam(), Each.EndPointOnBeam(), Each.UVLStartValue, Each.UVLEndValue);
                }

                Beam.Load.LoadOrientation Orientation = new Beam.Load.LoadOrientation(Span, Start - Span.StartPoint, End - Start, 0);
                if (!Varying)
                    Section.Loading.Add(new Beam.Load(null, Beam.Load.Types.UDL, W1, ref Orientation, ref Span, 1));
                else
                    Section.Loading.Add(new Beam.Load(null, W1, W2, ref Orientation, ref Span, 1));
            }
        }

        /// <summary>
        /// Step 2: the fixed-end forces of each loaded fragment, as the forces on the fragment's ends.
        /// </summary>
        internal static void ComputeFragment_FEFs(Beam.Loadcase Loadcase)
        {
            foreach (Fragment Section in Loadcase.Analysis.Sections)
            {
                if (Section.Loading.Count == 0) continue;
                Beam.Load Load = Section.Loading[1];
                decimal W1 = Load.Type == Beam.Load.Types.UDL ? Load.Value : Load.UVLStartValue;
                decimal W2 = Load.Type == Beam.Load.Types.UDL ? Load.Value : Load.UVLEndValue;
                decimal L = Section.Length, FEM1, FEM2;
                CalculateFEM(Load.Type, W1, W2, L, out FEM1, out FEM2);
                Section.LeftEnd.FEF_Moment = -FEM1;
                Section.RightEnd.FEF_Moment = FEM2;
                Section.LeftEnd.FEF_Shear = -L * (7 * W1 + 3 * W2) / 20;
                Section.RightEnd.FEF_Shear = -L * (3 * W1 + 7 * W2) / 20;
            }
        }

        /// <summary>
        /// Step 3: each fragment's 4x4 stiffness matrix, assembled into the system stiffness matrix.
        /// </summary>
        internal static void CreateSysMat(Analysis Analysis)
        {
            int Size = 2 * (Analysis.Sections.Count + 1);
            Matrix SystemKMAT = new Matrix(Size, Size);
            foreach (Fragment Section in Analysis.Sections)
            {
                decimal L = Section.Length;
                decimal EI = Section.OnSpan.YoungsModulus * Section.OnSpan.MomentOfInertia;
                decimal[,] Factors = { { 12, 6 * L, -12, 6 * L }, { 6 * L, 4 * L * L, -6 * L, 2 * L * L }, { -12, -6 * L, 12, -6 * L }, { 6 * L, 2 * L * L, -6 * L, 4 * L * L } };
                Section.KMat = new Matrix(4, 4);
                Section.GenerateSystemMatrixCoordinates();
                for (int r = 1; r <= 4; r++)
                    for (int c = 1; c <= 4; c++)
                    {
                        Section.KMat[r, c] = Factors[r - 1, c - 1] * EI / (L * L * L);
                        Fragment.MatrixCoordinates At = Section.SystemMatrixCoordinates(r, c);
                        SystemKMAT[At.X, At.Y] += Section.KMat[r, c];
                    }
            }
            Analysis.SystemKMAT = SystemKMAT;
        }

        /// <summary>
        /// Step 4: the external nodal loads (point loads and moments), the fixed-end forces, and the equivalent
        /// loads (external minus fixed-end forces).
        /// </summary>
        internal static void CreateLoadVectors(Beam.Loadcase Loadcase)
        {
            Analysis Analysis = Loadcase.Analysis;
            Matrix External = new Matrix(Analysis.SystemKMAT.Rows, 1);
            Matrix FEF = new Matrix(Analysis.SystemKMAT.Rows, 1);
            foreach (Beam.Load Load in Loadcase.Loading)
            {
                int Node = NodeAt(Analysis.Sections, Load.StartPointOnBeam());
                if (Load.Type == Beam.Load.Types.PointLoad)
                    External[2 * Node - 1, 1] -= Load.VerticalComponent();
                else if (Load.Type == Beam.Load.Types.Moment)
                    External[2 * Node, 1] += Load.Orientation.IsMomentClockwise() ? Load.Value : -Load.Value;
            }
            foreach (Fragment Section in Analysis.Sections)
            {
                List<int> DOFs = SystemDOFs(Section);
                Matrix SectionFEF = FEFVector(Section);
                for (int r = 1; r <= 4; r++) FEF[DOFs[r - 1], 1] += SectionFEF[r, 1];
            }
            Analysis.LoadVectorExternal = External;
            Analysis.LoadVectorFEF = FEF;
            Analysis.LoadVectorEquivalent = External - FEF;
        }

        /// <summary>
        /// Step 5: a Fixed end restrains both DOFs of its node, a Pinned or Roller end the deflection; Free and
        /// OnMember ends restrain nothing.
        /// </summary>
        internal static void CategorizeDOFs(Analysis Analysis)
        {
            SortedSet<int> Restrained = new SortedSet<int>();
            foreach (Fragment Section in Analysis.Sections)
                foreach (Fragment.FragmentEnd End in new[] { Section.LeftEnd, Section.RightEnd })
                {
                    if (End.Type <= Beam.Segment.EndTypes.Roller) Restrained.Add(2 * End.Node - 1);
                    if (End.Type == Beam.Segment.EndTypes.Fixed) Restrained.Add(2 * End.Node);
                }
            Analysis.RestrainedDOFs.AddRange(Restrained);
            for (int DOF = 1; DOF <= Analysis.SystemKMAT.Rows; DOF++)
                if (!Restrained.Contains(DOF)) Analysis.FreeDOFs.Add(DOF);
        }

        /// <summary>
        /// Step 6: the system stiffness matrix and equivalent load vector with the free DOFs first.
        /// </summary>
        internal static void ReArrangeMatrices_LVEqvAndSysMat(Analysis Analysis)
        {
            List<int> Order = Analysis.FreeDOFs.Concat(Analysis.RestrainedDOFs).ToList();
            Analysis.ArrangedSystemKMAT = Analysis.SystemKMAT.Select(Order, Order);
            Analysis.ArrangedLoadVectorEquivalent = Analysis.LoadVectorEquivalent.Select(Order, Matrix.Indices(1));
        }

        /// <summary>
        /// Step 7: the free-DOF parts of the rearranged matrices.
        /// </summary>
        internal static void PartitionMatrices_LVEqvAndSysMat(Analysis Analysis)
        {
            List<int> Free = Matrix.Indices(Analysis.FreeDOFs.Count);
            Analysis.PartitionSystemKMAT = Analysis.ArrangedSystemKMAT.Select(Free, Free);
            Analysis.PartitionLoadVectorEquivalent = Analysis.ArrangedLoadVectorEquivalent.Select(Free, Matrix.Indices(1));
        }

        /// <summary>
        /// Step 8: solves K.u = p for the free DOFs by the beam's analysis method. The token is the caller's and is
        /// not read here.
        /// </summary>
        internal static void SolveEquations(string Token, Beam Beam, Analysis Analysis)
        {
            Analysis.PartitionSystemUMAT = new MatrixSolver().Solve(Analysis.PartitionSystemKMAT, Analysis.PartitionLoadVectorEquivalent, Beam.AnalysisMethod);
        }

        /// <summary>
        /// Step 9: the displacements of all DOFs, zero at the restrained ones.
        /// </summary>
        internal static void CreateSystem_UMat(Analysis Analysis)
        {
            Matrix SystemUMAT = new Matrix(Analysis.SystemKMAT.Rows, 1);
            for (int i = 1; i <= Analysis.FreeDOFs.Count; i++)
                SystemUMAT[Analysis.FreeDOFs[i - 1], 1] = Analysis.PartitionSystemUMAT[i, 1];
            Analysis.SystemUMAT = SystemUMAT;
        }

        /// <summary>
        /// Step 10: each fragment's displacements, its end forces (KMat.UMat + FEF) and its end deflections and slopes.
        /// </summary>
        internal static void ComputeFragmentInternalForces(Beam.Loadcase Loadcase, Fragments Sections, Matrix SystemUMAT)
        {
            foreach (Fragment Section in Sections)
            {
                Section.UMat = SystemUMAT.Select(SystemDOFs(Section), Matrix.Indices(1));
                Section.FMat = Section.KMat * Section.UMat + FEFVector(Section);
                Section.LeftEndDeflection = Section.UMat[1, 1];
                Section.LeftEndSlope = Section.UMat[2, 1];
                Section.RightEndDeflection = Section.UMat[3, 1];
                Section.RightEndSlope = Section.UMat[4, 1];
            }
        }

        /// <summary>
        /// Step 11: the end forces as the fragment maths reads them: sagging moments and shears with
        /// M(x) = M(0) + V(0).x - load terms, the right end holding M(L) and V(L). Then the fragment's largest
        /// deflection, which those moments give.
        /// </summary>
        internal static void EvaluateFragmentEndMomentForces(Fragments Sections)
        {
            foreach (Fragment Section in Sections)
            {
                Section.LeftEnd.Shear = ToZero(-Section.FMat[1, 1], 10);
                Section.LeftEnd.Moment = ToZero(Section.FMat[2, 1], 10);
                Section.RightEnd.Shear = ToZero(Section.FMat[3, 1], 10);
                Section.RightEnd.Moment = ToZero(-Section.FMat[4, 1], 10);
                FindMaxDeflection(Section);
            }
        }

        /// <summary>
        /// Step 12: the support reactions (upward and clockwise positive) from the nodal equilibrium, the span end
        /// forces and midspan moments of this loadcase, and any horizontal load taken by the first pin or fixed support.
        /// </summary>
        internal static void ComputeSupportReactions(Beam.Loadcase Loadcase)
        {
            Analysis Analysis = Loadcase.Analysis;
            Matrix NodalReactions = Analysis.SystemKMAT * Analysis.SystemUMAT + Analysis.LoadVectorFEF - Analysis.LoadVectorExternal;
            decimal Horizontal = -Loadcase.Loading.SumHorizontalLoads();
            foreach (Beam.Support Support in Loadcase._Beam.BeamSupports)
            {
                int Node = NodeAt(Analysis.Sections, Support.PointOnBeam);
                Beam.Segment.EndTypes Type = Support.ToSegmentEndType(Support.Type);
                decimal H = Type <= Beam.Segment.EndTypes.Pinned ? Horizontal : 0;
                if (H != 0) Horizontal = 0;
                Analysis.Reactions.Add(Support.PointOnBeam, Type, H, -NodalReactions[2 * Node - 1, 1], Type == Beam.Segment.EndTypes.Fixed ? NodalReactions[2 * Node, 1] : 0);
            }
            foreach (Beam.Segment Span in Loadcase._Beam.BeamSegments)
            {
                Fragment First = Analysis.Sections.FirstFragmentOnSegment(Span.Index);
                Fragment Last = Analysis.Sections.LastFragmentOnSegment(Span.Index);
                Span.LeftEnd.Moment = First.LeftEnd.Moment;
                Span.LeftEnd.Shear = First.LeftEnd.Shear;
                Span.RightEnd.Moment = Last.RightEnd.Moment;
                Span.RightEnd.Shear = Last.RightEnd.Shear;
                Span.MidspanMoment = Analysis.MomentAt(Span.StartPoint + Span.Length / 2).Value;
            }
        }

        /// <summary>
        /// The node at a point of the beam, 0 if none.
        /// </summary>
        private static int NodeAt(Fragments Sections, decimal Point)
        {
            foreach (Fragment Section in Sections)
            {
                if (Section.StartPoint == Point) return Section.LeftEnd.Node;
                if (Section.EndPoint == Point) return Section.RightEnd.Node;
            }
            return 0;
        }

        /// <summary>
        /// The system DOFs of a fragment's local DOFs 1 to 4.
        /// </summary>
        private static List<int> SystemDOFs(Fragment Section)
        {
            List<int> DOFs = new List<int>();
            for (int r = 1; r <= 4; r++) DOFs.Add(Section.SystemMatrixCoordinates(r, 1).X);
            return DOFs;
        }

        private static Matrix FEFVector(Fragment Section)
        {
            Matrix FEF = new Matrix(4, 1);
            FEF[1, 1] = Section.LeftEnd.FEF_Shear;
            FEF[2, 1] = Section.LeftEnd.FEF_Moment;
            FEF[3, 1] = Section.RightEnd.FEF_Shear;
            FEF[4, 1] = Section.RightEnd.FEF_Moment;
            return FEF;
        }

        /// <summary>
        /// The largest deflection of a fragment (sign kept) and its distance from the fragment's start: the ends, twenty
        /// points between, and where the slope changes sign.
        /// </summary>
        private static void FindMaxDeflection(Fragment Section)
        {
            const int Steps = 20;
            decimal PreviousX = 0, PreviousSlope = Section.LeftEndSlope, Deflection, Slope;
            Section.MaxDeflection = Section.LeftEndDeflection;
            Section.MaxDeflectionPosition = 0;
            for (int Step = 1; Step <= Steps; Step++)
            {
                decimal X = Section.Length * Step / Steps;
                Section.DeflectionAndSlopeAt(X, out Deflection, out Slope);
                KeepLargerDeflection(Section, X, Deflection);
                if (Math.Sign(Slope) != Math.Sign(PreviousSlope))
                {
                    decimal A = PreviousX, B = X, SlopeA = PreviousSlope, MiddleDeflection = 0, MiddleSlope;
                    for (int i = 0; i < 60; i++)
                    {
                        Section.DeflectionAndSlopeAt((A + B) / 2, out MiddleDeflection, out MiddleSlope);
                        if (Math.Sign(MiddleSlope) == Math.Sign(SlopeA)) { A = (A + B) / 2; SlopeA = MiddleSlope; }
                        else B = (A + B) / 2;
                    }
                    KeepLargerDeflection(Section, A, MiddleDeflection);
                }
                PreviousX = X;
                PreviousSlope = Slope;
            }
        }

        private static void KeepLargerDeflection(Fragment Section, decimal X, decimal Deflection)
        {
            if (Math.Abs(Deflection) > Math.Abs(Section.MaxDeflection))
            {
                Section.MaxDeflection = Deflection;
                Section.MaxDeflectionPosition = X;
            }
        }

        #endregion
    }
}
