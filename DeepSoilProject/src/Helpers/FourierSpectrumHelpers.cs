using DeepSoilProject.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Threading.Tasks;

namespace DeepSoilProject.Helpers;

public class FourierSpectrumHelpers
{
    /// <summary>
    /// Default window width for smoothing Fourier Amplitude Spectrum (FAS).
    /// </summary>
    public const double SmoothFASWindowWidth = 0.2;
    
    public const double KonnoOhmachiEASBandwidth = 188.5; 
    
    /// <summary>
    /// Calculate the Fourier Amplitude Spectrum of the input motion in both acceleration(g)-time(s) and amplitude-frequency (Hz).
    /// The result is stored in the motion's fourierAmplitudeFrequencyData property. Note that the result has already been
    /// normalized by (acceleration/g).  
    /// </summary>
    public static void CalculateFourierAmplitudeSpectrum(IMotion Motion)
    {
        CalculateFourierAmplitudeSpectrum(
            Motion.accelerationData, Motion.numPoints, Motion.timeStep,
            Motion.fourierAmplitudeFrequencyData);
    }

    /// <summary>
    /// Calculates the Fourier Amplitude Spectrum, stored 
    /// in outputFourierAmplitudeFrequencyData. 
    /// </summary>
    public static void CalculateFourierAmplitudeSpectrum(
        IList<double> accelerationData, int numPoints, double timeStep,
        IList<(double frequency, double amplitude)> outputFourierAmplitudeFrequencyData)
    {
        // NFFT is sized to cover at least 100 seconds of signal or the whole record, whichever is
        // longer. With timeStep 0.01 and 3000 samples, the 100 s minimum is 10000 points, so NFFT
        // becomes 16384.
        int minLengthInSeconds = Math.Max(accelerationData.Count, (int)Math.Ceiling(100.0 / timeStep));
        // Doubling from 2 gives the smallest power of two that is not below the target. Its result
        // is never below 2, even for empty input.
        int NFFT = 2; while (NFFT < minLengthInSeconds) NFFT *= 2;
        
        int numFreq = NFFT / 2;

        // Frequency spacing is 1/(Δt·NFFT). With Δt 0.01 and NFFT 16384, that is about 0.0061 Hz
        // per bin.
        double frequencyOfFourierPointsHz = 1.0 / (timeStep * NFFT);       // Original DeepSoil calculation

        // Create frequency list
        var frequencyList = new List<double>(numFreq + 1);
        for (int i = 0; i < numFreq + 1; i++)
        {
            // Entry i holds the frequency of FFT bin i+1, so it lines up with the amplitude list,
            // which also starts at bin 1. The extra (numFreq+1)th entry is never read.
            frequencyList.Add((i + 1) * frequencyOfFourierPointsHz); // Skip DC component
        }

        // FFT (input acceleration is in g output is in g)
        var fftOutput = FourierTransformsHelper.FFT_R2C(accelerationData.ToArray(), numPoints, NFFT, timeStep);

        // O2hat - Skip the DC component (index 0)
        var amplitudeSpectrum = new List<double>(numFreq);
        // Bins 1..NFFT/2 are read, and the Nyquist bin is included. FFT_R2C returns NFFT/2+1
        // entries, so index numFreq is in range.
        for (int i = 1; i <= numFreq; i++)
        {
            // The scale argument passed to FFT_R2C is timeStep, so this magnitude is |X|·Δt with
            // no factor of 2.
            amplitudeSpectrum.Add(fftOutput[i].Magnitude);
        }

        // The caller's list is cleared and refilled in place, so any prior contents are lost even
        // if the caller still holds a reference.
        outputFourierAmplitudeFrequencyData.Clear();
        if (outputFourierAmplitudeFrequencyData is List<(double, double)> typedList)
        {
            typedList.Capacity = numFreq;
        }
        for (int i = 0; i < numFreq; i++)
        {
            outputFourierAmplitudeFrequencyData.Add((frequencyList[i], amplitudeSpectrum[i]));
        }
    }

