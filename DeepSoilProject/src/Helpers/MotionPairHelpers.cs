using DeepSoilProject.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;
using DeepSoilProject.Calculators;

namespace DeepSoilProject.Helpers;

/// <summary>
/// Container for RotD percentile spectra (periods and Sa values).
/// </summary>
public class RotDResult
{
    public IList<double> Periods { get; init; } = new List<double>();
    public IList<double> RotD0 { get; init; } = new List<double>();
    public IList<double> RotD50 { get; init; } = new List<double>();
    public IList<double> RotD100 { get; init; } = new List<double>();
}

/// <summary>
/// Shared helpers to compute paired-motion spectral products: SRSS and RotD50.
/// 
/// Important conventions
/// - SRSS (Square Root of Sum of Squares) over oscillator frequency f with damping ζ:
///   Sa_srss(f, ζ) = sqrt(Sa_H1^2 + Sa_H2^2) where each component uses the same (f, ζ).
/// - SRSS(T): same as above at matched periods T of each component (no interpolation).
///
/// - EAS (Konno–Ohmachi smoothing): applied to Fourier Amplitude Spectrum (FAS), not to Sa.
///   EAS_smooth = sqrt(0.5 * (|FAS_H1|^2 + |FAS_H2|^2)) after per-component smoothing over log frequency
///   with bandwidth parameter b = 188.5 (sharpness).
///
/// - GMRotD50 (Boore et al. 2006): For each oscillator frequency f (and damping ζ), compute
///   SA_i(f, ζ) for a dense grid of rotations θ ∈ [0°, 180°), where
///   a_θ(t) = a1(t) cos θ + a2(t) sin θ. The 50th percentile (median) across θ is RotD50(f, ζ).
///   Pass a high enough angle count (e.g., 180) for stability.
/// </summary>
public static class MotionPairHelpers
{
    /// <summary>
    /// Computes an SRSS spectrum by matching periods (no interpolation) between two components.
    /// Requires the Sa arrays to use the same period vector.
    /// </summary>
    public static IList<(double period, double sa)> ComputeSRSS(
        IList<(double period, double sa)> saH1,
        IList<(double period, double sa)> saH2)
    {
        if (saH1 == null || saH2 == null) throw new ArgumentNullException();
        if (saH1.Count != saH2.Count) throw new ArgumentException("Input spectra must have the same number of periods.");

        var srss = new List<(double period, double sa)>(saH1.Count);
        for (int i = 0; i < saH1.Count; i++)
        {
            var p = saH1[i].period;
            // Values are paired by index, and the period is taken from saH1 without checking it
            // against saH2.
            var val = Math.Sqrt(saH1[i].sa * saH1[i].sa + saH2[i].sa * saH2[i].sa);
            srss.Add((p, val));
        }
        return srss;
    }

    /// <summary>
    /// Computes SRSS spectra from MotionPair components using the same oscillator
    /// frequencies and damping for each component (matched on f and ζ).
    /// </summary>
    public static IList<(double period, double sa)> ComputeSRSS(
        HorizontalMotionPair pair,
        double damping = 0.05,
        IList<double>? periods = null,
        int enableParallel = 1)
    {
        if (pair == null) throw new ArgumentNullException();
        // The periods argument is not passed on.
        return ComputeSRSS(pair.h1, pair.h2, damping, enableParallel);
    }

    /// <summary>
    /// Computes SRSS spectra from IMotion components using the same oscillator
    /// frequencies and damping for each component (matched on f and ζ).
    /// </summary>
    public static IList<(double period, double sa)> ComputeSRSS(
        IMotion h1,
        IMotion h2,
        double damping = 0.05,
        int enableParallel = 1)
    {
        if (h1 == null || h2 == null) throw new ArgumentNullException();
        IList<(double period, double sa)> rsH1 = new List<(double, double)>();
        IList<(double period, double sa)> rsH2 = new List<(double, double)>();
        MotionHelpers.Rs(
            h1.accelerationData, h1.numPoints, h1.timeStep, 
            damping, rsH1, enableParallel);
        MotionHelpers.Rs(
            h2.accelerationData, h2.numPoints, h2.timeStep, 
            damping, rsH2, enableParallel);
        
        return ComputeSRSS(rsH1, rsH2);
    }

