/*
 * Bridges a project's damping settings and the gRPC damping service, and builds preview data for
 * that service. ToProtoSettings and ApplyProtoSettings convert between the project's Damping
 * object and the DampingSettings message. The Require and Validate helpers check the request
 * against the project's ProjectSettings and throw RpcException, mostly InvalidArgument, before
 * anything is read or changed. The preview methods build a DampingCalculator from the current
 * project state, a profile and an optional motion, then pack its point lists into two-column
 * DataTables with unit labels. Every public entry point except the converters and the two name
 * resolvers first requires the project solution type to be TimeDomain.
 */
using DeepSoilFile;
using DeepSoilProject.Calculators;
using DeepSoilProject.ViewModels;
using Grpc.Core;
using EngineeringUnits;

namespace DeepSoilProject.Scripting;

internal static class DampingFormulationScripting
{
    /// <summary>
    /// Lower cutoff on the first value of each damping-curve point in BuildDampingCurveTable; for
    /// example, a point at 0.05 is dropped and one at 0.1 is kept, because the filter uses &gt;=.
    /// </summary>
    internal const double MinPlotFrequencyHz = 0.1;

    /// <summary>
    /// Reading never fails: the enum mappers turn any unrecognized program value into Unspecified
    /// instead of throwing. All four mode frequencies are copied whatever modeFrequencyOption says,
    /// so unused slots still carry their stored values.
    /// </summary>
    internal static DampingFormulationServiceDefinition.DampingSettings ToProtoSettings(Damping damping) => new()
    {
        DampingMatrixType = ToProtoDampingMatrixType(damping.dampingMatrixType),
        RayleighDampingType = ToProtoRayleighDampingType(damping.rayleighDampingType),
        MatrixUpdateOption = ToProtoMatrixUpdateOption(damping.matrixUpdateOption),
        ModeFrequencyOption = ToProtoModeFrequencyOption(damping.modeFrequencyOption),
        ShowFreqDomainSolution = damping.showFreqDomainSolution,
        ShowTimeDomainSolution = damping.showTimeDomainSolution,
        ModeFreq1 = damping.modeFreq1,
        ModeFreq2 = damping.modeFreq2,
        ModeFreq3 = damping.modeFreq3,
        ModeFreq4 = damping.modeFreq4,
    };

    /// <summary>
    /// The From mappers throw InvalidArgument on Unspecified. Fields are assigned in order, so a
    /// throw on a later field leaves the earlier ones already overwritten. This method checks
    /// neither the solution type nor the frequencies; ValidateSettingsForProject does those checks
    /// without changing anything.
    /// </summary>
    internal static void ApplyProtoSettings(Damping target, DampingFormulationServiceDefinition.DampingSettings settings)
    {
        target.dampingMatrixType = FromProtoDampingMatrixType(settings.DampingMatrixType);
        target.rayleighDampingType = FromProtoRayleighDampingType(settings.RayleighDampingType);
        target.matrixUpdateOption = FromProtoMatrixUpdateOption(settings.MatrixUpdateOption);
        target.modeFrequencyOption = FromProtoModeFrequencyOption(settings.ModeFrequencyOption);
        target.showFreqDomainSolution = settings.ShowFreqDomainSolution;
        target.showTimeDomainSolution = settings.ShowTimeDomainSolution;
        target.modeFreq1 = settings.ModeFreq1;
        target.modeFreq2 = settings.ModeFreq2;
        target.modeFreq3 = settings.ModeFreq3;
        target.modeFreq4 = settings.ModeFreq4;
    }

    internal static DampingFormulationServiceDefinition.DampingSettings GetSettingsForProject(Project project)
    {
        // Reading is refused unless the project is TimeDomain, even though the stored values exist
        // either way.
        RequireDampingFormulationApplicable(project.settings);
        return ToProtoSettings(project.dampingSettings);
    }

