/*
 * Exposes motion operations to scripting RPCs: kappa estimation from a motion's Fourier spectra,
 * baseline correction, timestep reduction, lookup of a library motion by name and a summary of
 * motion properties. The motion-based kappa entry points build smoothed and raw spectra from a
 * cloned motion, then pass them to the spectrum-level methods. Those methods validate the input,
 * call KappaCalculator and package the line's end amplitudes into an EstimateKappaComputation. The
 * correction entry points check the factor and the acceleration data before ApplyCorrection works
 * on a clone. Apart from a null motion, rejected input surfaces as an RpcException carrying
 * InvalidArgument, FailedPrecondition or NotFound.
 */
using CommonMessages;
using DeepSoilProject.Calculators;
using DeepSoilProject.Helpers;
using DeepSoilProject.ViewModels;
using EngineeringUnits;
using Google.Protobuf;
using Grpc.Core;
using MathNet.Numerics;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using MotionServiceDefinition;

namespace DeepSoilProject.Scripting;

internal static class MotionScripting
{
    internal const double DefaultStartFrequencyHz = 0;
    /// <summary>
    /// Also acts as an exclusive limit: FromBoundingFrequencies rejects any end frequency of 100 Hz
    /// or more.
    /// </summary>
    internal const double DefaultEndFrequencyHz = 100;
    internal const string InvalidBoundingFrequenciesMessage = "Invalid bounding frequencies.";
    internal const string NoPointsInRangeMessage = "There are no points within the specified range.";

    /// <summary>
    /// Baseline correction passes factor 1 to the shared correction routine, while timestep
    /// reduction must use at least 2, so the two operations never run with the same factor.
    /// </summary>
    internal const int BaselineReduceFactor = 1;
    internal const int MinimumTimestepReductionFactor = 2;
    internal const string InvalidReductionFactorMessage = "Please provide a valid reduction factor. Factor must be an integer of at least 2.";
    internal const string InvalidAccelerationMessage = "Source motion has invalid acceleration data.";

    internal const string MotionNameRequiredMessage = "motionName is required.";

    /// <summary>
    /// Both the smoothed and the raw spectrum built from the motion go to the bounding-frequency
    /// path.
    /// </summary>
    internal static EstimateKappaComputation FromMotionBoundingFrequencies(
        DeepSoilProject.ViewModels.MotionVM motion, double startFrequency, double endFrequency)
    {
        ArgumentNullException.ThrowIfNull(motion);
        var (smoothed, raw) = PrepareSpectra(motion);
        return FromBoundingFrequencies(smoothed, raw, startFrequency, endFrequency);
    }

    /// <summary>
    /// Only the raw spectrum is used here. PrepareSpectra still builds the smoothed one, but it is
    /// discarded because the line comes from the given kappa and intercept.
    /// </summary>
    internal static EstimateKappaComputation FromMotionConstantIntercept(
        DeepSoilProject.ViewModels.MotionVM motion, double kappa, double yIntercept)
    {
        ArgumentNullException.ThrowIfNull(motion);
        var (_, raw) = PrepareSpectra(motion);
        return FromConstantIntercept(raw, kappa, yIntercept);
    }