    public static IList<(double period, double sa)> ComputeSRSS(
        double[] accH1,
        double[] accH2,
        double dtH1, double dtH2,
        double damping = 0.05,
        int enableParallel = 1)
    {
        if (accH1 == null || accH2 == null) throw new ArgumentNullException();
        IList<(double period, double sa)> rsH1 = new List<(double, double)>();
        IList<(double period, double sa)> rsH2 = new List<(double, double)>();
        // Each component's own time step is used, and both spectra share the DSHelper.Periods
        // grid.
        MotionHelpers.Rs(accH1, accH1.Length, dtH1, damping, 
            rsH1, enableParallel);
        MotionHelpers.Rs(accH2, accH2.Length, dtH2, damping, 
            rsH2, enableParallel);
        return ComputeSRSS(rsH1, rsH2);
    }

    /// <summary>
    /// Computes rotation-independent median RotD50 using a dense set of rotation angles.
    /// Uses post-sort percentile computation for speed and memory efficiency.
    /// Default grid: 1° increments (180 angles: 0, 1, 2, ..., 179).
    /// </summary>
    public static RotDResult ComputeRotD(
        HorizontalMotionPair pair,
        double damping = 0.05,
        int numAngles = 180,
        IList<double>? periods = null,
        int enableParallel = 1)
    {
        if (pair == null) throw new ArgumentNullException();
        // This checks time step and numPoints, but the arrays passed on are the full
        // accelerationData.
        ValidateHorizontalPair(pair.h1, pair.h2);
        return ComputeRotD(pair.h1.accelerationData.ToArray(), pair.h2.accelerationData.ToArray(),
            pair.h1.timeStep,
            damping, numAngles, periods, enableParallel);
    }

    public static RotDResult ComputeRotD(
        double[] accH1, double[] accH2,
        double dt,
        double damping = 0.05,
        int numAngles = 180,
        IList<double>? periods = null,
        int enableParallel = 1)
    {
        if (accH1 == null || accH2 == null) throw new ArgumentNullException();
        if (accH1.Length != accH2.Length)
            throw new ArgumentException("Both components must have the same length.");
        if (numAngles < 1)
            throw new ArgumentException("numAngles must be at least 1.");

        // When periods is null, DSHelper.Periods supplies the grid.
        var periodsArray = (periods != null ? periods.ToArray() : null) ?? DSHelper.Periods;
        int numPeriods = periodsArray.Length;
        int length = accH1.Length;

        // Pre-compute Sa for each (angle, period) combination
        var saMatrix = new double[numAngles, numPeriods];
        
        // Adaptive parallelism for RS: serial isolated calls need internal parallelism, batching does not
        int rsParallel = enableParallel <= 1 ? 1 : 0;

        // The same NFFT rule as MotionHelpers.Rs, the same for every rotation.
        int NFFT = 2; while (NFFT < Math.Max(length, (int)Math.Ceiling(100.0 / dt))) NFFT *= 2;

        Action<int> processAngle = angleIdx =>
        {
            // Angles are spread evenly over [0, π). With 180 angles the step is 1°, and 180°
            // itself is left out.
            double theta = angleIdx * Math.PI / numAngles;
            double cosTheta = Math.Cos(theta);
            double sinTheta = Math.Sin(theta);

            // Build rotated acceleration
            var accRotated = new double[length];
            for (int i = 0; i < length; i++)
            {
                accRotated[i] = accH1[i] * cosTheta + accH2[i] * sinTheta;
            }

            // Compute Sa spectrum for this rotation at periodsArray
            var sa = new double[numPeriods];
            DSHelper.RsFrequency(accRotated, length, dt, NFFT, damping, periodsArray, numPeriods, sa, rsParallel);

            // Store Sa values in matrix
            for (int p = 0; p < numPeriods; p++)
            {
                saMatrix[angleIdx, p] = sa[p];
            }
        };

        if (enableParallel > 1)
        {
            Parallel.For(0, numAngles, processAngle);
        }
        else
        {
            for (int angleIdx = 0; angleIdx < numAngles; angleIdx++)
            {
                processAngle(angleIdx);
            }
        }

        // Post-sort percentile computation (much faster than streaming heaps)
        var d0 = new double[numPeriods];
        var d50 = new double[numPeriods];
        var d100 = new double[numPeriods];
        var angleValues = new double[numAngles];

        for (int periodIdx = 0; periodIdx < numPeriods; periodIdx++)
        {
            // Collect all angle values for this period
            for (int angleIdx = 0; angleIdx < numAngles; angleIdx++)
            {
                angleValues[angleIdx] = saMatrix[angleIdx, periodIdx];
            }

            // Sort once
            Array.Sort(angleValues);

            // Extract percentiles
            d0[periodIdx] = angleValues[0];
            d100[periodIdx] = angleValues[numAngles - 1];
            // For an even numAngles the median averages the two middle values.
            d50[periodIdx] = Median(angleValues);
        }

        return new RotDResult
        {
            Periods = periodsArray.ToList(),
            RotD0 = d0.ToList(),
            RotD50 = d50.ToList(),
            RotD100 = d100.ToList()
        };
    }

