/*
 * Gates and carries out scripting access to mean profile soil layers: which properties may be read
 * or written, when vary-with-depth tables are reachable, and what must be recomputed after a
 * change. ValidateSetPropertyAccess and ValidatePropertySet hold the checks for a write;
 * ApplyCoupling then recomputes effective stress, re-anchors every layer's depth tables when a
 * thickness moves layer boundaries, and pushes the layers back through SyncToModel. Table writes
 * use ApplyShearWaveValues or ApplyShearStrengthValues, which replace the points, pin the first
 * and last depths to the layer's top and bottom, then sync. Failures are InvalidArgument
 * RpcExceptions, or Internal when the live layer is not a mean profile layer.
 */
#nullable enable
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using DeepSoilFile;
using DeepSoilProject.Helpers;
using DeepSoilProject.ViewModels;
using Grpc.Core;

namespace DeepSoilProject.Scripting;

/// <summary>
/// Validation and post-processing rules for mean profile layer scripting.
/// </summary>
internal static class MeanProfileSoilLayerDataScriptingRules
{
    /// <summary>
    /// Only these names pass ValidateSetPropertyAccess; comparison ignores case.
    /// </summary>
    public static readonly HashSet<string> SettablePropertyNames = new(StringComparer.OrdinalIgnoreCase)
    {
        nameof(SoilLayer.Name),
        nameof(SoilLayer.Thickness),
        nameof(SoilLayer.UnitWeight),
        nameof(SoilLayer.ShearWaveVelocity),
        nameof(SoilLayer.ShearStrength),
        nameof(MeanProfileSoilLayerVM.shearWaveVelocityVariation),
        nameof(MeanProfileSoilLayerVM.shearStrengthVariation),
    };

    /// <summary>
    /// Copies every settable name at initialization and adds EffectiveVerticalStress, which is
    /// readable but never writable.
    /// </summary>
    public static readonly HashSet<string> GettablePropertyNames = new(SettablePropertyNames, StringComparer.OrdinalIgnoreCase)
    {
        nameof(SoilLayer.EffectiveVerticalStress),
    };

    /// <summary>
    /// Must stay below GettablePropertyNames: static fields initialize in textual order, and
    /// CreateBlockedPropertyNames reads that set, which would still be null if declared later.
    /// </summary>
    public static readonly HashSet<string> BlockedPropertyNames = CreateBlockedPropertyNames();

    private static readonly HashSet<string> StrengthPropertyNames = new(StringComparer.OrdinalIgnoreCase)
    {
        nameof(SoilLayer.ShearStrength),
        nameof(MeanProfileSoilLayerVM.shearStrengthVariation),
    };

    /// <summary>
    /// Both of these change the overburden above lower layers, so a write to either triggers an
    /// effective stress recalculation in ApplyCoupling.
    /// </summary>
    private static readonly HashSet<string> EffectiveStressTriggerProperties = new(StringComparer.OrdinalIgnoreCase)
    {
        nameof(SoilLayer.Thickness),
        nameof(SoilLayer.UnitWeight),
    };

    /// <summary>
    /// Thickness alone moves layer boundaries, so only it forces the bedrock update and
    /// re-anchoring of depth tables.
    /// </summary>
    private static readonly HashSet<string> ThicknessTriggerProperties = new(StringComparer.OrdinalIgnoreCase)
    {
        nameof(SoilLayer.Thickness),
    };

    public static void RequireAutomaticProfileGeneration(ProjectSettings settings)
    {
        ProfileGenerationSettingsScriptingRules.RequireAutomaticProfileGeneration(settings);
    }

    public static void ValidateSetPropertyAccess(string propertyName)
    {
        var runtimeProperty = PropertyServiceUtility.GetPropertyInfo(typeof(SoilLayer), propertyName);
        // The caller's spelling is replaced by the reflected property's Name, so the lookup and
        // the error text use SoilLayer's own spelling.
        propertyName = runtimeProperty.Name;

        if (!SettablePropertyNames.Contains(propertyName))
        {
            // The hint from GetBlockedPropertyHint is appended so the caller learns which service
            // or method to use instead.
            throw Invalid(
                $"Property '{propertyName}' is not available through SetProperty. {GetBlockedPropertyHint(propertyName)}");
        }
    }

