/*
 * Answers result queries for a saved project. It resolves a profile, a compute motion and an
 * optional layer from caller-supplied names, checks that the needed settings and result files
 * exist, reads rows through a freshly built IndividualProfileResultsProvider, and reshapes them
 * into column-oriented DataTables with unit labels. Each public query runs in the same order:
 * argument validation, ResolveContext, the Ensure checks, LoadProvider, data extraction, then a
 * To*Table conversion that ends in BuildDataTable. Failures surface as RpcException with NotFound,
 * InvalidArgument or FailedPrecondition status. Nothing is cached between calls, but every motion
 * lookup rewrites the project's engine motion list as a side effect.
 */
using DeepSoilFile;
using DeepSoilProject.Results;
using DeepSoilProject.ViewModels;
using DeepSoilProject.ViewModels.Motions;
using Grpc.Core;

namespace DeepSoilProject.Scripting;

internal static class ScriptingProfileResultsLoader
{
    /// <summary>
    /// Bundles what ResolveContext has already validated, so the Ensure checks and LoadProvider can
    /// work on one resolved profile, motion and layer without repeating lookups or error handling.
    /// </summary>
    private sealed class LoadContext
    {
        /// <summary>
        /// Must have a non-blank FileName by the time it lands here, because every result file path
        /// is derived from the project's result directory provider.
        /// </summary>
        public required Project Project { get; init; }
        public required IProfile Profile { get; init; }
        /// <summary>
        /// Taken from the engine's compute motion list rather than the raw selection, so it can be
        /// a complementary motion whose SourceMotion drives file paths.
        /// </summary>
        public required IMotion Motion { get; init; }
        /// <summary>
        /// Null when the query is profile-level; set only after ResolveContext has parsed the GUID
        /// and found a matching soil or top-of-rock layer.
        /// </summary>
        public Guid? LayerGuid { get; init; }
    }

    /// <summary>
    /// Pairs the provider with the layer wrapper it was built for, so callers can pass that same
    /// wrapper back into the provider's per-layer getters.
    /// </summary>
    private sealed class LoadedProvider
    {
        public required IndividualProfileResultsProvider Provider { get; init; }
        /// <summary>
        /// Null for profile-level loads, where callers either ignore the layer or pass it to
        /// getters that take only the motion.
        /// </summary>
        public ISelectableLayer? TargetLayer { get; init; }
    }

    /// <summary>
    /// Soil layers come first in profile order, then the top-of-rock entry if it qualifies, so the
    /// listed IDs are exactly the ones the layer queries accept.
    /// </summary>
    public static IReadOnlyList<ScriptingResultLayerEntry> GetResultLayers(Project project, string profileName)
    {
        // Only checks the name; unlike the table queries, this does not require a saved project
        // file because no result files are read.
        ValidateRequired(profileName, "Profile name is required.");

        var profile = SoilLayerScriptingResolver.FindProfile(project, profileName)
            ?? throw new RpcException(new Status(StatusCode.NotFound, $"Profile '{profileName}' was not found."));

        var entries = new List<ScriptingResultLayerEntry>();
        // Layers without wantResultOutput are left out even though ResolveContext would still
        // accept their IDs; later file or data checks then decide whether anything comes back.
        foreach (var layer in profile.soilLayers.Where(layer => layer.wantResultOutput))
        {
            entries.Add(new ScriptingResultLayerEntry
            {
                LayerId = layer.ID.ToString(),
                Index1Based = layer.Index1Based,
                Name = layer.Name ?? string.Empty,
                IsTopOfRock = false,
            });
        }

        // Added after the soil layers using the bedrock layer's own ID, which IsTopOfRockLayerId
        // and FindSelectableLayer recognise later.
        if (ShouldIncludeTopOfRockInResults(profile, project.projectSettings))
        {
            entries.Add(new ScriptingResultLayerEntry
            {
                LayerId = profile.bedrockLayer.ID.ToString(),
                Index1Based = profile.bedrockLayer.Index1Based,
                Name = ResultsViewVM.bedrockLayerName,
                IsTopOfRock = true,
            });
        }

        return entries;
    }

    /// <summary>
    /// Lists the motions a result query can name. Complementary motions also report the motion they
    /// were derived from, and that source motion determines which result directory is read.
    /// </summary>
    public static IReadOnlyList<ScriptingResultMotionEntry> GetResultMotions(Project project)
    {
        return GetComputeSelectedMotions(project).Select(motion => new ScriptingResultMotionEntry
        {
            MotionName = motion.Name ?? string.Empty,
            MotionType = motion.Type,
            SourceMotionName = GetSourceMotionName(motion),
        }).ToList();
    }

    /// <summary>
    /// All three conditions must hold. For example, with deconvolution bedrock output on, a
    /// per-layer output setting, and output layers 1 and 3, the last output layer is 3 rather than
    /// the first soil layer, so top of rock is included. If layer 1 were the only output layer, it
    /// would be excluded.
    /// </summary>
    public static bool ShouldIncludeTopOfRockInResults(IProfile profile, IProjectSettings settings)
    {
        return settings.bedrockOutputDeconvolution
            && settings.layerOutputSetting != eLayerOutputSetting.SURFACE_ONLY
            && profile.soilLayers.Last(layer => layer.wantResultOutput) != profile.soilLayers.FirstOrDefault();
    }

    /// <summary>
    /// Compares only against the bedrock layer, so a soil layer GUID always yields false.
    /// </summary>
    public static bool IsTopOfRockLayerId(IProfile profile, Guid layerId)
    {
        return profile.bedrockLayer.ID == layerId;
    }

