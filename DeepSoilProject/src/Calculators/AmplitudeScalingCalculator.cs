#nullable disable
using Accord.Math;
using DeepSoilFile;
using DeepSoilProject.ViewModels;
using MathNet.Numerics;
using MathNet.Numerics.Interpolation;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;

namespace DeepSoilProject.Calculators;

/// <summary>
/// Amplitude scaling of horizontal motion pairs to a target spectrum.
/// Computes scale factors s minimizing the squared misfit between the mean response
/// spectrum of the scaled motions and the target spectrum:
///   SF = argmin || M*s - Sa_target ||^2
/// where M[f_i, g] = Sa_geomean[g, f_i] / N, subject to sfMin ≤ s ≤ sfMax,
/// all curves at the same damping ratio.
/// </summary>
public class AmplitudeScalingCalculator
{
	private IProvideUnits _unitProvider;

	private const string DISPLAY_FORMAT = "0.####";

	/// <summary>
	/// Amplitude scaling is computed only over periods T₁ ≤ T ≤ T₂ (default [0.05, 2] s).
	/// </summary>
	private readonly (double T1, double T2) DEFAULT_PERIOD_RANGE = (0.05, 2.0);

	public AmplitudeScalingCalculator(IProvideUnits unitProvider)
	{
		_unitProvider = unitProvider;
	}

	/// <summary>
	/// Log-spaced period vector; default when the client does not provide periods.
	/// </summary>
	public static double[] DefaultPeriods(int nPoints = 200)
	{
		// Default spectral period grid (nPoints log-spaced points from 0.01 s to 10 s):
		// β = log10(10), startLog = log10(0.01), step = (β - startLog) / (nPoints - 1),
		// T_j = 10^(startLog + j·step) for j = 0 … nPoints-1.
		var startLog = Math.Log10(0.01);
		var endLog = Math.Log10(10.0);
		var step = (endLog - startLog) / (nPoints - 1);
		return Enumerable.Range(0, nPoints)
			.Select(i => Math.Pow(10.0, startLog + i * step))
			.ToArray();
	}

