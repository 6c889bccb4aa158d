/*
 * Builds the inputs for simulating correlated log spectral accelerations: an inter-period
 * correlation, a covariance scaling it by per-period sigma, and an eigenvalue repair to a
 * positive-definite matrix. The calculator calls CovarianceLnSa first and NearestSpd only when
 * Cholesky factorization of that covariance throws.
 */
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Factorization;
namespace DeepSoilProject;

/// <summary>Port of <c>baker_jayaram_2008_corr</c>, <c>covariance_lnSa</c>, <c>nearest_spd</c> from <c>matrix_funcs.py</c>.</summary>
public static class RecordSelectionHelpers
{
    /// <summary>Correlation of spectral accelerations at two periods (Baker &amp; Jayaram 2008).</summary>
    public static double BakerJayaram2008Corr(double t1, double t2)
    {
        double tMin = Math.Min(t1, t2);
        double tMax = Math.Max(t1, t2);
        // The branch is chosen by where both periods fall relative to 0.109 s: both at or below
        // it, both above it, or straddling it, with a further split below 0.2 s. Equal periods
        // give 1 in each pure branch, so covariance diagonals are σ².
        double corrT = 1.0 - Math.Cos(Math.PI / 2.0 - Math.Log(tMax / Math.Max(tMin, 0.109)) * 0.366);
        double corrT2 = 0.0;
        if (tMax < 0.2)
        {
            corrT2 = 1.0 - 0.105 * (1.0 - 1.0 / (1.0 + Math.Exp(100.0 * tMax - 5.0))) * (tMax - tMin) / (tMax - 0.0099);
        }
        double corrT4 = tMax < 0.109 ? corrT2 : corrT;
        double corrT3 = corrT + 0.5 * (Math.Sqrt(corrT4) - corrT4) * (1.0 + Math.Cos(Math.PI * tMin / 0.109));
        if (tMax <= 0.109)
            return corrT2;
        if (tMin > 0.109)
            return corrT;
        if (tMax < 0.2)
            return Math.Min(corrT2, corrT3);
        return corrT3;
    }

    /// <summary>Covariance in log-Sa space: <c>cov[i,j] = ρ(T_i,T_j) * σ_i * σ_j</c>.</summary>
    public static Matrix<double> CovarianceLnSa(IList<double> periodsSec, IList<double> sigmaLnSa)
    {
        int n = periodsSec.Count;
        if (n == 0 || sigmaLnSa.Count != n)
            throw new ArgumentException("periods and sigma_ln_sa size mismatch");
        var cov = Matrix<double>.Build.Dense(n, n);
        for (int i = 0; i < n; i++)
            for (int j = 0; j < n; j++)
            {
                double rho = BakerJayaram2008Corr(periodsSec[i], periodsSec[j]);
                cov[i, j] = rho * sigmaLnSa[i] * sigmaLnSa[j];
            }
        return cov;
    }

    /// <summary>Higham-style repair using symmetric eigendecomposition (Python's <c>np.linalg.eigh</c>).</summary>
    public static Matrix<double> NearestSpd(Matrix<double> sym, double eps = 1e-10)
    {
        var evd = sym.Evd(Symmetricity.Symmetric);
        var v = evd.EigenVectors;
        var lamVec = evd.EigenValues;
        int n = lamVec.Count;
        var lam = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(n);
        for (int i = 0; i < n; i++)
        {
            double re = lamVec[i].Real;
            if (double.IsNaN(re) || double.IsInfinity(re))
                throw new InvalidOperationException("eigen decomposition failed in nearest_spd");
            // Eigenvalues below eps are raised to eps and the matrix is rebuilt as V·Λ·Vᵀ, e.g.
            // eigenvalues {-0.02, 0.5} become {1e-10, 0.5}. Non-finite eigenvalues throw instead.
            lam[i] = re < eps ? eps : re;
        }
        return v * Matrix<double>.Build.DenseOfDiagonalVector(lam) * v.Transpose();
    }
}
