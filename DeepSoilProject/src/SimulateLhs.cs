/*
 * Generates target spectra by Latin hypercube sampling in log space. LhsStandardNormal draws
 * stratified standard normals through NormInv, and SimulateSpectraLhs correlates them with the
 * covariance's Cholesky factor and adds the mean. Each of nTrials sets is scored against the
 * target mean, the target standard deviation and zero skewness. The lowest finite score is
 * returned as linear Sa.
 */
using MathNet.Numerics.LinearAlgebra;

namespace DeepSoilProject;

public static class SimulateLhs
{
    private const double MinLinSa = 1e-30;

    /// <summary>Rational approximation to the inverse standard normal CDF.</summary>
    public static double NormInv(double p)
    {
        // p must lie strictly inside (0,1); LhsStandardNormal clamps its draws so that this
        // exception is not reached at 0 or 1.
        if (!(p > 0.0 && p < 1.0))
            throw new ArgumentOutOfRangeException(nameof(p), "norminv p must be in (0,1)");
        double q = p - 0.5;
        double r;
        // Central region |q| <= 0.425 uses one rational form; the tails use a second form in
        // sqrt(-2 ln p).
        if (Math.Abs(q) <= 0.425)
        {
            r = q * q;
            return q * (((((-39.69683028665376 * r + 220.9460984245205) * r
                + -275.9285104469687) * r + 138.3577518672690) * r
                + -30.66479806614716) * r + 2.506628277459239)
                / (((((-54.47609879822406 * r + 161.5858368580409) * r
                 + -155.6989798598866) * r + 66.80131188771972) * r
                 + -13.28068155288572) * r + 1.0);
        }
        // The tails use the smaller tail probability, p below the median or 1 - p above it, and
        // the lower-tail result is negated for the upper tail.
        r = q < 0 ? p : (1.0 - p);
        r = Math.Sqrt(-2.0 * Math.Log(r));
        double x = (((((-0.007784894002430293 * r + -0.3223964580411365) * r + -2.400758277161838) * r + -2.549732539343734) * r + 4.374664141464968) * r + 2.938163982698783)
             / ((((0.007784695709041462 * r + 0.3224671290700398) * r + 2.445134137142996) * r + 3.754408661907416) * r + 1.0);
        if (q > 0) x = -x;
        return x;
    }

    /// <summary>
    /// An in-place Fisher–Yates shuffle: each position swaps with a random index at or below it.
    /// </summary>
    private static void Shuffle(int[] perm, Random rng)
    {
        for (int i = perm.Length - 1; i > 0; i--)
        {
            int j = rng.Next(i + 1);
            (perm[i], perm[j]) = (perm[j], perm[i]);
        }
    }

    /// <summary>
    /// Each column splits (0,1) into n equal strata and gives every row a different stratum through
    /// a shuffled permutation, drawing uniformly within it. For example, n = 4 uses [0,0.25),
    /// [0.25,0.5), [0.5,0.75) and [0.75,1), one per row. Draws are clamped away from 0 and 1 before
    /// NormInv.
    /// </summary>
    public static Matrix<double> LhsStandardNormal(int n, int d, Random rng)
    {
        var u = Matrix<double>.Build.Dense(n, d);
        for (int col = 0; col < d; col++)
        {
            var perm = Enumerable.Range(0, n).ToArray();
            Shuffle(perm, rng);
            for (int i = 0; i < n; i++)
            {
                double lo = perm[i] / (double)n;
                double hi = (perm[i] + 1) / (double)n;
                double x = lo + (hi - lo) * rng.NextDouble();
                x = Math.Min(0.999999999999999, Math.Max(1e-15, x));
                u[i, col] = NormInv(x);
            }
        }
        return u;
    }

    /// <summary>Sample skewness of a column (biased, same as <c>np.mean(((v - m) ** 3)) / (std ** 3)</c>).</summary>
    public static double ColumnSkewness(Matrix<double> matLog, int col)
    {
        // Fewer than three rows, or zero variance, returns 0, so a constant column adds nothing to
        // the skew penalty.
        int n = matLog.RowCount;
        if (n < 3) return 0.0;
        double mu = 0.0;
        for (int i = 0; i < n; i++)
            mu += matLog[i, col];
        mu /= n;
        double m2 = 0, m3 = 0;
        for (int i = 0; i < n; i++)
        {
            double d = matLog[i, col] - mu;
            m2 += d * d;
            m3 += d * d * d;
        }
        double varPop = m2 / n;
        if (varPop <= 0) return 0.0;
        double sd = Math.Sqrt(varPop);
        return m3 / n / (sd * sd * sd);
    }

