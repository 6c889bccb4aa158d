/*
 * Converts between the gRPC scripting service messages and the project's domain models, view
 * models and file types, in both directions. Request converters mostly treat a zero, false or
 * Unspecified field as "not given" and keep the default built by the target's constructor. Wire
 * enums map to domain enums by subtracting one from the wire value. Missing or unrecognised
 * required values raise an RpcException with StatusCode.InvalidArgument, which the gRPC caller
 * receives as a status error. Response converters copy domain data outward and replace null
 * strings with empty strings; every method is static and holds no state, so calls can come in any
 * order.
 */
using System.Globalization;
using DeepSoilFile;
using DeepSoilProject.Helpers;
using DeepSoilProject.NSHMP;
using DeepSoilProject.REXEL;
using DeepSoilProject.ViewModels;
using EngineeringUnits.Units;
using Grpc.Core;

namespace DeepSoilProject.Scripting;

/// <summary>
/// Stateless helpers. Several are extension methods on the generated message types, so service
/// handlers can write calls such as request.Rexel.ToRexelParameters().
/// </summary>
internal static class ScriptingConverters
{
    /// <summary>
    /// Builds record-selection settings from the requested database and an optional parameter
    /// message. A null message or one with every field at zero or false returns the constructor
    /// defaults. Otherwise positive numeric fields override their defaults, while MinScale,
    /// IsScaled, SkipOpt and DefaultSigmaLn are always copied. Example: a message with only NGm =
    /// 10 gives NGm 10 and keeps the default Damping, but sets MinScale 0, IsScaled false, SkipOpt
    /// false and DefaultSigmaLn 0 whatever the constructor had chosen.
    /// </summary>
    internal static RecordSelection.SelectionParams ToSelectionParams(
        MotionManagerServiceDefinition.GroundMotionDatabase database,
        MotionManagerServiceDefinition.RecordSelectionParams? selection)
    {
        // The database is converted before the null check, so an Unspecified or unknown database
        // throws InvalidArgument even when no selection message was sent.
        var selectionParams = new RecordSelection.SelectionParams(ToDeepSoilDatabase(database));

        // An absent message and an all-zero message are handled the same way, so a client that
        // sends an empty parameter block gets the same defaults as one that sends nothing.
        if (selection is null || IsUnsetSelectionParams(selection))
            return selectionParams;

        // Guarded with "> 0": a zero or negative value leaves the constructor default in place
        // instead of being copied.
        if (selection.NGm > 0) selectionParams.NGm = selection.NGm;
        if (selection.Damping > 0) selectionParams.Damping = selection.Damping;
        if (selection.MaxScale > 0) selectionParams.MaxScale = selection.MaxScale;
        // Not guarded: MinScale is copied as given, including zero or a negative number, once the
        // message counts as set.
        selectionParams.MinScale = selection.MinScale;
        if (selection.TolPercent > 0) selectionParams.TolPercent = selection.TolPercent;
        if (selection.WMean > 0) selectionParams.WMean = selection.WMean;
        if (selection.WStd > 0) selectionParams.WStd = selection.WStd;
        if (selection.WSkew > 0) selectionParams.WSkew = selection.WSkew;
        if (selection.NLoop > 0) selectionParams.NLoop = selection.NLoop;
        if (selection.NTrials > 0) selectionParams.NTrials = selection.NTrials;
        // The two flags are copied directly. A set message with them false overrides any
        // constructor value of true.
        selectionParams.IsScaled = selection.IsScaled;
        selectionParams.SkipOpt = selection.SkipOpt;
        if (selection.MaxCandidates > 0) selectionParams.MaxCandidates = selection.MaxCandidates;
        if (selection.PsaBatchSize > 0) selectionParams.PsaBatchSize = selection.PsaBatchSize;
        if (selection.PsaPostLimit > 0) selectionParams.PsaPostLimit = selection.PsaPostLimit;
        // Copied without a positivity check, like MinScale, so zero reaches the selection
        // settings.
        selectionParams.DefaultSigmaLn = selection.DefaultSigmaLn;

        return selectionParams;
    }

    /// <summary>
    /// Returns true only if all sixteen fields hold zero or false. A single non-zero field, even a
    /// negative one that the guarded copies above would ignore, makes the message count as set.
    /// </summary>
    private static bool IsUnsetSelectionParams(MotionManagerServiceDefinition.RecordSelectionParams selection)
    {
        return selection.NGm == 0
            && selection.Damping == 0
            && selection.MaxScale == 0
            && selection.MinScale == 0
            && selection.TolPercent == 0
            && selection.WMean == 0
            && selection.WStd == 0
            && selection.WSkew == 0
            && selection.NLoop == 0
            && selection.NTrials == 0
            && !selection.IsScaled
            && !selection.SkipOpt
            && selection.MaxCandidates == 0
            && selection.PsaBatchSize == 0
            && selection.PsaPostLimit == 0
            && selection.DefaultSigmaLn == 0;
    }

