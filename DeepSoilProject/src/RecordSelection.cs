/*
 * Picks a set of ground-motion records from a candidate pool so that their log spectra match
 * target spectra or a target mean and spread. FindGroundMotions greedily gives each simulated
 * spectrum its own distinct pool row, with an optional least-squares amplitude scale.
 * OptimizeGroundMotionsUnconditional then sweeps the picks, swapping any pick for a pool row whose
 * grid-searched scale lowers the weighted mean and standard deviation error, and stops early once
 * WithinTolerance passes. SelectionState carries the picked row indices, their scales and their
 * scaled log spectra between the two stages. Pool rows are natural-log spectra, and the
 * TryBuildLnGeo helpers produce them from two horizontal components.
 */
using DeepSoilFile;
using DeepSoilProject.Calculators;
using MathNet.Numerics.LinearAlgebra;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO.Compression;
using System.Linq;

namespace DeepSoilProject {
    /// <summary>
    /// Conditional/unconditional ground motion record selection.
    /// </summary>
    public class RecordSelection {
        /// <summary>
        /// Sentinel error for candidates that cannot be picked. The acceptance check compares
        /// against 1e11, so any real error below that counts as a usable match.
        /// </summary>
        private const double disqualifiedVal = 1.0e12;

        public static SelectionState FindGroundMotions(
            Matrix<double> sampleBigLog,
            Matrix<double> simLinSa,
            SelectionParams par,
            int nBig) {
            int nGm = par.NGm;
            int T = sampleBigLog.ColumnCount;
            // Pool rows must equal nBig, there must be one simulated row per wanted motion, and
            // both matrices must share the same period columns.
            if (sampleBigLog.RowCount != nBig || simLinSa.RowCount != nGm || simLinSa.ColumnCount != T) {
                throw new ArgumentException("find_ground_motions matrix size mismatch");
            }

            // Ids start at -1 and scales at 1 until each slot is filled. The log sample starts
            // with zero rows and grows by one row per assignment.
            var st = new SelectionState {
                RecId = Enumerable.Repeat(-1, nGm).ToList(),
                ScaleFac = Enumerable.Repeat(1.0, nGm).ToList(),
                SampleSmallLog = Matrix<double>.Build.Dense(0, T),
            };

            for (int i = 0; i < nGm; i++) {
                // Every pool row starts disqualified, so any row skipped below keeps the sentinel
                // error.
                var matchErrs = Vector<double>.Build.Dense(nBig, disqualifiedVal);
                var scaleAll = Vector<double>.Build.Dense(nBig, 1.0);

                for (int j = 0; j < nBig; j++) {
                    double scale = 1.0;
                    if (par.IsScaled) {
                        // Without scaling the factor stays 1, so no record can fail the bounds
                        // check below.
                        scale = LeastSqScaleFull(sampleBigLog, j, simLinSa, i, T);
                    }

                    scaleAll[j] = scale;

                    // A factor that is zero, negative or NaN has no logarithm, so that row is
                    // ruled out before MatchError takes ln(scale).
                    if (!double.IsFinite(scale) || scale <= 0.0) {
                        matchErrs[j] = disqualifiedVal;
                        continue;
                    }

                    // MinScale defaults to 0, so with the default only the upper bound can reject
                    // a positive factor.
                    if (par.IsScaled && (scale > par.MaxScale || scale < par.MinScale)) {
                        matchErrs[j] = disqualifiedVal;
                        continue;
                    }

                    matchErrs[j] = MatchError(sampleBigLog, j, scale, simLinSa, i, T);
                }

                // Rows taken by earlier slots are knocked out, so no pool row is picked twice. The
                // state's ids up to i-1 are already valid at this point.
                for (int alreadyAssigned = 0; alreadyAssigned < i; alreadyAssigned++) {
                    matchErrs[st.RecId[alreadyAssigned]] = disqualifiedVal;
                }

                // Linear argmin over the errors; on ties the lowest row index wins. Index 0 is
                // read directly, so the pool needs at least one row.
                int bestId = 0;
                double bestVal = matchErrs[0];
                for (int j = 1; j < nBig; j++) {
                    if (matchErrs[j] < bestVal) {
                        bestVal = matchErrs[j];
                        bestId = j;
                    }
                }

                // Reaching the threshold means every row was disqualified or already used, so no
                // finite match is left.
                if (matchErrs[bestId] >= 1e11) {
                    string detail = BuildGreedyMatchFailureDetail(
                        sampleBigLog, simLinSa, par, nBig, i, st.RecId);
                    throw new InvalidOperationException(
                        $"find_ground_motions: no acceptable match for simulated spectrum {i}.{detail}");
                }

                st.RecId[i] = bestId;
                st.ScaleFac[i] = scaleAll[bestId];
                // Scaling in linear units is adding ln(scale) in log units. For example, a factor
                // of 2 adds about 0.693 to every period of the copied row.
                double lnS = Math.Log(st.ScaleFac[i]);
                st.SampleSmallLog = GrowMatrixRow(st.SampleSmallLog, i, T);
                for (int t = 0; t < T; t++) {
                    st.SampleSmallLog[i, t] = sampleBigLog[bestId, t] + lnS;
                }
            }

            return st;
        }

