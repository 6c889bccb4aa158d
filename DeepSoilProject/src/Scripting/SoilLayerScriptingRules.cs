/*
 * Checks the inputs of layer operations on a profile, such as IDs, append counts, deletions and
 * move targets, by throwing RpcException with InvalidArgument. It also commits changes to the
 * layer list back to the profile.
 */
using System;
using DeepSoilProject.ViewModels;
using Grpc.Core;

namespace DeepSoilProject.Scripting;

internal static class SoilLayerScriptingRules
{
    /// <summary>
    /// The ID must be non-blank and must parse as a GUID; Guid.TryParse accepts the usual formats,
    /// with or without braces and hyphens.
    /// </summary>
    public static void ValidateReferenceLayerId(string referenceLayerId)
    {
        if (string.IsNullOrWhiteSpace(referenceLayerId))
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                "referenceLayerID is required."));
        }

        if (!Guid.TryParse(referenceLayerId, out _))
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                "referenceLayerID must be a valid GUID."));
        }
    }

    public static void ValidateLayerId(string layerId)
    {
        if (string.IsNullOrWhiteSpace(layerId))
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                "layerID is required."));
        }

        if (!Guid.TryParse(layerId, out _))
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                "layerID must be a valid GUID."));
        }
    }

    /// <summary>
    /// Zero and negative counts are both rejected.
    /// </summary>
    public static void ValidateAppendCount(int count)
    {
        if (count <= 0)
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                "count must be greater than zero."));
        }
    }

    /// <summary>
    /// A profile always keeps at least one layer; that check runs before the layer's own canRemove
    /// flag.
    /// </summary>
    public static void ValidateDeleteLayer(IProfile profile, ISoilLayer layer)
    {
        if (profile.soilLayers.Count <= 1)
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                "At least one soil layer must remain in the profile."));
        }

        if (!layer.canRemove)
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                $"Layer '{layer.Name}' cannot be removed."));
        }
    }

    /// <summary>
    /// The range is 1-based and inclusive: with 4 layers, 1 to 4 are valid and 0 or 5 are rejected.
    /// </summary>
    public static void ValidateMoveIndex(IProfile profile, int newIndex1Based)
    {
        if (newIndex1Based < 1 || newIndex1Based > profile.soilLayers.Count)
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                $"newIndex1Based must be between 1 and {profile.soilLayers.Count}."));
        }
    }

    /// <summary>
    /// Runs in this order: renumber the layer indices, update bedrock thickness, then write the
    /// layers back to the model with soilLayersToModel.
    /// </summary>
    public static void CommitProfileLayerChanges(IProfile profile)
    {
        SoilLayersThicknessUCVM.UpdateSoilIndices(profile.soilLayers);
        Helpers.SoilLayerHelpers.UpdateBedrockThickness(profile);
        profile.soilLayersToModel();
    }
}