    /// <summary>
    /// Builds REXEL target-spectrum parameters from the request. The values are assigned through an
    /// REXELSpectraParametersVM that wraps a fresh model, and that wrapped model is returned. Each
    /// enum field is applied only when it is not Unspecified, and each number only when its
    /// presence flag is set. Every field left out keeps the model's constructor default.
    /// </summary>
    internal static DeepSoilProject.REXEL.RexelTargetSpectrumParameters ToRexelParameters(
        this MotionManagerServiceDefinition.RexelTargetSpectra rexel)
    {
        // A null message is a programming error here and throws ArgumentNullException, not an
        // RpcException.
        ArgumentNullException.ThrowIfNull(rexel);

        var parameters = new DeepSoilProject.ViewModels.REXELSpectraParametersVM(new DeepSoilProject.REXEL.RexelTargetSpectrumParameters());

        // The cast lowers the wire value by one, so wire value 3 becomes domain value 2. This
        // holds only while each domain enum lists its members in the same order as the wire enum,
        // minus the Unspecified entry.
        if (rexel.SeismicCode != MotionManagerServiceDefinition.RexelSeismicCode.Unspecified)
            parameters.SeismicCode = (DeepSoilProject.ViewModels.eSeismicCode)((int)rexel.SeismicCode - 1);
        if (rexel.SpectrumType != MotionManagerServiceDefinition.RexelSpectrumType.Unspecified)
            parameters.SpectrumType = (DeepSoilProject.REXEL.eEC8SpectrumType)((int)rexel.SpectrumType - 1);
        // Presence flags are used instead of a zero test, so an explicitly sent latitude or
        // longitude of 0 is still applied.
        if (rexel.HasLatitude) parameters.Latitude = rexel.Latitude;
        if (rexel.HasLongitude) parameters.Longitude = rexel.Longitude;
        if (rexel.SoilClass != MotionManagerServiceDefinition.RexelSoilClass.Unspecified)
            parameters.SoilClass = (DeepSoilProject.REXEL.eSoilClass)((int)rexel.SoilClass - 1);
        if (rexel.TopographicClass != MotionManagerServiceDefinition.RexelTopographicClass.Unspecified)
            parameters.TopographicClass = (DeepSoilProject.REXEL.eTopographicClass)((int)rexel.TopographicClass - 1);
        // BasePGA also uses its presence flag, so a sent value of zero replaces the default.
        if (rexel.HasBasePga) parameters.BasePGA = rexel.BasePga;
        if (rexel.NominalLife != MotionManagerServiceDefinition.RexelNominalLife.Unspecified)
            parameters.NominalLife = (DeepSoilProject.REXEL.eNominalLife)((int)rexel.NominalLife - 1);
        if (rexel.BuildingFunctional != MotionManagerServiceDefinition.RexelBuildingFunctional.Unspecified)
            parameters.BuildingFunctional = (DeepSoilProject.REXEL.eBuildingFunctional)((int)rexel.BuildingFunctional - 1);
        if (rexel.LimitState != MotionManagerServiceDefinition.RexelLimitState.Unspecified)
            parameters.LimitState = (DeepSoilProject.REXEL.eLimitState)((int)rexel.LimitState - 1);
        if (rexel.AggregationLevel != MotionManagerServiceDefinition.RexelAggregationLevel.Unspecified)
            parameters.AggregationLevel = (DeepSoilProject.REXEL.eAggregationLevel)((int)rexel.AggregationLevel - 1);
        // Same offset-by-one rule, although the wire enum names its unset member
        // RexelPoeUnspecified rather than Unspecified.
        if (rexel.ProbabilityOfExceedance != MotionManagerServiceDefinition.RexelProbabilityOfExceedance.RexelPoeUnspecified)
            parameters.ProbabilityOfExceedance = (DeepSoilProject.REXEL.eProbabilityOfExceedance)((int)rexel.ProbabilityOfExceedance - 1);

        // The caller gets the model, not the view model. Settings applied only through the view
        // model's setters reach it because the view model was built around this instance.
        return parameters.model;
    }

    /// <summary>
    /// Builds NSHMP hazard-curve parameters through a view model wrapping a new model, as
    /// ToRexelParameters does. Here the coordinates and the Truncate and Maxdir flags are copied
    /// unconditionally, with no presence check. A request that leaves them out passes the message's
    /// default values on to the model.
    /// </summary>
    internal static DeepSoilProject.NSHMP.NSHMPDynamicHazardCurveParameters ToNshmpParameters(
        this MotionManagerServiceDefinition.NshmpTargetSpectra nshmp)
    {
        ArgumentNullException.ThrowIfNull(nshmp);

        var parameters = new DeepSoilProject.ViewModels.GroundMotionScaling.NSHMPDynamicHazardCurveParametersVM(
            new DeepSoilProject.NSHMP.NSHMPDynamicHazardCurveParameters());

        // An Unspecified hazard model keeps the model default. Any other value maps to the domain
        // member one position lower.
        if (nshmp.HazardModel != MotionManagerServiceDefinition.NshmpHazardModel.Unspecified)
            parameters.HazardModel = (DeepSoilProject.NSHMP.eHazardModel)((int)nshmp.HazardModel - 1);
        parameters.Longitude = nshmp.Longitude;
        parameters.Latitude = nshmp.Latitude;
        // Vs30 is applied only when positive. Zero or a negative value keeps the default.
        if (nshmp.Vs30 > 0) parameters.Vs30 = nshmp.Vs30;
        parameters.Truncate = nshmp.Truncate;
        parameters.Maxdir = nshmp.Maxdir;
        // The annual frequency of exceedance uses the same one-lower mapping and is skipped for
        // NshmpAfeUnspecified.
        if (nshmp.AnnualFrequencyOfExceedance != MotionManagerServiceDefinition.NshmpAnnualFrequencyOfExceedance.NshmpAfeUnspecified)
            parameters.AFE = (DeepSoilProject.NSHMP.eAnnualFrequencyOfExceedance)((int)nshmp.AnnualFrequencyOfExceedance - 1);

        return parameters.model;
    }