    /// <summary>
    /// The checks run in a fixed order: all four enums must be non-Unspecified, then the project
    /// must be TimeDomain. Only a Rayleigh matrix type adds the nonlinear-FEM check and the
    /// frequency checks. FrequencyIndependent therefore passes with zero or negative mode
    /// frequencies.
    /// </summary>
    internal static void ValidateSettingsForProject(
        DampingFormulationServiceDefinition.DampingSettings settings,
        ProjectSettings projectSettings)
    {
        // A value of 0 counts as missing, which is the Unspecified member of each message enum.
        RequireSpecified(settings.DampingMatrixType, "dampingMatrixType");
        RequireSpecified(settings.RayleighDampingType, "rayleighDampingType");
        RequireSpecified(settings.MatrixUpdateOption, "matrixUpdateOption");
        RequireSpecified(settings.ModeFrequencyOption, "modeFrequencyOption");
        RequireDampingFormulationApplicable(projectSettings);
        // rayleighDampingType plays no part here, so Modes and Frequencies face the same checks
        // based on modeFrequencyOption.
        if (settings.DampingMatrixType == DampingFormulationServiceDefinition.DampingMatrixType.Rayleigh)
        {
            RequireRayleighAllowed(projectSettings);
            ValidateRayleighFrequencies(settings);
        }
    }

    /// <summary>
    /// Works on the project's stored Damping, not on an incoming message. It requires TimeDomain,
    /// rejects nonlinear FEM, and needs Rayleigh damping with type Frequencies already set, for
    /// example through ApplyProtoSettings.
    /// </summary>
    internal static void ApplyRecommendedFrequencies(ProjectSettings projectSettings, Damping damping, IProfile profile)
    {
        RequireDampingFormulationApplicable(projectSettings);
        RequireRayleighAllowed(projectSettings);
        if (damping.dampingMatrixType != Damping.eDampingMatrixType.RayleighDamping)
        {
            throw Invalid("ApplyRecommendedFrequencies requires Rayleigh damping.");
        }

        if (damping.rayleighDampingType != Damping.eRayleighDampingType.Frequencies)
        {
            throw Invalid("ApplyRecommendedFrequencies requires Rayleigh damping type Frequencies.");
        }

        var naturalFrequency = profile.naturalFrequency;
        // A natural frequency of zero or below means the profile cannot provide one, so nothing is
        // changed and the call throws.
        if (naturalFrequency <= 0.0)
        {
            throw Invalid(
                "Profile natural frequency is not available. Define a valid profile before applying recommended frequencies.");
        }

        // Switches to two-frequency mode with f1 = fn and f2 = 5·fn. For example, fn = 2.0 gives
        // 2.0 and 10.0. Slots 3 and 4 are reset to zero so stale values from a four-frequency
        // setup do not remain.
        damping.modeFrequencyOption = Damping.eModeFrequencyOption.Two;
        damping.modeFreq1 = naturalFrequency;
        damping.modeFreq2 = 5.0 * naturalFrequency;
        damping.modeFreq3 = 0.0;
        damping.modeFreq4 = 0.0;
    }

    /// <summary>
    /// Requires TimeDomain, no nonlinear FEM and a Rayleigh matrix type, but any Rayleigh type. The
    /// curve comes from the project's current damping settings and the given profile's soil layers.
    /// </summary>
    internal static ResultsServiceDefinition.DataTable BuildDampingCurveTable(Project project, IProfile profile)
    {
        RequireDampingFormulationApplicable(project.settings);
        RequireRayleighAllowed(project.settings);
        if (project.dampingSettings.dampingMatrixType != Damping.eDampingMatrixType.RayleighDamping)
        {
            throw Invalid("Damping curve preview requires Rayleigh damping.");
        }

        // The calculator is built with no motion. Points below MinPlotFrequencyHz are filtered out
        // before the table is made.
        var points = CreateCalculator(project, profile, motion: null)
            .PlotDampingCurve(profile.soilLayers)
            .Where(point => point.Item1 >= MinPlotFrequencyHz)
            .ToList();

        // The x unit label comes from the project's frequency unit. The y unit label is empty, and
        // the column name carries the percent.
        return BuildTwoColumnTable(
            "Frequency",
            "Normalized Damping Ratio (%)",
            project.units.frequency.Unit.ToString(),
            string.Empty,
            points);
    }