    public static void ValidateGetPropertyAccess(string propertyName)
    {
        var runtimeProperty = PropertyServiceUtility.GetPropertyInfo(typeof(SoilLayer), propertyName);
        propertyName = runtimeProperty.Name;

        // Uses the wider gettable set, so EffectiveVerticalStress passes here but not in
        // ValidateSetPropertyAccess.
        if (!GettablePropertyNames.Contains(propertyName))
        {
            throw Invalid(
                $"Property '{propertyName}' is not available through GetProperty. {GetBlockedPropertyHint(propertyName)}");
        }
    }

    public static void ValidatePropertySet(
        Project project,
        string propertyName,
        CommonMessages.PropertyValue value,
        ISoilLayer liveLayer)
    {
        var runtimeProperty = PropertyServiceUtility.GetPropertyInfo(typeof(SoilLayer), propertyName);
        propertyName = runtimeProperty.Name;

        // Strength fields depend on the live layer's current soil model, so this cannot be decided
        // from the property name alone.
        if (StrengthPropertyNames.Contains(propertyName) && !StrengthFieldsAvailable(liveLayer))
        {
            throw Invalid(
                "Shear strength properties are not available for Linear or Yee soil models on mean profile layers.");
        }

        if (propertyName is nameof(MeanProfileSoilLayerVM.shearWaveVelocityVariation)
            or nameof(MeanProfileSoilLayerVM.shearStrengthVariation))
        {
            // The parsed value is discarded; the call serves only as a check that the value fits
            // eVaryWithDepthOption.
            RPCHelpers.ParseEnumValue<eVaryWithDepthOption>(value, propertyName);
        }
    }

    public static void ApplyCoupling(Project project, IProfile profile, ISoilLayer liveLayer, string propertyName)
    {
        var runtimeProperty = PropertyServiceUtility.GetPropertyInfo(typeof(SoilLayer), propertyName);
        propertyName = runtimeProperty.Name;

        // Effective stress is recalculated over the whole profile because a change in one layer
        // shifts the stress in every layer below it.
        if (EffectiveStressTriggerProperties.Contains(propertyName))
            SoilLayerHelpers.CalculateAllEffectiveStress(profile.soilLayers, project.units);

        // Example: thicknesses 3, 4, 5 with the first changed to 6 move the second layer to 6 to
        // 10 and the third to 10 to 15, so every table's end depths must be re-pinned.
        if (ThicknessTriggerProperties.Contains(propertyName))
        {
            SoilLayerHelpers.UpdateBedrockThickness(profile);
            ReanchorAllVaryWithDepthTables(profile);
        }

        // Runs for every property, trigger or not, so the model always receives the edited layer.
        SyncToModel(profile);
    }

    public static void PrepareForGet(IProfile profile, string propertyName, IProvideUnits units)
    {
        var runtimeProperty = PropertyServiceUtility.GetPropertyInfo(typeof(SoilLayer), propertyName);
        propertyName = runtimeProperty.Name;

        // Effective stress is stored rather than computed on read, so it is refreshed from the
        // current layers before being returned.
        if (propertyName.Equals(nameof(SoilLayer.EffectiveVerticalStress), StringComparison.OrdinalIgnoreCase))
            SoilLayerHelpers.CalculateAllEffectiveStress(profile.soilLayers, units);
    }

    public static void ValidateShearWaveValuesAccess(ISoilLayer liveLayer)
    {
        // A wrong layer type is treated as a server-side state problem, hence Internal rather than
        // InvalidArgument.
        if (liveLayer is not IMeanProfileSoilLayer meanLayer)
        {
            throw Internal(
                "Mean profile layer scripting requires an open project mean profile layer instance.");
        }

        if (meanLayer.shearWaveVelocityVariation != eVaryWithDepthOption.Vary_With_Depth)
        {
            throw Invalid(
                "Shear wave values are only available when shearWaveVelocityVariation is Vary_With_Depth.");
        }
    }

