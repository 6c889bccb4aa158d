/*
 * Rules for getting and setting soil layer properties by name, with all name matching
 * case-insensitive. ValidatePropertySet rejects blocked properties with a hint, enforces
 * FEM-related requirements, and checks a new soil model against the analysis mode. ApplyCoupling
 * recomputes values that depend on the named property: shear modulus, effective stress, bedrock
 * thickness and reference strain. It reads the layer's current values, so it only reflects a
 * change once the new value is on the layer. PrepareForGet refreshes shear modulus before it is
 * read.
 */
using System;
using System.Collections.Generic;
using DeepSoilFile;
using DeepSoilProject.ViewModels;
using Grpc.Core;
using SoilLayerData = DeepSoilFile.SoilLayer;

namespace DeepSoilProject.Scripting;

internal static class SoilLayerDataScriptingRules
{
    /// <summary>
    /// Properties that generic property scripting refuses; GetBlockedPropertyHint supplies the
    /// matching guidance. Names come from nameof, so a rename of a layer member carries through to
    /// this set.
    /// </summary>
    public static readonly HashSet<string> BlockedPropertyNames = new(StringComparer.OrdinalIgnoreCase)
    {
        nameof(SoilLayerData.Index1Based),
        nameof(SoilLayerData.EffectiveVerticalStress),
        nameof(SoilLayerData.Color),
        nameof(SoilLayerData.output),
        nameof(SoilLayerData.soilLayerDynamics),
        nameof(SoilLayerData.ReferenceCurve),
        nameof(SoilLayerData.DiscretePointsData),
        nameof(SoilLayerData.shearWaveVelocityVariation),
        nameof(SoilLayerData.shearStrengthVariation),
        nameof(SoilLayerData.shearWaveValues),
        nameof(SoilLayerData.shearStrengthValues),
        nameof(SoilLayerData.ShearModulus)
    };

    /// <summary>
    /// Changing any of these recomputes effective stress for every layer in the profile, not only
    /// the edited one.
    /// </summary>
    private static readonly HashSet<string> EffectiveStressTriggerProperties = new(StringComparer.OrdinalIgnoreCase)
    {
        nameof(SoilLayerData.Thickness),
        nameof(SoilLayerData.UnitWeight),
        nameof(SoilLayerData.waterTableAtTop),
        nameof(SoilLayerData.isBelowGroundwater)
    };

    /// <summary>
    /// Properties that feed the shear modulus derived from shear wave velocity, unit weight and
    /// gravity.
    /// </summary>
    private static readonly HashSet<string> ShearModulusTriggerProperties = new(StringComparer.OrdinalIgnoreCase)
    {
        nameof(SoilLayerData.ShearWaveVelocity),
        nameof(SoilLayerData.UnitWeight),
        nameof(SoilLayerData.ShearModulus)
    };

    /// <summary>
    /// A thickness change updates the profile's bedrock thickness.
    /// </summary>
    private static readonly HashSet<string> BedrockThicknessTriggerProperties = new(StringComparer.OrdinalIgnoreCase)
    {
        nameof(SoilLayerData.Thickness)
    };

    /// <summary>
    /// Changing any of these recomputes the edited layer's reference strain.
    /// </summary>
    private static readonly HashSet<string> ReferenceStrainTriggerProperties = new(StringComparer.OrdinalIgnoreCase)
    {
        nameof(SoilLayerData.soilModel),
        nameof(SoilLayerData.ShearStrength),
        nameof(SoilLayerData.ShearModulus),
        nameof(SoilLayerData.ReferenceStress),
        nameof(SoilLayerData.ReferenceStrain),
        nameof(SoilLayerData.b)
    };

    /// <summary>
    /// Reading ShearModulus first recomputes it, so the value returned matches the current velocity
    /// and unit weight.
    /// </summary>
    private static readonly HashSet<string> ShearModulusGetProperties = new(StringComparer.OrdinalIgnoreCase)
    {
        nameof(SoilLayerData.ShearModulus)
    };

    /// <summary>
    /// Order: blocked names, then FEM requirements, then the soil-model check. The soil-model check
    /// runs only when the value is an enum whose text parses as eSoilModel, ignoring case; other
    /// values skip it here.
    /// </summary>
    public static void ValidatePropertySet(
        string propertyName,
        CommonMessages.PropertyValue value,
        Project project,
        SoilLayer layer,
        IProfile profile,
        ISoilLayer liveLayer)
    {
        PropertyServiceUtility.ValidatePropertyAccess(
            propertyName,
            BlockedPropertyNames,
            GetBlockedPropertyHint);

        ValidateFemPropertyAccess(propertyName, project.settings);

        if (propertyName.Equals(nameof(SoilLayerData.soilModel), StringComparison.OrdinalIgnoreCase)
            && value.ValueCase == CommonMessages.PropertyValue.ValueOneofCase.EnumValue
            && Enum.TryParse<eSoilModel>(value.EnumValue, true, out var soilModel))
        {
            ValidateSoilModelForAnalysisMode(project.settings, soilModel);
        }
    }

