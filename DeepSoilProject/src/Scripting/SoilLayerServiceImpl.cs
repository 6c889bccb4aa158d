/*
 * Serves script calls over gRPC that change the ordered soil layer list of one profile: inserting
 * a layer before or after a reference layer, appending, deleting, duplicating and moving. Each
 * public override passes its request, the shared ScriptingData and a private Impl method to
 * ScriptingRpcRunner.RunScriptingFunction. Each Impl resolves the project and profile from
 * ScriptingData.ObjectReferences by model ID and profile name, finds layers by Guid and edits
 * profile.soilLayers. It then calls FinishLayerStructureChange to commit the layer change and mark
 * the project modified. Exceptions raised inside an Impl are caught there and returned as a
 * response with Success false and an error message.
 */
using Grpc.Core;
using Dallatix.Scripting.RPCSupport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DeepSoilProject.Scripting;

public class SoilLayerServiceImpl : SoilLayerServiceDefinition.SoilLayerService.SoilLayerServiceBase
{
    public SoilLayerServiceImpl(ScriptingData scriptingData)
    {
        ScriptingData = scriptingData;
    }

    /// <summary>
    /// Shared by every call; its ObjectReferences is what model IDs and profile names are resolved
    /// against.
    /// </summary>
    private ScriptingData ScriptingData { get; }

    /// <summary>
    /// The six overrides follow one pattern: the runner receives the Impl delegate, so the layer
    /// logic stays in plain synchronous methods that take only the request.
    /// </summary>
    public override Task<SoilLayerServiceDefinition.InsertLayerResponse> InsertLayerBefore(SoilLayerServiceDefinition.InsertLayerBeforeRequest request, ServerCallContext context)
    {
        return ScriptingRpcRunner.RunScriptingFunction(
            ScriptingData,
            request,
            context,
            InsertLayerBeforeImpl);
    }

    public override Task<SoilLayerServiceDefinition.InsertLayerResponse> InsertLayerAfter(SoilLayerServiceDefinition.InsertLayerAfterRequest request, ServerCallContext context)
    {
        return ScriptingRpcRunner.RunScriptingFunction(
            ScriptingData,
            request,
            context,
            InsertLayerAfterImpl);
    }

    public override Task<SoilLayerServiceDefinition.AppendLayersResponse> AppendLayers(SoilLayerServiceDefinition.AppendLayersRequest request, ServerCallContext context)
    {
        return ScriptingRpcRunner.RunScriptingFunction(
            ScriptingData,
            request,
            context,
            AppendLayersImpl);
    }

    public override Task<SoilLayerServiceDefinition.DeleteLayerResponse> DeleteLayer(SoilLayerServiceDefinition.DeleteLayerRequest request, ServerCallContext context)
    {
        return ScriptingRpcRunner.RunScriptingFunction(
            ScriptingData,
            request,
            context,
            DeleteLayerImpl);
    }

    public override Task<SoilLayerServiceDefinition.InsertLayerResponse> DuplicateLayer(SoilLayerServiceDefinition.DuplicateLayerRequest request, ServerCallContext context)
    {
        return ScriptingRpcRunner.RunScriptingFunction(
            ScriptingData,
            request,
            context,
            DuplicateLayerImpl);
    }

    public override Task<SoilLayerServiceDefinition.MoveLayerResponse> MoveLayer(SoilLayerServiceDefinition.MoveLayerRequest request, ServerCallContext context)
    {
        return ScriptingRpcRunner.RunScriptingFunction(
            ScriptingData,
            request,
            context,
            MoveLayerImpl);
    }

    private SoilLayerServiceDefinition.InsertLayerResponse InsertLayerBeforeImpl(SoilLayerServiceDefinition.InsertLayerBeforeRequest request)
    {
        try
        {
            // The ID is validated before Guid.Parse, so a malformed ID is reported through the
            // validation rule; anything Parse still throws falls into the general catch below.
            SoilLayerScriptingRules.ValidateReferenceLayerId(request.ReferenceLayerID);
            var currentResolved = SoilLayerScriptingResolver.ResolveProfile(ScriptingData.ObjectReferences, request.ModelID, request.ProfileName);
            var referenceId = Guid.Parse(request.ReferenceLayerID);
            ISoilLayer inserted;
            // A bedrock ID is handled apart from the soil layers: inserting before the bedrock
            // appends the new layer at the end of soilLayers.
            if (SoilLayerScriptingResolver.IsBedrockLayer(currentResolved.Profile, referenceId))
            {
                inserted = CreateAndAppendLayer(currentResolved.Project, currentResolved.Profile);
            }
            else
            {
                var referenceLayer = RequireSoilLayer(currentResolved.Profile, referenceId);
                // Inserting at the reference's own index pushes the reference down one place: for
                // A,B,C with reference B (index 1) the list becomes A,new,B,C.
                var insertIndex = currentResolved.Profile.soilLayers.IndexOf(referenceLayer);
                inserted = CreateAndInsertLayer(currentResolved.Project, currentResolved.Profile, insertIndex);
            }

            // Reached only after the list edit succeeded; if validation or lookup throws, nothing
            // is committed and no modification is reported.
            FinishLayerStructureChange(currentResolved.Project, currentResolved.Profile);
            return SuccessInsert(currentResolved.Profile, inserted);
        }
        catch (RpcException ex)
        {
            // RpcException must be caught before Exception, since the general handler would
            // otherwise take it and lose the status it carries.
            return FailureInsert(ScriptingServiceErrors.FromRpcException(ex));
        }
        catch (Exception ex)
        {
            return FailureInsert(ScriptingServiceErrors.FromException(ex));
        }
    }