	/// <summary>
	/// Solves the scale factors for the given targets.
	///
	/// Let M be (nFrequencies x N) the mean matrix at unit scale (Sa_scaled[f_i] = Σ_g s_g * M[f_i, g]).
	/// We want to find the s to minimize: f_loss(s) = Σ_i (Σ_g scale_g * M[f_i, g] - sa_tgt[f_i])^2.
	///
	/// After differentiation, d(f_loss)/d(s_k) = 2 Σ_i (Σ_g s_g * M[f_i, g] - sa_tgt[f_i]) * M[f_i, k] = 0.
	/// Rearranging and dividing by 2: Σ_i M[f_i, k] Σ_g s_g M[f_i, g] = Σ_i sa_tgt[f_i] M[f_i, k].
	/// This is an N x N linear system to solve for the N scaling factors.
	/// </summary>
	public static IList<double> ComputeScaleFactors(
		double[,] geomeanMatrix, IList<double> targetSa, IList<double> periods,
		(double T1, double T2) periodRange,
		double sfMin = 0.25, double sfMax = 4.0)
	{
		double tLo = periodRange.T1, tHi = periodRange.T2;
		// A reversed range is swapped rather than rejected, so (2, 0.05) fits the same rows as
		// (0.05, 2).
		if (tLo > tHi) (tLo, tHi) = (tHi, tLo);
		var rows = new List<int>();
		for (var r = 0; r < periods.Count; r++)
			if (periods[r] >= tLo && periods[r] <= tHi) rows.Add(r);
		int nPeriods = geomeanMatrix.GetLength(0);
		int m = rows.Count;
		// An empty fit range leaves no rows and nothing to minimize, so the caller is told to
		// widen T1 and T2.
		if (m == 0)
			throw new InvalidOperationException(
				"No spectral periods fall within the scaling period range [T1, T2]. Adjust T1 and T2 so they overlap the analysis period grid (default grid spans 0.01 s to 10 s).");
		var mSub = new double[m, nPeriods];
		for (var ri = 0; ri < m; ri++)
		{
			int r = rows[ri];
			for (int cg = 0; cg < nPeriods; cg++)
				mSub[ri, cg] = geomeanMatrix[cg, r] / nPeriods; // unit-scale contribution of motion cg at period r to the mean spectrum
		}

		// Check submatrix is all zeros — Q would be all zeros and Cholesky diverges.
		bool allZero = true;
		for (int ri = 0; ri < m && allZero; ri++)
			for (int cg = 0; cg < nPeriods; cg++)
				if (Math.Abs(mSub[ri, cg]) > 1e-30) { allZero = false; break; }
		// With an all-zero submatrix the objective does not depend on s, so every motion gets
		// sfMin as the answer.
		if (allZero) return Enumerable.Repeat(sfMin, nPeriods).ToArray();

		var saTgt = rows.Select(r => targetSa[r]).ToArray();

		// [Mᵀ M] s = Mᵀ sa_tgt  (normal equation)
		var Q = mSub.Transpose().Dot(mSub);
		// Goldfarb-Idnani minimizes 1/2 sᵀQs + dᵀs, so d must be the negated Mᵀ·sa_tgt; the factor
		// 1/2 matches dividing the loss by 2.
		var rhsNormal = mSub.Transpose().Dot(saTgt).Multiply(-1.0); // linear term of the QP objective: -Mᵀ sa_tgt

		// Constrained problem: minimize s^T Q s - 2 (Mᵀ sa_tgt)^T s subject to sf_min <= s_i <= sf_max.
		// The 2*N-row constraint matrix X = [I; -I] bounds each scale factor.
		var X = new double[2 * nPeriods, nPeriods]; // N x N identity matrix and N x N negated identity matrix
		var P = new double[2 * nPeriods]; // lower and upper constraints on X (-sf_max and sf_min)
		for (var cg = 0; cg < nPeriods; cg++)
		{
			// Rows alternate per motion: row 2g bounds motion g from below, row 2g+1 from above,
			// read as X·s ≥ P.
			X[2 * cg, cg] = 1; // lower constraint on sf_g: sf_g >= sf_min
			P[2 * cg] = sfMin;

			X[2 * cg + 1, cg] = -1; // upper constraint on sf_g: sf_g <= sf_max (multiply both sides by -1 to flip the inequality)
			P[2 * cg + 1] = -sfMax;
		}

		// Largest diagonal of Q sets the ridge size relative to the problem's magnitude, so the
		// ridge stays scale-invariant.
		double maxQDiag = 0.0;
		for (int k = 0; k < nPeriods; k++)
			maxQDiag = Math.Max(maxQDiag, Q[k, k]);

		// Detect non-finite entries in Q (can arise from extreme targets near Sf_min/Sf_max asymptotes).
		bool qHasNonFinite = false;
		for (int i = 0; i < nPeriods && !qHasNonFinite; i++)
		{
			for (int j = 0; j < nPeriods; j++)
			{
				if (!double.IsFinite(Q[i, j]))
				{
					qHasNonFinite = true;
					break;
				}
			}
		}

		// Sf_g = argmin 1/2 Sf_gᵀ Q Sf_g + rhs_normalᵀ Sf_g s.t. Sf_min ≤ Sf_g ≤ Sf_max (linearly constrained QP).
		// Solved by Goldfarb-Idnani active set method: https://accord-framework.net/docs/html/T_Accord_Math_Optimization_GoldfarbIdnani.htm
		var min = rhsNormal.Multiply(-1.0); // Mᵀ sa_tgt: right-hand side of the normal equations for the fallback solve
		// Non-finite Q entries go straight to the fallback solve, skipping the QP attempts.
		if (!qHasNonFinite)
		{
			// Try increasingly strong Tikhonov ridge.
			for (int attempt = 0; attempt < 16; attempt++)
			{
				// Each attempt clones Q so ridges do not accumulate across attempts.
				var qReg = (double[,])Q.Clone();
				// Attempt 0 uses Q unchanged; later attempts add ridge =
				// max(maxQDiag·1e-14·10^(attempt-1), 1e-18), for example maxQDiag = 4 gives 4e-14,
				// then 4e-13, up to 4e0 at attempt 15.
				if (attempt > 0)
				{
					// small regularization added to Q's diagonal elements
					var ridge = Math.Max(maxQDiag * 1e-14 * Math.Pow(10, attempt - 1), 1e-18);
					for (int k = 0; k < nPeriods; k++)
						qReg[k, k] += ridge; // small regularization to improve numerical stability
				}
				var qp = new Accord.Math.Optimization.GoldfarbIdnani(qReg, rhsNormal, X, P, 0); // solves the QP problem minimize 1/2 Sf_g^T qReg Sf_g + rhsNormal^T Sf_g s.t. P ≤ X Sf_g
				if (qp.Minimize()) // Minimize() returns true if a solution was found in the feasible region, false otherwise.
					return qp.Solution; // solution: feasible Sf_g which minimizes the objective function
			}
		}
		else
		{
			return SolveScaleFactorsRegularizedClip(Q, min, sfMin, sfMax, nPeriods);
		}
		// Reached when all 16 QP attempts fail to find a solution.
		return SolveScaleFactorsRegularizedClip(Q, min, sfMin, sfMax, nPeriods);
	}