    /// <summary>
    /// A name can appear in several FEM sets, and each matching requirement is checked in turn.
    /// </summary>
    private static void ValidateFemPropertyAccess(string propertyName, ProjectSettings settings)
    {
        if (FemScriptingRules.FemOnlyLayerPropertyNames.Contains(propertyName))
        {
            FemScriptingRules.RequireFemSolver(settings, propertyName);
        }

        if (FemScriptingRules.FemPwpLayerPropertyNames.Contains(propertyName))
        {
            FemScriptingRules.RequireFemPwpContext(settings, propertyName);
        }

        if (FemScriptingRules.FemTriDirectionalLayerPropertyNames.Contains(propertyName))
        {
            FemScriptingRules.RequireFemTriDirectionalInputMotion(settings, propertyName);
        }
    }

    /// <summary>
    /// Several trigger sets can match one name, and the steps run in the order written. UnitWeight
    /// recomputes shear modulus and then effective stress; Thickness recomputes effective stress
    /// and then bedrock thickness. Shear modulus is updated first, so later steps that read it see
    /// the new value.
    /// </summary>
    public static void ApplyCoupling(
        Project project,
        IProfile profile,
        ISoilLayer liveLayer,
        string propertyName)
    {
        if (ShearModulusTriggerProperties.Contains(propertyName))
        {
            ApplyShearModulusCoupling(liveLayer, project.units);
        }

        if (EffectiveStressTriggerProperties.Contains(propertyName))
        {
            Helpers.SoilLayerHelpers.CalculateAllEffectiveStress(profile.soilLayers, project.units);
            Helpers.SoilLayerHelpers.CalculateReferenceStrain(liveLayer, project.units);
        }

        if (BedrockThicknessTriggerProperties.Contains(propertyName))
        {
            Helpers.SoilLayerHelpers.UpdateBedrockThickness(profile);
        }

        if (ReferenceStrainTriggerProperties.Contains(propertyName))
        {
            Helpers.SoilLayerHelpers.CalculateReferenceStrain(liveLayer, project.units);
        }
    }

    public static void PrepareForGet(
        ISoilLayer liveLayer,
        string propertyName,
        IProvideUnits units)
    {
        if (ShearModulusGetProperties.Contains(propertyName))
        {
            ApplyShearModulusCoupling(liveLayer, units);
        }
    }

    /// <summary>
    /// Overwrites the stored modulus with a value computed from velocity, unit weight and the
    /// project's gravity.
    /// </summary>
    private static void ApplyShearModulusCoupling(ISoilLayer layer, IProvideUnits units)
    {
        layer.ShearModulus = Helpers.SoilLayerHelpers.CalculateShearModulus(
            layer.ShearWaveVelocity,
            layer.UnitWeight,
            units.Gravity);
    }

    /// <summary>
    /// The FEM check runs first. After that, Linear mode accepts only the Linear model,
    /// EquivalentLinear accepts anything but Linear, and Nonlinear rejects both Linear and Points.
    /// </summary>
    private static void ValidateSoilModelForAnalysisMode(ProjectSettings settings, eSoilModel soilModel)
    {
        FemScriptingRules.ValidateLayerSoilModel(settings, soilModel);

        if (settings.analysisMode == eAnalysisMode.Linear && soilModel != eSoilModel.Linear)
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                "Linear analysis mode requires the Linear soil model."));
        }

        if (settings.analysisMode == eAnalysisMode.EquivalentLinear && soilModel == eSoilModel.Linear)
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                "Equivalent linear analysis does not support the Linear soil model."));
        }

        if (settings.analysisMode == eAnalysisMode.Nonlinear
            && soilModel is eSoilModel.Linear or eSoilModel.Points)
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                "Nonlinear analysis does not support the Linear or Discrete points soil models."));
        }
    }

    /// <summary>
    /// Gives guidance for a blocked property, matching names without regard to case. Blocked names
    /// without a specific entry get the generic "not supported yet" text.
    /// </summary>
    public static string GetBlockedPropertyHint(string propertyName)
    {
        if (propertyName.Equals(nameof(SoilLayerData.Color), StringComparison.OrdinalIgnoreCase))
        {
            return "Use SetColor/GetColor instead.";
        }

        if (propertyName.Equals(nameof(SoilLayerData.soilLayerDynamics), StringComparison.OrdinalIgnoreCase)
            || propertyName.Equals(nameof(SoilLayerData.DiscretePointsData), StringComparison.OrdinalIgnoreCase)
            || propertyName.Equals(nameof(SoilLayerData.ReferenceCurve), StringComparison.OrdinalIgnoreCase))
        {
            return "Use a dedicated curve/dynamics scripting service instead.";
        }

        if (propertyName.Equals(nameof(SoilLayerData.EffectiveVerticalStress), StringComparison.OrdinalIgnoreCase))
        {
            return "Effective vertical stress is computed from layer geometry and unit weight.";
        }

        if (propertyName.Equals(nameof(SoilLayerData.ShearModulus), StringComparison.OrdinalIgnoreCase))
        {
            return "Shear modulus is computed from layer shear wave velocity and unit weight.";
        }

        return "This property is not supported for scripting yet.";
    }
}