        /// <summary>
        /// Returns the same matrix if it already has the row. Otherwise it allocates a matrix one
        /// row larger and copies the old rows over, so each greedy step copies all earlier picks.
        /// </summary>
        private static Matrix<double> GrowMatrixRow(Matrix<double> m, int newRowIndex, int d) {
            if (m.RowCount > newRowIndex) return m;
            var n = Matrix<double>.Build.Dense(newRowIndex + 1, d);
            for (int r = 0; r < m.RowCount; r++) {
                for (int c = 0; c < d; c++) {
                    n[r, c] = m[r, c];
                }
            }

            return n;
        }

        /// <summary>
        /// Rebuilds the failure context for slot i by counting unused pool rows and sorting them by
        /// why their least-squares scale was rejected.
        /// </summary>
        private static string BuildGreedyMatchFailureDetail(
            Matrix<double> sampleBigLog,
            Matrix<double> simLinSa,
            SelectionParams par,
            int nBig,
            int i,
            IReadOnlyList<int> recIdSoFar) {
            // With scaling off, every factor is 1 and passes the bounds, so a failure there can
            // only mean the pool ran out of unused rows.
            if (!par.IsScaled) {
                return " No unused records left to assign (pool too small or duplicate rows).";
            }

            int nUnused = 0;
            int nAboveMax = 0;
            int nNonFinite = 0;
            for (int j = 0; j < nBig; j++) {
                bool alreadyUsed = false;
                // Linear scan of the ids assigned before slot i, the same rows the greedy loop
                // knocked out.
                for (int k = 0; k < i; k++) {
                    if (recIdSoFar[k] == j) {
                        alreadyUsed = true;
                        break;
                    }
                }

                if (alreadyUsed) {
                    continue;
                }

                nUnused++;
                double scale = LeastSqScaleFull(sampleBigLog, j, simLinSa, i, sampleBigLog.ColumnCount);
                if (!double.IsFinite(scale) || scale <= 0) {
                    nNonFinite++;
                } else if (scale > par.MaxScale) {
                    nAboveMax++;
                }
            }

            return $" Unused candidates: {nUnused}; non-finite or non-positive best scale: {nNonFinite}; above --max-scale ({par.MaxScale}): {nAboveMax}." +
                " If non-finite scale dominates, simulated Sa may have underflowed; otherwise try --max-scale 10-20, --no-scale, more records, or --n-trials.";
        }