    /// <summary>
    /// Builds both preview tables from one calculator call. They share the frequency x-axis and its
    /// unit label; spectral acceleration uses the project's acceleration unit.
    /// </summary>
    internal static (ResultsServiceDefinition.DataTable transferFunction,
        ResultsServiceDefinition.DataTable spectralAcceleration) BuildDomainSolutionTables(
        Project project,
        IProfile profile,
        MotionVM motion,
        bool frequencyDomain)
    {
        RequireDampingFormulationApplicable(project.settings);
        // Unlike the Rayleigh-only operations, this rejects nonlinear FEM but does not require a
        // Rayleigh matrix type.
        RequireLinearResponsePlotsAllowed(project.settings);

        var calculator = CreateCalculator(project, profile, motion);
        // The first two arguments are always opposites, so exactly one of the two flags is true,
        // chosen by frequencyDomain.
        if (!calculator.TryPlotDomainSolution(!frequencyDomain, frequencyDomain, motion,
                out var transferFunctionPoints, out var spectralAccelerationPoints, out var failureMessage))
        {
            // If the calculator gives no message, a generic one is used so the status detail is
            // never null.
            throw Invalid(failureMessage ?? "Damping plot computation failed.");
        }

        // Both point sets must be non-empty; if either is empty, the call throws with a message
        // naming the requested domain.
        if (!transferFunctionPoints.Any() || !spectralAccelerationPoints.Any())
        {
            throw Invalid(frequencyDomain
                ? "No data available for frequency domain solution. Please check the damping settings or motion data."
                : "No data available for time domain solution. Please check the damping settings or motion data.");
        }

        var units = project.units;
        var transferFunctionTable = BuildTwoColumnTable(
            "Frequency",
            "Fourier Transfer Function",
            units.frequency.Unit.ToString(),
            string.Empty,
            transferFunctionPoints);

        var spectralAccelerationTable = BuildTwoColumnTable(
            "Frequency",
            "Spectral Acceleration",
            units.frequency.Unit.ToString(),
            units.acceleration.Unit.ToString(),
            spectralAccelerationPoints);

        return (transferFunctionTable, spectralAccelerationTable);
    }

    internal static IProfile ResolveProfile(Project project, string profileName)
    {
        // A null, empty or whitespace name falls back to the active profile without any lookup.
        if (string.IsNullOrWhiteSpace(profileName))
        {
            return project.activeProfile;
        }

        // The name is trimmed for the lookup, but the NotFound message shows it as the caller sent
        // it.
        var profile = SoilLayerScriptingResolver.FindProfile(project, profileName.Trim());
        if (profile is null)
        {
            throw new RpcException(new Status(StatusCode.NotFound,
                $"Profile '{profileName}' was not found."));
        }

        return profile;
    }

    internal static MotionVM ResolveMotion(Project project, string motionName)
    {
        // Unlike profiles, a motion has no default, so a blank name is an InvalidArgument.
        if (string.IsNullOrWhiteSpace(motionName))
        {
            throw Invalid("motionName is required.");
        }

        // Only MotionVM entries are searched. The trimmed name is matched ordinally and
        // case-insensitively, and the first match wins if names repeat.
        var motion = project.motionProvider.motionList
            .OfType<MotionVM>()
            .FirstOrDefault(m => string.Equals(m.Name, motionName.Trim(), StringComparison.OrdinalIgnoreCase));

        if (motion is null)
        {
            throw new RpcException(new Status(StatusCode.NotFound,
                $"Motion '{motionName}' was not found. Use the motion file name without extension."));
        }

        return motion;
    }

    /// <summary>
    /// A new calculator is built on each call from the project's current engine, damping settings,
    /// settings and units, so edits show up right away.
    /// </summary>
    private static DampingCalculator CreateCalculator(Project project, IProfile profile, IMotion? motion)
    {
        return new DampingCalculator(
            project.DeepSoilEngine,
            project.dampingSettings,
            project.settings,
            project.units,
            motion,
            profile);
    }

    private static void RequireDampingFormulationApplicable(ProjectSettings settings)
    {
        if (settings.solutionType != eSolutionType.TimeDomain)
        {
            throw Invalid("Damping formulation settings apply only when project solutionType is TimeDomain.");
        }
    }

    /// <summary>
    /// Shared by ApplyRecommendedFrequencies, BuildDampingCurveTable and the Rayleigh branch of
    /// validation.
    /// </summary>
    private static void RequireRayleighAllowed(ProjectSettings settings)
    {
        if (IsNonlinearFem(settings))
        {
            throw Invalid(
                "Rayleigh damping is not available for nonlinear finite element analysis. Use frequency-independent damping.");
        }
    }

    private static void RequireLinearResponsePlotsAllowed(ProjectSettings settings)
    {
        if (IsNonlinearFem(settings))
        {
            throw Invalid("Linear response preview plots are not supported for nonlinear finite element analysis.");
        }
    }