    /// <summary>
    /// Builds an amplitude-scaling approach. A null message, or one with all four fields at zero,
    /// returns a plain default instance. Otherwise T1 and LowerScaleFactor are copied as given,
    /// while T2 and UpperScaleFactor fall back to the defaults when not positive. Example: T1 = 0.2
    /// with the rest zero gives T1 0.2, LowerScaleFactor 0, and the default T2 and
    /// UpperScaleFactor.
    /// </summary>
    internal static DeepSoilProject.ViewModels.AmplitudeScalingApproachVM ToAmplitudeApproach(
        this MotionManagerServiceDefinition.AmplitudeScalingParams? amplitude)
    {
        // This instance serves both as the return value for the unset case and as the source of
        // fallback values for T2 and UpperScaleFactor.
        var defaults = new DeepSoilProject.ViewModels.AmplitudeScalingApproachVM();

        if (amplitude is null ||
            (amplitude.T1 == 0 && amplitude.T2 == 0 && amplitude.LowerScaleFactor == 0 && amplitude.UpperScaleFactor == 0))
        {
            return defaults;
        }

        // A new instance is built here rather than changing the defaults instance. Any property
        // not set below keeps whatever the view model's constructor gives it.
        return new DeepSoilProject.ViewModels.AmplitudeScalingApproachVM
        {
            T1 = amplitude.T1,
            T2 = amplitude.T2 > 0 ? amplitude.T2 : defaults.T2,
            LowerScaleFactor = amplitude.LowerScaleFactor,
            UpperScaleFactor = amplitude.UpperScaleFactor > 0 ? amplitude.UpperScaleFactor : defaults.UpperScaleFactor,
        };
    }
    /// <summary>
    /// Turns a match-to-target-spectra computation into a response. There are four cases. With
    /// saves and no failures, Success is true and there is no message. With saves and failures,
    /// Success is true (set at the end) and there is no message. With nothing saved and no
    /// failures, Success is false and there is no message. With nothing saved and failures, Success
    /// is false and the message is an Aborted "No motions were saved." error.
    /// </summary>
    internal static MotionManagerServiceDefinition.MatchToTargetSpectraResponse ToMatchToTargetSpectraResponse(
        MatchToTargetSpectraComputation computed)
    {
        bool hasSavedMotions = computed.SavedMotionNames.Count > 0;
        bool hasFailedMotions = computed.FailedPairIds.Count > 0;

        // Success is first true only for a clean run. The error text is filled only when nothing
        // was saved and at least one pair failed.
        var response = new MotionManagerServiceDefinition.MatchToTargetSpectraResponse
        {
            Success = hasSavedMotions && !hasFailedMotions,
            ErrorMessage = hasSavedMotions || !hasFailedMotions
                ? string.Empty
                : ScriptingServiceErrors.Format(StatusCode.Aborted, "No motions were saved.")
        };

        // Names and failed pair ids are copied in the order the computation lists them.
        response.SavedMotionNames.AddRange(computed.SavedMotionNames);
        response.FailedPairIds.AddRange(computed.FailedPairIds);

        // Each scale factor's MotionName is sent as the PairId of the response entry.
        foreach (var scaleFactor in computed.ScaleFactors)
        {
            response.ScaleFactors.Add(new MotionManagerServiceDefinition.PairScaleFactor
            {
                PairId = scaleFactor.MotionName,
                ScaleFactor = scaleFactor.ScaleFactor
            });
        }

        // A partial run is reported as successful. Clients must read FailedPairIds to see which
        // pairs were dropped.
        if (hasSavedMotions && hasFailedMotions)
        {
            response.Success = true;
        }

        return response;
    }

    /// <summary>
    /// Maps a bare motion pair to a list entry. Null ids, names and file paths become empty
    /// strings. IsSelected is always false because the bare pair carries no selection state.
    /// </summary>
    internal static MotionServiceDefinition.MotionPairEntry ToMotionPairEntry(HorizontalMotionPair pair)
    {
        return new MotionServiceDefinition.MotionPairEntry
        {
            PairId = pair.id ?? string.Empty,
            MotionH1Name = pair.h1.Name ?? string.Empty,
            MotionH2Name = pair.h2.Name ?? string.Empty,
            MotionH1FilePath = pair.h1.FileName ?? string.Empty,
            MotionH2FilePath = pair.h2.FileName ?? string.Empty,
            IsSelected = false
        };
    }

    /// <summary>
    /// Same mapping as the bare-pair overload, reading the pair wrapped by the view model, but
    /// IsSelected is taken from the view model.
    /// </summary>
    internal static MotionServiceDefinition.MotionPairEntry ToMotionPairEntry(HorizontalMotionPairVM pair)
    {
        return new MotionServiceDefinition.MotionPairEntry
        {
            PairId = pair.pair.id ?? string.Empty,
            MotionH1Name = pair.pair.h1.Name ?? string.Empty,
            MotionH2Name = pair.pair.h2.Name ?? string.Empty,
            MotionH1FilePath = pair.pair.h1.FileName ?? string.Empty,
            MotionH2FilePath = pair.pair.h2.FileName ?? string.Empty,
            IsSelected = pair.IsSelected
        };
    }