        // --- Unconditional: scale-factor grid (scalar per record) ---
        public static Vector<double> ComputeScaleFactorUnconditional(
            Matrix<double> sampleBigLog,
            Matrix<double> sampleSmallLog,
            Vector<double> meanReqLn,
            Vector<double> sigmaLn,
            double wMean,
            double wStd,
            double maxScale,
            double minScale = 0.0) {
            // The candidate is scored together with the nGm fixed rows, so the statistics cover
            // nTot = nGm + 1 rows.
            int nBig = sampleBigLog.RowCount;
            int T = sampleBigLog.ColumnCount;
            int nGm = sampleSmallLog.RowCount;
            int nTot = nGm + 1;

            // Uses ln(scale) (scalar), not per-IM scales.
            var scaleGrid = BuildScaleGrid(minScale, maxScale);

            // For each pool row j, tries every grid scale and keeps the one with the lowest
            // weighted squared error of the combined mean and standard deviation against the
            // targets.
            var best = Vector<double>.Build.Dense(nBig);
            for (int j = 0; j < nBig; j++) {
                double bestFit = 1e300;
                // If no scale gives a finite fit, the row falls back to the smallest grid value.
                double bestScale = scaleGrid[0];
                foreach (double scale in scaleGrid) {
                    double lnS = Math.Log(scale);
                    var meanNew = Vector<double>.Build.Dense(T);
                    for (int t = 0; t < T; t++) {
                        double sum = 0.0;
                        // For example, with fixed logs 0 and 0.2 at one period and a candidate log
                        // of 0.1 at scale 1, the mean is 0.3/3 = 0.1.
                        for (int i = 0; i < nGm; i++) sum += sampleSmallLog[i, t];
                        sum += sampleBigLog[j, t] + lnS;
                        meanNew[t] = sum / nTot;
                    }

                    double meanErrSq = 0.0;
                    for (int t = 0; t < T; t++) {
                        double dm = meanNew[t] - meanReqLn[t];
                        meanErrSq += wMean * dm * dm;
                    }

                    double stdErrSq = 0.0;
                    for (int t = 0; t < T; t++) {
                        double stdNew = 0.0;
                        // With no fixed rows there is only one value, the sample deviation is
                        // undefined, and stdNew stays 0.
                        if (nTot > 1) {
                            double mu = meanNew[t];
                            double s2 = 0.0;
                            for (int i = 0; i < nTot; i++) {
                                double v = (i < nGm ? sampleSmallLog[i, t] : sampleBigLog[j, t] + lnS) - mu;
                                s2 += v * v;
                            }

                            // Continuing the example, the squared deviations sum to 0.02, and
                            // dividing by 2 gives 0.01, so std = 0.1.
                            s2 /= nTot - 1; // std(ddof=1)
                            stdNew = Math.Sqrt(Math.Max(0.0, s2));
                        }

                        double ds = stdNew - sigmaLn[t];
                        stdErrSq += wStd * ds * ds;
                    }

                    double fit = meanErrSq + stdErrSq;
                    // Only a strictly lower fit replaces the best, so among equal fits the
                    // earliest, smallest scale is kept.
                    if (double.IsFinite(fit) && fit < bestFit) {
                        bestFit = fit;
                        bestScale = scale;
                    }
                }

                best[j] = bestScale;
            }

            return best;
        }