    /// <summary>
    /// Per-layer time history. The layer is mandatory, so EnsureResultOutputsExist takes the
    /// layer-aware path, including deconvolution file checks and the top-of-rock permission check.
    /// </summary>
    public static ScriptingProfileResultsLoadResult GetLayerTimeHistoryTable(Project project, string profileName, string motionName, string layerId)
    {
        ValidateRequired(profileName, "Profile name is required.");
        ValidateRequired(motionName, "Motion name is required.");
        ValidateRequired(layerId, "layerID is required.");

        var context = ResolveContext(project, profileName, motionName, layerId, requireLayer: true);
        EnsureResultOutputsExist(context);
        // The provider gets a new wrapper for the layer, and the same wrapper object is passed to
        // TryGetTimeHistoryData so the lookup matches the provider's layer list.
        var load = LoadProvider(context, includeLayer: true);

        // A successful read that returns zero rows is treated the same as a failed read and
        // reported as NotFound.
        if (!load.Provider.TryGetTimeHistoryData(context.Motion, load.TargetLayer!, out var rows) || rows.Count == 0)
        {
            throw new RpcException(new Status(StatusCode.NotFound, $"Time history data was not found for profile '{profileName}', motion '{motionName}', and layer '{layerId}'."));
        }

        // Optional columns depend only on project settings and motion type, not on the rows
        // returned. The flags must match what the provider populated, or the extra columns carry
        // whatever the rows hold.
        var includePwp = ShouldIncludePwp(context);
        var includeEffectiveVerticalStress = ShouldIncludeEffectiveVerticalStress(context);

        return new ScriptingProfileResultsLoadResult
        {
            Table = ToTimeHistoryTable(rows, includePwp, includeEffectiveVerticalStress, context.Project.units),
        };
    }

    /// <summary>
    /// Depth-wise summary table for one motion across the whole profile, with no layer argument.
    /// </summary>
    public static ScriptingProfileResultsLoadResult GetProfileResultsTable(Project project, string profileName, string motionName)
    {
        ValidateRequired(profileName, "Profile name is required.");
        ValidateRequired(motionName, "Motion name is required.");

        var context = ResolveContext(project, profileName, motionName, null, requireLayer: false);
        // Runs before EnsureResultOutputsExist on purpose. A deconvolution profile without a layer
        // would otherwise fail there with a less specific "Layer is required" message.
        EnsureProfileResultsSupported(context.Profile);
        EnsureResultOutputsExist(context);
        var provider = LoadProvider(context, includeLayer: false).Provider;
        if (!provider.TryGetProfileData(context.Motion, out var rows) || rows.Count == 0)
        {
            throw new RpcException(new Status(StatusCode.NotFound, $"Profile result data was not found for profile '{profileName}' and motion '{motionName}'."));
        }

        var includePwp = ShouldIncludePwp(context);
        return new ScriptingProfileResultsLoadResult
        {
            Table = ToProfileTable(rows, includePwp, context.Project.units),
        };
    }

    /// <summary>
    /// Strain convergence reads its own file, so it replaces EnsureResultOutputsExist with a
    /// convergence-specific file check and skips the result database check.
    /// </summary>
    public static ScriptingProfileResultsLoadResult GetStrainConvergenceTable(Project project, string profileName, string motionName)
    {
        ValidateRequired(profileName, "Profile name is required.");
        ValidateRequired(motionName, "Motion name is required.");

        var context = ResolveContext(project, profileName, motionName, null, requireLayer: false);
        EnsureProfileResultsSupported(context.Profile);
        EnsureStrainConvergenceSupported(context);
        var provider = LoadProvider(context, includeLayer: false).Provider;
        var rows = provider.GetStrainConvergenceData(context.Motion);
        // Rejects the case where every iteration row is empty as well as an empty list. Otherwise
        // ToStrainConvergenceTable would build an iteration column with no strain columns.
        if (rows.Count == 0 || rows.All(row => row.Count == 0))
        {
            throw new RpcException(new Status(StatusCode.NotFound, $"Strain convergence data was not found for profile '{profileName}' and motion '{motionName}'."));
        }

        return new ScriptingProfileResultsLoadResult
        {
            Table = ToStrainConvergenceTable(rows),
        };
    }

    /// <summary>
    /// Because deconvolution profiles are already rejected and no layer is involved, checking the
    /// result database directly covers what EnsureResultOutputsExist would check on this path.
    /// </summary>
    public static ScriptingProfileResultsLoadResult GetRealTimeDisplacementTable(Project project, string profileName, string motionName)
    {
        ValidateRequired(profileName, "Profile name is required.");
        ValidateRequired(motionName, "Motion name is required.");

        var context = ResolveContext(project, profileName, motionName, null, requireLayer: false);
        EnsureProfileResultsSupported(context.Profile);
        EnsureRealTimeDisplacementSupported(context);
        EnsureResultDatabaseExists(context);
        var provider = LoadProvider(context, includeLayer: false).Provider;
        var rows = provider.GetRealTimeDisplacementData(context.Motion);
        if (rows.Count == 0)
        {
            throw new RpcException(new Status(StatusCode.NotFound, $"Real-time displacement data was not found for profile '{profileName}' and motion '{motionName}'."));
        }

        return new ScriptingProfileResultsLoadResult
        {
            Table = ToRealTimeDisplacementTable(rows, context.Project.units),
        };
    }

