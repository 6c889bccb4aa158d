/*
 * Selects recorded ground motions whose response spectra match a target spectrum, then writes the
 * chosen records to disk. Calculate interpolates the target onto a period grid and builds a
 * log-space covariance, or a zero one in mean-only mode. It then searches the client database and
 * builds a candidate pool from a shuffled index order. Next it draws target spectra, picks records
 * through RecordSelection, optionally refines them, and loads waveforms when needed. Each selected
 * component is saved, scaled by its factor, while progress is reported at fixed percentages from 5
 * to 100.
 */
using DeepSoilProject.Calculators;
using DeepSoilProject.Clients;
using DeepSoilProject.ViewModels;
using DeepSoilProject.Scripting;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using static DeepSoilProject.RecordSelection;

namespace DeepSoilProject;

public class RecordSelectionCalculator
{
	private RecordSelectionOptions options;
	private IProvideUnits unitProvider;

	/// <summary>
	/// If the largest per-period sigma is below this (e.g. all 0.005), mean-only mode applies: zero
	/// covariance, identical target rows and no standard-deviation weight.
	/// </summary>
	const double MeanOnlySigmaThreshold = 1e-2;

	public RecordSelectionCalculator(RecordSelectionOptions options, IProvideUnits unitProvider)
	{
		this.options = options;
		this.unitProvider = unitProvider;
	}