        /// <summary>
        /// Builds an ascending list of candidate scales from the lower bound, or 0.1 when minScale
        /// is not positive, up to maxScale.
        /// </summary>
        internal static List<double> BuildScaleGrid(double minScale, double maxScale) {
            double lo = minScale > 0 ? minScale : 0.1;
            double hi = maxScale;
            // For example, maxScale 0.05 with minScale 0 throws here, because the effective lower
            // bound of 0.1 is above it.
            if (!double.IsFinite(lo) || !double.IsFinite(hi) || hi < lo) {
                throw new ArgumentException($"Invalid scale bounds: minScale={minScale}, maxScale={maxScale}");
            }

            var grid = new List<double> { lo };
            // Steps of 0.1 starting from 0.1 when no lower bound.
            for (double v = Math.Ceiling((lo + 1e-12) / 0.1) * 0.1; v <= hi + 1e-9; v += 0.1) {
                // Points at or just above lo are skipped, so lo appears only once. For example,
                // min 0.25 and max 1 give 0.25, 0.3, 0.4, …, 1.0.
                if (v > lo + 1e-9) {
                    grid.Add(Math.Min(v, hi));
                }
            }
            // Appends maxScale when the 0.1 steps stop short of it. For example, max 0.95 ends the
            // grid with 0.9 followed by 0.95.
            if (grid[grid.Count - 1] < hi - 1e-9) {
                grid.Add(hi);
            }

            return grid;
        }

        /// <summary>
        /// Weighted misfit of a whole candidate set. For each period it adds w1 times the squared
        /// mean error plus w2 times the squared standard-deviation error, all in log units.
        /// </summary>
        private static double SpectrumErrorSse(
            Matrix<double> sampleSmallLog,
            Vector<double> meanReqLn,
            Vector<double> stdevLn,
            double w1,
            double w2) {
            int n = sampleSmallLog.RowCount;
            int d = sampleSmallLog.ColumnCount;
            var mean = Vector<double>.Build.Dense(d);
            for (int t = 0; t < d; t++) {
                double s = 0.0;
                for (int i = 0; i < n; i++) s += sampleSmallLog[i, t];
                mean[t] = s / n;
            }

            double sse = 0.0;
            for (int t = 0; t < d; t++) {
                double v = 0.0;
                for (int i = 0; i < n; i++) {
                    double z = sampleSmallLog[i, t] - mean[t];
                    v += z * z;
                }

                // This divides by n, unlike ComputeScaleFactorUnconditional and WithinTolerance,
                // which divide by n-1. With zero rows the mean is NaN, and callers drop non-finite
                // fits.
                v /= n; // MATLAB std(x,1)
                double std = Math.Sqrt(v);
                double dm = mean[t] - meanReqLn[t];
                double ds = std - stdevLn[t];
                sse += w1 * dm * dm + w2 * ds * ds;
            }

            return sse;
        }

        /// <summary>
        /// Checks, period by period, whether the selected set is within tolPercent of the targets,
        /// using the worst period for the mean and for the deviation.
        /// </summary>
        public static bool WithinTolerance(
            Matrix<double> selectedLog,
            Vector<double> meanReqLn,
            Vector<double> stdevLn,
            double tolPercent,
            bool meanOnlyMode = false) {
            int d = selectedLog.ColumnCount;
            int n = selectedLog.RowCount;
            var mean = Vector<double>.Build.Dense(d);
            for (int t = 0; t < d; t++) {
                double s = 0;
                for (int i = 0; i < n; i++) s += selectedLog[i, t];
                mean[t] = s / n;
            }

            double meanErr = 0;
            for (int t = 0; t < d; t++) {
                // The log mean is exponentiated, so the mean test compares geometric means in
                // linear units. For example, a selected mean of 1.0 against a target of 1.05 is
                // off by about 4.76%.
                double simMean = Math.Exp(mean[t]);
                double targetMean = Math.Exp(meanReqLn[t]);
                double pct = Math.Abs(simMean - targetMean) / targetMean * 100;
                meanErr = Math.Max(meanErr, pct);
            }

            // In mean-only mode the deviation targets are ignored entirely.
            if (meanOnlyMode) {
                return meanErr < tolPercent;
            }

            double stdErr = 0;
            for (int t = 0; t < d; t++) {
                double s = 0;
                for (int i = 0; i < n; i++) {
                    double v = selectedLog[i, t] - mean[t];
                    s += v * v;
                }

                // The deviation stays in log units and uses the n-1 divisor, or 1 for a single
                // row, so one record gives std 0.
                double std = Math.Sqrt(s / (n > 1 ? n - 1 : 1));
                double targetStd = stdevLn[t];
                // Periods whose target deviation is effectively zero are skipped, which avoids
                // dividing by zero.
                if (targetStd > 1e-12) {
                    double pct = Math.Abs(std - targetStd) / targetStd * 100;
                    stdErr = Math.Max(stdErr, pct);
                }
            }

            // Both limits are strict, so an error exactly equal to tolPercent fails.
            return meanErr < tolPercent && stdErr < tolPercent;
        }

