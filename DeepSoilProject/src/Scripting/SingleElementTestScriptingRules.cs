/*
 * Validates and prepares the scripting calls for a single element test run on a temporary clone of
 * a soil layer. Creation requires a valid source layer ID, a layer that is not a mean-profile
 * layer, and a project in Nonlinear mode with the lumped mass solver. PrepareClone then fixes the
 * clone's soil model and groundwater flag and returns warnings. Property reads and writes on the
 * clone are limited to AllowedPropertyNames, and writes also check some enum values. Before a run,
 * NormalizeStrainPath and NormalizeDissipation turn request data into run inputs. They add
 * adjustment notes to a caller-supplied warnings list when one is given.
 */
using CommonMessages;
using DeepSoilFile;
using Grpc.Core;

namespace DeepSoilProject.Scripting;

/// <summary>
/// Validation and normalization helpers for the single element test scripting surface.
/// </summary>
internal static class SingleElementTestScriptingRules
{
    public static void ValidateSourceLayerId(string sourceLayerId)
    {
        // Only the format is checked. Whether a layer with this ID exists is not checked here.
        if (string.IsNullOrWhiteSpace(sourceLayerId))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument,
                "sourceLayerID is required."));
        }

        if (!Guid.TryParse(sourceLayerId, out _))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument,
                "sourceLayerID must be a valid GUID."));
        }
    }

    /// <summary>
    /// Validates the inputs to <c>create-single-element-test-layer</c>: source layer must be
    /// non-null, must be a regular (non-mean-profile) <see cref="ISoilLayer"/>, and the project
    /// must be in Nonlinear / lumped-mass mode.
    /// </summary>
    public static void ValidateCreateContext(Project project, ISoilLayer sourceLayer)
    {
        // Missing arguments are InvalidArgument. Wrong layer kinds and wrong project context are
        // FailedPrecondition.
        if (project == null)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, "project is required."));
        }

        if (sourceLayer == null)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, "source layer is required."));
        }

        if (sourceLayer is IMeanProfileSoilLayer)
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition,
                "Single element test is not available for mean-profile soil layers."));
        }

        ValidateElementTestProjectContext(project);
    }

    /// <summary>
    /// Project-context-only check: nonlinear mode and the lumped mass solver are required
    /// for an element test.
    /// </summary>
    public static void ValidateElementTestProjectContext(Project project)
    {
        var settings = project.settings;
        // Mode is checked before solver, so a project that fails both gets the mode message.
        if (settings.analysisMode != eAnalysisMode.Nonlinear)
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition,
                "Single element test requires Nonlinear analysis mode."));
        }

        if (settings.solverType != eSolverType.LumpedMassModel)
        {
            throw new RpcException(new Status(StatusCode.FailedPrecondition,
                "Single element test requires the Lumped Mass solver."));
        }
    }

    /// <summary>
    /// Normalizes the ephemeral clone in place and returns warnings to surface on
    /// <see cref="SingleElementTestLayerResponse"/>.
    /// </summary>
    public static IList<string> PrepareClone(SoilLayer clone)
    {
        var warnings = new List<string>();
        if (clone == null)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument,
                "Element test layer clone is required."));
        }

        // Linear and Points are remapped to MKZ with a warning. Other models are kept even if they
        // are not in AllowedElementTestSoilModels, which only limits later scripted sets.
        if (clone.soilModel is eSoilModel.Linear or eSoilModel.Points)
        {
            warnings.Add(
                $"Source soil model '{clone.soilModel}' is not supported for single element test; " +
                $"the clone was remapped to {eSoilModel.MKZ}.");
            clone.soilModel = eSoilModel.MKZ;
        }

        // Element test layer is always below the groundwater table.
        clone.isBelowGroundwater = true;

        return warnings;
    }

    /// <summary>
    /// Shared by Get and Set property read/write validation. Disallowed names are rejected before
    /// normal typed validation so UI-specific fields (Color, ReferenceCurve, DiscretePointsData)
    /// return a clear 'not used' message instead of falling through to type-mismatch errors.
    /// </summary>
    public static void ValidatePropertyAccess(string propertyName)
    {
        // Membership is tested ignoring case. The disallowed-name hint is appended to the error
        // text.
        if (string.IsNullOrWhiteSpace(propertyName))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument,
                "propertyName is required."));
        }

        if (!AllowedPropertyNames.Contains(propertyName))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument,
                $"Property '{propertyName}' is not available on an element test layer. " +
                GetDisallowedPropertyHint(propertyName)));
        }
    }

    public static void ValidatePropertySet(string propertyName, PropertyValue value)
    {
        ValidatePropertyAccess(propertyName);

        // Only soilModel is limited to a subset of its enum values. The other two enum properties
        // are only parsed, and remaining allowed names get no value check here.
        if (propertyName.Equals(nameof(SoilLayer.soilModel), StringComparison.OrdinalIgnoreCase))
        {
            var soilModel = RPCHelpers.ParseEnumValue<eSoilModel>(value, propertyName);
            if (!AllowedElementTestSoilModels.Contains(soilModel))
            {
                throw new RpcException(new Status(StatusCode.InvalidArgument,
                    $"Soil model '{soilModel}' is not supported for single element test. " +
                    $"Use one of: {string.Join(", ", AllowedElementTestSoilModels)}."));
            }
        }

        if (propertyName.Equals(nameof(SoilLayer.reductionFactorFormulation), StringComparison.OrdinalIgnoreCase))
        {
            RPCHelpers.ParseEnumValue<eReductionFactorFormulation>(value, propertyName);
        }

        if (propertyName.Equals(nameof(SoilLayer.pwpModel), StringComparison.OrdinalIgnoreCase))
        {
            RPCHelpers.ParseEnumValue<ePWPModel>(value, propertyName);
        }
    }

    public static string GetDisallowedPropertyHint(string propertyName)
    {
        // All comparisons ignore case. Any name without a specific entry gets the generic message
        // at the end.
        if (propertyName.Equals(nameof(SoilLayer.Color), StringComparison.OrdinalIgnoreCase))
            return "Color is not used by single element test.";
        if (propertyName.Equals(nameof(SoilLayer.ReferenceCurve), StringComparison.OrdinalIgnoreCase) ||
            propertyName.Equals(nameof(SoilLayer.soilLayerDynamics), StringComparison.OrdinalIgnoreCase) ||
            propertyName.Equals(nameof(SoilLayer.DiscretePointsData), StringComparison.OrdinalIgnoreCase))
            return "Curve data is not configured through the element test layer.";
        if (propertyName.Equals(nameof(SoilLayer.ShearModulus), StringComparison.OrdinalIgnoreCase))
            return "Set ShearWaveVelocity and UnitWeight instead; shear modulus is derived when needed.";
        if (propertyName.Equals(nameof(ISoilLayer.alpha), StringComparison.OrdinalIgnoreCase))
            return "Yee alpha maps to property 'S' (same as SoilLayer setAlpha).";
        if (propertyName.Equals("EffectiveStress", StringComparison.OrdinalIgnoreCase) ||
            propertyName.Equals("testSoilModel", StringComparison.OrdinalIgnoreCase) ||
            propertyName.Equals("dampingModel", StringComparison.OrdinalIgnoreCase))
            return "Use SoilLayer wire names: EffectiveVerticalStress, soilModel, reductionFactorFormulation.";

        return "Only Single Element Test UI properties are allowed on the ephemeral clone.";
    }

    public static void ValidateElementTestLayerId(string elementTestLayerId)
    {
        if (string.IsNullOrWhiteSpace(elementTestLayerId))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument,
                "elementTestLayerID is required."));
        }

        if (!Guid.TryParse(elementTestLayerId, out _))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument,
                "elementTestLayerID must be a valid GUID."));
        }
    }

    /// <summary>
    /// Converts the strain path segments to strain path records. A starting strain that differs
    /// from the previous segment's ending strain is adjusted to it; when
    /// <paramref name="warnings"/> is provided, each adjustment is logged to it.
    /// </summary>
    public static IList<DeepSoilProject.ViewModels.StrainPathRecord> NormalizeStrainPath(
        IReadOnlyList<SingleElementTestServiceDefinition.StrainPathSegment> segments,
        IList<string>? warnings = null)
    {
        // Null and empty are treated the same. At least one segment is required.
        if (segments == null || segments.Count == 0)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument,
                "Please provide data for the strain path table before proceeding."));
        }

        var records = new List<DeepSoilProject.ViewModels.StrainPathRecord>(segments.Count);
        for (var i = 0; i < segments.Count; i++)
        {
            var normalized = segments[i] ?? throw new RpcException(new Status(StatusCode.InvalidArgument,
                $"strainPath[{i}] is required."));
            // Zero or negative increments are rejected by index. EndingStrain is not
            // range-checked.
            if (normalized.Increments <= 0)
            {
                throw new RpcException(new Status(StatusCode.InvalidArgument,
                    $"strainPath[{i}].increments must be greater than zero."));
            }

            var start = normalized.StartingStrain;
            // The first segment keeps its starting strain. Later ones compare with the previous
            // record, which is already adjusted, so the path stays continuous. For example,
            // segments 0→0.01 and 0.02→0 become 0→0.01 and 0.01→0, with one warning.
            if (i > 0)
            {
                var prevEnd = records[i - 1].EndingStrain;
                if (!AlmostEqual(start, prevEnd))
                {
                    warnings?.Add(
                        $"strainPath[{i}].startingStrain ({start}) was adjusted to {prevEnd} to match " +
                        $"the previous segment ending strain.");
                    start = prevEnd;
                }
            }

            records.Add(new DeepSoilProject.ViewModels.StrainPathRecord
            {
                StartingStrain = start,
                EndingStrain = normalized.EndingStrain,
                Increments = normalized.Increments,
            });
        }

        return records;
    }

    /// <summary>
    /// Resolves dissipation options. With <c>pwpModel.None</c> dissipation is disabled and a
    /// warning is added if it was requested; a non-positive timestep with dissipation enabled is rejected.
    /// </summary>
    public static DissipationRunSettings NormalizeDissipation(
        ePWPModel pwpModel,
        SingleElementTestServiceDefinition.SingleElementTestDissipationOptions? options,
        IList<string>? warnings = null)
    {
        // Options that are not set count as false, and an unset timestep as null. A null options
        // object therefore yields all false and a null timestep.
        var enableDissipation = options?.HasEnableDissipation == true && options.EnableDissipation;
        var topPermeable = options?.HasTopBoundaryPermeable == true && options.TopBoundaryPermeable;
        var bottomPermeable = options?.HasBottomBoundaryPermeable == true && options.BottomBoundaryPermeable;
        double? timestep = options?.HasTimestep == true ? options.Timestep : null;

        // With PWP model None, all dissipation settings are cleared. A warning is added only when
        // dissipation was actually requested.
        if (pwpModel == ePWPModel.None)
        {
            if (enableDissipation)
            {
                warnings?.Add(
                    "Dissipation was requested but the element test layer PWP model is None; " +
                    "dissipation was disabled for this run.");
            }

            return new DissipationRunSettings(
                EnableDissipation: false,
                TopBoundaryPermeable: false,
                BottomBoundaryPermeable: false,
                Timestep: null);
        }

        // A null timestep does not match this pattern, so enabling dissipation without a timestep
        // passes. A non-positive timestep is accepted when dissipation is off.
        if (enableDissipation && timestep is <= 0)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument,
                "dissipation.timestep must be greater than zero when dissipation is enabled."));
        }

        return new DissipationRunSettings(enableDissipation, topPermeable, bottomPermeable, timestep);
    }

    /// <summary>
    /// The tolerance is 1e-12 scaled by the larger magnitude, but never below 1e-12 absolute. For
    /// example, 0.01 and 0.01 + 5e-13 are equal, while 0.01 and 0.0100001 are not.
    /// </summary>
    private static bool AlmostEqual(double a, double b) =>
        Math.Abs(a - b) <= 1e-12 * Math.Max(1.0, Math.Max(Math.Abs(a), Math.Abs(b)));

    /// <summary>Soil models supported by the element test.</summary>
    private static readonly HashSet<eSoilModel> AllowedElementTestSoilModels =
    [
        eSoilModel.MKZ,
        eSoilModel.GQ_H,
        eSoilModel.Yee,
    ];

    /// <summary>
    /// Single Element Test UI properties only.
    /// </summary>
    public static readonly HashSet<string> AllowedPropertyNames = new(StringComparer.OrdinalIgnoreCase)
    {
        "EffectiveVerticalStress",
        "UnitWeight",
        "ShearWaveVelocity",
        "Thickness",
        "soilModel",
        "reductionFactorFormulation",
        "ReferenceStrain",
        "ReferenceStress",
        "Beta",
        "S",
        "b",
        "d",
        "ShearStrength",
        "Theta1",
        "Theta2",
        "Theta3",
        "Theta4",
        "Theta5",
        "A",
        "gamma1",
        "P1",
        "P2",
        "P3",
        "pwpModel",
        "MaxRu",
        "Cv",
        "Cv_Exponent",
        "pwp_f",
        "pwp_p",
        "pwp_F",
        "pwp_s",
        "pwp_gamma_tvp",
        "pwp_v",
        "pwp_r",
        "pwp_A",
        "pwp_B",
        "pwp_C",
        "pwp_D",
        "pwp_alpha",
        "pwp_D_r",
        "pwp_FC",
        "pwp_beta",
        "pwp_D_ru",
        "pwp_CSRt",
        nameof(SoilLayer.isBelowGroundwater),
    };
}
