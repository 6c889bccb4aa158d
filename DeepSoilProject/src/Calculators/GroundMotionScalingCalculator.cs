/*
 * Scales or spectrally matches horizontal ground-motion pairs toward a target spectrum, then
 * builds the summary spectra shown alongside them. Scale picks a path from the runtime type of the
 * injected scaling approach. Amplitude scaling hands off to AmplitudeScalingCalculator. Spectral
 * matching matches each component on its own, writes it to the output folder and recomputes the
 * pair geometric means itself. Both paths turn a mean spectrum into a display motion with
 * GetScaledMeanMotion, then derive the plus and minus one log-standard-deviation curves with
 * GetLogStdDevMotions, which needs that mean motion's spectrum filled first. The static helpers
 * run a Nigam–Jennings oscillator per period, combine components by geometric mean and reduce many
 * records to a log-space mean and sample standard deviation.
 */
#nullable enable
using Accord.Math;
using DeepSoilFile;
using DeepSoilProject.ViewModels;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace DeepSoilProject.Calculators
{
    /// <summary>
    /// Calculator for ground motion scaling calculations
    /// </summary>
    public class GroundMotionScalingCalculator
    {
        /// <summary>
        /// Its runtime type alone decides which branch of Scale runs. A type matching neither
        /// branch leaves Scale returning an empty list and a null mean motion.
        /// </summary>
        private readonly IScalingApproach _scalingApproach;
        /// <summary>
        /// Passed to every calculator and MotionVM created here, so they all share the same unit
        /// settings.
        /// </summary>
        private readonly IProvideUnits _unitProvider;

        public static string ScalingResultsMeanSpectrumName => "Geometric mean of selected ground motions ";
        /// <summary>
        /// Both band names are built by appending to the mean name, so changing the mean name
        /// renames all three curves.
        /// </summary>
        public static string ScalingResultsMeanPlusStdSpectrumName => ScalingResultsMeanSpectrumName + " + log standard deviation";
        public static string ScalingResultsMeanMinusStdSpectrumName => ScalingResultsMeanSpectrumName + " - log standard deviation";

        public GroundMotionScalingCalculator(IScalingApproach scalingApproach, IProvideUnits unitProvider)
        {
            _scalingApproach = scalingApproach;
            _unitProvider = unitProvider;
        }

        /// <summary>
        /// Scale ground motions and return created motions
        /// </summary>
        public (IList<IMotion> scaledMotions, IMotion scaledGeomeanMotion) Scale(
            IList<HorizontalMotionPair> pairs,
            IList<double> targetPeriods,
            IList<double> targetSa,
            string outputFolder)
        {
            // Collects the per-component scaled motions and then the two band curves. The mean
            // motion itself is returned separately and is not put in this list.
            IList<IMotion> scaledMotions = [];
            IMotion? scaledGeometricMean = null;

            if (_scalingApproach is AmplitudeScalingApproachVM amplitudeScalingApproachVM)
            {
                AmplitudeScalingCalculator calculator = new(_unitProvider);
                ScalingResults results = calculator.RunScaling(pairs, targetPeriods, targetSa, 0.05,
                    (amplitudeScalingApproachVM.T1, amplitudeScalingApproachVM.T2), 
                    amplitudeScalingApproachVM.LowerScaleFactor, amplitudeScalingApproachVM.UpperScaleFactor, DSHelper.Periods);
                
                // The list returned here replaces the empty one, and the band curves are appended
                // to it below.
                scaledMotions = calculator.ExportScaledMotions(pairs, results, outputFolder);
                // Uses the periods returned with the results, so the mean curve lines up index by
                // index with the scaled geometric-mean values.
                scaledGeometricMean = GetScaledMeanMotion(results.periods, results.scaledGeometricMean);
                if (scaledGeometricMean != null)
                {
                    foreach (var motion in GetLogStdDevMotions(scaledGeometricMean, results.scaledGeometricMean,
                                 results.scaledGeomeanLogStdDev))
                    {
                        scaledMotions.Add(motion);
                    }

                }
            }

            // Each horizontal component is matched to the same target separately, so the two
            // components of a pair can end up adjusted differently.
            if (_scalingApproach is SpectralMatchingApproachVM spectralMatchingApproachVM)
            {
                SpectralMatchingCalculator calculator = new(_unitProvider);
                List<HorizontalMotionPair> scaledPairs = [];
                foreach (var pair in pairs)
                {
                    var result_a_h1 = calculator.Match(
                        pair.h1,
                        [.. targetPeriods],
                        [.. targetSa],
                        spectralMatchingApproachVM);

                    var result_a_h2 = calculator.Match(
                        pair.h2,
                        [.. targetPeriods],
                        [.. targetSa],
                        spectralMatchingApproachVM);

                    // The output file is named after the source component plus _scaled.txt inside
                    // outputFolder. Two components with the same Name would map to the same path.
                    var fileNameH1 = pair.h1.Name + "_scaled.txt";
                    var scaledMotionFilePathH1 = Path.Combine(outputFolder, fileNameH1);
                    var scaledMotionH1 = calculator.CreateScaledMotion(
                        result_a_h1.MatchedAcceleration,
                        result_a_h1.Dt,
                        scaledMotionFilePathH1);
                    // The matcher's own spectrum is attached directly, so these motions show the
                    // spectrum the matcher reports rather than one recomputed here.
                    scaledMotionH1.spectralAccelerationPeriodData = result_a_h1.MatchedSpectrum;
                    scaledMotions.Add(scaledMotionH1);

                    var fileNameH2 = pair.h2.Name + "_scaled.txt";
                    var scaledMotionFilePathH2 = Path.Combine(outputFolder, fileNameH2);
                    var scaledMotionH2 = calculator.CreateScaledMotion(
                        result_a_h2.MatchedAcceleration,
                        result_a_h2.Dt,
                        scaledMotionFilePathH2);
                    scaledMotionH2.spectralAccelerationPeriodData = result_a_h2.MatchedSpectrum;
                    scaledMotions.Add(scaledMotionH2);

                    // Keeps the original pair id so the geometric-mean step below combines the two
                    // matched components of the same record.
                    scaledPairs.Add(new HorizontalMotionPair(pair.id, scaledMotionH1, scaledMotionH2));
                }
                
                // Unlike the amplitude path, the mean is recomputed here. Each matched pair's two
                // response spectra, taken at DSHelper.Periods with DSHelper.defaultDamping, are
                // combined into one row of the matrix.
                var geoMeanMatrix = ComputeGeometricMeanMatrix(scaledPairs, DSHelper.defaultDamping, DSHelper.Periods);
                // Item1 is the log-space mean spectrum and Item2 the log standard deviation per
                // period. No scale factors are passed, so every row counts with weight one.
                var scaledGeneometricMatrix = ComputeGeometricMeanAndStDev(geoMeanMatrix);
                var scaledGeomeanSpectrum = scaledGeneometricMatrix.Item1;
                var scaledGeomeanLogStdDev = scaledGeneometricMatrix.Item2;
                scaledGeometricMean = GetScaledMeanMotion(DSHelper.Periods, scaledGeomeanSpectrum);
                if(scaledGeometricMean != null)
                {
                    foreach (var motion in GetLogStdDevMotions(scaledGeometricMean, scaledGeomeanSpectrum,
                                 scaledGeomeanLogStdDev))
                    {
                        scaledMotions.Add(motion);
                    }
                }
            }
            
            // When neither branch ran, this returns an empty list and a null mean motion.
            return (scaledMotions, scaledGeometricMean);
        }


        /// <summary>
        /// Compute response spectrum using Nigam-Jennings recursive algorithm (no pseudo spectrum).
        /// </summary>
        /// <param name="acc">Acceleration time history (m/s²)</param>
        /// <param name="dt">Time step Δt (s)</param>
        /// <param name="periods">List of oscillator periods (s)</param>
        /// <param name="damping">Damping ratio ξ (e.g. 0.05)</param>
        /// <returns>List of (Period, Sa) where Sa in m/s²</returns>

        public static IList<(double Period, double Sa)> ComputeResponseSpectrum(double[] acc, double dt,  double damping = 0.05,
            IList<double>? periods = null)
        {
            // A null or empty period list falls back to DSHelper.Periods; only the local reference
            // changes, not the caller's list.
            if (periods == null || periods.Count == 0)
            {
                periods = DSHelper.Periods;
            }

            List<(double Period, double Sa)> spectrum = new(periods.Count);

            foreach (double T in periods)
            {
                // Each period is checked as it is reached, and a zero or negative one aborts the
                // whole spectrum, discarding the points already computed.
                if (T <= 0)
                    throw new ArgumentOutOfRangeException(nameof(periods), "Periods must be > 0.");

                double y_max = NigamJenningsSDOF(acc, dt, T, damping);
                double omega = 2.0 * Math.PI / T;
                // Sa is omega squared times the peak relative displacement. For example, T = 1 s
                // gives omega ≈ 6.283 rad/s, omega² ≈ 39.48, and a peak of 0.01 gives Sa ≈ 0.395
                // in the acceleration units of acc.
                double sa = y_max * omega * omega; // m/s²
                spectrum.Add((T, sa));
            }

            return spectrum;
        }

        /// <summary>
        /// Nigam–Jennings recursive algorithm for a single-degree-of-freedom oscillator.
        /// </summary>
        private static double NigamJenningsSDOF(double[] acc, double dt, double period, double damping = 0.05)
        {
            if (period <= 0)
                throw new ArgumentOutOfRangeException(nameof(period));
            // Damping must lie in [0, 1). At 1 the damped frequency omega_d becomes zero, and the
            // coefficients below divide by it.
            if (damping is < 0 or >= 1)
                throw new ArgumentOutOfRangeException(nameof(damping));
            // With fewer than two samples there is no interval to step over.
            if (acc.Length < 2)
                throw new ArgumentException("Seismic record must contain at least two samples.");

            double omega = 2.0 * Math.PI / period;
            double omega_d = omega * Math.Sqrt(1 - damping * damping);
            // A_coef is ξ/√(1−ξ²); for ξ = 0.05 it is about 0.05006.
            double A_coef = damping / Math.Sqrt(1 - damping * damping);
            double exp_term = Math.Exp(-damping * omega * dt);
            double sin_d = Math.Sin(omega_d * dt);
            double cos_d = Math.Cos(omega_d * dt);

            // --- Matrix A components Double ---
            double a11 = exp_term * (cos_d + A_coef * sin_d); // [1,1]
            double a12 = exp_term * (sin_d / omega_d); // [1,2]
            double a21 = -exp_term * omega * omega * sin_d / omega_d; // [2,1]
            double a22 = exp_term * (cos_d - A_coef * sin_d); // [2,2]

            // --- Matrix B components (interpolation coefficients) ---
            double omega_sq = omega * omega;
            // These B terms assume the ground acceleration varies linearly between samples i and
            // i+1, which makes each step exact for piecewise-linear input.
            double b1 = 2.0 * damping / (omega_sq * omega * dt);
            double b2 = 1.0 / omega_sq;
            double b3 = 1.0 / (omega_sq * dt);

            double b11 = -b1 + a11 * (b2 + b1) - a12 * b3; // [1,1]
            double b12 = b1 - b2 - a11 * b1 + a12 * b3; // [1,2]
            double b21 = b3 + a21 * (b2 + b1) - a22 * b3; // [2,1]
            double b22 = -b3 - a21 * b1 + a22 * b3; // [2,2]

            // --- Recursive integration ---
            double y_prev = 0, y_prev_d = 0, y_max = 0;

            // The state starts at rest, with zero displacement and velocity, and advances one
            // interval per pass, so n samples give n−1 steps. The starting zero is never compared,
            // so y_max is the largest absolute displacement after a step.
            for (int i = 0; i < acc.Length - 1; i++)
            {
                double ug_i = acc[i];
                double ug_ip1 = acc[i + 1];

                // y_next = A * y_prev + B * [ug_i, ug_ip1]^T
                double y_next = a11 * y_prev + a12 * y_prev_d + b11 * ug_i + b12 * ug_ip1;
                double y_next_d = a21 * y_prev + a22 * y_prev_d + b21 * ug_i + b22 * ug_ip1;

                y_prev = y_next;
                y_prev_d = y_next_d;
                y_max = Math.Max(Math.Abs(y_prev), y_max);
            }

            // Only the peak relative displacement is returned; the velocity and the displacement
            // history are discarded.
            return y_max;
        }

        /// <summary>
        /// Computes the geometric mean of two response spectra.
        /// </summary>
        /// <param name="saH1">Response spectrum of horizontal component 1</param>
        /// <param name="saH2">Response spectrum of horizontal component 2</param>
        /// <returns>Geometric-mean spectrum, same periods as inputs</returns>
        public static IList<(double Period, double Sa)> ComputeGeometricMeanSpectrum(
            IList<(double Period, double Sa)> saH1,
            IList<(double Period, double Sa)> saH2)
        {
            // The spectra are paired by index and the period is taken from saH1, so both lists
            // must share the same period order.
            if (saH1 == null || saH2 == null)
                throw new ArgumentNullException();
            if (saH1.Count != saH2.Count)
                throw new ArgumentException("Input lists must have the same length.");

            List<(double Period, double Sa)> gmSpectrum = new(saH1.Count);

            for (int i = 0; i < saH1.Count; i++)
            {
                double period = saH1[i].Period;
                // The product is clamped at zero before the square root, so a negative product
                // gives 0 instead of NaN. For example, Sa values of 0.4 and 0.9 give √0.36 = 0.6.
                double SaGM = Math.Sqrt(Math.Max(0.0, saH1[i].Sa * saH2[i].Sa));
                gmSpectrum.Add((period, SaGM));
            }

            return gmSpectrum;
        }
        
        /// <summary>
        /// Builds an nPairs × nPeriods matrix whose row r holds the geometric-mean spectrum of pair
        /// r at each period, the shape ComputeGeometricMeanAndStDev reads.
        /// </summary>
        public static double[,] ComputeGeometricMeanMatrix(
            IList<HorizontalMotionPair> pairs,
            double damping,
            IList<double> periods)
        {
            var geomeanMatrix = pairs
                // 1) compute raw geometric‐mean spectrum
                .Select(p =>
                {
                    // Each component uses its own time step, so the two components need not share
                    // a sampling rate. They only have to be evaluated at the same periods.
                    var spS1 = ComputeResponseSpectrum(p.h1.accelerationData.ToArray(), p.h1.timeStep, damping, periods);
                    var spS2 = ComputeResponseSpectrum(p.h2.accelerationData.ToArray(), p.h2.timeStep, damping, periods);
                    return ComputeGeometricMeanSpectrum(spS1, spS2);
                })
                // 2) pick only that sa value
                .Select(gm => gm.Select(p => p.Sa).ToArray())
                .ToArray();

            // Stacks the jagged per-pair rows into a rectangular array. Every row has one value
            // per period, since all rows used the same period list.
            return Accord.Math.Matrix.Stack(geomeanMatrix);
        }

        /// <summary>
        /// Given a matrx contains response spectrum of multiple records,
        /// return its log-average spectrum and log standard deviation spectrum.
        /// </summary>
        /// <param name="geomeanMatrix">The matrix of response spectrum. Each row represents one geomean response spectrum.</param>
        /// <param name="sf">The scale factor </param>
        /// <returns>
        /// • meanSpectrum: the geometric‐mean spectral acceleration at each period  
        /// • logStdDevSpectrum:  natural‐log standard deviation at each period
        /// </returns>

        public static (double[] meanSpectrum, double[] logStdDevSpectrum) ComputeGeometricMeanAndStDev(double[,] geomeanMatrix, double[]? sf = null)
        {
            // Rows are records and columns are periods.
            var nRec = geomeanMatrix.GetLength(0);
            var nPer = geomeanMatrix.GetLength(1);
            // A scale-factor array whose length differs from the row count is dropped, so every
            // record is then taken unscaled.
            if(sf != null && sf.Length != nRec)
            {
                sf = null;
            }
            double[] meanSpec = new double[nPer];
            double[] logStdSpec = new double[nPer];
            // Reused for every column to hold that column's log values.
            double[] temp = new double[nRec];

            for (int col = 0; col < nPer; col++)
            {
                for (int row = 0; row < nRec; row++)
                {
                    double rawSa = (sf == null ? 1.0 : sf[row]) * geomeanMatrix[row, col];
                    // Values at or below zero are floored to 1e-300, so the log stays finite
                    // (about −690.8) instead of reaching negative infinity.
                    temp[row] = Math.Log(Math.Max(rawSa, 1e-300));
                }
                // With zero rows this is 0/0 in double arithmetic, so the mean becomes NaN.
                var logMean = temp.Sum() / nRec;
                // Exponentiating the mean log gives the geometric mean. For Sa values of 0.2 and
                // 0.8 the logs are −1.609 and −0.223, their mean is −0.916, and the result is 0.4.
                meanSpec[col] = Math.Exp(logMean);
                // A single record has no spread, so its log standard deviation is set to zero
                // rather than dividing by nRec−1 = 0.
                if (nRec < 2)
                    logStdSpec[col] = 0.0; 
                else
                {
                    double sumSq = 0.0;
                    for (int i = 0; i < nRec; i++)
                    {
                        double d = temp[i] - logMean;
                        sumSq += d * d;
                    }
                    // Divides by n−1 to give the sample standard deviation. In the example above
                    // the deviations are ±0.693, giving √(0.961/1) ≈ 0.980.
                    logStdSpec[col] = Math.Sqrt(sumSq / (nRec - 1)); // sample std
                }
            }

            return (meanSpec, logStdSpec);
        }

        /// <summary>
        /// Wraps a mean spectrum in a display MotionVM with the mean name, blue colour and a thick
        /// solid line. It returns a MotionVM on every path, even when the two lists disagree in
        /// length.
        /// </summary>
        public IMotion? GetScaledMeanMotion(IList<double> periods, IList<double> mean)
        {
            var geomeanSpectrumDeepSoilMotion = new DeepSoilFile.Motion
            {
                Name = ScalingResultsMeanSpectrumName,
                Color = Color.Blue,
                isSelected = true,
            };

            MotionVM geomeanSpectrumMotion = new(geomeanSpectrumDeepSoilMotion, _unitProvider, 30d, 0.01)
            {
                LineStyle = LineStyle.SolidThick
            };

            // Cleared before filling so the motion holds only the supplied mean points.
            geomeanSpectrumMotion.spectralAccelerationPeriodData.Clear();

            // When the two lists differ in length nothing is added and the motion comes back with
            // an empty spectrum. GetLogStdDevMotions then produces empty bands.
            if (periods.Count == mean.Count)
            {
                for (int i = 0; i < periods.Count; i++)
                {
                    geomeanSpectrumMotion.spectralAccelerationPeriodData.Add((periods[i], mean[i]));
                }
            }
            return geomeanSpectrumMotion;
        }

        /// <summary>
        /// Returns two curves, the plus band first and then the minus band. Each is cloned from the
        /// mean motion and then given its own name, style and data.
        /// </summary>
        public static IList<IMotion> GetLogStdDevMotions(IMotion meanMotion, IList<double> logSpaceCenterSpectrum, IList<double> standardDeviation)
        {
            // Any IMotion other than a MotionVM yields an empty list.
            if(meanMotion is not MotionVM geomeanSpectrumMotion)
            {
                return [];
            }

            IList<IMotion> results = [];
            var maxLogStdMotion = (MotionVM)geomeanSpectrumMotion.Clone();
            maxLogStdMotion.Name = ScalingResultsMeanPlusStdSpectrumName;
            maxLogStdMotion.Color = Color.Blue;
            maxLogStdMotion.LineStyle = LineStyle.DashThick;
            maxLogStdMotion.isSelected = true;
            // Cleared so the band holds only the points added in the loop below.
            maxLogStdMotion.spectralAccelerationPeriodData.Clear();
            results.Add(maxLogStdMotion);

            var minLogStdMotion = (MotionVM)geomeanSpectrumMotion.Clone();
            minLogStdMotion.Name = ScalingResultsMeanMinusStdSpectrumName;
            minLogStdMotion.Color = Color.Blue;
            minLogStdMotion.LineStyle = LineStyle.DashThick;
            minLogStdMotion.isSelected = true;
            minLogStdMotion.spectralAccelerationPeriodData.Clear();
            results.Add(minLogStdMotion);

            // Periods are read from the mean motion's own spectrum, so the loop is bounded by the
            // shortest of the three lists and any extra entries are dropped.
            int minCount = Math.Min(
                Math.Min(standardDeviation.Count, logSpaceCenterSpectrum.Count), geomeanSpectrumMotion.spectralAccelerationPeriodData.Count);
            for(int i = 0; i < minCount; i++)
            {
                double period = geomeanSpectrumMotion.spectralAccelerationPeriodData[i].period;
                double y0 = logSpaceCenterSpectrum[i];
                // The centre value is used as a linear Sa and multiplied by e^(±σ). With a centre
                // of 0.4 and σ = 0.98, the plus band is 0.4 × 2.664 ≈ 1.066 and the minus band is
                // 0.4 × 0.375 ≈ 0.150.
                double maxLogStdMotionSa = y0 * Math.Exp(standardDeviation[i]);
                maxLogStdMotion.spectralAccelerationPeriodData.Add((period, maxLogStdMotionSa));

                double minLogStdMotionSa = y0 * Math.Exp(-standardDeviation[i]);
                minLogStdMotion.spectralAccelerationPeriodData.Add((period, minLogStdMotionSa));
            }
            return results;
        }
    }
}