        /// <summary>
        /// Greedy replacement toward variance targets. Pass <paramref name="wStdOverride"/> to temporarily
        /// use a non-zero std weight when the initial state was built under a mean-only selection.
        /// </summary>
        public static SelectionState OptimizeGroundMotionsUnconditional(
            Matrix<double> sampleBigLog,
            SelectionState st,
            Vector<double> meanReqLn,
            Vector<double> stdevLn,
            SelectionParams par,
            int nBig,
            double? wStdOverride = null) {
            // A zero or negative std weight switches the tolerance test to mean-only, on top of
            // dropping the deviation term from the fit.
            int nGm = par.NGm;
            int T = sampleBigLog.ColumnCount;
            double wStd = wStdOverride ?? par.WStd;
            bool meanOnlyMode = wStd <= 0;

            // Works on copies and writes them back into st at the end, so the object passed in is
            // changed and then returned.
            var sampleSmall = st.SampleSmallLog.Clone();
            var recIds = new List<int>(st.RecId);
            var scales = new List<double>(st.ScaleFac);
            var lastScaleVec = Vector<double>.Build.Dense(nBig, 1.0);

            for (int iter = 0; iter < par.NLoop; iter++) {
                for (int i = 0; i < nGm; i++) {
                    // The other nGm-1 picks, in their existing order, are held fixed while slot i
                    // is reconsidered.
                    var sampleFixed = Matrix<double>.Build.Dense(nGm - 1, T);
                    if (i > 0) {
                        CopyRows(sampleFixed, 0, sampleSmall, 0, i);
                    }

                    if (i < nGm - 1) {
                        CopyRows(sampleFixed, i, sampleSmall, i + 1, nGm - 1 - i);
                    }

                    // The current pick of slot i is left out of this set, so it can be chosen
                    // again with a different scale.
                    var fixedKeys = new HashSet<int>(nGm - 1);
                    for (int k = 0; k < i; k++) {
                        fixedKeys.Add(recIds[k]);
                    }

                    for (int k = i + 1; k < nGm; k++) {
                        fixedKeys.Add(recIds[k]);
                    }

                    // Scales depend on the fixed rows, so they are recomputed for every slot and
                    // every sweep.
                    if (par.IsScaled) {
                        lastScaleVec = ComputeScaleFactorUnconditional(
                            sampleBigLog, sampleFixed, meanReqLn, stdevLn, par.WMean, wStd, par.MaxScale, par.MinScale);
                    } else {
                        lastScaleVec = Vector<double>.Build.Dense(nBig, 1.0);
                    }

                    // The current set's error is the bar a replacement has to beat, and only a
                    // strictly lower fit triggers a swap.
                    double sse0 = SpectrumErrorSse(sampleSmall, meanReqLn, stdevLn, par.WMean, wStd);
                    double bestFit = double.IsFinite(sse0) ? sse0 : 1e300;
                    int bestJ = recIds[i];
                    double bestScale = scales[i];
                    bool foundBetter = false;

                    for (int j = 0; j < nBig; j++) {
                        if (fixedKeys.Contains(j)) continue;
                        double replScaleFactor = par.IsScaled ? lastScaleVec[j] : 1.0;
                        // The lower bound is applied only when MinScale is positive, matching the
                        // grid, which starts at 0.1 otherwise.
                        if (par.IsScaled && (replScaleFactor > par.MaxScale || (par.MinScale > 0 && replScaleFactor < par.MinScale))) {
                            continue;
                        }

                        var row = Vector<double>.Build.Dense(T);
                        for (int t = 0; t < T; t++) row[t] = sampleBigLog[j, t];
                        var tryMat = Matrix<double>.Build.Dense(nGm, T);
                        CopyRows(tryMat, 0, sampleFixed, 0, nGm - 1);
                        double lnScale = Math.Log(replScaleFactor);
                        // The candidate goes into the last row. Mean and deviation do not depend
                        // on row order, so this scores the same as putting it in slot i.
                        for (int t = 0; t < T; t++) tryMat[nGm - 1, t] = row[t] + lnScale;
                        double fit = SpectrumErrorSse(tryMat, meanReqLn, stdevLn, par.WMean, wStd);
                        if (double.IsFinite(fit) && fit < bestFit) {
                            bestFit = fit;
                            bestJ = j;
                            bestScale = replScaleFactor;
                            foundBetter = true;
                        }
                    }

                    // The new sample keeps the original order, with the replacement written into
                    // row i and both ids and scale updated at that position.
                    if (foundBetter) {
                        var newSample = Matrix<double>.Build.Dense(nGm, T);
                        var newRecs = new int[nGm];
                        if (i > 0) {
                            CopyRows(newSample, 0, sampleSmall, 0, i);
                            for (int k = 0; k < i; k++) {
                                newRecs[k] = recIds[k];
                            }
                        }

                        double lnS = Math.Log(bestScale);
                        for (int t = 0; t < T; t++) {
                            newSample[i, t] = sampleBigLog[bestJ, t] + lnS;
                        }

                        newRecs[i] = bestJ;
                        scales[i] = bestScale;

                        if (i + 1 < nGm) {
                            CopyRows(newSample, i + 1, sampleSmall, i + 1, nGm - 1 - i);
                            for (int k = i + 1; k < nGm; k++) {
                                newRecs[k] = recIds[k];
                            }
                        }

                        recIds = new List<int>(newRecs);
                        sampleSmall = newSample;
                    }
                }

                // The tolerance check runs once per full sweep. If it never passes, the loop ends
                // after NLoop sweeps, and with NLoop 0 the state comes back unchanged.
                if (WithinTolerance(sampleSmall, meanReqLn, stdevLn, par.TolPercent, meanOnlyMode)) {
                    break;
                }
            }

            st.RecId = recIds;
            st.ScaleFac = scales;
            st.SampleSmallLog = sampleSmall;
            return st;
        }