    /// <summary>
    /// Accepts three databases. Unspecified and any other value throw InvalidArgument with
    /// "database is required.", so every caller of ToSelectionParams needs a valid database.
    /// </summary>
    internal static eGroundMotionDatabase ToDeepSoilDatabase(this MotionManagerServiceDefinition.GroundMotionDatabase database)
    {
        return database switch
        {
            MotionManagerServiceDefinition.GroundMotionDatabase.Gmdb => eGroundMotionDatabase.Gmdatabase,
            MotionManagerServiceDefinition.GroundMotionDatabase.Cesmd => eGroundMotionDatabase.Cesmd,
            MotionManagerServiceDefinition.GroundMotionDatabase.Fdsn => eGroundMotionDatabase.fdsn,
            _ => throw new RpcException(new Status(StatusCode.InvalidArgument, "database is required.")),
        };
    }

    /// <summary>
    /// Builds database search filters from the request. Each range field becomes a nullable minimum
    /// and maximum, each text field becomes an empty string when null, and the three enum filters
    /// go through their converters. Dates are parsed on the way. An unrecognised enum value or an
    /// unparsable date throws InvalidArgument, so a single bad filter fails the whole request.
    /// </summary>
    internal static DatabaseSearchFilterValues ToSearchFilterValues(this MotionManagerServiceDefinition.DatabaseSearchFilters filters)
    {
        ArgumentNullException.ThrowIfNull(filters);

        return new DatabaseSearchFilterValues
        {
            MagnitudeMin = RangeMin(filters.Magnitude),
            MagnitudeMax = RangeMax(filters.Magnitude),
            DateFrom = ParseOptionalDate(filters.Date?.From),
            DateTo = ParseOptionalDate(filters.Date?.To),
            EpicentralDistanceMinKm = RangeMin(filters.EpicentralDistanceKm),
            EpicentralDistanceMaxKm = RangeMax(filters.EpicentralDistanceKm),
            PgaH1MinG = RangeMin(filters.PgaH1G),
            PgaH1MaxG = RangeMax(filters.PgaH1G),
            EventName = filters.EventName ?? string.Empty,
            Country = filters.Country ?? string.Empty,
            NetworkCode = filters.NetworkCode ?? string.Empty,
            StationCode = filters.StationCode ?? string.Empty,
            HypocentralDistanceMinKm = RangeMin(filters.HypocentralDistanceKm),
            HypocentralDistanceMaxKm = RangeMax(filters.HypocentralDistanceKm),
            RjbMinKm = RangeMin(filters.RjbKm),
            RjbMaxKm = RangeMax(filters.RjbKm),
            RrupMinKm = RangeMin(filters.RrupKm),
            RrupMaxKm = RangeMax(filters.RrupKm),
            JoynerBooreDistanceMinKm = RangeMin(filters.JoynerBooreDistanceKm),
            JoynerBooreDistanceMaxKm = RangeMax(filters.JoynerBooreDistanceKm),
            PgaH2MinG = RangeMin(filters.PgaH2G),
            PgaH2MaxG = RangeMax(filters.PgaH2G),
            PgvH1Min = RangeMin(filters.PgvH1),
            PgvH1Max = RangeMax(filters.PgvH1),
            PgvH2Min = RangeMin(filters.PgvH2),
            PgvH2Max = RangeMax(filters.PgvH2),
            PgvMin = RangeMin(filters.Pgv),
            PgvMax = RangeMax(filters.Pgv),
            IaH1Min = RangeMin(filters.IaH1),
            IaH1Max = RangeMax(filters.IaH1),
            IaH2Min = RangeMin(filters.IaH2),
            IaH2Max = RangeMax(filters.IaH2),
            AriasIntensityMin = RangeMin(filters.AriasIntensity),
            AriasIntensityMax = RangeMax(filters.AriasIntensity),
            T90Min = RangeMin(filters.T90),
            T90Max = RangeMax(filters.T90),
            HypocenterLongitudeMin = RangeMin(filters.HypocenterLongitude),
            HypocenterLongitudeMax = RangeMax(filters.HypocenterLongitude),
            HypocenterLatitudeMin = RangeMin(filters.HypocenterLatitude),
            HypocenterLatitudeMax = RangeMax(filters.HypocenterLatitude),
            StationLongitudeMin = RangeMin(filters.StationLongitude),
            StationLongitudeMax = RangeMax(filters.StationLongitude),
            StationLatitudeMin = RangeMin(filters.StationLatitude),
            StationLatitudeMax = RangeMax(filters.StationLatitude),
            Vs30Min = RangeMin(filters.Vs30),
            Vs30Max = RangeMax(filters.Vs30),
            DepthMin = RangeMin(filters.Depth),
            DepthMax = RangeMax(filters.Depth),
            SamplingRateMin = RangeMin(filters.SamplingRate),
            SamplingRateMax = RangeMax(filters.SamplingRate),
            Subdivision = filters.Subdivision ?? string.Empty,
            StationName = filters.StationName ?? string.Empty,
            State = filters.State ?? string.Empty,
            SoilClass = filters.SoilClass ?? string.Empty,
            FdsnInstrumentType = filters.FdsnInstrumentType ?? string.Empty,
            FdsnProcessingType = filters.FdsnProcessingType ?? string.Empty,
            ProcessingType = ToProcessingType(filters.ProcessingType),
            MagnitudeType = ToMagnitudeType(filters.MagnitudeType),
            EventType = ToEventType(filters.EventType),
        };
    }

