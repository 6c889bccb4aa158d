/*
 * Guards scripting access to a soil layer's curve data: its dynamics, its discrete points and
 * curve fitting. Each broken rule throws an RpcException with InvalidArgument and a readable
 * message, so no partial change is made to the layer. Dynamics access needs a non-Linear analysis
 * mode and a layer model other than Linear or Points, while discrete points access needs the
 * Points model. ValidateRunCurveFit builds on the dynamics check and then checks the requested
 * procedure and the reference curve. The GQ_H helpers supply default limits and check their
 * ranges.
 */
using System;
using System.Linq;
using DeepSoilFile;
using DeepSoilProject.ViewModels;
using Grpc.Core;

namespace DeepSoilProject.Scripting;

internal static class SoilLayerCurveDataScriptingRules
{
    /// <summary>
    /// The analysis-mode check runs first, so in Linear analysis mode its message takes precedence
    /// over the layer-model messages.
    /// </summary>
    public static void ValidateDynamicsAccess(Project project, ISoilLayer layer)
    {
        ValidateNonlinearCurveContext(project, layer);

        if (layer.soilModel == eSoilModel.Linear)
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                "Soil layer dynamics are computed automatically when the layer soil model is Linear."));
        }

        if (layer.soilModel == eSoilModel.Points)
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                "Soil layer dynamics for the Discrete points soil model are derived from discrete points. Use GetDiscretePoints/SetDiscretePoints instead."));
        }
    }

    public static void ValidateDiscretePointsAccess(ISoilLayer layer)
    {
        if (layer.soilModel != eSoilModel.Points)
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                $"Discrete points scripting is only available when the layer soil model is {eSoilModel.Points}."));
        }
    }

    /// <summary>
    /// Checks run in a fixed order: dynamics access, then GQ_H limits, the procedure name, parsing,
    /// then None, availability, and finally the reference curve. Only the first failure is
    /// reported.
    /// </summary>
    public static void ValidateRunCurveFit(
        Project project,
        ISoilLayer layer,
        string fittingProcedureName,
        bool gqHLimitsProvided)
    {
        ValidateDynamicsAccess(project, layer);

        // Limits supplied for a non-GQ_H layer are rejected rather than silently ignored.
        if (layer.soilModel != eSoilModel.GQ_H && gqHLimitsProvided)
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                "gq_h_limits is only available when the layer soil model is GQ_H."));
        }

        if (string.IsNullOrWhiteSpace(fittingProcedureName))
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                "fittingProcedure is required."));
        }

        // Parsing ignores case. Enum.TryParse also accepts numeric strings, and an undefined
        // number gets past this step, but it is then rejected by the availability check below.
        if (!Enum.TryParse(fittingProcedureName, true, out eFittingProcedureModel requestedProcedure))
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                $"Unknown fitting procedure '{fittingProcedureName}'."));
        }

        if (requestedProcedure == eFittingProcedureModel.None)
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                "A fitting procedure must be selected. None is not valid for RunCurveFit."));
        }

        // The allowed procedures are the list generated for this particular layer, so a valid enum
        // name can still be refused here.
        var availableProcedures = FittingProcedureCalculatorUCVM.GenerateFittingProcedureList(layer);
        if (!availableProcedures.Contains(requestedProcedure))
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                $"Fitting procedure '{requestedProcedure}' is not available for soil model '{layer.soilModel}' and the current project settings."));
        }

        if (layer.ReferenceCurve == null)
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                "The layer reference curve must be configured before running a curve fit."));
        }

        // The reference curve must hold at least one dynamics point; a null list and an empty list
        // are both rejected.
        if (layer.ReferenceCurve.curveDynamics == null || !layer.ReferenceCurve.curveDynamics.Any())
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                "The layer reference curve must contain curve points before running a curve fit."));
        }
    }

    /// <summary>
    /// When the request omits the limits, a default FitLimitsVM is used. Both the default and the
    /// converted limits go through the same validation.
    /// </summary>
    public static FitLimitsVM ResolveGqHFittingLimits(SoilLayerCurveDataServiceDefinition.GqHFittingLimits limits)
    {
        // Omitted GQ_H limits use the runnable default set.
        var resolvedLimits = limits == null ? new FitLimitsVM() : ScriptingConverters.ToGqHFittingLimits(limits);
        ValidateGqHFittingLimits(resolvedLimits);
        return resolvedLimits;
    }

    /// <summary>
    /// Only enabled limits are checked. Strain limits must be zero or more, and min must not exceed
    /// max only when both ends are enabled. Minimum strength must lie in 0 to 100 inclusive, so 100
    /// passes and 100.5 fails.
    /// </summary>
    public static void ValidateGqHFittingLimits(FitLimitsVM limits)
    {
        ValidateNonNegativeStrainLimit(limits.enableModulusMin, limits.modulusMin, nameof(FitLimitsVM.modulusMin));
        ValidateNonNegativeStrainLimit(limits.enableModulusMax, limits.modulusMax, nameof(FitLimitsVM.modulusMax));
        ValidateNonNegativeStrainLimit(limits.enableDampMin, limits.dampMin, nameof(FitLimitsVM.dampMin));
        ValidateNonNegativeStrainLimit(limits.enableDampMax, limits.dampMax, nameof(FitLimitsVM.dampMax));

        if (limits.enableModulusMin && limits.enableModulusMax && limits.modulusMin > limits.modulusMax)
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                "Modulus minimum strain cannot exceed maximum strain."));
        }

        if (limits.enableDampMin && limits.enableDampMax && limits.dampMin > limits.dampMax)
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                "Damping minimum strain cannot exceed maximum strain."));
        }

        if (limits.enableStrengthMin && (limits.strengthMin < 0 || limits.strengthMin > 100))
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                "Minimum strength must be between 0 and 100 percent."));
        }
    }

    /// <summary>
    /// A disabled limit is skipped even when its stored value is negative.
    /// </summary>
    private static void ValidateNonNegativeStrainLimit(bool enabled, double value, string name)
    {
        if (enabled && value < 0)
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                $"{name} must be greater than or equal to zero."));
        }
    }

    /// <summary>
    /// Only Linear analysis mode is rejected here; every other mode passes.
    /// </summary>
    private static void ValidateNonlinearCurveContext(Project project, ISoilLayer layer)
    {
        if (project.settings.analysisMode == eAnalysisMode.Linear)
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                "Soil layer curve scripting is not available for linear analysis mode."));
        }
    }
}