        /// <summary>
        /// Geometric-mean (g-mean) ln-acceleration from PSA rows: uses the mapped horizontal 1 and 2
        /// period columns. Sa must be positive and finite; outside that rule, no g-mean.
        /// Enforces damping agreement between horizontals when both carry a damping value.
        /// </summary>
        public static bool TryBuildLnGeoFromPsaRows(
            RawFlatfileRow rowH1,
            RawFlatfileRow rowH2,
            CatalogMapping map,
            out Vector<double> lnGeoOut) {
            // On failure the output is an empty vector rather than a partial one.
            lnGeoOut = Vector<double>.Build.Dense(0);
            int nPer = map.ColH1.Count;
            // Both components need the same nonzero number of mapped period columns, because
            // column k of H1 is paired with column k of H2.
            if (nPer <= 0 || map.ColH2.Count != nPer) {
                return false;
            }

            // Damping is compared only when both rows parse a value. If either is missing the
            // check is skipped, and values more than 1e-4 apart reject the pair.
            if (FieldDouble(rowH1, RawFlatfileRow.DampingStr, out double d1)
                && FieldDouble(rowH2, RawFlatfileRow.DampingStr, out double d2)) {
                if (Math.Abs(d1 - d2) > 1e-4) {
                    return false;
                }
            }

            var vln = Vector<double>.Build.Dense(nPer);
            for (int k = 0; k < nPer; k++) {
                // Any missing or unparseable period column rejects the whole pair.
                if (!FieldDouble(rowH1, map.ColH1[k], out double a1)
                    || !FieldDouble(rowH2, map.ColH2[k], out double a2)) {
                    return false;
                }

                if (a1 <= 0 || a2 <= 0 || !double.IsFinite(a1) || !double.IsFinite(a2)) {
                    return false;
                }

                // The mean of the logs equals the log of sqrt(a1*a2). For example, a1 = 0.2 and a2
                // = 0.8 give ln 0.4, about -0.916.
                double lx = 0.5 * (Math.Log(a1) + Math.Log(a2));
                if (!double.IsFinite(lx)) {
                    return false;
                }

                vln[k] = lx;
            }

            lnGeoOut = vln;
            return true;
        }

