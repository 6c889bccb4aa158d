// Stand-in for the Accord.Math library (not served here): the matrix helpers this program calls.
namespace Accord.Math
{
    public static class Matrix
    {
        public static double[,] Transpose(this double[,] a)
        {
            var t = new double[a.GetLength(1), a.GetLength(0)];
            for (int i = 0; i < a.GetLength(0); i++)
                for (int j = 0; j < a.GetLength(1); j++)
                    t[j, i] = a[i, j];
            return t;
        }

        public static double[,] Dot(this double[,] a, double[,] b)
        {
            int n = a.GetLength(0), m = a.GetLength(1), p = b.GetLength(1);
            if (b.GetLength(0) != m) throw new ArgumentException("Matrix dimensions do not match.", nameof(b));
            var c = new double[n, p];
            for (int i = 0; i < n; i++)
                for (int k = 0; k < m; k++)
                    for (int j = 0; j < p; j++)
                        c[i, j] += a[i, k] * b[k, j];
            return c;
        }

        public static double[] Dot(this double[,] a, double[] x)
        {
            int n = a.GetLength(0), m = a.GetLength(1);
            if (x.Length != m) throw new ArgumentException("Matrix dimensions do not match.", nameof(x));
            var y = new double[n];
            for (int i = 0; i < n; i++)
                for (int k = 0; k < m; k++)
                    y[i] += a[i, k] * x[k];
            return y;
        }

        public static double[] Multiply(this double[] a, double b) => a.Select(v => v * b).ToArray();

        /// <summary>
        /// Stacks the vectors as the rows of a matrix.
        /// </summary>
        public static double[,] Stack(params double[][] vectors)
        {
            int cols = vectors.Length == 0 ? 0 : vectors[0].Length;
            var m = new double[vectors.Length, cols];
            for (int i = 0; i < vectors.Length; i++)
            {
                if (vectors[i].Length != cols) throw new ArgumentException("All vectors must have the same length.", nameof(vectors));
                for (int j = 0; j < cols; j++)
                    m[i, j] = vectors[i][j];
            }
            return m;
        }
    }

    /// <summary>
    /// Named by a <c>using static</c> in the program; none of its members are called.
    /// </summary>
    public static class FourierTransform { }
}