    /// <summary>
    /// Returns the minimum only when the range exists and marks it as set. A missing range, or
    /// HasMin false, gives null. A set minimum of 0 comes through as 0, not null.
    /// </summary>
    private static double? RangeMin(MotionManagerServiceDefinition.DoubleRange? range)
        => range?.HasMin == true ? range.Min : null;

    /// <summary>
    /// Same rule for the upper bound, using HasMax.
    /// </summary>
    private static double? RangeMax(MotionManagerServiceDefinition.DoubleRange? range)
        => range?.HasMax == true ? range.Max : null;

    /// <summary>
    /// Unspecified becomes null so that no processing-type filter is set. A numeric value outside
    /// the named members throws InvalidArgument and quotes the value.
    /// </summary>
    internal static eProcessingType? ToProcessingType(MotionManagerServiceDefinition.ProcessingType value)
    {
        return value switch
        {
            MotionManagerServiceDefinition.ProcessingType.Unspecified => null,
            MotionManagerServiceDefinition.ProcessingType.PreProcessed => eProcessingType.preProcessed,
            MotionManagerServiceDefinition.ProcessingType.Manual => eProcessingType.manual,
            MotionManagerServiceDefinition.ProcessingType.SemiAutomated => eProcessingType.semiAutomated,
            MotionManagerServiceDefinition.ProcessingType.FullAutomated => eProcessingType.fullAutomated,
            _ => throw new RpcException(new Status(StatusCode.InvalidArgument, $"Invalid processingType value '{value}'.")),
        };
    }

    /// <summary>
    /// Same pattern as ToProcessingType. The domain members differ in case for Ml and Ms (ML and
    /// MS).
    /// </summary>
    internal static eMagnitudeType? ToMagnitudeType(MotionManagerServiceDefinition.MagnitudeType value)
    {
        return value switch
        {
            MotionManagerServiceDefinition.MagnitudeType.Unspecified => null,
            MotionManagerServiceDefinition.MagnitudeType.Mw => eMagnitudeType.Mw,
            MotionManagerServiceDefinition.MagnitudeType.Ml => eMagnitudeType.ML,
            MotionManagerServiceDefinition.MagnitudeType.Ms => eMagnitudeType.MS,
            MotionManagerServiceDefinition.MagnitudeType.Mb => eMagnitudeType.Mb,
            MotionManagerServiceDefinition.MagnitudeType.U => eMagnitudeType.U,
            _ => throw new RpcException(new Status(StatusCode.InvalidArgument, $"Invalid magnitudeType value '{value}'.")),
        };
    }

    /// <summary>
    /// Same pattern. The domain names use underscores, such as Shallow_crustal, and the wire names
    /// do not.
    /// </summary>
    internal static eEventType? ToEventType(MotionManagerServiceDefinition.EventType value)
    {
        return value switch
        {
            MotionManagerServiceDefinition.EventType.Unspecified => null,
            MotionManagerServiceDefinition.EventType.ShallowCrustal => eEventType.Shallow_crustal,
            MotionManagerServiceDefinition.EventType.Interface => eEventType.Interface,
            MotionManagerServiceDefinition.EventType.Intraslab => eEventType.Intraslab,
            MotionManagerServiceDefinition.EventType.OuterRise => eEventType.Outer_rise,
            MotionManagerServiceDefinition.EventType.Induced => eEventType.Induced,
            MotionManagerServiceDefinition.EventType.Undetermined => eEventType.Undetermined,
            MotionManagerServiceDefinition.EventType.StableContinental => eEventType.Stable_continental,
            _ => throw new RpcException(new Status(StatusCode.InvalidArgument, $"Invalid eventType value '{value}'.")),
        };
    }

    /// <summary>
    /// Parses an optional date filter. Null, empty or whitespace input gives null. The trimmed text
    /// is first parsed in invariant culture, treated as UTC when it has no offset and converted to
    /// UTC when it has one. Only if that fails is exact yyyy-MM-dd tried. The time of day is then
    /// dropped, so a timestamp late in the day at a negative offset lands on the next UTC day.
    /// </summary>
    private static DateTime? ParseOptionalDate(string? value)
    {
        if (string.IsNullOrWhiteSpace(value))
            return null;

        if (DateTime.TryParse(
                value.Trim(),
                CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal,
                out var parsed)
            || DateTime.TryParseExact(
                value.Trim(),
                "yyyy-MM-dd",
                CultureInfo.InvariantCulture,
                DateTimeStyles.None,
                out parsed))
        {
            // .Date keeps the DateTimeKind: Utc from the first parse and Unspecified from the
            // exact-format parse.
            return parsed.Date;
        }

        // Reached only when both parses fail. The message names yyyy-MM-dd as the expected form,
        // even though the first parse also accepts other invariant-culture forms.
        throw new RpcException(new Status(StatusCode.InvalidArgument, $"Invalid date value '{value}'. Use yyyy-MM-dd."));
    }