        /// <summary>
        /// Geometric mean of ln(H1, H2) Sa for a multi-period tuple — one log space sample for
        /// direction-combined selection.
        /// </summary>
        public static bool TryBuildLnGeoFromSa(
            IList<double> saH1,
            IList<double> saH2,
            out Vector<double> lnGeoOut) {
            // Same rule as the flatfile version but for plain lists, with no damping check. A
            // single non-positive or non-finite value rejects the whole tuple.
            lnGeoOut = Vector<double>.Build.Dense(0);
            if (saH1.Count <= 0 || saH2.Count != saH1.Count) {
                return false;
            }

            var v = Vector<double>.Build.Dense(saH1.Count);
            for (int k = 0; k < saH1.Count; k++) {
                double a1 = saH1[k];
                double a2 = saH2[k];
                if (!double.IsFinite(a1) || !double.IsFinite(a2) || a1 <= 0 || a2 <= 0) {
                    return false;
                }

                double l = 0.5 * (Math.Log(a1) + Math.Log(a2));
                if (!double.IsFinite(l)) {
                    return false;
                }

                v[k] = l;
            }

            lnGeoOut = v;
            return true;
        }

        /// <summary>
        /// Least-squares factor in linear units that minimizes the sum of (b - s*a)^2, giving s =
        /// Σab / Σa². For example, pool values [1, 2] and target [2, 4] give 10/5 = 2.
        /// </summary>
        private static double LeastSqScaleFull(
            Matrix<double> sampleBigLog,
            int j,
            Matrix<double> simLinSa,
            int simRow,
            int d) {
            double num = 0;
            double den = 0;
            for (int k = 0; k < d; k++) {
                double a = Math.Exp(sampleBigLog[j, k]);
                double b = simLinSa[simRow, k];
                num += b * a;
                den += a * a;
            }

            // The denominator is zero only when d is 0 or every exp underflows, and then a neutral
            // factor of 1 is returned.
            return den <= 0 ? 1.0 : num / den;
        }

        /// <summary>
        /// Sum of squared differences in natural-log space between the scaled pool row and the
        /// simulated spectrum.
        /// </summary>
        private static double MatchError(
            Matrix<double> sampleBigLog,
            int j,
            double scale,
            Matrix<double> simLinSa,
            int simRow,
            int d) {
            // The 1e-300 floor keeps the logarithm finite for zero or negative inputs, both for
            // the scale and for simulated Sa.
            double lnS = Math.Log(Math.Max(scale, 1e-300));
            double e = 0;
            for (int t = 0; t < d; t++) {
                double u = sampleBigLog[j, t] + lnS;
                double s = Math.Log(Math.Max(1e-300, simLinSa[simRow, t]));
                double z = u - s;
                e += z * z;
            }

            return e;
        }