    /// <summary>
    /// Handles both per-layer time series and depth-wise profile series. The kind decides whether a
    /// layer ID must be present or must be absent.
    /// </summary>
    public static ScriptingProfileResultsLoadResult GetResultSeries(Project project, string profileName, string motionName, ResultsServiceDefinition.ResultSeriesKind kind, string layerId)
    {
        ValidateRequired(profileName, "Profile name is required.");
        ValidateRequired(motionName, "Motion name is required.");
        ValidateResultSeriesKind(kind);
        // Runs before any project lookup, so a layer ID that does not fit the kind fails as
        // InvalidArgument even for an unknown profile.
        ValidateKindLayerId(kind, layerId);

        var requireLayer = RequiresLayer(kind);
        var context = ResolveContext(project, profileName, motionName, layerId, requireLayer);
        // Only depth-wise kinds are blocked on deconvolution profiles; per-layer kinds reach the
        // deconvolution file checks in EnsureResultOutputsExist.
        if (!requireLayer)
        {
            EnsureProfileResultsSupported(context.Profile);
        }

        if (kind == ResultsServiceDefinition.ResultSeriesKind.ResultSeriesEffectiveVerticalStress)
        {
            EnsureEffectiveVerticalStressSeriesSupported(context);
        }

        EnsureResultOutputsExist(context);
        // requireLayer doubles as includeLayer. For depth-wise kinds TargetLayer is null, and
        // ExtractSeries does not pass the layer to the getters for those kinds.
        var load = LoadProvider(context, requireLayer);
        var series = ExtractSeries(load.Provider, context.Motion, kind, load.TargetLayer!);
        if (series.Count == 0)
        {
            throw new RpcException(new Status(StatusCode.NotFound, $"Result series '{kind}' was not found for profile '{profileName}' and motion '{motionName}'."));
        }

        return new ScriptingProfileResultsLoadResult
        {
            Table = ToSeriesTable(series, kind, context.Project.units),
        };
    }

    /// <summary>
    /// Columns are built in parallel with units and data, one DataColumn per name. Acceleration is
    /// in g and arias, strain, stress and pwp carry no unit label.
    /// </summary>
    internal static ResultsServiceDefinition.DataTable ToTimeHistoryTable(IList<TimeHistoryData> rows, bool includePwp, bool includeEffectiveVerticalStress, IProvideUnits units)
    {
        var columns = new List<string> { "time", "accel", "vel", "disp", "arias", "strain", "stress" };
        // Seven entries, matching the seven fixed columns, so BuildDataTable's count check holds
        // before the optional columns are appended.
        var units_ = new List<string> { units.TimeString, "g", units.VelocityString, units.length.Unit.ToString(), string.Empty, string.Empty, string.Empty };
        if (includePwp)
        {
            columns.Add("pwp");
            units_.Add(string.Empty);
        }

        if (includeEffectiveVerticalStress)
        {
            columns.Add("effectiveVerticalStress");
            units_.Add(units.pressure.Unit.ToString());
        }

        var data = columns.Select(_ => new ResultsServiceDefinition.DataColumn()).ToList();
        foreach (var row in rows)
        {
            data[0].Values.Add(row.Time);
            data[1].Values.Add(row.Accel);
            data[2].Values.Add(row.Vel);
            data[3].Values.Add(row.Disp);
            data[4].Values.Add(row.Arias);
            data[5].Values.Add(row.Strain);
            data[6].Values.Add(row.Stress);
            // Optional columns are filled through a running index so their position follows the
            // flags. With pwp off and vertical stress on, vertical stress lands in column 7; with
            // both on, pwp is column 7 and vertical stress column 8.
            var index = 7;
            if (includePwp)
            {
                data[index++].Values.Add(row.PWP);
            }

            if (includeEffectiveVerticalStress)
            {
                data[index++].Values.Add(row.EffectiveVerticalStress);
            }
        }

        return BuildDataTable(columns, units_, data);
    }

    /// <summary>
    /// Nine fixed depth columns, plus maxPWPRatio at position 9 when pore pressure is included; the
    /// units list mirrors that order.
    /// </summary>
    internal static ResultsServiceDefinition.DataTable ToProfileTable(IList<ProfileData> rows, bool includePwp, IProvideUnits units)
    {
        var columns = new List<string> { "depthLayerTop", "pgaTotal", "minDispRelative", "maxDispRelative", "depthLayerMid", "initialEffectiveStress", "maxStrain", "maxStressRatio", "maxAbsDisp" };
        var units_ = new List<string> {
            units.length.Unit.ToString(), "g", units.length.Unit.ToString(), units.length.Unit.ToString(), units.length.Unit.ToString(),
            units.pressure.Unit.ToString(), string.Empty, string.Empty, units.length.Unit.ToString()
        };
        if (includePwp)
        {
            columns.Add("maxPWPRatio");
            units_.Add(string.Empty);
        }

        var data = columns.Select(_ => new ResultsServiceDefinition.DataColumn()).ToList();
        foreach (var row in rows)
        {
            data[0].Values.Add(row.DepthLayerTop);
            data[1].Values.Add(row.PGATotal);
            data[2].Values.Add(row.MinDispRelative);
            data[3].Values.Add(row.MaxDispRelative);
            data[4].Values.Add(row.DepthLayerMid);
            data[5].Values.Add(row.InitialEffectiveStress);
            data[6].Values.Add(row.MaxStrain);
            data[7].Values.Add(row.MaxStressRatio);
            data[8].Values.Add(row.MaxAbsDisp);
            if (includePwp)
            {
                data[9].Values.Add(row.MaxPWPRatio);
            }
        }

        return BuildDataTable(columns, units_, data);
    }