    /// <summary>
    /// Copies a motion-request record into the wire record. Null strings become empty, numbers are
    /// copied directly, and fields get their wire names, such as EpicentralDis to
    /// EpicentralDistanceKm and JoynerBoorelDis to JoynerBooreDistanceKm.
    /// </summary>
    internal static MotionManagerServiceDefinition.DatabaseRecordInfo ToDatabaseRecordInfo(MotionRequestInfo info)
    {
        ArgumentNullException.ThrowIfNull(info);

        return new MotionManagerServiceDefinition.DatabaseRecordInfo
        {
            Id = info.Id ?? string.Empty,
            TimeSeriesMetadataId = info.TimeSeriesMetadataId ?? string.Empty,
            Database = info.Database ?? string.Empty,
            NetworkCode = info.NetworkCode ?? string.Empty,
            Station = info.Station ?? string.Empty,
            Country = info.Country ?? string.Empty,
            Location = info.Location ?? string.Empty,
            Longitude = info.Longitude,
            Latitude = info.Latitude,
            StartTime = info.StartTime ?? string.Empty,
            EventName = info.EventName ?? string.Empty,
            EventType = info.EventType ?? string.Empty,
            SamplingRate = info.SamplingRate,
            EpicentralDistanceKm = info.EpicentralDis,
            HypocentralDistanceKm = info.HypocentralDis,
            JoynerBooreDistanceKm = info.JoynerBoorelDis,
            RrupKm = info.Rrup,
            RjbKm = info.Rjb,
            MagnitudeType = info.MagnitudeType ?? string.Empty,
            Magnitude = info.Magnitude,
            MaxAccelH1G = info.MaxAccelh1,
            MaxAccelH2G = info.MaxAccelh2,
            MaxVelH1 = info.MaxVelh1,
            MaxVelH2 = info.MaxVelh2,
            MaxAriasH1 = info.MaxAriash1,
            MaxAriasH2 = info.MaxAriash2,
            Vs30 = info.Vs30,
        };
    }

    /// <summary>
    /// The reverse of ToDatabaseRecordInfo, with two additions. A blank database name is replaced
    /// with "GMDB", and the caller's outputFolder is attached. So a round trip of a record with an
    /// empty Database comes back as "GMDB".
    /// </summary>
    internal static MotionRequestInfo ToMotionRequestInfo(
        this MotionManagerServiceDefinition.DatabaseRecordInfo record,
        string outputFolder)
    {
        ArgumentNullException.ThrowIfNull(record);

        return new MotionRequestInfo
        {
            Id = record.Id ?? string.Empty,
            TimeSeriesMetadataId = record.TimeSeriesMetadataId ?? string.Empty,
            Database = string.IsNullOrWhiteSpace(record.Database) ? "GMDB" : record.Database,
            NetworkCode = record.NetworkCode ?? string.Empty,
            Station = record.Station ?? string.Empty,
            Country = record.Country ?? string.Empty,
            Location = record.Location ?? string.Empty,
            Longitude = record.Longitude,
            Latitude = record.Latitude,
            StartTime = record.StartTime ?? string.Empty,
            EventName = record.EventName ?? string.Empty,
            EventType = record.EventType ?? string.Empty,
            SamplingRate = record.SamplingRate,
            EpicentralDis = record.EpicentralDistanceKm,
            HypocentralDis = record.HypocentralDistanceKm,
            JoynerBoorelDis = record.JoynerBooreDistanceKm,
            Rrup = record.RrupKm,
            Rjb = record.RjbKm,
            MagnitudeType = record.MagnitudeType ?? string.Empty,
            Magnitude = record.Magnitude,
            MaxAccelh1 = record.MaxAccelH1G,
            MaxAccelh2 = record.MaxAccelH2G,
            MaxVelh1 = record.MaxVelH1,
            MaxVelh2 = record.MaxVelH2,
            MaxAriash1 = record.MaxAriasH1,
            MaxAriash2 = record.MaxAriasH2,
            Vs30 = record.Vs30,
            outputFolder = outputFolder,
        };
    }

    /// <summary>
    /// Returns exactly one true flag for each of the two layouts. Unspecified or any other value
    /// throws InvalidArgument, so a layout is required.
    /// </summary>
    internal static (bool isAccelerationOnly, bool isTimeAndAccel) ToLayout(MotionManagerServiceDefinition.MotionConvertLayout layout)
    {
        return layout switch
        {
            MotionManagerServiceDefinition.MotionConvertLayout.AccelerationOnly => (true, false),
            MotionManagerServiceDefinition.MotionConvertLayout.TimeAndAcceleration => (false, true),
            _ => throw new RpcException(new Status(StatusCode.InvalidArgument, "layout is required.")),
        };
    }

    /// <summary>
    /// Unlike the layout, an Unspecified delimiter does not throw and falls back to "space". Only
    /// values outside the listed members throw.
    /// </summary>
    internal static string ToDelimiter(MotionManagerServiceDefinition.MotionConvertDelimiter delimiter)
    {
        string symbol = delimiter switch
        {
            MotionManagerServiceDefinition.MotionConvertDelimiter.Unspecified => "space",
            MotionManagerServiceDefinition.MotionConvertDelimiter.Space => "space",
            MotionManagerServiceDefinition.MotionConvertDelimiter.Tab => "tab",
            MotionManagerServiceDefinition.MotionConvertDelimiter.Comma => "comma",
            MotionManagerServiceDefinition.MotionConvertDelimiter.Semicolon => "semi-colon",
            MotionManagerServiceDefinition.MotionConvertDelimiter.Colon => "colon",
            _ => throw new RpcException(new Status(StatusCode.InvalidArgument, "delimiter is required.")),
        };

        // The chosen name is passed to InputMotionUCVM.ConvertToSymbol and its result is returned.
        // The spelled names, including the hyphen in "semi-colon", are what that method receives.
        return InputMotionUCVM.ConvertToSymbol(symbol);
    }