        /// <summary>
        /// Column count comes from src, so dest must have at least as many columns and enough rows
        /// after destStart.
        /// </summary>
        private static void CopyRows(
            Matrix<double> dest,
            int destStart,
            Matrix<double> src,
            int srcStart,
            int rowCount) {
            int d = src.ColumnCount;
            for (int r = 0; r < rowCount; r++) {
                for (int c = 0; c < d; c++) {
                    dest[destStart + r, c] = src[srcStart + r, c];
                }
            }
        }

        /// <summary>
        /// Parses with the invariant culture, so "0.05" reads the same on any locale. Values such
        /// as NaN or Infinity parse but are still refused.
        /// </summary>
        private static bool FieldDouble(RawFlatfileRow r, string key, out double value) {
            value = 0;
            string s = r.Get(key);
            if (string.IsNullOrEmpty(s)) return false;
            if (!double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) {
                return false;
            }
            return double.IsFinite(value);
        }

        /// <summary>
        /// Tuning settings shared by both selection stages. Scale bounds, weights, loop count and
        /// tolerance feed the methods above.
        /// </summary>
        public sealed class SelectionParams {
            private const int MAX_CANDIDATES_DEFAULT = 25000;
            private const int ESM_MAX_CANDIDATES_DEFAULT = 500;

            /// <summary>
            /// The constructor runs after the property initializers, so it overrides MaxCandidates.
            /// A database value not listed in the switch keeps the 25000 default.
            /// </summary>
            public SelectionParams(eGroundMotionDatabase database) {
                Database = database;
                switch (Database) {
                    case eGroundMotionDatabase.Gmdatabase:
                        MaxCandidates = MAX_CANDIDATES_DEFAULT;
                        break;
                    case eGroundMotionDatabase.Cesmd:
                        MaxCandidates = MAX_CANDIDATES_DEFAULT;
                        break;
                    case eGroundMotionDatabase.fdsn:
                        MaxCandidates = ESM_MAX_CANDIDATES_DEFAULT;
                        break;
                }
            }

            /// <summary>
            /// Number of records to select. It sets the size of the greedy result and of every
            /// optimization sweep.
            /// </summary>
            public int NGm { get; set; } = 11;
            public double Damping { get; set; } = DSHelper.defaultDamping;
            /// <summary>
            /// Upper bound on any applied scale factor, used by both the greedy pass and the grid.
            /// </summary>
            public double MaxScale { get; set; } = 5.0;
            public double TolPercent { get; set; } = 10.0;
            public double WMean { get; set; } = 1.0;
            public double WStd { get; set; } = 2.0;
            public double WSkew { get; set; } = 0.3;
            public int NLoop { get; set; } = 5;
            public int NTrials { get; set; } = 50;
            /// <summary>
            /// When false, every record is used at scale 1 and no scale bounds apply.
            /// </summary>
            public bool IsScaled { get; set; } = true;

            /// <summary>
            /// Hard cap on the number of candidate rows; the default depends on the ground motion database.
            /// </summary>
            public int MaxCandidates { get; set; } = MAX_CANDIDATES_DEFAULT;

            public int PsaBatchSize { get; set; } = 300;

            public int PsaPostLimit { get; set; } = 50000;

            public eGroundMotionDatabase Database { get; }

            /// <summary>
            /// A value of 0 means no lower bound, and the scale grid then starts at 0.1.
            /// </summary>
            public double MinScale { get; set; } = 0.0;

            public bool SkipOpt { get; set; } = false;

            public double DefaultSigmaLn { get; set; } = 0;
        }

        /// <summary>
        /// RecId, ScaleFac and SampleSmallLog are index-aligned: entry i of each list and row i of
        /// the matrix describe the same picked record.
        /// </summary>
        public sealed class SelectionState {
            public List<int> RecId { get; set; } = new List<int>();
            public List<double> ScaleFac { get; set; } = new List<double>();
            public Matrix<double> SampleSmallLog { get; set; } = Matrix<double>.Build.Dense(0, 0);
        }
    }
}