    public static void ValidateShearStrengthValuesAccess(ISoilLayer liveLayer)
    {
        if (liveLayer is not IMeanProfileSoilLayer meanLayer)
        {
            throw Internal(
                "Mean profile layer scripting requires an open project mean profile layer instance.");
        }

        // Checked in this order: layer type, soil model, then variation option, so the first unmet
        // condition decides the message.
        if (!StrengthFieldsAvailable(liveLayer))
        {
            throw Invalid(
                "Shear strength values are not available for Linear or Yee soil models on mean profile layers.");
        }

        if (meanLayer.shearStrengthVariation != eVaryWithDepthOption.Vary_With_Depth)
        {
            throw Invalid(
                "Shear strength values are only available when shearStrengthVariation is Vary_With_Depth.");
        }
    }

    public static void ValidateVaryWithDepthPoints(
        IReadOnlyList<MeanProfileSoilLayerDataServiceDefinition.VaryWithDepthPoint> points,
        string tableName)
    {
        // Zero or one point is rejected, since a table needs at least a top and a bottom depth.
        if (points.Count < 2)
            throw Invalid($"At least two {tableName} points are required.");
    }

    public static MeanProfileSoilLayerVM RequireMeanProfileLayer(ISoilLayer liveLayer)
    {
        return liveLayer as MeanProfileSoilLayerVM
               ?? throw Internal(
                   "Mean profile layer scripting requires an open project mean profile layer instance.");
    }

    public static void ApplyShearWaveValues(
        IProfile profile,
        MeanProfileSoilLayerVM layer,
        IReadOnlyList<MeanProfileSoilLayerDataServiceDefinition.VaryWithDepthPoint> points)
    {
        // Replacement comes first so the anchoring below adjusts the caller's new points rather
        // than the old ones.
        ReplaceVaryWithDepthValues(layer.shearWaveValues, points);
        // Example: a layer spanning 5 to 12 with points at depths 4, 8 and 13 ends with depths 5,
        // 8 and 12; the values stay as given.
        AnchorDepthValuesToSoilColumn(layer.shearWaveValues, profile.soilLayers, layer);
        SyncToModel(profile);
    }

    public static void ApplyShearStrengthValues(
        IProfile profile,
        MeanProfileSoilLayerVM layer,
        IReadOnlyList<MeanProfileSoilLayerDataServiceDefinition.VaryWithDepthPoint> points)
    {
        ReplaceVaryWithDepthValues(layer.shearStrengthValues, points);
        AnchorDepthValuesToSoilColumn(layer.shearStrengthValues, profile.soilLayers, layer);
        SyncToModel(profile);
    }

    public static void AnchorDepthValuesToSoilColumn(
        IList<VaryWithDepthValue>? depthValues,
        IList<ISoilLayer> soilLayers,
        ISoilLayer soilLayer)
    {
        // A null table or a layer not found in the column leaves everything unchanged.
        if (depthValues is null)
            return;

        var layerIndex = soilLayers.IndexOf(soilLayer);
        if (layerIndex < 0)
            return;

        // The layer's top depth is the sum of the thicknesses above it; with thicknesses 3, 4 and
        // 5 and the third layer, top is 7 and bottom 12.
        var layerTop = 0.0;
        for (var i = 0; i < layerIndex; i++)
            layerTop += soilLayers[i].Thickness;

        var layerBottom = layerTop + soilLayer.Thickness;

        // An empty table gets two non-editable points at top and bottom, with Value left at its
        // default.
        if (depthValues.Count == 0)
        {
            depthValues.Add(new VaryWithDepthValue { Depth = layerTop, AllowEditing = false });
            depthValues.Add(new VaryWithDepthValue { Depth = layerBottom, AllowEditing = false });
            return;
        }

        if (depthValues.Count == 1)
        {
            // Depths are compared exactly; a single point off the top keeps its place between a
            // new top point and a new bottom point, giving three points.
            if (depthValues[0].Depth != layerTop)
            {
                depthValues.Insert(0, new VaryWithDepthValue { Depth = layerTop, AllowEditing = false });
                depthValues.Add(new VaryWithDepthValue { Depth = layerBottom, AllowEditing = false });
            }
            else
            {
                depthValues.Add(new VaryWithDepthValue { Depth = layerBottom, AllowEditing = false });
            }

            return;
        }

        // With two or more points only the end depths are moved; their values and AllowEditing
        // flags are kept, and inner points are never checked against the new range.
        if (depthValues[0].Depth != layerTop)
            depthValues[0].Depth = layerTop;

        if (depthValues[^1].Depth != layerBottom)
            depthValues[^1].Depth = layerBottom;
    }