    private SoilLayerServiceDefinition.InsertLayerResponse InsertLayerAfterImpl(SoilLayerServiceDefinition.InsertLayerAfterRequest request)
    {
        try
        {
            SoilLayerScriptingRules.ValidateReferenceLayerId(request.ReferenceLayerID);
            var currentResolved = SoilLayerScriptingResolver.ResolveProfile(ScriptingData.ObjectReferences, request.ModelID, request.ProfileName);
            var referenceId = Guid.Parse(request.ReferenceLayerID);
            var referenceLayer = RequireSoilLayer(currentResolved.Profile, referenceId);
            // The +1 places the new layer right after the reference: for A,B,C with reference C
            // (index 2) the insert index is 3, the list length, so the layer goes to the end.
            var insertIndex = currentResolved.Profile.soilLayers.IndexOf(referenceLayer) + 1;
            var inserted = CreateAndInsertLayer(currentResolved.Project, currentResolved.Profile, insertIndex);
            FinishLayerStructureChange(currentResolved.Project, currentResolved.Profile);
            return SuccessInsert(currentResolved.Profile, inserted);
        }
        catch (RpcException ex)
        {
            return FailureInsert(ScriptingServiceErrors.FromRpcException(ex));
        }
        catch (Exception ex)
        {
            return FailureInsert(ScriptingServiceErrors.FromException(ex));
        }
    }

    private SoilLayerServiceDefinition.AppendLayersResponse AppendLayersImpl(SoilLayerServiceDefinition.AppendLayersRequest request)
    {
        try
        {
            // An unset count arrives as 0, so omitting it appends a single layer; other values,
            // such as negatives, are left to ValidateAppendCount.
            var count = request.Count == 0 ? 1 : request.Count;
            SoilLayerScriptingRules.ValidateAppendCount(count);
            var currentResolved = SoilLayerScriptingResolver.ResolveProfile(ScriptingData.ObjectReferences, request.ModelID, request.ProfileName);

            // The response is built before the loop so each new ID can be added in creation order,
            // matching the order of the layers in the profile.
            var response = new SoilLayerServiceDefinition.AppendLayersResponse
            {
                Success = true,
                ProfileName = currentResolved.Profile.Name ?? string.Empty
            };

            for (var i = 0; i < count; i++)
            {
                // Each layer is added before the next is created, so CreateNewSoilLayer sees the
                // previous appends in the list; the commit runs once after all of them.
                var layer = CreateAndAppendLayer(currentResolved.Project, currentResolved.Profile);
                response.LayerIDs.Add(layer.ID.ToString());
            }

            FinishLayerStructureChange(currentResolved.Project, currentResolved.Profile);
            return response;
        }
        catch (RpcException ex)
        {
            return FailureAppend(ScriptingServiceErrors.FromRpcException(ex));
        }
        catch (Exception ex)
        {
            return FailureAppend(ScriptingServiceErrors.FromException(ex));
        }
    }

    private SoilLayerServiceDefinition.DeleteLayerResponse DeleteLayerImpl(SoilLayerServiceDefinition.DeleteLayerRequest request)
    {
        try
        {
            SoilLayerScriptingRules.ValidateLayerId(request.LayerID);
            var currentResolved = SoilLayerScriptingResolver.ResolveProfile(ScriptingData.ObjectReferences, request.ModelID, request.ProfileName);
            var layerId = Guid.Parse(request.LayerID);
            var layer = RequireSoilLayer(currentResolved.Profile, layerId);
            // The delete rule is checked before Remove, so a rejected delete leaves the list
            // untouched.
            SoilLayerScriptingRules.ValidateDeleteLayer(currentResolved.Profile, layer);

            currentResolved.Profile.soilLayers.Remove(layer);
            FinishLayerStructureChange(currentResolved.Project, currentResolved.Profile);

            // DeletedLayerID echoes the request string as sent rather than the parsed Guid's text.
            return new SoilLayerServiceDefinition.DeleteLayerResponse
            {
                Success = true,
                ProfileName = currentResolved.Profile.Name ?? string.Empty,
                DeletedLayerID = request.LayerID
            };
        }
        catch (RpcException ex)
        {
            return FailureDelete(ScriptingServiceErrors.FromRpcException(ex));
        }
        catch (Exception ex)
        {
            return FailureDelete(ScriptingServiceErrors.FromException(ex));
        }
    }