    /// <summary>
    /// Each input row is one iteration with one strain value per layer; the output table is
    /// transposed into one column per layer.
    /// </summary>
    internal static ResultsServiceDefinition.DataTable ToStrainConvergenceTable(IList<List<double>> rows)
    {
        // An empty input produces a table with no columns and RowCount 0 rather than a lone
        // iteration column.
        if (rows.Count == 0)
        {
            return BuildDataTable(Array.Empty<string>(), Array.Empty<string>(), Array.Empty<ResultsServiceDefinition.DataColumn>());
        }

        // The width is taken from the longest row. For rows [[0.1, 0.2], [0.3]], the columns are
        // iteration, strainLayer1 and strainLayer2; the second row's strainLayer2 is padded with
        // 0.0 so every column has the same length.
        var maxStrainColumns = rows.Max(row => row.Count);
        var columns = new List<string> { "iteration" };
        var units = new List<string> { string.Empty };
        for (var layerIndex = 1; layerIndex <= maxStrainColumns; layerIndex++)
        {
            columns.Add($"strainLayer{layerIndex}");
            units.Add(string.Empty);
        }

        var data = columns.Select(_ => new ResultsServiceDefinition.DataColumn()).ToList();
        for (var i = 0; i < rows.Count; i++)
        {
            // Iteration numbers are 1-based and stored as doubles like every other value, so row i
            // = 0 becomes 1.
            data[0].Values.Add(i + 1);
            var values = rows[i];
            for (var layerIndex = 0; layerIndex < maxStrainColumns; layerIndex++)
            {
                var value = layerIndex < values.Count ? values[layerIndex] : 0.0;
                data[layerIndex + 1].Values.Add(value);
            }
        }

        return BuildDataTable(columns, units, data);
    }

    /// <summary>
    /// Same transpose-and-pad scheme as strain convergence: one time column, then one displacement
    /// column per layer, sized by the row with the most layers and padded with 0.0.
    /// </summary>
    internal static ResultsServiceDefinition.DataTable ToRealTimeDisplacementTable(IList<IRealTimeDisplacementChartData> rows, IProvideUnits units)
    {
        if (rows.Count == 0)
        {
            return BuildDataTable(Array.Empty<string>(), Array.Empty<string>(), Array.Empty<ResultsServiceDefinition.DataColumn>());
        }

        var maxLayers = rows.Max(row => row.Displacements.Count);
        var columns = new List<string> { "time" };
        var units_ = new List<string> { units.TimeString };
        for (var layerIndex = 1; layerIndex <= maxLayers; layerIndex++)
        {
            columns.Add($"dispLayer{layerIndex}");
            units_.Add(units.length.Unit.ToString());
        }

        var data = columns.Select(_ => new ResultsServiceDefinition.DataColumn()).ToList();
        foreach (var row in rows)
        {
            data[0].Values.Add(row.Time);
            for (var layerIndex = 0; layerIndex < maxLayers; layerIndex++)
            {
                var value = layerIndex < row.Displacements.Count ? row.Displacements[layerIndex] : 0.0;
                data[layerIndex + 1].Values.Add(value);
            }
        }

        return BuildDataTable(columns, units_, data);
    }

    /// <summary>
    /// Always exactly two columns, with x taken from each point's Argument and y from its Value.
    /// The labels and units come from the same kind-keyed table used to choose the getter.
    /// </summary>
    internal static ResultsServiceDefinition.DataTable ToSeriesTable(IList<ChartDoubleData> series, ResultsServiceDefinition.ResultSeriesKind kind, IProvideUnits units)
    {
        var (xName, yName, xUnits, yUnits) = GetSeriesColumnMetadata(kind, units);
        var xColumn = new ResultsServiceDefinition.DataColumn();
        var yColumn = new ResultsServiceDefinition.DataColumn();
        foreach (var point in series)
        {
            xColumn.Values.Add(point.Argument);
            yColumn.Values.Add(point.Value);
        }

        return BuildDataTable(new[] { xName, yName }, new[] { xUnits, yUnits }, new[] { xColumn, yColumn });
    }

