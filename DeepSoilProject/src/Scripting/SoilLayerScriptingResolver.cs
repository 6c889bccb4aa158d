/*
 * Resolves scripting RPC identifiers (a project id, a profile name, a layer GUID string) to
 * objects of an open project, and throws gRPC RpcException with InvalidArgument, NotFound or
 * Internal status when a lookup fails. The public Resolve methods share ParseLayerId and
 * GetProject, then search profileList, the mean profile or both, and bundle the project, profile,
 * layer view and its DeepSoilFile model into a result record. Layers must be SoilLayerVM or
 * BedrockLayerVM instances to yield a model. Resolving a reference curve also gives the model a
 * default curve when it has none, so it changes the project.
 */
using DeepSoilFile;
using DeepSoilProject.ViewModels;
using Grpc.Core;
using Dallatix.Scripting.RPCSupport;

namespace DeepSoilProject.Scripting;


/// <summary>
/// Pairs the file model's curve with the live curve read from the same layer view.
/// </summary>
internal readonly record struct ResolvedReferenceCurve(
    Project Project,
    IProfile Profile,
    ISoilLayer Layer,
    SoilLayer Model,
    ReferenceCurve ReferenceCurve,
    IReferenceCurve LiveReferenceCurve
);

internal static class SoilLayerScriptingResolver
{
    /// <summary>
    /// An empty or whitespace name selects the active profile; if there is none, the NotFound
    /// message shows an empty name.
    /// </summary>
    public static ResolvedProfile ResolveProfile(ObjectReferences objectReferences, string projectId, string profileName)
    {
        var project = GetProject(objectReferences, projectId);
        var profile = string.IsNullOrWhiteSpace(profileName)
            ? project.activeProfile
            : FindProfile(project, profileName);

        if(profile == null)
        {
            throw new RpcException(new Status(
                StatusCode.NotFound,
                $"Profile '{profileName}' was not found in project '{projectId}'."));
        }

        return new ResolvedProfile(project, profile);
    }

    /// <summary>
    /// The mean profile is returned without a null check.
    /// </summary>
    public static ResolvedProfile ResolveMeanProfile(ObjectReferences objectReferences, string projectId)
    {
        var project = GetProject(objectReferences, projectId);
        return new ResolvedProfile(project, project.meanProfile);
    }

    public static ResolvedSoilLayer ResolveMeanProfileLayer(ObjectReferences objectReferences, string projectId, string layerId)
    {
        // The GUID is parsed before the project lookup, so a malformed id gives InvalidArgument
        // even when the project id is unknown.
        var layerGuid = ParseLayerId(layerId);
        var project = GetProject(objectReferences, projectId);
        IProfile profile = project.meanProfile;

        // Searches soil layers only; a bedrock id gives NotFound here.
        ISoilLayer? layer = FindSoilLayer(profile, layerGuid);
        if (layer == null)
        {
            throw new RpcException(new Status(StatusCode.NotFound,
                $"Mean profile soil layer '{layerId}' was not found in project '{projectId}'. Use MeanProfileService.ListSoilLayers to obtain a valid layerID."));
        }

        return new ResolvedSoilLayer(project, profile, layer, GetModel(layer));
    }

    public static ResolvedReferenceCurve ResolveReferenceCurve(
        ObjectReferences objectReferences,
        string projectId,
        string layerId
    )
    {
        // Searches the profile list first and the mean profile after, and may assign a default
        // curve to the layer model.
        return ToResolvedReferenceCurve(ResolveLayerOrMeanProfileLayer(objectReferences, projectId, layerId));
    }

    public static ResolvedReferenceCurve ResolveMeanProfileReferenceCurve(
        ObjectReferences objectReferences,
        string projectId,
        string layerId
    )
    {
        return ToResolvedReferenceCurve(ResolveMeanProfileLayer(objectReferences, projectId, layerId));
    }