    private SoilLayerServiceDefinition.InsertLayerResponse DuplicateLayerImpl(SoilLayerServiceDefinition.DuplicateLayerRequest request)
    {
        try
        {
            SoilLayerScriptingRules.ValidateLayerId(request.SourceLayerID);
            var currentResolved = SoilLayerScriptingResolver.ResolveProfile(ScriptingData.ObjectReferences, request.ModelID, request.ProfileName);
            var sourceId = Guid.Parse(request.SourceLayerID);
            var source = RequireSoilLayer(currentResolved.Profile, sourceId);
            // The clone is renamed and recoloured before insertion, so the name check below
            // compares against the list without the copy.
            var copy = source.Clone();
            copy.Name = GetUniqueLayerName(currentResolved.Profile.soilLayers, source.Name + " Copy");
            // The colour is chosen from the count before the copy is inserted.
            copy.Color = DeepSoilProject.ViewModels.SoilLayerVM.GetNewSoilColor(currentResolved.Profile.soilLayers.Count);

            var sourceIndex = currentResolved.Profile.soilLayers.IndexOf(source);
            // With InsertAfter false the copy takes the source's index and the source moves down
            // one: A,B,C duplicating B gives A,B Copy,B,C.
            var insertIndex = request.InsertAfter ? sourceIndex + 1 : sourceIndex;
            currentResolved.Profile.soilLayers.Insert(insertIndex, copy);
            FinishLayerStructureChange(currentResolved.Project, currentResolved.Profile);

            return SuccessInsert(currentResolved.Profile, copy);
        }
        catch (RpcException ex)
        {
            return FailureInsert(ScriptingServiceErrors.FromRpcException(ex));
        }
        catch (Exception ex)
        {
            return FailureInsert(ScriptingServiceErrors.FromException(ex));
        }
    }

    private SoilLayerServiceDefinition.MoveLayerResponse MoveLayerImpl(SoilLayerServiceDefinition.MoveLayerRequest request)
    {
        try
        {
            SoilLayerScriptingRules.ValidateLayerId(request.LayerID);
            var currentResolved = SoilLayerScriptingResolver.ResolveProfile(ScriptingData.ObjectReferences, request.ModelID, request.ProfileName);
            // The 1-based target is checked against the profile before the layer is looked up, so
            // an out-of-range index fails even when the ID is valid.
            SoilLayerScriptingRules.ValidateMoveIndex(currentResolved.Profile, request.NewIndex1Based);
            var layerId = Guid.Parse(request.LayerID);
            var layer = RequireSoilLayer(currentResolved.Profile, layerId);
            var oldIndex = currentResolved.Profile.soilLayers.IndexOf(layer);
            // Converts to the 0-based index used by the list: NewIndex1Based 1 is position 0.
            var targetIndex = request.NewIndex1Based - 1;
            // Moving a layer to where it already is skips the edit, the commit and the modified
            // notice, yet still returns success with the current index.
            if (oldIndex != targetIndex)
            {
                currentResolved.Profile.soilLayers.RemoveAt(oldIndex);
                // After RemoveAt, inserting at the target index lands the layer at that final
                // position. For layers A,B,C,D with A moved to NewIndex1Based 3
                // (target 2), removing A leaves B,C,D and inserting at 2 gives B,C,A,D. The
                // reported Index1Based is read from the layer afterwards, so it reflects where the
                // layer actually landed.
                var adjustedTargetIndex = targetIndex;
                currentResolved.Profile.soilLayers.Insert(adjustedTargetIndex, layer);
                FinishLayerStructureChange(currentResolved.Project, currentResolved.Profile);
            }

            return new SoilLayerServiceDefinition.MoveLayerResponse
            {
                Success = true,
                ProfileName = currentResolved.Profile.Name ?? string.Empty,
                LayerID = layer.ID.ToString(),
                Index1Based = layer.Index1Based
            };
        }
        catch (RpcException ex)
        {
            return FailureMove(ScriptingServiceErrors.FromRpcException(ex));
        }
        catch (Exception ex)
        {
            return FailureMove(ScriptingServiceErrors.FromException(ex));
        }
    }