    /// <summary>
    /// Rejects Unspecified with its own check, then maps the wire unit to an engineering unit and
    /// returns that unit's member name as the symbol.
    /// </summary>
    internal static string ToRequiredAccelerationUnit(MotionManagerServiceDefinition.MotionAccelerationUnit unit)
    {
        if (unit == MotionManagerServiceDefinition.MotionAccelerationUnit.Unspecified)
            throw new RpcException(new Status(StatusCode.InvalidArgument, "accelerationUnit is required."));

        var engineeringUnit = ToEngineeringUnit(unit);
        return ToAccelerationUnitSymbol(engineeringUnit);
    }

    /// <summary>
    /// Four wire units map to engineering units. Unspecified and any other value throw with the
    /// same "accelerationUnit is required." message as ToRequiredAccelerationUnit.
    /// </summary>
    internal static AccelerationUnit ToEngineeringUnit(MotionManagerServiceDefinition.MotionAccelerationUnit unit)
    {
        return unit switch
        {
            MotionManagerServiceDefinition.MotionAccelerationUnit.G => AccelerationUnit.StandardGravity,
            MotionManagerServiceDefinition.MotionAccelerationUnit.Mps2 => AccelerationUnit.MeterPerSecondSquared,
            MotionManagerServiceDefinition.MotionAccelerationUnit.Cmps2 => AccelerationUnit.CentimeterPerSecondSquared,
            MotionManagerServiceDefinition.MotionAccelerationUnit.Ftps2 => AccelerationUnit.FootPerSecondSquared,
            _ => throw new RpcException(new Status(StatusCode.InvalidArgument, "accelerationUnit is required.")),
        };
    }

    /// <summary>
    /// The unit's member name is the symbol passed on; renaming an AccelerationUnit member changes
    /// this text.
    /// </summary>
    internal static string ToAccelerationUnitSymbol(AccelerationUnit unit)
    {
        // GetValue returns object, so == here compares references and matches the public field
        // that holds this very instance. If no field holds it, First throws
        // InvalidOperationException, which is not turned into an RpcException.
        return typeof(AccelerationUnit).GetFields().First(f => f.GetValue(null) == unit).Name;
    }

