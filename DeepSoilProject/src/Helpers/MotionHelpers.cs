/*
 * Fills a motion's spectral lists and defines identity-based cache keys.
 * GenerateFourierAndSpectralData takes an unpadded FFT of the whole record to produce amplitude
 * and phase lists, plus a fixed demonstration spectral curve. Rs pads to a power-of-two length and
 * lets DSHelper.RsFrequency compute one response value per entry of DSHelper.Periods.
 * CalculateFASAndRS combines the two spectrum builders and skips any spectrum list that already
 * holds more than one entry. The key structs wrap profile, motion and layer references so that
 * dictionary lookups compare by object identity.
 */
using DeepSoilProject.ViewModels;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using DeepSoilProject.Calculators;
using MathNet.Numerics.IntegralTransforms;

namespace DeepSoilProject.Helpers;

/// <summary>
/// Strongly-typed key types used for cache lookups keyed by reference equality.
/// </summary>
public readonly struct ProfileKey : IEquatable<ProfileKey>
{
    public IProfile Profile { get; }

    public ProfileKey(IProfile profile) => Profile = profile;

    /// <summary>
    /// Keys match only when they wrap the same object instance, so two profiles with equal contents
    /// are different keys. GetHashCode uses RuntimeHelpers.GetHashCode so hashing stays consistent
    /// with this even if the profile type overrides its own hash.
    /// </summary>
    public bool Equals(ProfileKey other) => ReferenceEquals(Profile, other.Profile);
    public override bool Equals(object? obj) => obj is ProfileKey k && Equals(k);
    public override int GetHashCode() => Profile == null ? 0 : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(Profile);
    public static ProfileKey Create(IProfile profile) => new ProfileKey(profile);
}

public readonly struct MotionKey : IEquatable<MotionKey>
{
    public IMotion Motion { get; }

    public MotionKey(IMotion motion) => Motion = motion;

    public bool Equals(MotionKey other) => ReferenceEquals(Motion, other.Motion);
    public override bool Equals(object? obj) => obj is MotionKey k && Equals(k);
    public override int GetHashCode() => Motion == null ? 0 : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(Motion);
    public static MotionKey Create(IMotion motion) => new MotionKey(motion);
}

public readonly struct LayerKey : IEquatable<LayerKey>
{
    public ISelectableLayer Layer { get; }

    public LayerKey(ISelectableLayer layer) => Layer = layer;

    public bool Equals(LayerKey other) => ReferenceEquals(Layer, other.Layer);
    public override bool Equals(object? obj) => obj is LayerKey k && Equals(k);
    public override int GetHashCode() => Layer == null ? 0 : System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(Layer);
    public static LayerKey Create(ISelectableLayer layer) => new LayerKey(layer);
}

public static class MotionHelpers
{
    public static void GenerateFourierAndSpectralData(MotionVM motion)
    {
        // Returns without touching the existing lists when data is missing or the acceleration and
        // time lists differ in length.
        if (motion.accelerationData == null || motion.timeList == null || motion.accelerationData.Count != motion.timeList.Count)
            return;

        int timeStepCount = motion.accelerationData.Count;
        double timeStepDuration = motion.timeStep;
        double samplingFrequency = 1 / timeStepDuration;

        // The transform covers exactly the recorded points with no zero padding, so frequency
        // resolution is 1/(N·dt). The amplitude spectrum and Rs instead pad the record to at least
        // 100 seconds.
        var accelerationComplex = motion.accelerationData.Select(a => new System.Numerics.Complex(a, 0)).ToArray();
        Fourier.Forward(accelerationComplex, FourierOptions.NoScaling);

        // Clear data containers
        motion.fourierAmplitudeFrequencyData.Clear();
        motion.spectralAccelerationPeriodData.Clear();
        motion.fourierPhaseAnglePeriodData.Clear();

        int numFreq = timeStepCount / 2;
        if (motion.fourierAmplitudeFrequencyData is List<(double, double)> fasList)
        {
            fasList.Capacity = numFreq;
        }
        if (motion.spectralAccelerationPeriodData is List<(double, double)> sasList)
        {
            sasList.Capacity = numFreq;
        }

        // Starts at 1 to skip the DC bin and stops before N/2. For N = 1000 and dt = 0.01 this
        // writes bins 1 to 499, from 0.1 Hz to 49.9 Hz.
        for (int i = 1; i < numFreq; ++i)
        {
            double freq = i * samplingFrequency / timeStepCount;
            // The 2/N factor gives a one-sided amplitude. A sine of amplitude A falling exactly on
            // a bin has magnitude A·N/2 and therefore yields A.
            double amp = 2.0 * accelerationComplex[i].Magnitude / timeStepCount;
            motion.fourierAmplitudeFrequencyData.Add((freq, amp));

            // The phase list is cleared above with the other containers.
            motion.fourierPhaseAnglePeriodData.Add((freq, Math.Atan2(accelerationComplex[i].Imaginary, accelerationComplex[i].Real)));
        }

        // Simulated spectral acceleration for example purposes
        for (int i = 1; i <= 30; ++i)
        {
            double freq = i * 0.1;
            // Values decay from the largest signed acceleration times e^-0.2 at 0.1 down to that
            // value times e^-6 at 3.0.
            double spec = motion.accelerationData.Max() * Math.Exp(-0.2 * i);
            motion.spectralAccelerationPeriodData.Add((freq, spec));
        }
    }
    