	/// <summary>MATLAB <c>record_selection(..., 'sigmaLnSa', …, 'reportProgress', …)</c>.</summary>
	/// <param name="reportProgress">Optional percent 0–100 and message.</param>
	public async Task<(List<MotionTriplet>, List<MotionRequestInfo>, SelectionState)> Calculate(
		IMotion targetSpectraMotion,
		string outputFolder,
		IList<double>? SigmaLnSa = null,
		Action<int, object>? reportProgress = null)
	{
		reportProgress?.Invoke(5, "Preparing target spectrum");

		List<double> xLvl = targetSpectraMotion.spectralAccelerationPeriodData.Select(x => x.period).ToList();
		List<double> yLvl = targetSpectraMotion.spectralAccelerationPeriodData.Select(x => x.sa).ToList();

		// The period window is the overlap of the spectrum's first and last periods with the
		// option bounds. For example, a 0.01–10 s spectrum with bounds 0.05–5 s keeps only
		// DSHelper.Periods within 0.05–5 s. First and Last are taken as the ends, so the spectrum
		// data must be in ascending period order.
		double pMin = Math.Max(xLvl.First(), options.PeriodMin);
		double pMax = Math.Min(xLvl.Last(), options.PeriodMax);
		List<double> targetPeriods = DSHelper.Periods.Where(t => t >= pMin && t <= pMax).ToList();

		List<double> targetSpectraLevel = InterpolateLogLog(xLvl, yLvl, targetPeriods);

		int numPeriods = targetPeriods.Count;
		var meanLn = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(numPeriods);
		var sigmaLnSaPerPeriod = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(numPeriods);
		for (int i = 0; i < numPeriods; i++)
		{
			meanLn[i] = Math.Log(targetSpectraLevel[i]);
			// Supplied sigmas are used only when there is one per target-spectrum point, and they
			// are then log-log interpolated to each target period. Otherwise the default sigma
			// fills every period.
			if (SigmaLnSa != null && SigmaLnSa.Count == xLvl.Count)
			{
				List<double> t = InterpolateLogLog(xLvl, SigmaLnSa.ToList(), new List<double>(1) { targetPeriods[i] });
				sigmaLnSaPerPeriod[i] = t[0];
			}
			else
			{
				sigmaLnSaPerPeriod[i] = options.SelectionParams.DefaultSigmaLn;
			}
		}

		bool meanOnlyMode = sigmaLnSaPerPeriod.Maximum() < MeanOnlySigmaThreshold;

		MathNet.Numerics.LinearAlgebra.Matrix<double> cov;
		MathNet.Numerics.LinearAlgebra.Vector<double> stdevLn;
		if (meanOnlyMode)
		{
			cov = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(numPeriods, numPeriods);
			stdevLn = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(numPeriods);
		}
		else
		{
			cov = RecordSelectionHelpers.CovarianceLnSa(targetPeriods, sigmaLnSaPerPeriod);
			// If Cholesky factorization throws, the covariance is replaced by its
			// positive-definite repair, because the LHS simulation below factors it again.
			try
			{
				cov.Cholesky();
			}
			catch
			{
				cov = RecordSelectionHelpers.NearestSpd(cov);
			}

			stdevLn = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.Dense(numPeriods);
			for (int i = 0; i < numPeriods; i++)
				stdevLn[i] = Math.Sqrt(Math.Max(1e-20, cov[i, i]));
		}

		// Seed 0 gives an unseeded generator, so runs differ; any other seed makes the shuffle and
		// simulation repeatable.
		Random rng = options.Seed == 0 ? new Random() : new Random(options.Seed);
		var par = options.SelectionParams;
		double effectiveWStd = meanOnlyMode ? 0 : par.WStd;

		List<MotionRequestInfo> pool = new(par.MaxCandidates);
		List<MotionTriplet> waveCache = new(par.MaxCandidates);
		MathNet.Numerics.LinearAlgebra.Matrix<double> sampleBigLog = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(0, numPeriods);

		reportProgress?.Invoke(15, "Searching database");
		var acceleroList = await options.Client.SearchEvents(options.Filters);

		if (acceleroList is null || !acceleroList.Any())
			throw new Exception("Now valid data found");

		// A Fisher–Yates shuffle of record indices; the pool builder receives this order rather
		// than the database order.
		var indices = Enumerable.Range(0, acceleroList.Count).ToList();
		for (int i = indices.Count - 1; i > 0; i--)
		{
			int j = rng.Next(i + 1);
			(indices[i], indices[j]) = (indices[j], indices[i]);
		}

		foreach (var item in acceleroList)
			item.outputFolder = outputFolder;

		reportProgress?.Invoke(30, "Building candidate pool");

		// Only clients implementing the pooling interface fill the pool. Otherwise the pool stays
		// empty, n is 0, and the check below throws whenever NGm is positive.
		if (options.Client is IBuildCandidatePoolForSelection pooling)
			(pool, waveCache, sampleBigLog) = await pooling.BuildCandidatePool(acceleroList, targetPeriods, indices, par, unitProvider);

		int n = pool.Count;
		if (n < par.NGm)
			throw new Exception("too few usable candidates (" + n + ") need at least " + par.NGm);

		reportProgress?.Invoke(55, "Selecting ground motions");

		// Target holds NGm rows of linear Sa per period: exp(meanLn) in every row in mean-only
		// mode, otherwise the best of NTrials LHS draws.
		MathNet.Numerics.LinearAlgebra.Matrix<double> target;
		if (meanOnlyMode)
		{
			target = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.Dense(par.NGm, numPeriods);
			for (int i = 0; i < par.NGm; i++)
				for (int j = 0; j < numPeriods; j++)
					target[i, j] = Math.Exp(meanLn[j]);
		}
		else
		{
			target = SimulateLhs.SimulateSpectraLhs(
				meanLn, cov, par.NGm, par.NTrials,
				par.WMean, par.WStd, par.WSkew, rng);
		}

		var st = RecordSelection.FindGroundMotions(sampleBigLog, target, par, n);

		// Optimization runs only when not skipped and WithinTolerance rejects the initial
		// selection. A copy of that selection is kept so that an optimizer exception falls back to
		// it.
		if (!par.SkipOpt && !RecordSelection.WithinTolerance(
				st.SampleSmallLog, meanLn, stdevLn, par.TolPercent, meanOnlyMode))
		{
			var initCopy = new SelectionState
			{
				RecId = st.RecId.ToList(),
				ScaleFac = st.ScaleFac.ToList(),
				SampleSmallLog = st.SampleSmallLog.Clone()
			};
			reportProgress?.Invoke(65, "Try optimizing selection");
			try
			{
				st = RecordSelection.OptimizeGroundMotionsUnconditional(
					sampleBigLog, st, meanLn, stdevLn, par, n, effectiveWStd);
			}
			catch (Exception)
			{
				reportProgress?.Invoke(70, "Optimization skipped; using initial selection");
				st = initCopy;
			}
		}

		// Only this client type loads waveforms after selection; for others, waveCache must
		// already hold the selected records or the null check below throws.
		if (options.Client is GMDBClient gmdbW)
		{
			reportProgress?.Invoke(75, "Loading waveforms");
			await gmdbW.EnsureWaveformsForSelected(pool, waveCache, st, par.NGm, unitProvider);
		}

		reportProgress?.Invoke(85, "Saving selected records");

		List<MotionTriplet> selectedTriplets = new(par.NGm);
		List<MotionRequestInfo> selectedMetaByPoolSlot = new(par.NGm);
		for (int s = 0; s < par.NGm; s++)
		{
			int ii = st.RecId[s];
			MotionTriplet trip = waveCache[ii];
			MotionRequestInfo m = pool[ii];
			// The sampling rate prefers the triplet's own positive value, otherwise the metadata
			// rate; the null-conditional keeps this line from failing before the null check.
			double SR = (trip?.SamplingRateHz is { } sr && sr > 0) ? sr : m.SamplingRate;
			if (trip is null)
			{
				throw new InvalidOperationException($"Missing waveform for selected slot {s} (pool index {ii}).");
			}
			if (SR <= 0)
			{
				throw new InvalidOperationException($"Bad sampling rate for selected slot {s} (pool index {ii}).");
			}
			if (!trip.h1.accelerationData.Any())
			{
				throw new InvalidOperationException($"Empty or missing H1 for slot {s} (pool index {ii}).");
			}
			if (!trip.h2.accelerationData.Any())
			{
				throw new InvalidOperationException($"Empty or missing H2 for slot {s} (pool index {ii}).");
			}

			// The scale suffix keeps up to four decimals, e.g. factor 1.23456 gives "_SF=1.2346";
			// unscaled runs add nothing.
			string sf = par.IsScaled ? $"_SF={st.ScaleFac[s]:0.####}" : "";

			IMotion h1 = trip.h1;
			if (trip.h1 is not null)
			{
				List<double> outH1 = trip.h1.accelerationData.ToList();
				if (par.IsScaled)
				{
					for (int k = 0; k < outH1.Count; k++)
						outH1[k] *= st.ScaleFac[s];
				}
				string path1 = ScaledMotionFilePath(m.outputFolder, trip.h1.Name, sf, trip.h1.FileName);
				GroundMotionDatabaseHelpers.SaveMotionData(SR, outH1, path1);
				var motion1 = new DeepSoilFile.Motion
				{
					Name = trip.h1.Name + sf,
					Color = System.Drawing.Color.White,
					FileName = path1,
					Folder = m.outputFolder
				};
				h1 = new MotionVM(motion1, unitProvider, path1);
			}

			IMotion h2 = trip.h2;
			if (trip.h2 is not null)
			{
				List<double> outH2 = trip.h2.accelerationData.ToList();
				if (par.IsScaled)
				{
					for (int k = 0; k < outH2.Count; k++)
						outH2[k] *= st.ScaleFac[s];
				}
				string path2 = ScaledMotionFilePath(m.outputFolder, trip.h2.Name, sf, trip.h2.FileName);
				GroundMotionDatabaseHelpers.SaveMotionData(SR, outH2, path2);
				var motion2 = new DeepSoilFile.Motion
				{
					Name = trip.h2.Name + sf,
					Color = System.Drawing.Color.White,
					FileName = path2,
					Folder = m.outputFolder
				};
				h2 = new MotionVM(motion2, unitProvider, path2);
			}

			IMotion v = trip.v;
			// The vertical component is optional: it is written only when present with data,
			// otherwise the original is kept.
			if (trip.v is not null && trip.v.accelerationData.Any())
			{
				List<double> outV = trip.v.accelerationData.ToList();
				if (par.IsScaled)
				{
					for (int k = 0; k < outV.Count; k++)
						outV[k] *= st.ScaleFac[s];
				}
				string pathV = ScaledMotionFilePath(m.outputFolder, trip.v.Name, sf, trip.v.FileName);
				GroundMotionDatabaseHelpers.SaveMotionData(SR, outV, pathV);
				var motionV = new DeepSoilFile.Motion
				{
					Name = trip.v.Name + sf,
					Color = System.Drawing.Color.White,
					FileName = pathV,
					Folder = m.outputFolder
				};
				v = new MotionVM(motionV, unitProvider, pathV);
			}

			// The triplet's components are swapped for the saved copies, and the metadata goes in
			// at the same index, so both returned lists follow st.RecId order.
			trip.h1 = h1!;
			trip.h2 = h2!;
			trip.v = v!;
			selectedTriplets.Add(trip);
			selectedMetaByPoolSlot.Add(m);
		}

		reportProgress?.Invoke(100, "Record selection complete");
		return (selectedTriplets, selectedMetaByPoolSlot, st);
	}