    /// <summary>
    /// A time step is needed only for the acceleration-only layout. For time-and-acceleration the
    /// time column carries the timing, so an empty string is returned and any sent time step is
    /// ignored.
    /// </summary>
    internal static string ToTimeStep(MotionManagerServiceDefinition.ConvertMotionTextRequest request, bool isAccelerationOnly)
    {
        if (!isAccelerationOnly)
            return string.Empty;

        // Throws when the field is absent or SoilLayerHelpers.InvalidDouble rejects its value.
        if (!request.HasTimeStep || SoilLayerHelpers.InvalidDouble(request.TimeStep))
            throw new RpcException(new Status(StatusCode.InvalidArgument, "timeStep is required for acceleration-only layout."));

        // Invariant culture keeps the decimal point fixed: 0.005 is always written as "0.005",
        // never "0,005".
        return request.TimeStep.ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Maps the three known motion view-model types. Any other value becomes Unspecified instead of
    /// throwing, unlike the request-side converters.
    /// </summary>
    public static ResultsServiceDefinition.MotionType ToMotionType(DeepSoilProject.ViewModels.eMotionVMType motionType)
    {
        return motionType switch
        {
            DeepSoilProject.ViewModels.eMotionVMType.Standard => ResultsServiceDefinition.MotionType.Standard,
            DeepSoilProject.ViewModels.eMotionVMType.Complementary_Equivalent_Linear => ResultsServiceDefinition.MotionType.ComplementaryEquivalentLinear,
            DeepSoilProject.ViewModels.eMotionVMType.Complementary_Nonlinear_Total_stress => ResultsServiceDefinition.MotionType.ComplementaryNonlinearTotalStress,
            _ => ResultsServiceDefinition.MotionType.Unspecified
        };
    }

    /// <summary>
    /// Summarises a profile for a listing. LayerCount is the number of soil layers, and the active
    /// flag comes from the caller.
    /// </summary>
    internal static ProfileServiceDefinition.ProfileEntry ToProfileEntry(IProfile profile, bool isActive)
    {
        return new ProfileServiceDefinition.ProfileEntry
        {
            Name = profile.Name ?? string.Empty,
            IsActive = isActive,
            LayerCount = profile.soilLayers.Count,
            TotalThickness = profile.totalThickness
        };
    }

    /// <summary>
    /// Copies a bedrock layer into the profile service's entry. The ID is sent as its ToString text
    /// and a null name becomes empty.
    /// </summary>
    internal static ProfileServiceDefinition.BedrockLayerEntry ToProfileBedrockLayerEntry(IBedrockLayer bedrock)
    {
        return new ProfileServiceDefinition.BedrockLayerEntry
        {
            LayerID = bedrock.ID.ToString(),
            Name = bedrock.Name ?? string.Empty,
            Thickness = bedrock.Thickness
        };
    }

    /// <summary>
    /// Copies a soil layer into the mean-profile service's entry, keeping the layer's own 1-based
    /// index and ID text.
    /// </summary>
    internal static MeanProfileServiceDefinition.SoilLayerEntry ToSoilLayerEntry(ISoilLayer layer)
    {
        return new MeanProfileServiceDefinition.SoilLayerEntry
        {
            LayerID = layer.ID.ToString(),
            Index1Based = layer.Index1Based,
            Name = layer.Name ?? string.Empty,
            Thickness = layer.Thickness
        };
    }

    /// <summary>
    /// Same fields as ToProfileBedrockLayerEntry but builds the mean-profile service's message
    /// type, since the two services define separate entry types.
    /// </summary>
    internal static MeanProfileServiceDefinition.BedrockLayerEntry ToMeanProfileBedrockLayerEntry(IBedrockLayer bedrock)
    {
        return new MeanProfileServiceDefinition.BedrockLayerEntry
        {
            LayerID = bedrock.ID.ToString(),
            Name = bedrock.Name ?? string.Empty,
            Thickness = bedrock.Thickness
        };
    }

    /// <summary>
    /// Copies one strain point of a soil layer's dynamic curves: modulus ratio, damping and
    /// strength.
    /// </summary>
    internal static SoilLayerCurveDataServiceDefinition.SoilLayerDynamicsPoint ToDynamicsPoint(
        DeepSoilFile.SoilLayerDynamics point)
    {
        return new SoilLayerCurveDataServiceDefinition.SoilLayerDynamicsPoint
        {
            Strain = point.Strain,
            Ggmax = point.Ggmax,
            Damping = point.Damping,
            Strength = point.Strength
        };
    }

    /// <summary>
    /// Copies a discrete curve point. Unlike the dynamics point, it has no strength value.
    /// </summary>
    internal static SoilLayerCurveDataServiceDefinition.DiscreteCurvePoint ToDiscretePoint(
        DeepSoilFile.DiscretePoint point)
    {
        return new SoilLayerCurveDataServiceDefinition.DiscreteCurvePoint
        {
            Strain = point.Strain,
            Ggmax = point.Ggmax,
            Damping = point.Damping
        };
    }

    /// <summary>
    /// Copies one depth and value pair of a property that varies with depth.
    /// </summary>
    internal static MeanProfileSoilLayerDataServiceDefinition.VaryWithDepthPoint ToVaryWithDepthPoint(
        DeepSoilFile.VaryWithDepthValue value)
    {
        return new MeanProfileSoilLayerDataServiceDefinition.VaryWithDepthPoint
        {
            Depth = value.Depth,
            Value = value.Value
        };
    }

    /// <summary>
    /// Reads the same SoilLayerDynamics source as ToDynamicsPoint but builds the reference-curve
    /// service's point type.
    /// </summary>
    internal static ReferenceCurveDataServiceDefinition.ReferenceCurvePoint ToReferenceCurvePoint(
        DeepSoilFile.SoilLayerDynamics point)
    {
        return new ReferenceCurveDataServiceDefinition.ReferenceCurvePoint
        {
            Strain = point.Strain,
            Ggmax = point.Ggmax,
            Damping = point.Damping,
            Strength = point.Strength
        };
    }

    /// <summary>
    /// Copies GQ/H fitting limits into a view model. Each bound is paired with its enable flag, and
    /// the bound values are copied even when their flag is false.
    /// </summary>
    internal static FitLimitsVM ToGqHFittingLimits(
        SoilLayerCurveDataServiceDefinition.GqHFittingLimits limits)
    {
        return new FitLimitsVM
        {
            enableModulusMin = limits.EnableModulusMin,
            modulusMin = limits.ModulusMin,
            enableModulusMax = limits.EnableModulusMax,
            modulusMax = limits.ModulusMax,
            enableStrengthMin = limits.EnableStrengthMin,
            strengthMin = limits.StrengthMin,
            enableDampMin = limits.EnableDampMin,
            dampMin = limits.DampMin,
            enableDampMax = limits.EnableDampMax,
            dampMax = limits.DampMax,
            enableFixTheta3 = limits.EnableFixTheta3,
            fixTheta3 = limits.FixTheta3
        };
    }

    /// <summary>
    /// Summarises a compute batch as a scripting result. Cancellation is checked first, so a
    /// cancelled batch reports failure even if some motions finished. With at least one success,
    /// the first flag is true and the second mirrors ErrorTracker.HasErrors, with the error summary
    /// as the message. With no success, both flags are false and the message is the summary or
    /// "Unknown error during compute.".
    /// </summary>
    internal static RunComputeScriptingResult ToRunComputeScriptingResult(DeepSoilProject.Results.ComputeBatchResult batchResult)
    {
        if (batchResult.WasCancelled)
            return new RunComputeScriptingResult(false, false, "Compute was cancelled.");

        if (batchResult.AtLeastOneSuccess)
        {
            // A fully clean run gets an empty message. Only a run with tracked errors gets a
            // summary, prefixed with the partial-success heading.
            string partialSuccessMessage = batchResult.ErrorTracker.HasErrors
                ? batchResult.ErrorTracker.GetSummary("Some errors occurred while computing motion results:")
                : string.Empty;

            return new RunComputeScriptingResult(true, batchResult.ErrorTracker.HasErrors, partialSuccessMessage);
        }

        // The "Compute failed:" summary is used when errors were tracked. With no tracked errors
        // the fixed text explains the failure instead.
        string? failureMessage = batchResult.ErrorTracker.HasErrors
            ? batchResult.ErrorTracker.GetSummary("Compute failed:")
            : "Unknown error during compute.";

        return new RunComputeScriptingResult(false, false, failureMessage);
    }
}