	/// <summary>
	/// Fallback when the active-set QP fails: reduced Tikhonov solve then hard box clip per factor.
	/// </summary>
	private static double[] SolveScaleFactorsRegularizedClip(
		double[,] Q, double[] rhsNormal, double sfMin, double sfMax, int n)
	{
		double maxQDiag = 0.0;
		for (int k = 0; k < n; k++)
			maxQDiag = Math.Max(maxQDiag, Q[k, k]);

		var Qm = DenseMatrix.OfArray((double[,])Q.Clone());
		var rhs = DenseVector.OfArray((double[])rhsNormal.Clone());
		for (int attempt = 0; attempt < 24; attempt++)
		{
			// Ridge starts at maxQDiag·1e-12 and grows tenfold per attempt over 24 attempts, with
			// a floor of 1e-16 when Q's diagonal is zero.
			var ridge = Math.Max(maxQDiag * 1e-12 * Math.Pow(10, attempt), 1e-16);
			var reg = Qm + DenseMatrix.CreateIdentity(n) * ridge;
			try
			{
				// A matrix that is not positive definite makes the factorization throw; the catch
				// moves to the next, larger ridge.
				var chol = reg.Cholesky();
				var sol = chol.Solve(rhs).ToArray();
				// Clipping after an unconstrained solve keeps factors within [sfMin, sfMax] but
				// the result need not be the constrained optimum.
				for (int i = 0; i < n; i++)
					sol[i] = Math.Clamp(sol[i], sfMin, sfMax);
				return sol;
			}
			catch (Exception)
			{
				// Retry with larger ridge.
			}
		}

		// Last resort: baseline within bounds (no fitted targets possible).
		return Enumerable.Repeat(sfMin, n).ToArray();
	}

	/// <summary>
	/// Computes scale factors for the motion pairs and collects the unscaled and scaled spectra and misfit statistics.
	/// </summary>
	public ScalingResults RunScaling(
		IList<HorizontalMotionPair> pairs,
		IList<double> targetPeriods, IList<double> targetSa,
		double damping = 0.05,
		(double T1, double T2)? periodRange = null,
		double sfMin = 0.25, double sfMax = 4.0,
		IList<double> periods = null)
	{
		(double T1, double T2) range = periodRange ?? DEFAULT_PERIOD_RANGE;
		// Swapping here keeps the in-range test below and the returned periodRange consistent with
		// ComputeScaleFactors.
		if (range.T1 > range.T2) range = (range.T2, range.T1);

		// A null or empty period list falls back to the 200-point default grid.
		if (periods == null || !periods.Any()) periods = DefaultPeriods();
		var geomeanMatrix = GroundMotionScalingCalculator.ComputeGeometricMeanMatrix(pairs, damping, periods);
		// InterpolateSorted expects targetPeriods in ascending order; grid periods outside the
		// target range are extrapolated from the end segments.
		var spline = LinearSpline.InterpolateSorted(targetPeriods.ToArray(), targetSa.ToArray());
		var targetSaInterp = periods.Select(p => spline.Interpolate(p)).ToArray();

		var scaleFactors = ComputeScaleFactors(geomeanMatrix, targetSaInterp.ToList(), periods, range, sfMin, sfMax);

		var (nMotions, nFrequencies) = (geomeanMatrix.GetLength(0), geomeanMatrix.GetLength(1));

		// Arithmetic mean of the scaled curves (same convention as ComputeScaleFactors).
		var scaledMeanCurve = new double[nFrequencies];
		for (int r = 0; r < nFrequencies; r++)
		{
			double sum = 0;
			for (int g = 0; g < nMotions; g++)
				sum += scaleFactors[g] * geomeanMatrix[g, r];
			scaledMeanCurve[r] = sum / nMotions;
		}
		var stats = GroundMotionScalingCalculator.ComputeGeometricMeanAndStDev(geomeanMatrix, scaleFactors.ToArray());
		var scaledGeomeanArith = stats.Item1;
		var scaledGeomeanStd = stats.Item2;

		var unscaledGeomeanArith = new double[nFrequencies];
		for (int r = 0; r < nFrequencies; r++)
		{
			double sum = 0;
			for (int g = 0; g < nMotions; g++)
				sum += geomeanMatrix[g, r];
			unscaledGeomeanArith[r] = sum / nMotions;
		}
		var beforeMseArith = 0.0;
		var afterMseArith = 0.0;
		var inRangeCount = 0;
		for (int i = 0; i < nFrequencies; i++)
		{
			if (periods[i] >= range.T1 && periods[i] <= range.T2)
			{
				var diffBefore = unscaledGeomeanArith[i] - targetSaInterp[i];
				// Recomputes the same value as scaledMeanCurve[i] through the local function.
				var diffAfter = scaledScaledMean(i) - targetSaInterp[i];
				beforeMseArith += diffBefore * diffBefore;
				afterMseArith += diffAfter * diffAfter;
				inRangeCount++;
			}
		}
		double scaledScaledMean(int idx)
		{
			double sum = 0;
			for (int g = 0; g < nMotions; g++) sum += scaleFactors[g] * geomeanMatrix[g, idx];
			return sum / nMotions;
		}
		// Misfit is averaged only over periods inside the range; with none in range both values
		// are reported as 0.
		var beforeMse = inRangeCount > 0 ? beforeMseArith / inRangeCount : 0.0;
		var afterMse = inRangeCount > 0 ? afterMseArith / inRangeCount : 0.0;

		return new ScalingResults
		{
			scaleFactors = scaleFactors.ToList(),
			motionIds = pairs.Select(p => p.id).ToList(),
			periods = periods.ToList(),
			targetSa = targetSaInterp.ToList(),
			unscaledMean = unscaledGeomeanArith,
			scaledMean = scaledMeanCurve,
			scaledGeometricMean = scaledGeomeanArith,
			scaledGeomeanLogStdDev = scaledGeomeanStd,
			individualGeomeans = geomeanMatrix,
			beforeMse = beforeMse,
			afterMse = afterMse,
			periodRange = range
		};
	}