    /// <summary>
    /// The NotFound RpcException thrown here is caught by each caller's RpcException handler and
    /// returned as the error message.
    /// </summary>
    private static ISoilLayer RequireSoilLayer(IProfile profile, Guid layerId)
    {
        var layer = SoilLayerScriptingResolver.FindSoilLayer(profile, layerId);
        if (layer == null)
        {
            throw new RpcException(new Status(StatusCode.NotFound, $"Soil layer '{layerId}' was not found in profile '{profile.Name}'. Use ProfileService.ListSoilLayers to obtain a valid layerID."));
        }

        return layer;
    }

    /// <summary>
    /// CreateNewSoilLayer gets the list before the new layer is in it; the caller chooses the
    /// position.
    /// </summary>
    private static ISoilLayer CreateAndInsertLayer(Project project, IProfile profile, int insertIndex)
    {
        var layer = project.CreateNewSoilLayer(profile.soilLayers, profile);
        profile.soilLayers.Insert(insertIndex, layer);
        return layer;
    }

    private static ISoilLayer CreateAndAppendLayer(Project project, IProfile profile)
    {
        var layer = project.CreateNewSoilLayer(profile.soilLayers, profile);
        profile.soilLayers.Add(layer);
        return layer;
    }

    /// <summary>
    /// Commits the profile's layer changes first and only then notifies that the project was
    /// modified, so the notice follows the committed state.
    /// </summary>
    private static void FinishLayerStructureChange(Project project, IProfile profile)
    {
        SoilLayerScriptingRules.CommitProfileLayerChanges(profile);
        ScriptingNotifierHelper.NotifyProjectModified(project);
    }

    /// <summary>
    /// Names are compared without case; if the base name is free it is used as is, otherwise
    /// suffixes start at 2: with "Clay Copy" and "Clay Copy (2)" taken the result is "Clay Copy
    /// (3)". The loop ends because the list holds finitely many names.
    /// </summary>
    private static string GetUniqueLayerName(IList<ISoilLayer> layers, string baseName)
    {
        if (layers.All(layer => !string.Equals(layer.Name, baseName, StringComparison.OrdinalIgnoreCase)))
        {
            return baseName;
        }

        for (var i = 2; ; i++)
        {
            var candidate = $"{baseName} ({i})";
            if (layers.All(layer => !string.Equals(layer.Name, candidate, StringComparison.OrdinalIgnoreCase)))
            {
                return candidate;
            }
        }
    }

    /// <summary>
    /// Index1Based is read after FinishLayerStructureChange, so it reports the layer's position
    /// once the change has been committed.
    /// </summary>
    private static SoilLayerServiceDefinition.InsertLayerResponse SuccessInsert(IProfile profile, ISoilLayer layer)
    {
        return new SoilLayerServiceDefinition.InsertLayerResponse
        {
            Success = true,
            ProfileName = profile.Name ?? string.Empty,
            LayerID = layer.ID.ToString(),
            Index1Based = layer.Index1Based
        };
    }

    /// <summary>
    /// A null message becomes an empty string; the four failure builders differ only in their
    /// response type.
    /// </summary>
    private static SoilLayerServiceDefinition.InsertLayerResponse FailureInsert(string error)
    {
        return new SoilLayerServiceDefinition.InsertLayerResponse { Success = false, ErrorMessage = error ?? string.Empty };
    }

    private static SoilLayerServiceDefinition.AppendLayersResponse FailureAppend(string error)
    {
        return new SoilLayerServiceDefinition.AppendLayersResponse { Success = false, ErrorMessage = error ?? string.Empty };
    }

    private static SoilLayerServiceDefinition.DeleteLayerResponse FailureDelete(string error)
    {
        return new SoilLayerServiceDefinition.DeleteLayerResponse { Success = false, ErrorMessage = error ?? string.Empty };
    }

    private static SoilLayerServiceDefinition.MoveLayerResponse FailureMove(string error)
    {
        return new SoilLayerServiceDefinition.MoveLayerResponse { Success = false, ErrorMessage = error ?? string.Empty };
    }
}

/// <summary>
/// Pairs a resolved profile with the project that owns it, which the list edits and the modified
/// notice both need.
/// </summary>
internal readonly record struct ResolvedProfile(Project Project, IProfile Profile);

/// <summary>
/// Carries a soil layer together with its owning project and profile and its DeepSoilFile model.
/// </summary>
internal readonly record struct ResolvedSoilLayer(Project Project, IProfile Profile, ISoilLayer Layer, DeepSoilFile.SoilLayer Model);

/// <summary>
/// The bedrock counterpart of ResolvedSoilLayer, pairing the layer with its
/// DeepSoilFile.BedrockLayer model.
/// </summary>
internal readonly record struct ResolvedBedrockLayer(Project Project, IProfile Profile, IBedrockLayer Layer, DeepSoilFile.BedrockLayer Model);