	/// <summary>
	/// A missing extension falls back to ".txt". For example, ("out", "R1_H1", "_SF=2", "a.AT2")
	/// combines to out plus R1_H1_SF=2.AT2.
	/// </summary>
	private static string ScaledMotionFilePath(string outputFolder, string baseName, string sfSuffix, string originalFilePath)
	{
		string ext = Path.GetExtension(originalFilePath);
		if (string.IsNullOrEmpty(ext))
		{
			ext = ".txt";
		}
		return Path.Combine(outputFolder, baseName + sfSuffix + ext);
	}

	/// <summary>
	/// Interpolates linearly in log-log space over ascending xKnown, without extrapolating:
	/// out-of-range queries return the end values. Values are floored at 1e-30 before logs.
	/// Example: with known points (1,1) and (10,100), query √10 gives t = 0.5 and ln y = ln 10, so
	/// the result is 10.
	/// </summary>
	private static List<double> InterpolateLogLog(IList<double> xKnown, IList<double> yKnown, IList<double> xQuery)
	{
		int n = xKnown.Count;
		var outVals = new List<double>(xQuery.Count);
		var lx = xKnown.Select(v => Math.Log(Math.Max(v, 1e-30))).ToArray();
		var ly = yKnown.Select(v => Math.Log(Math.Max(v, 1e-30))).ToArray();
		foreach (var q in xQuery)
		{
			double lq = Math.Log(Math.Max(q, 1e-30));
			if (lq <= lx[0])
			{
				outVals.Add(yKnown[0]);
				continue;
			}

			if (lq >= lx[n - 1])
			{
				outVals.Add(yKnown[n - 1]);
				continue;
			}

			int lo = 0, hi = n - 1;
			while (hi - lo > 1)
			{
				int mid = (lo + hi) / 2;
				if (lx[mid] <= lq)
					lo = mid;
				else
					hi = mid;
			}

			double tlo = (lq - lx[lo]) / (lx[hi] - lx[lo]);
			double lv = ly[lo] + tlo * (ly[hi] - ly[lo]);
			outVals.Add(Math.Exp(lv));
		}

		return outVals;
	}
}