    /// <summary>
    /// Smooth the Fourier Amplitude Spectrum using a moving average filter with a window width of 0.2 (0.1 before and 0.1 after each data point)
    /// </summary>
    public static List<(double frequency, double smoothedAmplitude)> SmoothFourierSpectrum(IMotion Motion)
    {
        var smoothedFourier = new List<(double frequency, double smoothedAmplitude)>();

        // Initialize with frequencies and zero values
        for (int i = 0; i < Motion.fourierAmplitudeFrequencyData.Count; i++)
        {
            smoothedFourier.Add((Motion.fourierAmplitudeFrequencyData[i].frequency, 0.0));
        }

        // Apply smoothing
        int numDataPoints = Motion.fourierAmplitudeFrequencyData.Count;

        for (int frequencyIndex = 1; frequencyIndex <= numDataPoints; frequencyIndex++)
        {
            // Define window bounds in log space
            int n1 = Math.Max(1, (int)Math.Round(frequencyIndex * Math.Pow(10.0, -0.1)));
            int n2 = Math.Min(numDataPoints, (int)Math.Round(frequencyIndex * Math.Pow(10.0, 0.1)));

            // Initialize with center point
            double amplitudeSum = Motion.fourierAmplitudeFrequencyData[frequencyIndex - 1].amplitude;
            double weightSum = 1.0;

            // Handle left side of frequency window
            for (int k = n1; k < frequencyIndex; k++)
            {
                // Left weights rise linearly in log index, from 0 at n1 to 1 at the centre. When
                // n1 equals frequencyIndex the loop does not run, so the 0/0 case is never
                // reached.
                double logWeight = Math.Log10(k / (double)n1) / Math.Log10(frequencyIndex / (double)n1);
                amplitudeSum += Motion.fourierAmplitudeFrequencyData[k - 1].amplitude * logWeight;
                weightSum += logWeight;
            }

            // Handle right side of frequency window
            for (int k = frequencyIndex + 1; k <= n2; k++)
            {
                // Right weights fall from 1 at the centre to 0 at n2. When n2 equals
                // frequencyIndex the loop is empty.
                double logWeight = 1.0 - Math.Log10(k / (double)frequencyIndex) / Math.Log10(n2 / (double)frequencyIndex);
                amplitudeSum += Motion.fourierAmplitudeFrequencyData[k - 1].amplitude * logWeight;
                weightSum += logWeight;
            }

            // Indices are 1-based inside the loop. Every read and write subtracts 1.
            smoothedFourier[frequencyIndex - 1] = (smoothedFourier[frequencyIndex - 1].frequency, amplitudeSum / weightSum);

            // Use original value if smoothing resulted in NaN or infinite value 
            if (double.IsNaN(smoothedFourier[frequencyIndex - 1].smoothedAmplitude) ||
                double.IsInfinity(smoothedFourier[frequencyIndex - 1].smoothedAmplitude))
            {
                smoothedFourier[frequencyIndex - 1] = (smoothedFourier[frequencyIndex - 1].frequency,
                    Motion.fourierAmplitudeFrequencyData[frequencyIndex - 1].amplitude);
            }
        }

        return smoothedFourier;
    }

    /// <summary>
    /// Applies Konno-Ohmachi smoothing to a single spectrum (full array).
    /// </summary>
    public static IList<(double frequency, double amplitude)> KonnoOhmachiSmooth(
        IList<(double frequency, double amplitude)> spectrum,
        double bandwidth = KonnoOhmachiEASBandwidth,
        int enableParallel = 1)
    {
        if (spectrum == null) throw new ArgumentNullException(nameof(spectrum));
        int n = spectrum.Count;
        // With fewer than two points the endpoint copy below would go out of range, so the input
        // is returned as a copy.
        if (n < 2) return new List<(double frequency, double amplitude)>(spectrum);

        double[] freqs = new double[n];
        double[] amps = new double[n];
        for (int i = 0; i < n; i++) { freqs[i] = spectrum[i].frequency; amps[i] = spectrum[i].amplitude; }

        double[] freqShifted = new double[n];
        // Frequencies are shifted slightly so that freqShifted[k]/fc is never exactly 1. That
        // keeps the sin(arg)/arg weight away from 0/0 at the centre bin.
        for (int i = 0; i < n; i++) freqShifted[i] = freqs[i] / 1.0001;

        double[] smoothed = new double[n];
        double b = bandwidth; // bandwidth = Konno-Ohmachi b parameter

        // Parallel per-frequency sweep (each freq independent)
        Action<int> processFreq = (i) =>
        {
            double fcSmall = freqs[i];
            double weightedSum = 0.0;
            double sumWeights = 0.0;
            for (int k = 0; k < n; k++)
            {
                double deltaLog10 = Math.Log10(freqShifted[k] / fcSmall);
                double arg = b * deltaLog10;
                // This is the Konno–Ohmachi window (sin(b·log10(f/fc)) / (b·log10(f/fc)))^4.
                // Larger b gives a narrower window.
                double W = Math.Sin(arg) / arg;
                W = W * W; W = W * W;  // power of 4
                // A non-positive or zero frequency makes Log10 non-finite. Such a weight is
                // dropped rather than allowed to poison the sum.
                if (double.IsNaN(W) || double.IsInfinity(W)) W = 0.0;
                weightedSum += W * amps[k];
                sumWeights += W;
            }
            // If every weight is zero, the raw amplitude is kept.
            smoothed[i] = sumWeights > 0.0 ? (weightedSum / sumWeights) : amps[i];
        };

        // Parallel execution is used only when enableParallel is above 1. A value of 0 or 1 runs
        // serially.
        if (enableParallel > 1)
        {
            // The first and last bins are skipped here and copied from their neighbours below.
            Parallel.For(1, n - 1, processFreq);
        }
        else
        {
            for (int i = 1; i < n - 1; i++) processFreq(i);
        }

        // Fix endpoints
        smoothed[0] = smoothed[1];
        smoothed[n - 1] = smoothed[n - 2];

        var outputSpectrum = new List<(double frequency, double amplitude)>(n);
        for (int i = 0; i < n; i++)
        {
            outputSpectrum.Add((freqs[i], smoothed[i]));
        }

        return outputSpectrum;
    }
    
