// Stand-in for the Matrix class of the outside MatrixLibrary the beam library was built against,
// which can't be had: a small working replacement doing real decimal matrix maths, 1-based indices.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace MatrixLibrary
{
    /// <summary>
    /// A dense matrix of decimals. Rows and columns are numbered from 1.
    /// </summary>
    public class Matrix
    {
        private decimal[,] _Elements;

        #region "Constructors"

        /// <summary>
        /// An empty (0 x 0) matrix.
        /// </summary>
        public Matrix() : this(0, 0) { }

        /// <summary>
        /// A Rows x Columns matrix of zeros.
        /// </summary>
        public Matrix(int Rows, int Columns)
        {
            _Elements = new decimal[Rows, Columns];
        }

        /// <summary>
        /// Reads a matrix written by ToString(Separator): "Rows|Columns|a11|a12|...". An empty text gives a 0 x 0 matrix.
        /// </summary>
        public Matrix(string DataSource, string Separator)
        {
            if (string.IsNullOrEmpty(DataSource)) { _Elements = new decimal[0, 0]; return; }
            string[] Fields = DataSource.Split(new[] { Separator }, StringSplitOptions.None);
            _Elements = new decimal[int.Parse(Fields[0], CultureInfo.InvariantCulture), int.Parse(Fields[1], CultureInfo.InvariantCulture)];
            for (int i = 0; i < Fields.Length - 2; i++)
                _Elements[i / Columns, i % Columns] = decimal.Parse(Fields[i + 2], CultureInfo.InvariantCulture);
        }

        #endregion

        #region "Properties"

        public int Rows { get { return _Elements.GetLength(0); } }

        public int Columns { get { return _Elements.GetLength(1); } }

        /// <summary>
        /// The element at Row, Column (1-based).
        /// </summary>
        public decimal this[int Row, int Column]
        {
            get { return _Elements[Row - 1, Column - 1]; }
            set { _Elements[Row - 1, Column - 1] = value; }
        }

        #endregion

        #region "Methods"

        public decimal Element(int Row, int Column)
        {
            return this[Row, Column];
        }

        /// <summary>
        /// Takes the Rows x Columns elements of a 0-based array; array element [r, c] becomes element (r + 1, c + 1).
        /// </summary>
        public void CreateFromArray(decimal[,] Source, int Rows, int Columns)
        {
            _Elements = new decimal[Rows, Columns];
            for (int r = 0; r < Rows; r++)
                for (int c = 0; c < Columns; c++)
                    _Elements[r, c] = Source[r, c];
        }

        /// <summary>
        /// The elements as a 0-based array, the reverse of CreateFromArray.
        /// </summary>
        public decimal[,] CopyToArray()
        {
            return (decimal[,])_Elements.Clone();
        }

        /// <summary>
        /// The matrix made of the given rows and columns (1-based), in the order given: reorders and partitions.
        /// </summary>
        public Matrix Select(IList<int> RowIndices, IList<int> ColumnIndices)
        {
            Matrix Result = new Matrix(RowIndices.Count, ColumnIndices.Count);
            for (int r = 1; r <= RowIndices.Count; r++)
                for (int c = 1; c <= ColumnIndices.Count; c++)
                    Result[r, c] = this[RowIndices[r - 1], ColumnIndices[c - 1]];
            return Result;
        }

        /// <summary>
        /// The 1-based indices 1..Count, for use with Select.
        /// </summary>
        public static List<int> Indices(int Count)
        {
            return Enumerable.Range(1, Count).ToList();
        }

        public static Matrix operator +(Matrix A, Matrix B)
        {
            return Combine(A, B, 1);
        }

        public static Matrix operator -(Matrix A, Matrix B)
        {
            return Combine(A, B, -1);
        }

        public static Matrix operator *(Matrix A, Matrix B)
        {
            if (A.Columns != B.Rows) throw new ArgumentException("Matrix dimensions do not agree.");
            Matrix Result = new Matrix(A.Rows, B.Columns);
            for (int r = 1; r <= A.Rows; r++)
                for (int c = 1; c <= B.Columns; c++)
                    for (int k = 1; k <= A.Columns; k++)
                        Result[r, c] += A[r, k] * B[k, c];
            return Result;
        }

        /// <summary>
        /// "Rows|Columns|a11|a12|...|aRC" with the given separator, row by row.
        /// </summary>
        public string ToString(string Separator)
        {
            List<string> Fields = new List<string> { Rows.ToString(CultureInfo.InvariantCulture), Columns.ToString(CultureInfo.InvariantCulture) };
            foreach (decimal Value in _Elements)
                Fields.Add(Value.ToString(CultureInfo.InvariantCulture));
            return string.Join(Separator, Fields);
        }

        /// <summary>
        /// One line per row, the elements rounded to Precision decimals and joined by Separator.
        /// </summary>
        public string ToCSV(int Precision, string Separator)
        {
            StringBuilder Result = new StringBuilder();
            for (int r = 1; r <= Rows; r++)
            {
                if (r > 1) Result.Append(Environment.NewLine);
                for (int c = 1; c <= Columns; c++)
                    Result.Append((c > 1 ? Separator : "") + Math.Round(this[r, c], Precision).ToString("F" + Precision, CultureInfo.CurrentCulture));
            }
            return Result.ToString();
        }

        private static Matrix Combine(Matrix A, Matrix B, int Sign)
        {
            if (A.Rows != B.Rows || A.Columns != B.Columns) throw new ArgumentException("Matrix dimensions do not agree.");
            Matrix Result = new Matrix(A.Rows, A.Columns);
            for (int r = 1; r <= A.Rows; r++)
                for (int c = 1; c <= A.Columns; c++)
                    Result[r, c] = A[r, c] + Sign * B[r, c];
            return Result;
        }

        #endregion
    }
}