    /// <summary>
    /// Whitespace counts as absent. A per-layer kind with a blank ID, or a depth-wise kind with any
    /// non-blank ID, is rejected, so callers cannot pass a layer that would be silently ignored.
    /// </summary>
    internal static void ValidateKindLayerId(ResultsServiceDefinition.ResultSeriesKind kind, string? layerId)
    {
        var requiresLayer = RequiresLayer(kind);
        var hasLayer = !string.IsNullOrWhiteSpace(layerId);
        if (requiresLayer && !hasLayer)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, $"layerID is required for result series kind '{kind}'."));
        }

        if (!requiresLayer && hasLayer)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, $"layerID must be empty for profile result series kind '{kind}'."));
        }
    }

    /// <summary>
    /// Time-history kinds and the spectra kinds take the layer. Depth-wise kinds take only the
    /// motion, so a null layer is harmless there. Any kind without an arm, including Unspecified,
    /// becomes InvalidArgument.
    /// </summary>
    internal static IList<ChartDoubleData> ExtractSeries(IndividualProfileResultsProvider provider, IMotion motion, ResultsServiceDefinition.ResultSeriesKind kind, ISelectableLayer layer)
    {
        return kind switch
        {
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesAcceleration => provider.GetAccelerationData(motion, layer),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesVelocity => provider.GetVelocityData(motion, layer),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesDisplacement => provider.GetDisplacementData(motion, layer),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesArias => provider.GetAriasData(motion, layer),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesShearStrain => provider.GetShearStrainData(motion, layer),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesShearStressRatio => provider.GetShearStressRatioData(motion, layer),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesPwpRatio => provider.GetPWPRatioData(motion, layer),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesResponseSpectra => provider.GetRSData(motion, layer),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesFas => provider.GetFASData(motion, layer),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesFasRatio => provider.GetFASRatioData(motion, layer),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesPga => provider.GetPGAData(motion),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesPgd => provider.GetPGDData(motion),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesMaxStrain => provider.GetMaxStrainData(motion),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesMaxStress => provider.GetMaxStressData(motion),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesMaxPwpRatio => provider.GetMaxPWPRatioData(motion),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesEffectiveStress => provider.GetEfectiveStressData(motion),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesMobilizedStress => provider.GetMobilizedStressData(motion),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesNormalizedStress => provider.GetNormalizedStressData(motion),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesMobilizedFrictionAngle => provider.GetMobilizedFrictionAngleData(motion),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesEffectiveVerticalStress => provider.GetEffectiveVerticalStressHistoryData(motion, layer),
            _ => throw new RpcException(new Status(StatusCode.InvalidArgument, $"Result series kind '{kind}' is not supported.")),
        };
    }

    /// <summary>
    /// Checks run in this order: saved file path, profile, motion, then layer. The first failure
    /// decides the status code the caller sees.
    /// </summary>
    private static LoadContext ResolveContext(Project project, string profileName, string motionName, string? layerId, bool requireLayer)
    {
        // Result directories are derived from the project file, so an unsaved project cannot
        // locate any results.
        if (string.IsNullOrWhiteSpace(project.FileName))
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition, ScriptingServiceErrors.FailedPrecondition("Project has no file path. Use SaveAs with a file path before querying results.")));
        }

        var profile = SoilLayerScriptingResolver.FindProfile(project, profileName)
            ?? throw new RpcException(new Status(StatusCode.NotFound, $"Profile '{profileName}' was not found."));
        // Matching is case-insensitive against the engine's compute list, so "motion1" finds
        // "Motion1". If two motions differ only by case, the first in list order wins.
        var motion = GetComputeSelectedMotions(project)
            .FirstOrDefault(m => string.Equals(m.Name, motionName, StringComparison.OrdinalIgnoreCase))
            ?? throw new RpcException(new Status(StatusCode.NotFound, $"Motion '{motionName}' was not found in the compute motion set. Use ResultsService.ListResultMotions to list available result motion names."));

        Guid? layerGuid = null;
        // When no layer is required, layerId is never parsed and LayerGuid stays null, even if the
        // caller passed a value.
        if (requireLayer)
        {
            if (!Guid.TryParse(layerId, out var guid))
            {
                throw new RpcException(new Status(StatusCode.InvalidArgument, "layerID must be a valid GUID."));
            }

            // The returned wrapper is discarded here; LoadProvider and the deconvolution check
            // build their own from the stored GUID.
            if (FindSelectableLayer(profile, guid) == null)
            {
                throw new RpcException(new Status(StatusCode.NotFound,
                    $"Layer '{layerId}' was not found in profile '{profileName}'. " +
                    "Use ProfileService.ListSoilLayers for soil layer IDs, ProfileService.GetBedrockLayer for the top of rock layer, or ResultsService.ListResultLayers for result-queryable layers."));
            }

            layerGuid = guid;
        }

        return new LoadContext
        {
            Project = project,
            Profile = profile,
            Motion = motion,
            LayerGuid = layerGuid,
        };
    }

    /// <summary>
    /// Builds a new provider for exactly one motion and at most one layer. It also creates a new
    /// database reader, shared with the FEM reader, and a new error tracker, so no reader state
    /// carries over between requests.
    /// </summary>
    private static LoadedProvider LoadProvider(LoadContext context, bool includeLayer)
    {
        ISelectableLayer? targetLayer = null;
        IList<ISelectableLayer> layers;
        if (includeLayer)
        {
            // LayerGuid is guaranteed when includeLayer is true because callers pass the same flag
            // they used for requireLayer in ResolveContext.
            targetLayer = FindSelectableLayer(context.Profile, context.LayerGuid!.Value)
                ?? throw new RpcException(new Status(StatusCode.NotFound, "Layer could not be resolved."));
            layers = new List<ISelectableLayer> { targetLayer };
        }
        else
        {
            // Profile-level loads pass an empty layer list, since depth-wise getters do not need
            // per-layer data.
            layers = new List<ISelectableLayer>();
        }
        var resultReader = new DatabaseResultReader();
        var provider = ResultsViewVM.GetProfileResults(
            context.Profile,
            new List<IMotion> { context.Motion },
            layers,
            context.Project.projectSettings,
            context.Project.motionProvider,
            context.Project.ProfileResultDirectoryProvider,
            resultReader,
            new FEMResultReader(resultReader),
            new ResultsErrorTracker());
        return new LoadedProvider
        {
            Provider = provider,
            TargetLayer = targetLayer,
        };
    }

    /// <summary>
    /// Soil layers are searched first, then the bedrock layer, which is labelled with the shared
    /// top-of-rock name. Each call returns a new wrapper object.
    /// </summary>
    private static ISelectableLayer? FindSelectableLayer(IProfile profile, Guid layerId)
    {
        var soilLayer = SoilLayerScriptingResolver.FindSoilLayer(profile, layerId);
        if (soilLayer != null)
        {
            return new SelectableLayerVM(soilLayer);
        }

        if (profile.bedrockLayer.ID == layerId)
        {
            return new SelectableLayerVM(profile.bedrockLayer, ResultsViewVM.bedrockLayerName);
        }

        return null;
    }

    /// <summary>
    /// The bedrock layer's Deconvolution flag marks the whole profile as a deconvolution profile,
    /// which has only per-layer result files and no profile-wide tables.
    /// </summary>
    private static void EnsureProfileResultsSupported(IProfile profile)
    {
        if (profile.bedrockLayer.Deconvolution)
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition, "Profile-level result tables and series are not available for deconvolution profiles."));
        }
    }

    private static void EnsureStrainConvergenceSupported(LoadContext context)
    {
        // Membership is decided by name, case-insensitively, against the equivalent-linear subset
        // of the compute motions built from current settings.
        var motions = ResultsViewVM.GetELMotions(GetComputeSelectedMotions(context.Project), context.Project.projectSettings);
        var isConvergenceMotion = motions.Any(m => string.Equals(m.Name, context.Motion.Name, StringComparison.OrdinalIgnoreCase));
        if (!isConvergenceMotion)
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition, $"Strain convergence data is only available for equivalent-linear analysis motions. Motion '{context.Motion.Name}' is not in the convergence motion set."));
        }

        // The file path is keyed by the directory motion, which for a complementary motion is its
        // source motion, so the check looks in the folder compute wrote to.
        var directoryMotion = GetDirectoryMotionForPaths(context);
        var convergencePath = context.Project.ProfileResultDirectoryProvider.GetStrainConvergenceFilePath(context.Profile, directoryMotion);
        if (!System.IO.File.Exists(convergencePath))
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition, $"Strain convergence file was not found at '{convergencePath}'. Run compute before querying strain convergence data."));
        }
    }

    /// <summary>
    /// Only the setting is checked here; the caller follows up with its own database existence
    /// check.
    /// </summary>
    private static void EnsureRealTimeDisplacementSupported(LoadContext context)
    {
        if (!context.Project.projectSettings.displacementAnimation)
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition, "Real-time displacement data requires the displacement animation project setting to be enabled."));
        }
    }

    private static void EnsureEffectiveVerticalStressSeriesSupported(LoadContext context)
    {
        if (context.Project.projectSettings.solverType != SolverType.FiniteElementMethod)
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition, "Effective vertical stress time history is only available for finite element analysis."));
        }
    }

    private static void EnsureResultOutputsExist(LoadContext context)
    {
        // Permission is checked before any file test, so a disallowed top-of-rock query reports
        // the settings problem instead of a missing file.
        if (context.LayerGuid is { } layerGuid)
        {
            EnsureTopOfRockLayerQueryAllowed(context.Profile, context.Project.projectSettings, layerGuid);
        }

        // Deconvolution profiles store per-layer motion and transfer-function files instead of a
        // result database, so the database check is skipped for them.
        if (context.Profile.bedrockLayer.Deconvolution)
        {
            EnsureDeconvolutionResultFilesExist(context);
            return;
        }

        EnsureResultDatabaseExists(context);

        // Top of rock on a regular profile needs the bedrock motion file in addition to the
        // database, because that layer's motion is read from it.
        if (context.LayerGuid is { } qualifyingLayerGuid && IsTopOfRockLayerId(context.Profile, qualifyingLayerGuid))
        {
            var directoryMotion = GetDirectoryMotionForPaths(context);
            var bedrockMotionPath = context.Project.ProfileResultDirectoryProvider.GetDeconvolutionBedrockMotionFilePath(context.Profile, directoryMotion);
            if (!System.IO.File.Exists(bedrockMotionPath))
            {
                throw new RpcException(new Status(StatusCode.FailedPrecondition, $"Top of rock motion file was not found at '{bedrockMotionPath}'. Run compute before querying result data."));
            }
        }
    }

    /// <summary>
    /// A no-op for soil layers. For the bedrock layer it applies the same rule GetResultLayers
    /// uses, so only listed layers can be queried.
    /// </summary>
    private static void EnsureTopOfRockLayerQueryAllowed(IProfile profile, IProjectSettings settings, Guid layerId)
    {
        if (!IsTopOfRockLayerId(profile, layerId))
        {
            return;
        }

        if (!ShouldIncludeTopOfRockInResults(profile, settings))
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition, "Top of rock layer results require bedrockOutputDeconvolution with a non-surface-only layer output setting."));
        }
    }

    /// <summary>
    /// Both the motion file and the transfer-function file must exist, for either the bedrock or
    /// the selected soil layer. A missing layer fails here, which is why profile-level queries
    /// reject deconvolution profiles first.
    /// </summary>
    private static void EnsureDeconvolutionResultFilesExist(LoadContext context)
    {
        if (context.LayerGuid is not { } layerGuid)
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition, "Layer is required for deconvolution result queries."));
        }

        var layer = FindSelectableLayer(context.Profile, layerGuid)
            ?? throw new RpcException(new Status(StatusCode.NotFound, "Layer could not be resolved."));

        var directoryMotion = GetDirectoryMotionForPaths(context);
        var settings = context.Project.projectSettings;
        // The layer counts as top of rock only when deconvolution bedrock output is on. Otherwise
        // a bedrock layer falls through to the indexed per-layer file names using its own
        // Index1Based.
        var isTopOfRock = settings.bedrockOutputDeconvolution && layer.Layer is IBedrockLayer;

        string motionPath;
        string tfPath;
        if (isTopOfRock)
        {
            motionPath = context.Project.ProfileResultDirectoryProvider.GetDeconvolutionBedrockMotionFilePath(context.Profile, directoryMotion);
            tfPath = context.Project.ProfileResultDirectoryProvider.GetDeconvolutionBedrockFASTransferFunctionFilePath(context.Profile, directoryMotion);
        }
        else
        {
            var layerIndex = layer.Layer.Index1Based;
            motionPath = context.Project.ProfileResultDirectoryProvider.GetDeconvolutionLayerMotionFilePath(context.Profile, directoryMotion, layerIndex);
            tfPath = context.Project.ProfileResultDirectoryProvider.GetDeconvolutionLayerFASTransferFunctionFilePath(context.Profile, directoryMotion, layerIndex);
        }

        if (!System.IO.File.Exists(motionPath) || !System.IO.File.Exists(tfPath))
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition, $"Deconvolution result files were not found for profile '{context.Profile.Name}' and motion '{context.Motion.Name}'. Run compute before querying result data."));
        }
    }

    /// <summary>
    /// Chooses one of three databases. A complementary equivalent-linear motion uses the
    /// complementary database, a motion that uses the FEM primary database uses the FEM one, and
    /// every other motion uses the standard one. Checks run in that order, so the complementary
    /// case wins even if the FEM rule would also match.
    /// </summary>
    private static void EnsureResultDatabaseExists(LoadContext context)
    {
        var directoryMotion = GetDirectoryMotionForPaths(context);
        string dbPath;
        if (context.Motion.Type == eMotionVMType.Complementary_Equivalent_Linear)
        {
            dbPath = context.Project.ProfileResultDirectoryProvider.GetComplementaryResultDatabasePath(context.Profile, directoryMotion);
        }
        else if (ResultsServiceImpl.UsesFemPrimaryResultDatabase(context.Project.projectSettings, context.Motion))
        {
            dbPath = context.Project.ProfileResultDirectoryProvider.GetFEMResultDatabaseFilePath(context.Profile, directoryMotion);
        }
        else
        {
            dbPath = context.Project.ProfileResultDirectoryProvider.GetResultDatabaseFilePath(context.Profile, directoryMotion);
        }

        if (!System.IO.File.Exists(dbPath))
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition, $"Result database was not found at '{dbPath}'. Run compute before querying result data."));
        }
    }

    /// <summary>
    /// Resolves which motion's folder holds the results. A complementary equivalent-linear motion
    /// is redirected to its source; every other motion is resolved against the freshly refreshed
    /// compute list.
    /// </summary>
    private static IMotion GetDirectoryMotionForPaths(LoadContext context)
    {
        if (context.Motion.Type == eMotionVMType.Complementary_Equivalent_Linear)
        {
            if (context.Motion.SourceMotion == null)
            {
                throw new RpcException(new Status(StatusCode.FailedPrecondition, "Complementary equivalent-linear motion is missing its source motion."));
            }

            return context.Motion.SourceMotion;
        }

        var motions = GetComputeSelectedMotions(context.Project);
        return ResultsServiceImpl.GetDirectoryMotion(context.Motion, context.Project, motions);
    }

    /// <summary>
    /// Pore pressure appears only when excess pore pressure generation is on and the motion is not
    /// one of the two complementary types. A complementary motion with the setting on gets no pwp
    /// column.
    /// </summary>
    private static bool ShouldIncludePwp(LoadContext context)
    {
        var isComplementaryEq = context.Motion.Type == eMotionVMType.Complementary_Equivalent_Linear;
        var isComplementaryNl = context.Motion.Type == eMotionVMType.Complementary_Nonlinear_Total_stress;
        return context.Project.projectSettings.generateExcessPWP && !isComplementaryEq && !isComplementaryNl;
    }

    /// <summary>
    /// Tied solely to the FEM solver setting; it drives both the extra time-history column and the
    /// series precondition.
    /// </summary>
    private static bool ShouldIncludeEffectiveVerticalStress(LoadContext context)
    {
        return context.Project.projectSettings.solverType == SolverType.FiniteElementMethod;
    }

    /// <summary>
    /// Rebuilds the engine's motion list from the currently selected motions on every call, then
    /// returns the engine's list. Callers therefore match against what compute would run, and the
    /// project's engine state is modified each time.
    /// </summary>
    private static IList<IMotion> GetComputeSelectedMotions(Project project)
    {
        var selectedMotions = project.motionProvider.motionList.Where(x => x.isSelected).ToList();
        project.DeepSoilEngine.UpdateMotionsList(selectedMotions, project.projectSettings);
        return project.DeepSoilEngine.motionList;
    }

    /// <summary>
    /// Only the two complementary motion types report a source; a complementary motion with no
    /// source, like any other type, yields an empty string.
    /// </summary>
    private static string GetSourceMotionName(IMotion motion)
    {
        return motion.Type switch
        {
            eMotionVMType.Complementary_Equivalent_Linear => motion.SourceMotion?.Name ?? string.Empty,
            eMotionVMType.Complementary_Nonlinear_Total_stress => motion.SourceMotion?.Name ?? string.Empty,
            _ => string.Empty,
        };
    }

    /// <summary>
    /// Eleven kinds need a layer. This list must match the ExtractSeries arms that pass the layer,
    /// or ValidateKindLayerId would admit or reject the wrong requests.
    /// </summary>
    private static bool RequiresLayer(ResultsServiceDefinition.ResultSeriesKind kind)
    {
        return kind is ResultsServiceDefinition.ResultSeriesKind.ResultSeriesAcceleration
            or ResultsServiceDefinition.ResultSeriesKind.ResultSeriesVelocity
            or ResultsServiceDefinition.ResultSeriesKind.ResultSeriesDisplacement
            or ResultsServiceDefinition.ResultSeriesKind.ResultSeriesArias
            or ResultsServiceDefinition.ResultSeriesKind.ResultSeriesShearStrain
            or ResultsServiceDefinition.ResultSeriesKind.ResultSeriesShearStressRatio
            or ResultsServiceDefinition.ResultSeriesKind.ResultSeriesPwpRatio
            or ResultsServiceDefinition.ResultSeriesKind.ResultSeriesResponseSpectra
            or ResultsServiceDefinition.ResultSeriesKind.ResultSeriesFas
            or ResultsServiceDefinition.ResultSeriesKind.ResultSeriesFasRatio
            or ResultsServiceDefinition.ResultSeriesKind.ResultSeriesEffectiveVerticalStress;
    }

    /// <summary>
    /// Gives column names and units per kind. Response spectra use the time unit for period and
    /// acceleration units for the ordinate, and FAS uses frequency against amplitude. The x/y
    /// fallback is only reachable for kinds ExtractSeries would already have rejected.
    /// </summary>
    private static (string XName, string YName, string XUnits, string YUnits) GetSeriesColumnMetadata(ResultsServiceDefinition.ResultSeriesKind kind, IProvideUnits units)
    {
        return kind switch
        {
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesAcceleration => ("time", "accel", units.TimeString, "g"),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesVelocity => ("time", "vel", units.TimeString, units.VelocityString),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesDisplacement => ("time", "disp", units.TimeString, units.length.Unit.ToString()),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesArias => ("time", "arias", units.TimeString, string.Empty),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesShearStrain => ("time", "strain", units.TimeString, string.Empty),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesShearStressRatio => ("time", "stress", units.TimeString, string.Empty),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesPwpRatio => ("time", "pwp", units.TimeString, string.Empty),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesResponseSpectra => ("period", "rs", units.TimeString, units.acceleration.Unit.ToString()),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesFas => ("frequency", "fas", units.frequency.Unit.ToString(), units.AmplitudeString),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesFasRatio => ("frequency", "fasRatio", units.frequency.Unit.ToString(), string.Empty),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesPga => ("depth", "pga", units.length.Unit.ToString(), "g"),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesPgd => ("depth", "pgd", units.length.Unit.ToString(), units.length.Unit.ToString()),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesMaxStrain => ("depth", "maxStrain", units.length.Unit.ToString(), string.Empty),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesMaxStress => ("depth", "maxStressRatio", units.length.Unit.ToString(), string.Empty),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesMaxPwpRatio => ("depth", "maxPWPRatio", units.length.Unit.ToString(), string.Empty),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesEffectiveStress => ("depth", "initialEffectiveStress", units.length.Unit.ToString(), units.pressure.Unit.ToString()),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesMobilizedStress => ("depth", "mobilizedStress", units.length.Unit.ToString(), units.pressure.Unit.ToString()),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesNormalizedStress => ("depth", "normalizedStress", units.length.Unit.ToString(), string.Empty),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesMobilizedFrictionAngle => ("depth", "mobilizedFrictionAngle", units.length.Unit.ToString(), units.angle.Unit.ToString()),
            ResultsServiceDefinition.ResultSeriesKind.ResultSeriesEffectiveVerticalStress => ("time", "effectiveVerticalStress", units.TimeString, units.pressure.Unit.ToString()),
            _ => ("x", "y", string.Empty, string.Empty),
        };
    }

    /// <summary>
    /// Column names must match data columns one to one; a mismatch is a programming error and
    /// raises InvalidOperationException rather than an RpcException.
    /// </summary>
    private static ResultsServiceDefinition.DataTable BuildDataTable(IReadOnlyList<string> columns, IReadOnlyList<string> columnUnits, IReadOnlyList<ResultsServiceDefinition.DataColumn> data)
    {
        if (columns.Count != data.Count)
        {
            throw new InvalidOperationException("Column metadata does not match data columns.");
        }

        // Row count is read from the first column only, since every converter fills all columns to
        // the same length. An empty table reports 0.
        var rowCount = data.Count == 0 ? 0 : data[0].Values.Count;
        var table = new ResultsServiceDefinition.DataTable
        {
            RowCount = rowCount,
        };
        table.Columns.AddRange(columns);
        table.ColumnUnits.AddRange(columnUnits);
        table.Data.AddRange(data);
        return table;
    }

    /// <summary>
    /// Null, empty and whitespace-only values all fail as InvalidArgument with the caller's
    /// message.
    /// </summary>
    private static void ValidateRequired(string value, string message)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, message));
        }
    }

    /// <summary>
    /// Unspecified is the unset enum value, so a request that omits the kind fails here before any
    /// project lookup.
    /// </summary>
    private static void ValidateResultSeriesKind(ResultsServiceDefinition.ResultSeriesKind kind)
    {
        if (kind == ResultsServiceDefinition.ResultSeriesKind.ResultSeriesUnspecified)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, "Result series kind is required."));
        }
    }
}
