/*
 * Reshapes an earthquake acceleration record so that its elastic response spectrum fits a target
 * spectrum, using repeated wavelet corrections in the time domain. Match keeps only the target
 * periods the time step can resolve and that fall in the configured band, then prepends enough
 * zeros for corrective wavelets to fit before each response peak. For each configured frequency
 * pass it measures the peak oscillator response at each period, builds a matrix of how every
 * wavelet shifts every peak, solves it with a truncated SVD, and adds the scaled wavelets to the
 * signal. It then reports the final spectra, misfit, integrated velocity and displacement, and the
 * zero-padding count. CreateScaledMotion writes a finished record to disk as a new motion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DeepSoilFile;
using DeepSoilProject.ViewModels;
using EngineeringUnits;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Factorization;

namespace DeepSoilProject.Calculators
{
    public class SpectralMatchingCalculator
    {
        /// <summary>
        /// Used only by CreateScaledMotion, where it is handed to the new MotionVM.
        /// </summary>
        private IProvideUnits _unitProvider;

        public SpectralMatchingCalculator(IProvideUnits unitProvider)
        {
            _unitProvider = unitProvider;
        }

        /// <summary>
        /// Returns the padded, matched record together with diagnostics; a null config falls back
        /// to a default SpectralMatchingApproachVM, and targetPeriods and targetPsa are paired by
        /// index.
        /// </summary>
        public SpectralMatchingResult Match(IMotion motion, double[] targetPeriods, double[] targetPsa, SpectralMatchingApproachVM config = null)
        {
            // The oscillator recurrence steps between consecutive sample pairs, so fewer than two
            // samples give nothing to match.
            if (motion.seismicData.Count < 2)
            {
                throw new ArgumentException("Acceleration must have at least 2 samples.");
            }

            if (targetPeriods.Length != targetPsa.Length)
            {
                throw new ArgumentException("targetPeriods and targetPsa must have the same length.");
            }

            double[] calculateAcc = motion.accelerationData.ToArray();
            double dt = motion.timeStep;
            config ??= new SpectralMatchingApproachVM();

            double damping = config.DampingRatio; // overridden from config
            double relaxationFactor = config.RelaxationFactor; // overridden from config

            double floor = config.FloorFactor;
            bool floorOnly = config.FloorOnly;
            // With dt = 0.01 s this is 0.05 s, so shorter target periods are left out of matching
            // but still appear in the reported spectra.
            double minResolvablePeriod = 5 * dt; // Period should have at least 5 discrete time steps
            // Positions kept here index the match arrays below, so everything inside the pass loop
            // refers to matchPeriods and not to the full target list.
            int[] matchableIndices = Enumerable.Range(0, targetPeriods.Length).Where(i =>
                targetPeriods[i] >= minResolvablePeriod &&
                targetPeriods[i] >= config.MatchPeriodMin &&
                targetPeriods[i] <= config.MatchPeriodMax
            ).ToArray();
            double[] matchPeriods = matchableIndices.Select(i => targetPeriods[i]).ToArray();
            double[] matchPsa = matchableIndices.Select(i => targetPsa[i]).ToArray();
            // For example, with FloorFactor 0.9 a target of 1.0 g gives a floor of 0.9 g, used
            // when only deficits are corrected.
            double[] floorPsa = matchPsa.Select(s => s * floor).ToArray();

            // Check initial spectrum at requested points
            var initialSpectrumForScaling = GroundMotionScalingCalculator.ComputeResponseSpectrum(calculateAcc, dt, damping, targetPeriods);
            
            // Compute peak SDOF response per period to size padding (engineering formula, not a search band)
            int npadS = ComputeZeroPadding(calculateAcc, dt, matchPeriods, damping);

            // Pad the acceleration
            double[] acc_padded = new double[npadS + calculateAcc.Length];
            // The original samples are shifted right by npadS, so every peak index found later is
            // measured in the padded frame, which is also the frame the wavelets are built in.
            Array.Copy(calculateAcc, 0, acc_padded, npadS, calculateAcc.Length);
            int npad = acc_padded.Length;
            
            // The original peak sets both the wavelet amplitude clamp (2×) and the divergence
            // cut-off (20×), so it is taken before the signal is modified.
            double maxAbsAcc = calculateAcc.Max(Math.Abs);

            // Cumulative across pass ranges so subsequent passes don't reset totalIterations.
            int totalIterations = 0;

            // Loop over pass ranges
            foreach (var (fMin, fMax) in config.PassFrequencyRanges)
            {
                // Indices returned here point into matchPeriods; a pass range that holds no match
                // period is skipped without counting any iterations.
                var passIndices = SelectPassIndices(matchPeriods, fMin, fMax);
                if (passIndices.Length == 0) continue;

                for (int iter = 0; iter < config.MaxIterationsPerPass; iter++)
                {
                    totalIterations++;
                    int tmpNum = passIndices.Length;
                    double[] useTargetPeriod = passIndices.Select(i => matchPeriods[i]).ToArray();
                    double[] useTargetSpectralAccelerations = passIndices.Select(i => matchPsa[i]).ToArray();
                    double[] useFloorSpectralAccelerations = passIndices.Select(i => floorPsa[i]).ToArray();

                    // Arrays to hold the results computed at this iteration
                    int[] iIndex = new int[tmpNum];
                    int[] sign = new int[tmpNum];
                    double[] reqD = new double[tmpNum];

                    // Calculate the time step and peak response
                    for (int i = 0; i < tmpNum; i++)
                    {
                        // Responses are recomputed from the current padded signal on every
                        // iteration, so each correction sees the effect of the previous one.
                        var peak = FindPeakResponse(SolveSDOFFullHistory(acc_padded, dt, useTargetPeriod[i], damping));
                        iIndex[i] = peak.PeakIndex;
                        sign[i] = peak.PeakSign;
                        // Convert the peak displacement response to pseudo-spectral acceleration by scaling with ω²
                        double omega = 2 * Math.PI / useTargetPeriod[i];
                        // For example, a 1 s period (ω ≈ 6.283) with peak displacement 0.01 gives
                        // a pseudo-spectral acceleration of about 0.395.
                        reqD[i] = peak.Peak * omega * omega;
                    }

                    var targetMisfitCandidates = new List<int>();
                    for (int i = 0; i < tmpNum; i++)
                    {
                        // Floor-only mode corrects only periods whose response falls below the
                        // floor, while a response above the target is left alone.
                        if (floorOnly)
                        {
                            if (reqD[i] < useFloorSpectralAccelerations[i])
                            {
                                targetMisfitCandidates.Add(i);
                            }
                        }
                        else
                        {
                            // With floor 0.9, a target of 1.0 and a response of 0.85 give a misfit
                            // of 0.15, which is above the 0.1 allowance, so that period gets
                            // corrected; a target of zero is never selected.
                            double relMisfit = useTargetSpectralAccelerations[i] > 0
                                ? Math.Abs(useTargetSpectralAccelerations[i] - reqD[i]) / useTargetSpectralAccelerations[i]
                                : 0;
                            if (relMisfit > 1 - floor)
                            {
                                targetMisfitCandidates.Add(i);
                            }
                        }
                    }

                    // When every period in the pass is within tolerance, this pass stops and the
                    // next pass range starts.
                    if (targetMisfitCandidates.Count == 0)
                    {
                        break; // Break if there is no matching
                    }

                    // Get the target misfit count and index
                    int tmpN = targetMisfitCandidates.Count;
                    int[] targetMisfitRows = targetMisfitCandidates.ToArray();

                    // Calculate the Target Misfit in acceleration unit
                    double[] targetMisfit = new double[tmpN];
                    for (int i = 0; i < tmpN; i++)
                    {
                        int k = targetMisfitRows[i];
                        // Scale the original unit with reqD
                        double tmpTarget = floorOnly ? useFloorSpectralAccelerations[k] : useTargetSpectralAccelerations[k];
                        // Multiplying by the sign of the peak turns the shortfall into a change in
                        // the same direction as the peak, so a negative peak that is too small
                        // receives a negative correction.
                        targetMisfit[i] = sign[k] * (tmpTarget - reqD[k]);
                    }

                    // Generate the SDOF influence matrix 
                    var gm = new double[tmpN][];
                    var sh = new double[tmpN, tmpN];

                    for (int i = 0; i < tmpN; i++)
                    {
                        int k = targetMisfitRows[i];
                        // The wavelet for each selected period is centred on the time of that
                        // period's current peak.
                        double tPeak = iIndex[k] * dt;
                        // Generate the wavelet for the pass frequency range
                        gm[i] = GenerateWavelet(useTargetPeriod[k], damping, tPeak, dt, npad);

                        for (int j = 0; j < tmpN; j++)
                        {
                            int l = targetMisfitRows[j];

                            // Calculate the Spectral Displacement
                            double[] tmpRow = SolveSDOFFullHistory(gm[i], dt, useTargetPeriod[l], damping);
                            // Store the Spectral Displacement with the row correspond to target location, column correspond to wavelet 
                            double omega = 2 * Math.PI / useTargetPeriod[l];
                            // Row j holds the target period and column i the wavelet, and the
                            // response is read at the stored peak index rather than searched
                            // again, so the system is linear in the wavelet amplitudes.
                            sh[j, i] = tmpRow[iIndex[l]] * omega * omega;
                        }
                    }

                    // Solve the matching using SVD
                    var C = Matrix<double>.Build.DenseOfArray(sh);
                    // The system C·x = d gives one amplitude per wavelet that would close each
                    // period's misfit; the truncated SVD drops weak singular directions that would
                    // make x blow up.
                    var d = Vector<double>.Build.Dense(targetMisfit);

                    // Match the result using truncated SVD 
                    var x = SolveTruncatedSVD(C, d, config.SvdTruncation);

                    // Check and rewrite the remedy wavelet amplitude 
                    double maxAmp = 2 * maxAbsAcc;
                    for (int i = 0; i < tmpN; i++)
                    {
                        double xi = x[i];
                        // With an original peak of 0.3 g, any amplitude beyond ±0.6 is clipped to
                        // ±0.6 while keeping its sign.
                        if (Math.Abs(xi) > maxAmp) { x[i] = Math.Sign(xi) * maxAmp; }
                    }

                    // Generate the remedy wavelet
                    double[] useDeltaG = new double[npad];
                    for (int i = 0; i < tmpN; i++)
                    {
                        double xi = x[i];
                        double[] gmRow = gm[i];
                        for (int p = 0; p < npad; p++)
                        {
                            // The correction is the amplitude-weighted sum of all selected
                            // wavelets and covers the full padded length.
                            useDeltaG[p] += xi * gmRow[p];
                        }
                    }

                    // Apply the remedy wavelet
                    for (int i = 0; i < npad; i++)
                    {
                        // A relaxation factor below 1 applies only part of the solved correction,
                        // which damps overshoot between iterations.
                        acc_padded[i] += relaxationFactor * useDeltaG[i];
                    }

                    // This exits only the current pass's iteration loop, so any later pass ranges
                    // still run on the modified signal.
                    if (acc_padded.Max(Math.Abs) > 20 * maxAbsAcc)
                    {
                        break;
                    }
                }
            }

            // compute in one-shot after the loop
            var matchedSpectrum = GroundMotionScalingCalculator.ComputeResponseSpectrum(acc_padded, dt, damping, matchPeriods);

            // Evaluate the remaining misfit of the final signal's spectrum against the target
            double maxRelativeMisfit = 0;
            // Every match period is assessed here, not only those inside some pass range, so
            // periods that no pass covered can keep convergence false.
            for (int i = 0; i < matchPeriods.Length; i++)
            {
                if (floorOnly)
                {
                    // Here only a shortfall below the floor counts, so a response above the floor
                    // contributes zero misfit.
                    double misfit = floorPsa[i] > 0
                        ? Math.Max(0, floorPsa[i] - matchedSpectrum[i].Item2) / floorPsa[i]
                        : 0;
                    maxRelativeMisfit = Math.Max(maxRelativeMisfit, misfit);
                }
                else
                {
                    double relMisfit = matchPsa[i] > 0
                        ? Math.Abs(matchPsa[i] - matchedSpectrum[i].Item2) / matchPsa[i]
                        : 0;
                    maxRelativeMisfit = Math.Max(maxRelativeMisfit, relMisfit);
                }
            }

            // This uses the same 1 − floor allowance as the per-iteration check, so the reported
            // result is consistent with when iterations stop.
            bool converged = maxRelativeMisfit <= 1.0 - floor;
            
            // Evaluated at all target periods, including those filtered out of matching, so it
            // lines up with InitialSpectrum and TargetSpectrum point by point.
            var matchedSpectrumFull = GroundMotionScalingCalculator.ComputeResponseSpectrum(acc_padded, dt, damping, targetPeriods);

            // Velocity & Displacement via integration
            double[] velocity = Integrate(acc_padded, dt);
            // Velocity and displacement both start from zero at the first padded sample.
            double[] displacement = Integrate(velocity, dt);

            // The returned acceleration includes the leading padding, which the wavelets may have
            // made non-zero, and Npts counts those samples.
            return new SpectralMatchingResult
            {
                MatchedAcceleration = acc_padded,
                MatchedVelocity = velocity,
                MatchedDisplacement = displacement,
                Dt = dt,
                Npts = npad,
                InitialSpectrum = initialSpectrumForScaling,
                MatchedSpectrum = matchedSpectrumFull,
                TargetSpectrum = targetPeriods.Zip(targetPsa, (p, s) => (p, s)).ToList(),
                TotalIterations = totalIterations,
                MaxRelativeMisfit = maxRelativeMisfit,
                Converged = converged,
                ZeroPadSamples = npadS,
            };
        }

        /// <summary>
        /// One-shot full-history SDOF solve.
        /// </summary>
        private static double[] SolveSDOFFullHistory(double[] excitation, double dt, double period, double damping)
        {
            // Steps a damped oscillator that starts at rest through an excitation taken to vary
            // linearly between samples, using a fixed transition matrix, so u[0] is always zero.
            // The damping ratio must be below 1, or the square roots yield NaN.
            int n = excitation.Length;
            var u = new double[n];

            double omega = 2 * Math.PI / period;
            double omegaD = omega * Math.Sqrt(1 - damping * damping);
            double tau = damping / Math.Sqrt(1 - damping * damping);

            double e = Math.Exp(-damping * omega * dt);
            double s = Math.Sin(omegaD * dt);
            double c = Math.Cos(omegaD * dt);

            // Free-response submatrix
            double phi11 = e * (c + tau * s);
            double phi12 = e * s / omegaD;
            double phi21 = -e * omega * omega * s / omegaD;
            double phi22 = e * (c - tau * s);

            // Input coefficients for an excitation varying linearly over each step
            double k = omega;
            double kSq = k * k;

            double Aj11 = 2.0 * damping / (kSq * k * dt);
            double Aj12 = 1.0 / kSq;
            double Aj21 = 1.0 / (kSq * dt);

            // Force matrices pairing the previous and the current excitation sample
            double m11 = -Aj11 + phi11 * (Aj12 + Aj11) - phi12 * Aj21;
            // These constants depend only on period, damping and dt, so each step costs just a few
            // multiply-adds.
            double m12 = Aj11 - Aj12 - phi11 * Aj11 + phi12 * Aj21;
            double m21 = Aj21 + phi21 * (Aj12 + Aj11) - phi22 * Aj21;
            double m22 = -Aj21 - phi21 * Aj11 + phi22 * Aj21;

            double u0 = 0, du0 = 0;
            for (int i = 0; i < n - 1; i++)
            {
                // The new displacement combines the carried-over state with the two excitation
                // samples that bound the step.
                double nextU = phi11 * u0 + phi12 * du0 + m11 * excitation[i] + m12 * excitation[i + 1];
                double nextDu = phi21 * u0 + phi22 * du0 + m21 * excitation[i] + m22 * excitation[i + 1];
                u0 = nextU;
                du0 = nextDu;
                u[i + 1] = u0;
            }
            return u;
        }

        /// <summary>
        /// Takes the first index of the largest absolute value; an all-zero history gives index 0,
        /// peak 0 and sign +1.
        /// </summary>
        private static (int PeakIndex, double Peak, int PeakSign) FindPeakResponse(double[] u)
        {
            int peakIndex = 0;
            double peak = 0.0;
            for (int i = 0; i < u.Length; i++)
            {
                double absU = Math.Abs(u[i]);
                if (absU > peak)
                {
                    peak = absU;
                    peakIndex = i;
                }
            }

            int peakSign = u[peakIndex] >= 0 ? 1 : -1;
            return (peakIndex, peak, peakSign);
        }

        /// <summary>
        /// Builds a cosine at the target frequency under a Gaussian envelope, aligned so that its
        /// effect lands at tPeak, with length npts to match the padded signal.
        /// </summary>
        private static double[] GenerateWavelet(double period, double damping, double tPeak, double dt, int npts)
        {
            double freqHz = 1.0 / period;
            double omega = 2 * Math.PI * freqHz;
            double omegaD = omega * Math.Sqrt(1 - damping * damping);
            // Time shift between the wavelet's own peak and the oscillator's peak response, moving
            // the wavelet so that its effect lines up with tPeak.
            double correction = Math.Atan(Math.Sqrt(1 - damping * damping) / damping) / omegaD;
            // Gaussian width in seconds, one third of the 3.534 factor used for padding; at 1 Hz
            // it is 1.178 s.
            double durationFactor = 1.178 * Math.Pow(freqHz, -0.93);
            
            var remWL = new double[npts];
            double tDur2 = durationFactor * durationFactor;
            for (int i = 0; i < npts; i++)
            {
                double tau = i * dt - tPeak + correction;
                remWL[i] = Math.Cos(omega * tau) * Math.Exp(-(tau * tau) / tDur2);
            }
            return remWL;
        }

        /// <summary>
        /// Zero-pads the input to avoid end effects, replicating wavelet application.
        /// Uses the time of the peak SDOF response for each period to estimate the required padding.
        /// </summary>
        private static int ComputeZeroPadding(double[] acc, double dt, double[] targetPeriods, double damping)
        {
            // Returns the largest number of leading samples any match period needs so that a
            // wavelet centred on its response peak has room before the peak.
            int maxPad = 0;
            foreach (double period in targetPeriods)
            {
                double freqHz = 1.0 / period;
                double durationFactor = 3.534 * Math.Pow(freqHz, -0.93);
                double peakIndex = FindPeakResponse(SolveSDOFFullHistory(acc, dt, period, damping)).PeakIndex;
                double tPeak = peakIndex * dt; // time of peak of original motion resonance

                // At 1 Hz the required lead is 3.534 s; a peak at 1.0 s with dt = 0.01 needs
                // ceil(253.4) = 254 samples, and a peak after 3.534 s needs none.
                if (tPeak < durationFactor) // do not pad if the peak is far away
                {
                    int requiredSamples = (int)Math.Ceiling((durationFactor - tPeak) / dt);
                    maxPad = Math.Max(maxPad, requiredSamples);
                }
            }
            return maxPad;
        }

        /// <summary>
        /// Builds a least-squares solution as a sum over singular directions, scaling each by U·d /
        /// σ along the matching right singular vector.
        /// </summary>
        private static Vector<double> SolveTruncatedSVD(Matrix<double> C, Vector<double> d, double truncation)
        {
            var svd = C.Svd(computeVectors: true);
            var S = svd.S;
            double maxSigma = S.Maximum();
            double threshold = truncation * maxSigma;
            int n = S.Count;

            var U = svd.U;
            var V = svd.VT;

            var x = Vector<double>.Build.Dense(C.ColumnCount);
            for (int i = 0; i < n; i++)
            {
                // With truncation 0.001 and a largest singular value of 5, singular values below
                // 0.005 are left out of the solution.
                if (S[i] < threshold) continue;
                double alpha = U.Column(i).DotProduct(d) / S[i]; 
                // VT is the transpose of V, so its row i is the right singular vector paired with
                // S[i].
                x += alpha * V.Row(i);
            }
            return x;
        }

        /// <summary>
        /// Returns index of period targets within [fMin, fMax] Hz.
        /// </summary>
        private static int[] SelectPassIndices(double[] targetPeriods, double fMin, double fMax)
        {
            var list = new List<int>();
            for (int i = 0; i < targetPeriods.Length; i++)
            {
                // Periods are converted to frequencies, so a range such as 0.5–5 Hz takes periods
                // from 0.2 s to 2 s, with both ends included.
                double freqHz = 1.0 / targetPeriods[i];
                if (freqHz >= fMin && freqHz <= fMax)
                {
                    list.Add(i);
                }
            }
            return list.ToArray();
        }

        /// <summary>
        /// Integrates with the trapezoidal rule starting from zero, e.g. signal {0, 2, 2} with dt
        /// 0.5 gives {0, 0.5, 1.5}.
        /// </summary>
        private static double[] Integrate(double[] signal, double dt)
        {
            int n = signal.Length;
            var result = new double[n];
            for (int i = 1; i < n; i++)
            {
                result[i] = result[i - 1] + 0.5 * (signal[i - 1] + signal[i]) * dt;
            }
            return result;
        }

        /// <summary>
        /// Writes the record as tab-separated time and acceleration lines, saves it to filePath,
        /// and returns a motion view model that points at that file.
        /// </summary>
        public IMotion CreateScaledMotion(IList<double> acc, double dt, string filePath)
        {
            var outputLines = new List<string>(acc.Count);
            // Decimal places for the time column are taken from how dt prints, so repeated
            // additions of dt are rounded back to the same precision.
            int decimals = InputMotionUCVM.GetDecimalsFromDtToken(dt.ToString(CultureInfo.InvariantCulture));
            double t = 0.0;
            foreach (double point in acc)
            {
                outputLines.Add(Math.Round(t, decimals).ToString(CultureInfo.InvariantCulture) + "\t" + point.ToString(CultureInfo.InvariantCulture));
                t += dt;
            }
            InputMotionUCVM.SaveSeismicData(filePath, outputLines, dt);
            var newMotion = new Motion
            {
                Name = Path.GetFileNameWithoutExtension(filePath),
                Color = System.Drawing.Color.White,
                FileName = filePath,
                Folder = Path.GetDirectoryName(filePath)
            };
            // Name and Folder come from filePath, so the new motion is identified by the file just
            // written.
            return new MotionVM(newMotion, _unitProvider, filePath);
        }
    }

    /// <summary>
    /// Immutable result of Match; every property must be set when the result is created.
    /// </summary>
    public class SpectralMatchingResult
    {
        /// <summary>
        /// Contains the leading zero-padding samples followed by the modified original record.
        /// </summary>
        public required double[] MatchedAcceleration { get; init; }
        public required double[] MatchedVelocity { get; init; }
        public required double[] MatchedDisplacement { get; init; }
        public required double Dt { get; init; }
        public required int Npts { get; init; }
        /// <summary>
        /// Spectrum of the unpadded input, evaluated at every target period.
        /// </summary>
        public required IList<(double Period, double Sa)> InitialSpectrum { get; init; }
        public required IList<(double Period, double Sa)> MatchedSpectrum { get; init; }
        public required IList<(double Period, double Sa)> TargetSpectrum { get; init; }

        // ----- Diagnostics surfaced for batch reporting -----
        /// <summary>Total remedy-wavelet iterations executed, summed across pass ranges.</summary>
        public required int TotalIterations { get; init; }
        /// <summary>Max relative misfit |target − matched|/target across match-period bins (1.0 = 100%).</summary>
        public required double MaxRelativeMisfit { get; init; }
        /// <summary>True when MaxRelativeMisfit ≤ 1 − FloorFactor (i.e. all match bins are within budget).</summary>
        public required bool Converged { get; init; }
        /// <summary>Samples of leading zero-padding applied.</summary>
        public required int ZeroPadSamples { get; init; }
    }
}