    /// <summary>
    /// Calculates the SDOF damped acceleration response spectrum
    /// from motion time history.
    /// </summary>
    public static void Rs(IMotion motion, double damping, int enableParallel = 1)
    {
        Rs(
            motion.accelerationData, motion.numPoints, motion.timeStep,
            damping,
            motion.spectralAccelerationPeriodData,
            enableParallel);
    }

    /// <summary>
    /// Updates SDOF damped acceleration response 
    /// from motion time history.
    /// </summary>
    public static void Rs(
        IList<double> accelerationData,
        int numPoints, double timeStep, double damping,
        IList<(double period, double accel)> outputSpectralAccelerationPeriodData,
        int enableParallel = 1)
    {
        // NFFT is the smallest power of two that is at least max(numPoints, ceil(100/dt)), and
        // never below 2. For example, dt = 0.01 with 4000 points gives max(4000, 10000) = 10000,
        // so NFFT = 16384.
        int minLengthInSeconds = Math.Max(numPoints, (int)Math.Ceiling(100.0 / timeStep));
        int NFFT = 2; while (NFFT < minLengthInSeconds) NFFT *= 2;

        int numPeriods = DSHelper.Periods.Length;
        
        // Clear motion RS data
        outputSpectralAccelerationPeriodData.Clear();
        
        double[] rs = new double[numPeriods];
        double[] outputPeriods = new double[numPeriods];
        Array.Copy(DSHelper.Periods, outputPeriods, numPeriods);

        // RsFrequency writes one value into rs for each period, in the same order as
        // DSHelper.Periods, so rs[i] pairs with outputPeriods[i].
        DSHelper.RsFrequency(accelerationData.ToArray(), numPoints, timeStep, NFFT, damping, DSHelper.Periods, numPeriods, rs, enableParallel);

        // Store RS and period data in the motion
        if (outputSpectralAccelerationPeriodData is List<(double, double)> rsList)
        {
            rsList.Capacity = numPeriods;
        }

        for (int i = 0; i < numPeriods; ++i)
        {
            outputSpectralAccelerationPeriodData.Add((outputPeriods[i], rs[i]));
        }
    }
    
    /// <summary>
    /// Populates FAS and/or RS for the provided motion using the default period set.
    /// </summary>
    public static void CalculateFASAndRS(IMotion? motion, double damping, bool isCalculateRS = true,
        bool isCalculateFAS = true, int enableParallel = 1)
    {
        if (motion == null) return;
        if (motion.accelerationData == null || motion.accelerationData.Count == 0) return;
        // Computes only when the list has zero or one entries, so a spectrum that is already
        // populated is kept even if the acceleration data has changed.
        if (motion.fourierAmplitudeFrequencyData.Count <= 1 & isCalculateFAS)
        {
            FourierSpectrumHelpers.CalculateFourierAmplitudeSpectrum(motion);
        }

        // The same rule applies here, so the damping argument has an effect only when the response
        // spectrum list is still short.
        if (motion.spectralAccelerationPeriodData.Count <= 1 & isCalculateRS)
        {
            Rs(motion, damping, enableParallel);
        }
    }
}