    /// <summary>Port of <c>simulate_spectra_lhs</c> (linear SA matrix output).</summary>
    public static Matrix<double> SimulateSpectraLhs(
        MathNet.Numerics.LinearAlgebra.Vector<double> meanLnSa,
        Matrix<double> covLnSa,
        int nGm,
        int nTrials,
        double wMean,
        double wStd,
        double wSkew,
        Random rng)
    {
        int nPer = meanLnSa.Count;
        if (nTrials < 1)
            throw new ArgumentException("simulate_spectra_lhs: n_trials must be at least 1");
        if (covLnSa.RowCount != nPer || covLnSa.ColumnCount != nPer)
            throw new ArgumentException("cov_ln_sa dimension mismatch");

        var chol = covLnSa.Cholesky() ?? throw new InvalidOperationException("Cholesky failed; covariance may not be PD");
        var L = chol.Factor;

        var bestLin = Matrix<double>.Build.Dense(0, 0);
        bool found = false;
        double bestScore = double.PositiveInfinity;

        for (int t = 0; t < nTrials; t++)
        {
            Matrix<double> z = LhsStandardNormal(nGm, nPer, rng);
            var sampleBigLog = Matrix<double>.Build.Dense(nGm, nPer);
            for (int i = 0; i < nGm; i++)
            {
                var zi = z.Row(i);
                // Each row is mean + L·z, so with uncorrelated standard-normal z the rows have
                // covariance L·Lᵀ, which is the input covariance.
                sampleBigLog.SetRow(i, meanLnSa + L * zi);
            }

            var meanSample = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(nPer);
            var stdSample = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(nPer);
            var skewSample = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(nPer);
            for (int j = 0; j < nPer; j++)
            {
                double s = 0;
                for (int i = 0; i < nGm; i++) s += sampleBigLog[i, j];
                meanSample[j] = s / nGm;
                // The target sd for period j is the square root of the covariance diagonal,
                // floored at 1e-20 first.
                double tvar = Math.Sqrt(Math.Max(1e-20, covLnSa[j, j]));
                double sum2 = 0;
                for (int i = 0; i < nGm; i++)
                {
                    double v = sampleBigLog[i, j] - meanSample[j];
                    sum2 += v * v;
                }
                sum2 /= nGm;
                double popSd = Math.Sqrt(Math.Max(0.0, sum2));
                // stdSample stores the population sd minus the target sd, so the sd term below
                // sums the squared differences, e.g. sd 0.55 against a target of 0.5 adds
                // wStd·0.0025.
                stdSample[j] = popSd - tvar;
                skewSample[j] = ColumnSkewness(sampleBigLog, j);
            }

            // Score = wMean·|mean error|² + wStd·|sd error|² + wSkew·|skewness|², so the skewness
            // target is zero.
            double meam = wMean * (meanSample - meanLnSa).DotProduct(meanSample - meanLnSa);
            double sd = wStd * (stdSample - MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(nPer)).DotProduct(stdSample - MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(nPer));
            double sk = wSkew * skewSample.DotProduct(skewSample);
            double score = meam + sd + sk;
            // Non-finite scores are skipped, and only a strictly lower score replaces the best, so
            // ties keep the earlier trial.
            if (!double.IsFinite(score))
                continue;
            if (!found || score < bestScore)
            {
                found = true;
                bestScore = score;
                bestLin = Matrix<double>.Build.Dense(nGm, nPer);
                for (int i = 0; i < nGm; i++)
                    for (int j = 0; j < nPer; j++)
                        bestLin[i, j] = Math.Max(Math.Exp(sampleBigLog[i, j]), MinLinSa);
            }
        }

        // If every trial was skipped, the method throws rather than return the empty placeholder
        // matrix.
        if (!found)
            throw new InvalidOperationException("simulate_spectra_lhs: no trial produced a finite objective score (often bad mean_ln_sa, covariance, or non-finite target moments).");
        return bestLin;
    }
}