	/// <summary>
	/// Writes a copy of the motion with its accelerations multiplied by the scale factor and returns it as a new motion.
	/// </summary>
	public IMotion CreateScaledMotion(IMotion source, double scaleFactor, string filePath)
	{
		var scaled = new List<string>(source.seismicData.Count);
		var decimals = InputMotionUCVM.GetDecimalsFromDtToken(
			source.timeStep.ToString(CultureInfo.InvariantCulture));

		foreach (var data in source.seismicData)
		{
			// Times are rounded to the number of decimals in the time-step text so written rows
			// keep the step's precision.
			var row = Math.Round(data.Time, decimals).ToString(CultureInfo.InvariantCulture) + "\t"
				+ (data.Acceleration * scaleFactor).ToString(CultureInfo.InvariantCulture);
			scaled.Add(row);
		}

		InputMotionUCVM.SaveSeismicData(filePath, scaled, source.timeStep);

		return new MotionVM(
			new DeepSoilFile.Motion
			{
				Name = Path.GetFileNameWithoutExtension(filePath),
				Color = Color.White,
				FileName = filePath,
				Folder = Path.GetDirectoryName(filePath)
			},
			_unitProvider, filePath);
	}

	/// <summary>
	/// Create the file names with the scale factor included. Scale factors are inserted before the file extension.
	///
	/// Example: TestMotion.txt scale factor 0.4 gets transformed into TestMotion_scaled_SF=0.4.txt
	/// </summary>
	public IList<IMotion> ExportScaledMotions(IList<HorizontalMotionPair> pairs, ScalingResults results, string directory)
	{
		var saved = new List<IMotion>();
		for (var i = 0; i < pairs.Count; i++)
		{
			// Pairs beyond the number of scale factors are skipped.
			if (i >= results.scaleFactors.Count) break;
			var pair = pairs[i];
			var sf = results.scaleFactors[i];
			// Both horizontal components of a pair receive the same factor.
			foreach (var original in new[] { pair.h1, pair.h2 })
			{
				// The factor is shown with at most four decimals, so 0.40000 becomes "0.4", and
				// two factors that round alike produce the same name.
				var scaledName = original.Name + "_scaled_SF=" + sf.ToString(DISPLAY_FORMAT) + ".txt";
				var scaledPath = Path.Combine(directory, scaledName);
				saved.Add(CreateScaledMotion(original, sf, scaledPath));
			}
		}
		return saved;
	}
}

/// <summary>
/// Stores results of amplitude scaling calculations
/// </summary>
public class ScalingResults
{
	public List<double> scaleFactors = new();
	public List<double> periods = new();
	public List<double> targetSa = new();
	public IList<double> unscaledMean = new List<double>();
	public IList<double> scaledMean = new List<double>();
	public IList<double> scaledGeometricMean = new List<double>();
	public IList<double> scaledGeomeanLogStdDev = new List<double>();
	public List<string> motionIds = new();
	public double[,] individualGeomeans = new double[0, 0];
	public double beforeMse;
	public double afterMse;
	public (double T1, double T2) periodRange;
}