    /// <summary>
    /// Compute the combined smoothed FAS from a horizontal pair.
    /// Each component's FAS is calculated and Konno–Ohmachi–smoothed in amplitude space before combining.
    /// Formula: EAS_smooth(f) = sqrt(0.5 * (sH1_smooth^2 + sH2_smooth^2)).
    /// </summary>
    public static IList<(double freq, double amp)> ComputeSmoothedEAS(
        HorizontalMotionPair pair, 
        double bandwidth = DeepSoilProject.Helpers.FourierSpectrumHelpers.KonnoOhmachiEASBandwidth,
        int enableParallel = 1)
    {
        if (pair == null) throw new ArgumentNullException();
        return ComputeSmoothedEAS(pair.h1, pair.h2, bandwidth, enableParallel);
    }
    
    public static IList<(double freq, double amp)> ComputeSmoothedEAS(
        IMotion h1, IMotion h2, 
        double bandwidth = DeepSoilProject.Helpers.FourierSpectrumHelpers.KonnoOhmachiEASBandwidth,
        int enableParallel = 1)
    {
        var h1Accel = h1.accelerationData;
        var h2Accel = h2.accelerationData;
        if (h1Accel == null || h2Accel == null)
            throw new ArgumentNullException();

        // Konno-Ohmachi bandwidth expects the standard 'b' parameter (e.g., 188.5), not damping ratio
        if (bandwidth <= 1.0)
            throw new ArgumentException("EAS bandwidth expects the Konno-Ohmachi b parameter (e.g., ~188.5), not damping ratio (e.g., 0.05).");

        var faH1 = new List<(double freq, double amp)>();
        var faH2 = new List<(double freq, double amp)>();
        
        FourierSpectrumHelpers.CalculateFourierAmplitudeSpectrum(h1Accel, h1Accel.Count, h1.timeStep, faH1);
        FourierSpectrumHelpers.CalculateFourierAmplitudeSpectrum(h2Accel, h2Accel.Count, h2.timeStep, faH2);
        
        // Apply Konno-Ohmachi smoothing (not the old FasSmoothRectangular)
        var easH1 = FourierSpectrumHelpers.KonnoOhmachiSmooth(faH1, bandwidth, enableParallel);
        var easH2 = FourierSpectrumHelpers.KonnoOhmachiSmooth(faH2, bandwidth, enableParallel);
        
        // Records of different length or time step give different bins. They are paired by index
        // up to the shorter list.
        int size = Math.Min(easH1.Count, easH2.Count);
        var smoothedFas = new List<(double freq, double amp)>(size);

        for (int i = 0; i < size; i++)
        {
            double amp1 = easH1[i].amplitude; // Use smoothed H1 amplitude
            double amp2 = easH2[i].amplitude; // Use smoothed H2 amplitude

            // Compute geometric mean of SMOOTHED components
            double smoothedGeometricMean = Math.Sqrt(0.5 * (amp1 * amp1 + amp2 * amp2));
            smoothedFas.Add((easH1[i].frequency, smoothedGeometricMean));
        }

        return smoothedFas;
    }
    
    /// <summary>
    /// Validate that the horizontal motion pair has matching timesteps and lengths.
    /// </summary>
    private static void ValidateHorizontalPair(IMotion h1, IMotion h2)
    {
        // Exact floating-point equality is required.
        if (h1.timeStep != h2.timeStep)
            throw new ArgumentException("Both components must share the same timestep.");
        if (h1.numPoints != h2.numPoints)
            throw new ArgumentException("Both components must have the same length.");
    }
    
    private static double Median(double[] sorted)
    {
        int n = sorted.Length;
        if (n % 2 == 1) return sorted[n / 2];
        return 0.5 * (sorted[(n / 2) - 1] + sorted[n / 2]);
    }
}
