/*
 * Guards scripting access to a soil layer's reference curve. ValidateLayerAccess rejects projects
 * in Linear analysis mode and layers whose soil model is Linear or Points. ValidatePropertySet
 * first rejects blocked property names, then checks a requested curve model or soil type against
 * the curve models ReferenceCurveCalculatorUCVM generates for that layer and soil type.
 * ValidateGenerateReferenceCurve requires a non-user-defined soil type and a chosen curve model.
 * The checks in this class report failures as RpcException with InvalidArgument.
 */
using System.Collections.Generic;
using CommonMessages;
using DeepSoilFile;
using Grpc.Core;

namespace DeepSoilProject.Scripting;

internal static class ReferenceCurveDataScriptingRules
{
    /// <summary>
    /// Compared ignoring case. Each name has a specific hint in GetBlockedPropertyHint.
    /// </summary>
    public static readonly HashSet<string> BlockedPropertyNames = new(StringComparer.OrdinalIgnoreCase)
    {
        nameof(IReferenceCurve.curveDynamics),
        nameof(ReferenceCurve.randomizedDynamicCurvePoints),
        nameof(ReferenceCurve.wantResultOutput),
    };

    public static void ValidateLayerAccess(Project project, ISoilLayer layer)
    {
        if (project.settings.analysisMode == eAnalysisMode.Linear)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument,
                "Reference curve scripting is not available for linear analysis mode."));
        }

        if (layer.soilModel is eSoilModel.Linear or eSoilModel.Points)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument,
                $"Reference curve scripting is not available when the layer soil model is {layer.soilModel}."));
        }
    }

    public static void ValidatePropertySet(
        string propertyName,
        PropertyValue value,
        ISoilLayer layer,
        IReferenceCurve referenceCurve)
    {
        PropertyServiceUtility.ValidatePropertyAccess(
            propertyName,
            BlockedPropertyNames,
            GetBlockedPropertyHint);

        // Only enum values that parse are checked here. Other value kinds or unparsable names pass
        // this method and are left to later typed validation. A new CurveModel is checked against
        // the curve's current SoilType.
        if (propertyName.Equals(nameof(IReferenceCurve.CurveModel), StringComparison.OrdinalIgnoreCase) &&
            value.ValueCase == PropertyValue.ValueOneofCase.EnumValue &&
            Enum.TryParse<eCurveModel>(value.EnumValue, ignoreCase: true, out var requestedModel))
        {
            ValidateCurveModelForSoilType(layer, requestedModel, referenceCurve.SoilType);
        }
        else if (propertyName.Equals(nameof(IReferenceCurve.SoilType), StringComparison.OrdinalIgnoreCase) &&
                 value.ValueCase == PropertyValue.ValueOneofCase.EnumValue &&
                 Enum.TryParse<eSoilType>(value.EnumValue, ignoreCase: true, out var requestedSoilType) &&
                 referenceCurve.CurveModel != eCurveModel.None)
        {
            // A new SoilType is checked against the current CurveModel, but only when a model is
            // already chosen.
            ValidateCurveModelForSoilType(layer, referenceCurve.CurveModel, requestedSoilType);
        }
    }

    public static void ValidateGenerateReferenceCurve(IReferenceCurve referenceCurve)
    {
        if (referenceCurve.SoilType == eSoilType.UserDefined)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument,
                "User-defined reference curves cannot be generated. Use SetCurvePoints instead."));
        }

        if (referenceCurve.CurveModel == eCurveModel.None)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument,
                $"CurveModel must be set before generating a reference curve."));
        }
    }

    private static void ValidateCurveModelForSoilType(ISoilLayer layer, eCurveModel curveModel, eSoilType soilType)
    {
        // None is always accepted, so a curve model can be cleared at any time.
        if (curveModel == eCurveModel.None)
            return;

        // Availability depends on both the layer and the soil type. For example, a model allowed
        // for one soil type can be rejected after SoilType changes.
        var availableCurveModels = DeepSoilProject.ViewModels.ReferenceCurveCalculatorUCVM.GenerateReferenceCurveList(layer, soilType);
        if (!availableCurveModels.Contains(curveModel))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument,
                $"Curve model '{curveModel}' is not available for soil type '{soilType}'."));
        }
    }

    public static string GetBlockedPropertyHint(string propertyName)
    {
        if (propertyName.Equals(nameof(IReferenceCurve.curveDynamics), StringComparison.OrdinalIgnoreCase))
            return "Use GetCurvePoints/SetCurvePoints instead.";

        if (propertyName.Equals(nameof(ReferenceCurve.randomizedDynamicCurvePoints), StringComparison.OrdinalIgnoreCase))
            return "Randomized dynamic curve points are not supported for scripting yet.";

        if (propertyName.Equals(nameof(ReferenceCurve.wantResultOutput), StringComparison.OrdinalIgnoreCase))
            return "Use the layer wantResultOutput property through SoilLayerDataService instead.";

        // Fallback for blocked names without a specific hint.
        return "This property is not supported for scripting.";
    }
}
