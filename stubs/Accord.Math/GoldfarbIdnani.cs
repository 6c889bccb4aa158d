// Stand-in for the Accord.Math library (not served here): the Goldfarb-Idnani quadratic programming
// solver this program calls, written after the dual active-set method of Goldfarb and Idnani (1983).
using MathNet.Numerics.LinearAlgebra;

namespace Accord.Math.Optimization
{
    /// <summary>
    /// Minimizes ½ xᵀQx + dᵀx subject to A x ≥ b, where each row of A is one constraint and the
    /// first numberOfEqualities rows hold as equalities. Q must be positive definite.
    /// </summary>
    public class GoldfarbIdnani
    {
        readonly Matrix<double> Q, A;
        readonly Vector<double> d, b;
        readonly int meq;

        public GoldfarbIdnani(double[,] function, double[] linearTerms, double[,] constraintMatrix, double[] constraintValues, int numberOfEqualities)
        {
            Q = Matrix<double>.Build.DenseOfArray(function);
            d = Vector<double>.Build.DenseOfArray(linearTerms);
            A = Matrix<double>.Build.DenseOfArray(constraintMatrix);
            b = Vector<double>.Build.DenseOfArray(constraintValues);
            meq = numberOfEqualities;
        }

        public double[] Solution { get; private set; }

        /// <summary>
        /// Returns false when Q is not positive definite or the constraints cannot all be met.
        /// </summary>
        public bool Minimize()
        {
            Matrix<double> H; // Q⁻¹
            try { H = Q.Cholesky().Solve(Matrix<double>.Build.DenseIdentity(d.Count)); }
            catch (ArgumentException) { return false; }

            // Start from the unconstrained minimum with no active constraint.
            var x = -(H * d);
            var normals = new List<Vector<double>>();
            var rows = new List<int>();
            var u = new List<double>();
            int maxSteps = 50 * (b.Count + d.Count) + 100;

            for (int step = 0; step < maxSteps; step++)
            {
                // Pick the most violated constraint; a violated equality is taken with the sign
                // that makes it an inequality x must move towards.
                int p = -1;
                double worst = 0, bp = 0;
                Vector<double> np = null;
                for (int i = 0; i < b.Count; i++)
                {
                    if (rows.Contains(i)) continue;
                    var ni = A.Row(i);
                    double bi = b[i], s = ni * x - bi;
                    double tol = 1e-10 * (1 + System.Math.Abs(bi) + ni.L2Norm() * x.L2Norm());
                    if (i < meq && s > tol) { ni = -ni; bi = -bi; s = -s; }
                    if (s < -tol && s < worst) { worst = s; p = i; np = ni; bp = bi; }
                }
                if (p < 0)
                {
                    Solution = x.ToArray();
                    return true;
                }

                double up = 0, npHnp = np * (H * np);
                for (; step < maxSteps; step++)
                {
                    // z: step direction in x; r: how the active multipliers change along it.
                    Vector<double> z, r = Vector<double>.Build.Dense(normals.Count);
                    if (normals.Count == 0)
                        z = H * np;
                    else
                    {
                        var N = Matrix<double>.Build.DenseOfColumnVectors(normals);
                        var HN = H * N;
                        r = N.TransposeThisAndMultiply(HN).Solve(HN.TransposeThisAndMultiply(np));
                        z = H * np - HN * r;
                    }

                    // Partial step: the largest step that keeps the inequality multipliers >= 0.
                    double t1 = double.PositiveInfinity;
                    int l = -1;
                    for (int j = 0; j < normals.Count; j++)
                        if (rows[j] >= meq && r[j] > 1e-12 && u[j] / r[j] < t1) { t1 = u[j] / r[j]; l = j; }

                    // Full step: the step that makes constraint p hold exactly.
                    double zn = z * np;
                    double t2 = zn > 1e-12 * npHnp ? -(np * x - bp) / zn : double.PositiveInfinity;
                    if (double.IsPositiveInfinity(t1) && double.IsPositiveInfinity(t2))
                        return false; // constraint p cannot be met with the active ones

                    double t = System.Math.Min(t1, t2);
                    if (!double.IsPositiveInfinity(t2)) x += t * z;
                    for (int j = 0; j < u.Count; j++) u[j] -= t * r[j];
                    up += t;

                    if (t2 <= t1)
                    {
                        normals.Add(np);
                        rows.Add(p);
                        u.Add(up);
                        break;
                    }
                    normals.RemoveAt(l);
                    rows.RemoveAt(l);
                    u.RemoveAt(l);
                }
            }
            return false;
        }
    }
}