    public static ResolvedSoilLayer ResolveLayerOrMeanProfileLayer(ObjectReferences objectReferences, string projectId, string layerId)
    {
        var layerGuid = ParseLayerId(layerId);
        var project = GetProject(objectReferences, projectId);
        
        // The first profile holding the GUID wins; the mean profile is checked only when none
        // does.
        foreach (var profile in EnumerateRealizedProfiles(project))
        {
            ISoilLayer? layer = FindSoilLayer(profile, layerGuid);
            if (layer != null)
            {
                return new ResolvedSoilLayer(project, profile, layer, GetModel(layer));
            }
        }

        ISoilLayer? meanLayer = FindSoilLayer(project.meanProfile, layerGuid);
        if (meanLayer != null)
        {
            return new ResolvedSoilLayer(project, project.meanProfile, meanLayer, GetModel(meanLayer));
        }

        throw new RpcException(new Status(StatusCode.NotFound,
            $"Soil layer '{layerId}' was not found in project '{projectId}'. " +
            "Use ProfileService.ListSoilLayers or MeanProfileService.ListSoilLayers to obtain a valid layerID."));
    }

    /// <summary>
    /// Resolves a soil layer by GUID, searching across all profiles in the project.
    /// Use this when the caller does not know the profile name — e.g. from the Plotter form
    /// where each result panel is already bound to a specific soil layer.
    /// </summary>
    public static ResolvedSoilLayer ResolveLayer(ObjectReferences objectReferences, string projectId, string layerId)
    {
        // Same check and message as ParseLayerId.
        if (!Guid.TryParse(layerId, out var layerGuid))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument,
                "layer objectId must be a valid soil layer GUID."));
        }

        var project = GetProject(objectReferences, projectId);

        // Searches profileList only, so a mean-profile layer id ends in NotFound here.
        foreach(var profile in EnumerateProfiles(project))
        {
            foreach(var layer in profile.soilLayers)
            {
                if (layer.ID == layerGuid)
                {
                    return new ResolvedSoilLayer(project, profile, layer, GetModel(layer));
                }
            }
        }

        throw new RpcException(new Status(StatusCode.NotFound,
            $"Soil layer '{layerId}' was not found in project '{projectId}'. " +
            "Use ProfileService.ListSoilLayers to obtain a valid layerID."));
    }

    public static ISoilLayer? FindSoilLayer(IProfile profile, Guid layerId)
    {
        // Returns null when no layer matches; the first match wins if an ID repeats.
        return profile.soilLayers.FirstOrDefault(layer => layer.ID == layerId);
    }

    public static bool IsBedrockLayer(IProfile profile, Guid layerId)
    {
        return profile.bedrockLayer.ID == layerId;
    }

    public static bool IsMeanProfile(Project project, IProfile profile)
    {
        // Compares by reference, not by name.
        return ReferenceEquals(profile, project.meanProfile);
    }

    /// <summary>Returns true when the layerId belongs to the mean profile.</summary>
    public static bool IsMeanProfileLayer(Project project, Guid layerId)
    {
        return FindSoilLayer(project.meanProfile, layerId) != null;
    }

    /// <summary>Returns true when the layerId is the mean-profile bedrock layer.</summary>
    public static bool IsMeanProfileBedrock(Project project, Guid layerId)
    {
        return project.meanProfile.bedrockLayer.ID == layerId;
    }

    /// <summary>
    /// Resolves a bedrock layer by GUID, searching across all profiles in the project.
    /// Mirrors ResolveLayer() for soil layers.
    /// </summary>
    public static ResolvedBedrockLayer ResolveBedrock(ObjectReferences objectReferences, string projectId, string layerId)
    {
        var layerGuid = ParseLayerId(layerId);
        var project = GetProject(objectReferences, projectId);

        // Only profileList is searched; mean-profile bedrock ids go through
        // ResolveMeanProfileBedrock.
        foreach (var profile in EnumerateRealizedProfiles(project))
        {
            if (profile.bedrockLayer.ID == layerGuid)
            {
                return new ResolvedBedrockLayer(project, profile, profile.bedrockLayer, GetBedrockModel(profile.bedrockLayer));
            }
        }

        throw new RpcException(new Status(StatusCode.NotFound,
            $"Bedrock layer '{layerId}' was not found in project '{projectId}'. " +
            "Use ProfileService.GetBedrockLayer to obtain a valid layerID."));
    }

    public static ResolvedBedrockLayer ResolveMeanProfileBedrock(
        ObjectReferences objectReferences,
        string projectId,
        string layerId
    )
    {
        var layerGuid = ParseLayerId(layerId);
        var project = GetProject(objectReferences, projectId);
        IProfile profile = project.meanProfile;
        IBedrockLayer layer = profile.bedrockLayer;

        // The mean profile has a single bedrock layer, so any other id is NotFound.
        if (layer.ID != layerGuid)
        {
            throw new RpcException(new Status(
                StatusCode.NotFound,
                $"Mean profile bedrock layer '{layerId}' was not found in project '{projectId}'. " +
                "Use MeanProfileService.GetBedrockLayer to obtain a valid layerID."));
        }

        return new ResolvedBedrockLayer(project, profile, layer, GetBedrockModel(layer));
    }

    // ── Model resolvers ────────────────────────────────────────────────────

    /// <summary>
    /// Returns the raw DeepSoilFile.SoilLayer model.
    /// Throws RpcException if the layer is not backed by the new 'model' property.
    /// </summary>
    public static SoilLayer GetModel(ISoilLayer layer)
    {
        // Only SoilLayerVM exposes the model; other ISoilLayer implementations get Internal.
        if (layer is SoilLayerVM soilLayerVM)
        {
            return soilLayerVM.model;
        }

        throw new RpcException(new Status(StatusCode.Internal,
            "Soil layer scripting requires an open project layer instance."));
    }

    /// <summary>
    /// Returns the raw DeepSoilFile.BedrockLayer model.
    /// Throws RpcException if the layer is not backed by the new 'model' property.
    /// </summary>
    public static BedrockLayer GetBedrockModel(IBedrockLayer layer)
    {
        if (layer is BedrockLayerVM bedrockLayerVM)
        {
            return bedrockLayerVM.model;
        }

        throw new RpcException(new Status(StatusCode.Internal,
            "Bedrock layer scripting requires an open project bedrock layer instance."));
    }

    public static IProfile? FindProfile(Project project, string profileName)
    {
        // Case-insensitive; if names differ only by case, the first in list order is returned.
        return project.profileList.FirstOrDefault(profile =>
            string.Equals(profile.Name, profileName, StringComparison.OrdinalIgnoreCase));
    }

    private static ResolvedReferenceCurve ToResolvedReferenceCurve(ResolvedSoilLayer resolved)
    {
        // The model curve is ensured first; resolved.Model came from GetModel, so the layer is
        // already known to be a SoilLayerVM.
        var referenceCurve = EnsureReferenceCurve(resolved.Project, resolved.Model);
        var liveReferenceCurve = GetLiveReferenceCurve(resolved.Layer);

        return new ResolvedReferenceCurve(
            resolved.Project,
            resolved.Profile,
            resolved.Layer,
            resolved.Model,
            referenceCurve,
            liveReferenceCurve
        );
    }

    private static Guid ParseLayerId(string layerId)
    {
        if(!Guid.TryParse(layerId, out var layerGuid))
        {
            throw new RpcException(new Status(
                StatusCode.InvalidArgument,
                "layer objectId must be a valid soil layer GUID."));
        }

        return layerGuid;
    }

    private static Project GetProject(ObjectReferences objectReferences, string projectId)
    {
        if(string.IsNullOrWhiteSpace(projectId))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, "projectId is required."));
        }

        // The boolean result is ignored; a null project alone decides NotFound.
        objectReferences.TryGetReference<Project>(projectId, out Project? project);
        if(project == null)
        {
            throw new RpcException(new Status(StatusCode.NotFound,
                "Unable to find the reference to the project. Call OpenFile before using this modelID."));
        }

        return project;
    }

    private static ReferenceCurve EnsureReferenceCurve(Project project, SoilLayer model)
    {
        // Fills in a factory default curve and an empty curveDynamics collection when missing,
        // changing the model in place so later reads see them.
        model.ReferenceCurve ??= project.DefaultDataFactory.GetDefault<ReferenceCurve>();
        model.ReferenceCurve.curveDynamics ??= [];
        return model.ReferenceCurve;
    }

    private static IReferenceCurve GetLiveReferenceCurve(ISoilLayer layer)
    {
        if (layer is not SoilLayerVM)
        {
            throw new RpcException(new Status(
                StatusCode.Internal,
                "Reference curve scripting requires an open project soil layer instance."));
        }

        // The live curve comes from the view, not from the file model.
        return layer.ReferenceCurve;
    }

    private static IEnumerable<IProfile> EnumerateProfiles(Project project)
    {
        // Yields every profile in list order; EnumerateRealizedProfiles below yields the same
        // sequence.
        foreach(var profile in project.profileList)
        {
            yield return profile;
        }
    }

    private static IEnumerable<IProfile> EnumerateRealizedProfiles(Project project)
    {
        foreach(var profile in project.profileList)
        {
            yield return profile;
        }
    }
}