    /// <summary>
    /// Every mutating path in this class ends here, so profile.soilLayersToModel runs after each
    /// scripted edit.
    /// </summary>
    public static void SyncToModel(IProfile profile)
    {
        profile.soilLayersToModel();
    }

    public static string GetBlockedPropertyHint(string propertyName)
    {
        // Names are compared ignoring case; the first match decides the hint, and any other name
        // gets the generic sentence at the end.
        if (propertyName.Equals("shearWaveValues", StringComparison.OrdinalIgnoreCase))
            return "Use GetShearWaveValues/SetShearWaveValues instead.";

        if (propertyName.Equals("shearStrengthValues", StringComparison.OrdinalIgnoreCase))
            return "Use GetShearStrengthValues/SetShearStrengthValues instead.";

        if (propertyName.Equals(nameof(SoilLayer.EffectiveVerticalStress), StringComparison.OrdinalIgnoreCase))
            return "Effective vertical stress is computed from layer geometry and unit weight.";

        if (propertyName.Equals(nameof(SoilLayer.ReferenceCurve), StringComparison.OrdinalIgnoreCase)
            || propertyName.Equals(nameof(SoilLayer.soilLayerDynamics), StringComparison.OrdinalIgnoreCase)
            || propertyName.Equals(nameof(SoilLayer.DiscretePointsData), StringComparison.OrdinalIgnoreCase))
        {
            return "Use a dedicated curve scripting service instead.";
        }

        if (propertyName.Equals(nameof(SoilLayer.soilModel), StringComparison.OrdinalIgnoreCase))
            return "Soil model is not exposed on mean profile layers through this service.";

        return "This property is not supported for mean profile layer scripting.";
    }

    private static bool StrengthFieldsAvailable(ISoilLayer liveLayer)
    {
        // True only for the GQ_H soil model; every other model hides the strength fields.
        return liveLayer.soilModel is eSoilModel.GQ_H or eSoilModel.GQ_H;
    }

    private static void ReanchorAllVaryWithDepthTables(IProfile profile)
    {
        foreach (var layer in profile.soilLayers)
        {
            // Layers that are not MeanProfileSoilLayerVM are skipped, as they carry no
            // vary-with-depth tables.
            if (layer is not MeanProfileSoilLayerVM meanLayer)
                continue;

            // Each layer is anchored against the same current column, so after a thickness change
            // every table matches its layer's new top and bottom.
            AnchorDepthValuesToSoilColumn(meanLayer.shearWaveValues, profile.soilLayers, layer);
            AnchorDepthValuesToSoilColumn(meanLayer.shearStrengthValues, profile.soilLayers, layer);
        }
    }

    private static void ReplaceVaryWithDepthValues(
        IList<VaryWithDepthValue> target,
        IReadOnlyList<MeanProfileSoilLayerDataServiceDefinition.VaryWithDepthPoint> points)
    {
        // The table is cleared and rebuilt in the caller's order; AllowEditing is left at its
        // default on every new point.
        target.Clear();
        foreach (var point in points)
        {
            target.Add(new VaryWithDepthValue
            {
                Depth = point.Depth,
                Value = point.Value,
            });
        }
    }

    private static HashSet<string> CreateBlockedPropertyNames()
    {
        var blocked = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        // Every public instance property of SoilLayer that is not gettable here is blocked, so a
        // property newly added to SoilLayer starts out blocked.
        foreach (var property in typeof(SoilLayer).GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (!GettablePropertyNames.Contains(property.Name))
                blocked.Add(property.Name);
        }

        return blocked;
    }

    private static RpcException Invalid(string detail) =>
        new(new Status(StatusCode.InvalidArgument, detail));

    /// <summary>
    /// Used when the live layer is not a mean profile layer, a state the caller's request cannot
    /// fix.
    /// </summary>
    private static RpcException Internal(string detail) =>
        new(new Status(StatusCode.Internal, detail));
}
