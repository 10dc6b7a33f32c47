// Stand-in for the MatrixSolver class of the outside MatrixLibrary the beam library was built against,
// which can't be had: solves A.X = B for decimal matrices by the chosen method, for real.
using System;

namespace MatrixLibrary
{
    /// <summary>
    /// Solves systems of linear equations A.X = B.
    /// </summary>
    public class MatrixSolver
    {
        /// <summary>
        /// Saved as int: 1 to 4 are the methods a settings list offers in that order.
        /// </summary>
        public enum MatrixSolutionMethods
        {
            /// <summary>Gaussian elimination with partial pivoting and back substitution.</summary>
            GaussLuSeidalMethod = 1,
            /// <summary>Conjugate gradients; A must be symmetric and positive definite, as a stiffness matrix is.</summary>
            ConjugateGradient = 2,
            /// <summary>Gauss-Jordan elimination with partial pivoting.</summary>
            GaussJordanElimination = 3,
            /// <summary>X = inverse(A).B, the inverse by Gauss-Jordan elimination.</summary>
            ExplicitInverse = 4,
            /// <summary>Gauss-Seidel iteration; A must be diagonally dominant.</summary>
            GaussLuSeidalMethodV2 = 5,
            /// <summary>Gauss-Seidel iteration without the diagonal dominance test.</summary>
            GaussLuSeidalMethodV3 = 6,
            /// <summary>The explicit inverse of the reduced (partitioned) matrix the caller passes.</summary>
            PartitionPlusReducedExplicitInverse = 7
        }

        public MatrixSolver() { }

        /// <summary>
        /// Returns X with A.X = B by the given method. A must be square; a singular A throws.
        /// </summary>
        public Matrix Solve(Matrix A, Matrix B, MatrixSolutionMethods Method)
        {
            switch (Method)
            {
                case MatrixSolutionMethods.ConjugateGradient:
                    return ConjugateGradient(A, B);
                case MatrixSolutionMethods.GaussJordanElimination:
                    return Eliminate(A, B, true);
                case MatrixSolutionMethods.ExplicitInverse:
                case MatrixSolutionMethods.PartitionPlusReducedExplicitInverse:
                    return Inverse(A) * B;
                case MatrixSolutionMethods.GaussLuSeidalMethodV2:
                    for (int r = 1; r <= A.Rows; r++)
                    {
                        decimal Others = 0;
                        for (int c = 1; c <= A.Columns; c++)
                            if (c != r) Others += Math.Abs(A[r, c]);
                        if (Math.Abs(A[r, r]) < Others) throw new InvalidOperationException("The matrix is not diagonally dominant.");
                    }
                    return GaussSeidel(A, B);
                case MatrixSolutionMethods.GaussLuSeidalMethodV3:
                    return GaussSeidel(A, B);
                default:
                    return Eliminate(A, B, false);
            }
        }

        /// <summary>
        /// The inverse of a square matrix, by Gauss-Jordan elimination.
        /// </summary>
        public Matrix Inverse(Matrix A)
        {
            Matrix Identity = new Matrix(A.Rows, A.Rows);
            for (int i = 1; i <= A.Rows; i++) Identity[i, i] = 1;
            return Eliminate(A, Identity, true);
        }

        /// <summary>
        /// Row elimination with partial pivoting on copies of A and B: below the pivots only, then back substitution
        /// (Gaussian), or above and below the pivots (Gauss-Jordan).
        /// </summary>
        private static Matrix Eliminate(Matrix A, Matrix B, bool JordanForm)
        {
            int n = A.Rows;
            Matrix M = A.Select(Matrix.Indices(n), Matrix.Indices(n));
            Matrix X = B.Select(Matrix.Indices(n), Matrix.Indices(B.Columns));
            for (int k = 1; k <= n; k++)
            {
                int Pivot = k;
                for (int r = k + 1; r <= n; r++)
                    if (Math.Abs(M[r, k]) > Math.Abs(M[Pivot, k])) Pivot = r;
                if (M[Pivot, k] == 0) throw new InvalidOperationException("The matrix is singular.");
                SwapRows(M, k, Pivot);
                SwapRows(X, k, Pivot);
                for (int r = JordanForm ? 1 : k + 1; r <= n; r++)
                {
                    if (r == k || M[r, k] == 0) continue;
                    decimal Factor = M[r, k] / M[k, k];
                    for (int c = k; c <= n; c++) M[r, c] -= Factor * M[k, c];
                    for (int c = 1; c <= X.Columns; c++) X[r, c] -= Factor * X[k, c];
                }
            }
            for (int k = n; k >= 1; k--)
                for (int c = 1; c <= X.Columns; c++)
                {
                    decimal Sum = X[k, c];
                    if (!JordanForm)
                        for (int j = k + 1; j <= n; j++) Sum -= M[k, j] * X[j, c];
                    X[k, c] = Sum / M[k, k];
                }
            return X;
        }

        private static void SwapRows(Matrix M, int R1, int R2)
        {
            if (R1 == R2) return;
            for (int c = 1; c <= M.Columns; c++)
            {
                decimal Temp = M[R1, c];
                M[R1, c] = M[R2, c];
                M[R2, c] = Temp;
            }
        }

        /// <summary>
        /// Conjugate gradients for a single right-hand side, until the residual vanishes.
        /// </summary>
        private static Matrix ConjugateGradient(Matrix A, Matrix B)
        {
            Matrix X = new Matrix(A.Rows, 1);
            Matrix R = B - A * X;
            Matrix P = R;
            decimal RR = Dot(R, R);
            decimal Limit = RR * 1E-24m;
            for (int Iteration = 0; Iteration < 10 * A.Rows + 10 && RR > Limit; Iteration++)
            {
                Matrix AP = A * P;
                decimal Alpha = RR / Dot(P, AP);
                X = X + Scale(P, Alpha);
                R = R - Scale(AP, Alpha);
                decimal NewRR = Dot(R, R);
                P = R + Scale(P, NewRR / RR);
                RR = NewRR;
            }
            return X;
        }

        /// <summary>
        /// Gauss-Seidel iteration for a single right-hand side, until the largest change is negligible.
        /// </summary>
        private static Matrix GaussSeidel(Matrix A, Matrix B)
        {
            int n = A.Rows;
            Matrix X = new Matrix(n, 1);
            for (int Iteration = 0; Iteration < 100000; Iteration++)
            {
                decimal Change = 0, Largest = 0;
                for (int r = 1; r <= n; r++)
                {
                    decimal Sum = B[r, 1];
                    for (int c = 1; c <= n; c++)
                        if (c != r) Sum -= A[r, c] * X[c, 1];
                    decimal Value = Sum / A[r, r];
                    Change = Math.Max(Change, Math.Abs(Value - X[r, 1]));
                    Largest = Math.Max(Largest, Math.Abs(Value));
                    X[r, 1] = Value;
                }
                if (Change <= Largest * 1E-20m) return X;
            }
            throw new InvalidOperationException("Gauss-Seidel iteration did not converge.");
        }

        private static decimal Dot(Matrix U, Matrix V)
        {
            decimal Sum = 0;
            for (int r = 1; r <= U.Rows; r++) Sum += U[r, 1] * V[r, 1];
            return Sum;
        }

        private static Matrix Scale(Matrix U, decimal Factor)
        {
            Matrix Result = new Matrix(U.Rows, U.Columns);
            for (int r = 1; r <= U.Rows; r++)
                for (int c = 1; c <= U.Columns; c++) Result[r, c] = U[r, c] * Factor;
            return Result;
        }
    }
}