    /// <summary>
    /// Checks 1, 2 or 4 frequencies by option, and each must be above zero. For example, option Two
    /// with modeFreq1 = 1 and modeFreq2 = 0 fails on modeFreq2, and slots 3 and 4 are not checked.
    /// Unspecified and any other value throw. No order between the frequencies is required.
    /// </summary>
    private static void ValidateRayleighFrequencies(DampingFormulationServiceDefinition.DampingSettings settings)
    {
        switch (settings.ModeFrequencyOption)
        {
            case DampingFormulationServiceDefinition.ModeFrequencyOption.One:
                RequirePositiveFrequency(settings.ModeFreq1, "modeFreq1");
                break;
            case DampingFormulationServiceDefinition.ModeFrequencyOption.Two:
                RequirePositiveFrequency(settings.ModeFreq1, "modeFreq1");
                RequirePositiveFrequency(settings.ModeFreq2, "modeFreq2");
                break;
            case DampingFormulationServiceDefinition.ModeFrequencyOption.Four:
                RequirePositiveFrequency(settings.ModeFreq1, "modeFreq1");
                RequirePositiveFrequency(settings.ModeFreq2, "modeFreq2");
                RequirePositiveFrequency(settings.ModeFreq3, "modeFreq3");
                RequirePositiveFrequency(settings.ModeFreq4, "modeFreq4");
                break;
            default:
                throw Invalid("modeFrequencyOption is required for Rayleigh damping.");
        }
    }

    private static void RequirePositiveFrequency(double value, string name)
    {
        if (value <= 0.0)
        {
            throw Invalid($"{name} must be greater than zero for Rayleigh damping.");
        }
    }

    /// <summary>
    /// Convert.ToInt32 reads the enum's underlying integer, so the check works for any enum type.
    /// </summary>
    private static void RequireSpecified<T>(T value, string name) where T : struct, Enum
    {
        if (Convert.ToInt32(value) == 0)
        {
            throw Invalid($"{name} must be specified.");
        }
    }

    /// <summary>
    /// Both conditions must hold: an FEM solver in linear mode, or a nonlinear non-FEM solver, is
    /// allowed.
    /// </summary>
    private static bool IsNonlinearFem(ProjectSettings settings) =>
        settings.solverType == eSolverType.FiniteElementMethod &&
        settings.analysisMode == eAnalysisMode.Nonlinear;

    /// <summary>
    /// Returns the exception rather than throwing it, so callers can write throw Invalid(...) in
    /// statements and in switch-expression arms.
    /// </summary>
    private static RpcException Invalid(string message)
        => new(new Status(StatusCode.InvalidArgument, message));

    private static ResultsServiceDefinition.DataTable BuildTwoColumnTable(
        string xColumn,
        string yColumn,
        string xUnit,
        string yUnit,
        IEnumerable<(double pointX, double pointY)> points)
    {
        // The points are enumerated once, then split into x and y lists of equal length.
        var pointList = points.ToList();
        var xValues = pointList.Select(p => p.pointX).ToList();
        var yValues = pointList.Select(p => p.pointY).ToList();

        return BuildDataTable(
            new[] { xColumn, yColumn },
            new[] { xUnit, yUnit },
            new List<ResultsServiceDefinition.DataColumn>
            {
                BuildDataColumn(xValues),
                BuildDataColumn(yValues),
            });
    }

    private static ResultsServiceDefinition.DataColumn BuildDataColumn(IEnumerable<double> values)
    {
        var column = new ResultsServiceDefinition.DataColumn();
        column.Values.AddRange(values);
        return column;
    }