    /// <summary>
    /// Computes the Fourier phase spectrum of the motion's acceleration time history.
    /// The series is zero-padded to the next power of 2 and the DC component is excluded.
    /// The result is stored in fourierPhaseAnglePeriodData as (frequency, phase angle in radians),
    /// with frequency = index / (Δt * NFFT).
    /// </summary>
    public static void FasWithPhase(MotionVM Motion) 
    {
        Motion.fourierPhaseAnglePeriodData.Clear();
        
        // This uses the same NFFT rule as CalculateFourierAmplitudeSpectrum, so phase bins line up
        // with the amplitude bins.
        int minLengthInSeconds = Math.Max(Motion.accelerationData.Count, (int)Math.Ceiling(100.0 / Motion.timeStep));
        int NFFT = 2; while (NFFT < minLengthInSeconds) NFFT *= 2;
        
        int numFreq = NFFT / 2;

        double[] paddedData = new double[NFFT];
        // This throws if numPoints exceeds the data count or exceeds NFFT.
        Array.Copy(Motion.accelerationData.ToArray(), paddedData, Motion.numPoints); 
        for (int i = Motion.numPoints; i < NFFT; i++)  paddedData[i] = 0;

        var complexArray = new System.Numerics.Complex[NFFT];
        for (int i = 0; i < NFFT; ++i)
            complexArray[i] = new Complex(paddedData[i], 0.0);

        MathNet.Numerics.IntegralTransforms.Fourier.Forward(complexArray, MathNet.Numerics.IntegralTransforms.FourierOptions.NoScaling);
        
        // 1-based display; exclude DC
        int size = numFreq;
        double df = 1.0 / (Motion.timeStep * NFFT);
        if (Motion.fourierPhaseAnglePeriodData is List<(double, double)> typedList2)
        {
            typedList2.Capacity = size;
        }
        for (int i = 0; i < size; ++i)
        {
            double freq = (i + 1) * df;
            // Bin i+1 is used so that the DC term is skipped, matching the amplitude spectrum.
            // Phase is in radians, in the range (-π, π].
            double phaseAngle = complexArray[i+1].Phase;
            
            Motion.fourierPhaseAnglePeriodData.Add((freq, phaseAngle));
        }
    }
    
    public static List<double> FasSmoothRectangular(IMotion motion, double windowWidth, int enableParallel = 1)
    {
        if (motion.fourierAmplitudeFrequencyData == null || motion.fourierAmplitudeFrequencyData.Count <= 0) return new List<double>();

        // Initialize output array
        var result = new List<double>(new double[motion.fourierAmplitudeFrequencyData.Count]);
        
        if (enableParallel > 1)
        {
            // The loop upper bound is exclusive, so i runs 1..Count, and each i writes only its
            // own result slot.
            Parallel.For(1, (motion.fourierAmplitudeFrequencyData.Count + 1), i =>
            {
                // A windowWidth of 0.2 gives factors 10^-0.1 and 10^0.1, which is the same span as
                // SmoothFourierSpectrum, but here every point has equal weight.
                double f = Math.Pow(10.0, -windowWidth * 0.5);
                double v = Math.Pow(10.0, windowWidth * 0.5);
            
                // Calculate window bounds (1-based indexing)
                int n1 = Math.Max(1, (int)Math.Round(i * f));
                // n2 ≥ n1 holds for windowWidth ≥ 0, so the divisor below is at least 1. A
                // negative width can invert the bounds.
                int n2 = Math.Min(motion.fourierAmplitudeFrequencyData.Count, (int)Math.Round(i * v));
            
                double sumFourier = 0.0;
            
                // Sum Fourier amplitudes over the window
                for (int k = n1; k <= n2; ++k)
                {
                    sumFourier += motion.fourierAmplitudeFrequencyData[k-1].amplitude; // Convert to 0-based indexing
                }
            
                // Calculate rectangular average
                result[i-1] = sumFourier / (n2 - n1 + 1); // Convert back to 0-based indexing
            });
        }
        else
        {
            for (int i = 1; i <= motion.fourierAmplitudeFrequencyData.Count; ++i)
            {
                double f = Math.Pow(10.0, -windowWidth * 0.5);
                double v = Math.Pow(10.0, windowWidth * 0.5);
            
                // Calculate window bounds (1-based indexing)
                int n1 = Math.Max(1, (int)Math.Round(i * f));
                int n2 = Math.Min(motion.fourierAmplitudeFrequencyData.Count, (int)Math.Round(i * v));
            
                double sumFourier = 0.0;
            
                // Sum Fourier amplitudes over the window
                for (int k = n1; k <= n2; ++k)
                {
                    sumFourier += motion.fourierAmplitudeFrequencyData[k-1].amplitude; // Convert to 0-based indexing
                }
            
                // Calculate rectangular average
                result[i-1] = sumFourier / (n2 - n1 + 1); // Convert back to 0-based indexing
            }
        }

        return result;
    }
}
