/*
 * Static helpers check remote-call inputs, run motion-pair and scaling computations, and report
 * bad input as gRPC RpcException with a status code. A pair id is matched against pairs generated
 * from the provider's motion list. The pair then feeds either a geometric-mean response spectrum,
 * taken from prepared copies of its H1 and H2 motions, or a smoothed EAS that uses a Konno-Ohmachi
 * bandwidth. Scaling helpers return a new motion scaled by a factor or to a target peak, and the
 * table builders turn the spectra into two-column DataTables with unit labels.
 */
using DeepSoilProject.Calculators;
using DeepSoilProject.Helpers;
using DeepSoilProject.ViewModels;
using EngineeringUnits;
using Grpc.Core;

namespace DeepSoilProject.Scripting;

internal static class MotionPairViewScripting
{
    internal const string PairIdRequiredMessage = "pairId is required.";

    internal const string SpectralTypeRequiredMessage =
        "spectralType is required. Choose FrequencyDomain, Duhamel, DuhamelCorr, Newmark, or NewmarkCorr.";

    internal const string InvalidBandwidthMessage =
        "EAS bandwidth expects the Konno-Ohmachi b parameter (e.g., ~188.5), not a damping ratio (e.g., 0.05).";

    internal static HorizontalMotionPair ResolveLibraryMotionPair(IMotionProvider motionProvider, string pairId)
    {
        if (string.IsNullOrWhiteSpace(pairId))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, PairIdRequiredMessage));
        }

        // Pairs are regenerated from the whole motion list on every call. The id is trimmed and
        // compared case-insensitively, and if several pairs match, the first one wins.
        string trimmedPairId = pairId.Trim();
        HorizontalMotionPair? pair = HorizontalMotionPair
            .GenerateMotionPairs(motionProvider.motionList)
            .FirstOrDefault(p => string.Equals(p.id, trimmedPairId, StringComparison.OrdinalIgnoreCase));

        if (pair is null)
        {
            throw new RpcException(new Status(StatusCode.NotFound,
                $"Motion pair '{trimmedPairId}' was not found in the motion library. Use the shared name prefix (pair id) inferred from H1/H2 file names."));
        }

        return pair;
    }

    internal static SpectralPlotOptions ToSpectralPlotOption(MotionServiceDefinition.GeometricMeanSpectralType spectralType)
    {
        // Any enum value other than the five named ones becomes InvalidArgument rather than
        // falling back to a default option.
        return spectralType switch
        {
            MotionServiceDefinition.GeometricMeanSpectralType.FrequencyDomain => SpectralPlotOptions.FrequencyDomain,
            MotionServiceDefinition.GeometricMeanSpectralType.Duhamel => SpectralPlotOptions.Duhamel,
            MotionServiceDefinition.GeometricMeanSpectralType.DuhamelCorr => SpectralPlotOptions.DuhamelCorr,
            MotionServiceDefinition.GeometricMeanSpectralType.Newmark => SpectralPlotOptions.Newmark,
            MotionServiceDefinition.GeometricMeanSpectralType.NewmarkCorr => SpectralPlotOptions.NewmarkCorr,
            _ => throw new RpcException(new Status(StatusCode.InvalidArgument, SpectralTypeRequiredMessage))
        };
    }

    internal static IList<(double period, double sa)> GetGeometricMeanSpectrum(HorizontalMotionPair pair,
        MotionServiceDefinition.GeometricMeanSpectralType spectralType)
    {
        ArgumentNullException.ThrowIfNull(pair);

        // Only pairs whose components are both MotionVM can be used. Any other component type
        // fails as FailedPrecondition before any spectrum work starts.
        if (pair.h1 is not MotionVM h1 || pair.h2 is not MotionVM h2)
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition,
                "Motion pair components must be standard library motions."));
        }

        SpectralPlotOptions option = ToSpectralPlotOption(spectralType);
        // The series are read from the list that CloneAndPrepareMotions returns. Index 0 is h1 and
        // index 1 is h2, in the order they were passed in.
        IList<MotionVM> cloned = SingleMotionViewUCVM.CloneAndPrepareMotions(new List<MotionVM> { h1, h2 });

        MotionVM h1Component = cloned[0];
        MotionVM h2Component = cloned[1];

        // Both components use the same spectral option, so the geometric mean combines matching
        // series.
        IList<(double period, double sa)> sa1 = GetSaSeries(h1Component, option);
        IList<(double period, double sa)> sa2 = GetSaSeries(h2Component, option);

        return GroundMotionScalingCalculator.ComputeGeometricMeanSpectrum(sa1, sa2);
    }

    internal static IList<(double frequency, double eas)> GetEffectiveAmplitudeSpectrum(HorizontalMotionPair pair,
        double bandwidth)
    {
        ArgumentNullException.ThrowIfNull(pair);

        // The lower bound catches damping-style inputs: 0.05 is at most 1.0 and is rejected, while
        // 188.5 passes. Values that InvalidDouble flags are rejected as well.
        if (bandwidth <= 1.0 || SoilLayerHelpers.InvalidDouble(bandwidth))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, InvalidBandwidthMessage));
        }

        // The last argument is the processor count minus two, which is 6 on an 8-core machine.
        return MotionPairHelpers.ComputeSmoothedEAS(pair, bandwidth, Environment.ProcessorCount - 2);
    }

    internal static double ResolveBandwidth(bool hasBandwidth, double bandwidth)
    {
        // When the caller supplied no bandwidth, 188.5 is used.
        return hasBandwidth ? bandwidth : 188.5;
    }

    internal static (MotionVM scaled, double factor) ScaleMotionToG(MotionVM source, double targetG,
        IProvideUnits units)
    {
        ArgumentNullException.ThrowIfNull(source);
        ArgumentNullException.ThrowIfNull(units);

        // The peak is the largest absolute acceleration. For data with a maximum of 0.3 and a
        // minimum of -0.5, the peak is 0.5. An empty series gives 0 through DefaultIfEmpty and is
        // rejected below.
        double peak = Math.Max(Math.Abs(source.accelerationData.DefaultIfEmpty().Max()),
            Math.Abs(source.accelerationData.DefaultIfEmpty().Min()));

        if (peak <= 0 || SoilLayerHelpers.InvalidDouble(peak))
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition,
                $"Source motion '{source.Name}' has invalid acceleration data for scaleToG."));
        }

        // With a peak of 0.5 and a targetG of 1.0, the factor is 2. A negative targetG gives a
        // negative factor, which passes the check below.
        double factor = targetG / peak;

        // A targetG of 0 gives a factor of 0, which is rejected here.
        if (factor == 0 || SoilLayerHelpers.InvalidDouble(factor))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, "Please provide a valid targetG value."));
        }

        MotionVM scaled = TimeHistoryPlotsVM.GenerateNewMotionData(source, factor, units);
        // The source name is copied onto the result of GenerateNewMotionData so the scaled motion
        // keeps it.
        scaled.Name = source.Name;

        return (scaled, factor);
    }

    internal static (MotionVM scaled, double factor) ScaleMotionBy(MotionVM source, double factor,
        IProvideUnits units)
    {
        ArgumentNullException.ThrowIfNull(source);
        ArgumentNullException.ThrowIfNull(units);

        // Only a zero or invalid factor is rejected. Negative factors and factors below 1 pass.
        if (factor == 0 || SoilLayerHelpers.InvalidDouble(factor))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, "Please provide a valid factor value."));
        }

        MotionVM scaled = TimeHistoryPlotsVM.GenerateNewMotionData(source, factor, units);
        scaled.Name = source.Name;

        return (scaled, factor);
    }

    internal static ResultsServiceDefinition.DataTable BuildGeometricMeanTable(IList<(double Period, double Sa)> spectrum,
        IProvideUnits units)
    {
        // The data is stored column by column, and RowCount equals the number of spectrum points.
        ResultsServiceDefinition.DataTable table = new() { RowCount = spectrum.Count };
        table.Columns.AddRange(["Period", "GeometricMeanSa"]);
        // Unit labels are listed in the same order as the column names: a time unit for Period and
        // an acceleration unit for Sa.
        table.ColumnUnits.AddRange([units.TimeString, units.acceleration.Unit.ToString()]);

        ResultsServiceDefinition.DataColumn periodColumn = new();
        ResultsServiceDefinition.DataColumn saColumn = new();
        periodColumn.Values.AddRange(spectrum.Select(x => x.Period));
        saColumn.Values.AddRange(spectrum.Select(x => x.Sa));

        table.Data.Add(periodColumn);
        table.Data.Add(saColumn);

        return table;
    }

    internal static ResultsServiceDefinition.DataTable BuildEasTable(IList<(double Frequency, double EAS)> spectrum,
        IProvideUnits units)
    {
        ResultsServiceDefinition.DataTable table = new() { RowCount = spectrum.Count };
        table.Columns.AddRange(["Frequency", "EAS"]);
        // The frequency unit goes with Frequency and the amplitude string goes with EAS, matching
        // the column order.
        table.ColumnUnits.AddRange([units.frequency.Unit.ToString(), units.AmplitudeString]);

        ResultsServiceDefinition.DataColumn freqColumn = new();
        ResultsServiceDefinition.DataColumn easColumn = new();
        freqColumn.Values.AddRange(spectrum.Select(x => x.Frequency));
        easColumn.Values.AddRange(spectrum.Select(x => x.EAS));

        table.Data.Add(freqColumn);
        table.Data.Add(easColumn);

        return table;
    }

    /// <summary>
    /// Returns the series already stored on the motion for the chosen option and does not compute a
    /// new one.
    /// </summary>
    private static IList<(double period, double sa)> GetSaSeries(MotionVM motion, SpectralPlotOptions option)
    {
        return option switch
        {
            SpectralPlotOptions.FrequencyDomain => motion.spectralAccelerationPeriodData,
            SpectralPlotOptions.Duhamel => motion.duhamelData,
            SpectralPlotOptions.DuhamelCorr => motion.duhamelCorrectedData,
            SpectralPlotOptions.Newmark => motion.newmarkData,
            SpectralPlotOptions.NewmarkCorr => motion.newmarkCorrectedData,
            _ => throw new RpcException(new Status(StatusCode.InvalidArgument, SpectralTypeRequiredMessage))
        };
    }
}