    private static ResultsServiceDefinition.DataTable BuildDataTable(
        IReadOnlyList<string> columns,
        IReadOnlyList<string> columnUnits,
        IReadOnlyList<ResultsServiceDefinition.DataColumn> data)
    {
        // The column names must match the data columns one to one. A mismatch throws
        // InvalidOperationException, not an RpcException. The unit count is not checked.
        if (columns.Count != data.Count)
        {
            throw new InvalidOperationException("Column metadata does not match data columns.");
        }

        // The row count is taken from the first column, and zero columns gives zero rows.
        int rowCount = data.Count == 0 ? 0 : data[0].Values.Count;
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
    /// ToProto mappers never throw; unknown program values become Unspecified so reads always
    /// succeed.
    /// </summary>
    private static DampingFormulationServiceDefinition.DampingMatrixType ToProtoDampingMatrixType(
        Damping.eDampingMatrixType value) => value switch
    {
        Damping.eDampingMatrixType.FrequencyIndependent =>
            DampingFormulationServiceDefinition.DampingMatrixType.FrequencyIndependent,
        Damping.eDampingMatrixType.RayleighDamping =>
            DampingFormulationServiceDefinition.DampingMatrixType.Rayleigh,
        _ => DampingFormulationServiceDefinition.DampingMatrixType.Unspecified,
    };

    /// <summary>
    /// From mappers reject Unspecified or unknown message values with InvalidArgument, naming the
    /// field in the message.
    /// </summary>
    private static Damping.eDampingMatrixType FromProtoDampingMatrixType(
        DampingFormulationServiceDefinition.DampingMatrixType value) => value switch
    {
        DampingFormulationServiceDefinition.DampingMatrixType.FrequencyIndependent =>
            Damping.eDampingMatrixType.FrequencyIndependent,
        DampingFormulationServiceDefinition.DampingMatrixType.Rayleigh =>
            Damping.eDampingMatrixType.RayleighDamping,
        _ => throw Invalid("dampingMatrixType must be specified."),
    };

    private static DampingFormulationServiceDefinition.RayleighDampingType ToProtoRayleighDampingType(
        Damping.eRayleighDampingType value) => value switch
    {
        Damping.eRayleighDampingType.Modes =>
            DampingFormulationServiceDefinition.RayleighDampingType.Modes,
        Damping.eRayleighDampingType.Frequencies =>
            DampingFormulationServiceDefinition.RayleighDampingType.Frequencies,
        _ => DampingFormulationServiceDefinition.RayleighDampingType.Unspecified,
    };

    private static Damping.eRayleighDampingType FromProtoRayleighDampingType(
        DampingFormulationServiceDefinition.RayleighDampingType value) => value switch
    {
        DampingFormulationServiceDefinition.RayleighDampingType.Modes =>
            Damping.eRayleighDampingType.Modes,
        DampingFormulationServiceDefinition.RayleighDampingType.Frequencies =>
            Damping.eRayleighDampingType.Frequencies,
        _ => throw Invalid("rayleighDampingType must be specified."),
    };

    private static DampingFormulationServiceDefinition.MatrixUpdateOption ToProtoMatrixUpdateOption(
        Damping.eMatrixUpdateOption value) => value switch
    {
        Damping.eMatrixUpdateOption.DoNotUpdate =>
            DampingFormulationServiceDefinition.MatrixUpdateOption.DoNotUpdate,
        Damping.eMatrixUpdateOption.Update =>
            DampingFormulationServiceDefinition.MatrixUpdateOption.Update,
        _ => DampingFormulationServiceDefinition.MatrixUpdateOption.Unspecified,
    };

    private static Damping.eMatrixUpdateOption FromProtoMatrixUpdateOption(
        DampingFormulationServiceDefinition.MatrixUpdateOption value) => value switch
    {
        DampingFormulationServiceDefinition.MatrixUpdateOption.DoNotUpdate =>
            Damping.eMatrixUpdateOption.DoNotUpdate,
        DampingFormulationServiceDefinition.MatrixUpdateOption.Update =>
            Damping.eMatrixUpdateOption.Update,
        _ => throw Invalid("matrixUpdateOption must be specified."),
    };

    private static DampingFormulationServiceDefinition.ModeFrequencyOption ToProtoModeFrequencyOption(
        Damping.eModeFrequencyOption value) => value switch
    {
        Damping.eModeFrequencyOption.One =>
            DampingFormulationServiceDefinition.ModeFrequencyOption.One,
        Damping.eModeFrequencyOption.Two =>
            DampingFormulationServiceDefinition.ModeFrequencyOption.Two,
        Damping.eModeFrequencyOption.Four =>
            DampingFormulationServiceDefinition.ModeFrequencyOption.Four,
        _ => DampingFormulationServiceDefinition.ModeFrequencyOption.Unspecified,
    };

    private static Damping.eModeFrequencyOption FromProtoModeFrequencyOption(
        DampingFormulationServiceDefinition.ModeFrequencyOption value) => value switch
    {
        DampingFormulationServiceDefinition.ModeFrequencyOption.One =>
            Damping.eModeFrequencyOption.One,
        DampingFormulationServiceDefinition.ModeFrequencyOption.Two =>
            Damping.eModeFrequencyOption.Two,
        DampingFormulationServiceDefinition.ModeFrequencyOption.Four =>
            Damping.eModeFrequencyOption.Four,
        _ => throw Invalid("modeFrequencyOption must be specified."),
    };
}