    internal static EstimateKappaComputation FromBoundingFrequencies(
        IList<IFourierAmplitudeFrequencyData> smoothedSpectrum,
        IList<IFourierAmplitudeFrequencyData> rawSpectrum,
        double startFrequency,
        double endFrequency)
    {
        // Values that SoilLayerHelpers.InvalidDouble flags are rejected before any spectrum work.
        if (SoilLayerHelpers.InvalidDouble(startFrequency) || SoilLayerHelpers.InvalidDouble(endFrequency))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, InvalidBoundingFrequenciesMessage));
        }

        // The end frequency must be strictly below 100 Hz: 99.5 passes and 100 fails.
        if (endFrequency >= DefaultEndFrequencyHz)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, InvalidBoundingFrequenciesMessage));
        }

        // Spectra are checked after the frequencies, so a bad frequency is reported ahead of an
        // empty spectrum.
        RequireSpectra(smoothedSpectrum, rawSpectrum);

        // Returns the points of the line and sets kappa and yIntercept through out parameters.
        var linePoints = KappaCalculator.PlotBoundingFreqs(
            startFrequency,
            endFrequency,
            smoothedSpectrum,
            rawSpectrum,
            out var kappa,
            out var yIntercept);

        // Must run before the indexing below. It lets only a two-point line through, so
        // linePoints[0] and linePoints[^1] are its two ends.
        ThrowIfInvalidKappaLine(linePoints);

        return new EstimateKappaComputation(
            startFrequency,
            endFrequency,
            kappa,
            yIntercept,
            linePoints[0].Amplitude,
            linePoints[^1].Amplitude);
    }

    /// <summary>
    /// Draws the kappa line from a given slope and intercept over the raw spectrum's frequencies,
    /// instead of deriving them from bounding frequencies.
    /// </summary>
    internal static EstimateKappaComputation FromConstantIntercept(
        IList<IFourierAmplitudeFrequencyData> rawSpectrum,
        double kappa,
        double yIntercept)
    {
        if (SoilLayerHelpers.InvalidDouble(kappa))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, "Please provide a valid kappa value."));
        }

        // The intercept must be strictly positive, so zero gets the same message as a non-numeric
        // value.
        if (SoilLayerHelpers.InvalidDouble(yIntercept) || yIntercept <= 0)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, "Please provide a valid yIntercept value."));
        }

        if (rawSpectrum is null || rawSpectrum.Count == 0)
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition, NoPointsInRangeMessage));
        }

        // These start as NaN and are passed by ref. The result reports whatever
        // PlotKappaRegression leaves in them, so NaN remains only if the call does not assign
        // them.
        double startFrequency = double.NaN;
        double endFrequency = double.NaN;
        // Only frequencies go to the calculator; the raw amplitudes play no part in this path.
        var frequencies = rawSpectrum.Select(point => point.Frequency).ToList();
        var linePoints = KappaCalculator.PlotKappaRegression(
            kappa, yIntercept, frequencies, ref startFrequency, ref endFrequency);

        return new EstimateKappaComputation(
            startFrequency,
            endFrequency,
            kappa,
            yIntercept,
            linePoints[0].Amplitude,
            linePoints[^1].Amplitude);
    }

    /// <summary>
    /// Returns the smoothed spectrum first and the raw one second. Both come from an
    /// EstimateKappaVM built on a clone, so the caller's MotionVM instance is never handed to the
    /// view model.
    /// </summary>
    private static (IList<IFourierAmplitudeFrequencyData>, IList<IFourierAmplitudeFrequencyData>) PrepareSpectra(
        DeepSoilProject.ViewModels.MotionVM motion)
    {
        var clone = (MotionVM)motion.Clone();
        var estimateKappa = new EstimateKappaVM(clone);
        return (estimateKappa.SmoothedSpectrum, estimateKappa.RawSpectrum);
    }

    private static void RequireSpectra(
        IList<IFourierAmplitudeFrequencyData> smoothedSpectrum,
        IList<IFourierAmplitudeFrequencyData> rawSpectrum)
    {
        // A null or empty list on either side counts as having no points in range.
        if (smoothedSpectrum is null || rawSpectrum is null || smoothedSpectrum.Count == 0 || rawSpectrum.Count == 0)
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition, NoPointsInRangeMessage));
        }

        // Both lists must have equal length; for example, 512 smoothed points against 511 raw
        // points fails here.
        if (smoothedSpectrum.Count != rawSpectrum.Count)
        {
            throw new RpcException(new Status(
                StatusCode.FailedPrecondition,
                "Smoothed and raw Fourier spectra must have the same number of points."));
        }
    }

    /// <summary>
    /// Every count other than two ends in an exception. A single point is read as a status marker:
    /// equal amplitude and frequency means no points in range, and -1 in either field means the
    /// bounding frequencies were invalid.
    /// </summary>
    private static void ThrowIfInvalidKappaLine(IList<IFourierAmplitudeFrequencyData> kappaLine)
    {
        if (kappaLine.Count == 2)
        {
            return;
        }

        if (kappaLine.Count == 1)
        {
            var amplitude = kappaLine[0].Amplitude;
            var frequency = kappaLine[0].Frequency;
            if (amplitude == frequency)
            {
                throw new RpcException(new Status(StatusCode.FailedPrecondition, NoPointsInRangeMessage));
            }

            if (amplitude == -1 || frequency == -1)
            {
                throw new RpcException(new Status(StatusCode.InvalidArgument, InvalidBoundingFrequenciesMessage));
            }
        }

        // Reached for zero points, for three or more, and for a single point that matches neither
        // pattern above.
        throw new RpcException(new Status(StatusCode.FailedPrecondition, NoPointsInRangeMessage));
    }

    /// <summary>
    /// Runs the shared correction with the baseline factor of 1 after the acceleration data passes
    /// its check.
    /// </summary>
    internal static MotionCorrectionComputation ApplyBaselineCorrection(
        MotionVM source, double gravity)
    {
        ArgumentNullException.ThrowIfNull(source);
        RequireAccelerationData(source);

        return ApplyCorrection(source, BaselineReduceFactor, gravity);
    }

    internal static MotionCorrectionComputation ApplyTimestepReduction(
        MotionVM source, int factor, double gravity)
    {
        ArgumentNullException.ThrowIfNull(source);
        if (factor < MinimumTimestepReductionFactor)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, InvalidReductionFactorMessage));
        }

        RequireAccelerationData(source);
        return ApplyCorrection(source, factor, gravity);
    }

    /// <summary>
    /// Corrects a clone of the source. It reports the factor used, the doubling count returned by
    /// CalculateCorrectionMotion, and that count multiplied by the source's timestep.
    /// </summary>
    private static MotionCorrectionComputation ApplyCorrection(
        MotionVM source, int reduceFactor, double gravity)
    {
        // Read from the untouched source, so the reported product uses the timestep from before
        // correction; for example, 3 doublings at 0.01 gives 0.03.
        var originalTimestep = source.timeStep;
        var corrected = (MotionVM)source.Clone();
        DeepSoilProject.ViewModels.BaselineCorrectionUCVM.CalculateCorrectionMotion(
            corrected,
            out var doublings,
            reduceFactor,
            gravity);

        return new MotionCorrectionComputation(
            corrected,
            reduceFactor,
            doublings,
            doublings * originalTimestep);
    }

    /// <summary>
    /// A motion passes only with a positive point count and a non-empty acceleration list. The two
    /// counts are not compared with each other.
    /// </summary>
    private static void RequireAccelerationData(MotionVM source)
    {
        if (source.numPoints <= 0 || source.accelerationData is null || source.accelerationData.Count == 0)
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition, InvalidAccelerationMessage));
        }
    }

    internal static MotionVM ResolveLibraryMotion(IMotionProvider motionProvider, string motionName)
    {
        if (string.IsNullOrWhiteSpace(motionName))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, MotionNameRequiredMessage));
        }

        // The name is trimmed and matched ordinally while ignoring case, so " motion1 " finds
        // "Motion1". Entries that are not MotionVM are skipped, and the first match wins.
        var motion = motionProvider.motionList
            .OfType<MotionVM>()
            .FirstOrDefault(m => string.Equals(m.Name, motionName.Trim(), StringComparison.OrdinalIgnoreCase));

        if (motion is null)
        {
            // The message echoes the name as given, before trimming.
            throw new RpcException(new Status(
                StatusCode.NotFound,
                $"Motion '{motionName}' was not found. Use the motion file name without extension."));
        }

        // Returns the library's own instance, not a clone, so changes made by the caller affect
        // the listed motion.
        return motion;
    }

    /// <summary>
    /// Numbers are copied from the motion without conversion; the unit fields only add labels taken
    /// from units.
    /// </summary>
    internal static MotionProperties BuildMotionProperties(IMotion motion, DeepSoilProject.ViewModels.IProvideUnits units)
    {
        return new MotionProperties
        {
            TimeStep = motion.timeStep,
            NyquistFrequency = motion.NyquistFrequency,
            Pga = motion.PGA,
            Pgv = motion.PGV,
            Pgd = motion.PGD,
            NumPoints = motion.numPoints,
            TimeStepUnit = units.TimeString,
            FrequencyUnit = units.frequency.Unit.ToString(),
            AccelerationUnit = units.acceleration.Unit.ToString(),
            VelocityUnit = units.velocity.Unit.ToString(),
            DisplacementUnit = units.length.Unit.ToString(),
        };
    }
}
