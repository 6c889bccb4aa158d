/*
 * Exposes the project's mean profile to scripting clients over gRPC: reading its summary, soil
 * layers and bedrock, and inserting, appending, deleting, duplicating and moving soil layers. Each
 * public RPC hands its request to ScriptingRpcRunner together with the shared ScriptingData and a
 * static implementation method. Every implementation resolves the project from the model ID and
 * passes the automatic-profile-generation check before touching the mean profile. Mutations edit
 * profile.soilLayers in place, then commit and announce the change through
 * FinishLayerStructureChange. Exceptions raised inside an implementation are caught and returned
 * as a response with Success false and an error message.
 */
using Grpc.Core;
using MeanProfileServiceDefinition;
using Dallatix.Scripting.RPCSupport;
using System.Threading.Tasks;

namespace DeepSoilProject.Scripting
{
    /// <summary>
    /// Scripting service for mean profile layer management.
    /// </summary>
    public class MeanProfileServiceImpl : MeanProfileService.MeanProfileServiceBase
    {
        /// <summary>
        /// Creates a new mean profile scripting service instance.
        /// </summary>
        /// <param name="scriptingData">Scripting runtime data.</param>
        public MeanProfileServiceImpl(ScriptingData scriptingData)
        {
            ScriptingData = scriptingData;
        }

        /// <summary>
        /// Kept only to be passed to ScriptingRpcRunner on each call; the static implementation
        /// methods below receive just the request.
        /// </summary>
        private ScriptingData ScriptingData { get; }

        /// <summary>
        /// Gets mean profile summary for the project.
        /// </summary>
        /// <param name="request">Request containing the model ID.</param>
        /// <param name="context">gRPC call context.</param>
        /// <returns>Profile name, layer count, and total thickness.</returns>
        public override Task<GetMeanProfileResponse> GetMeanProfile(
            GetMeanProfileRequest request,
            ServerCallContext context)
        {
            // Every RPC in this class has this shape: the runner gets the shared ScriptingData,
            // the request and the call context, plus the implementation method that builds the
            // response from the request alone.
            return ScriptingRpcRunner.RunScriptingFunction<GetMeanProfileRequest, GetMeanProfileResponse>(
                ScriptingData,
                request,
                context,
                GetMeanProfileImpl);
        }

        /// <summary>
        /// Lists all soil layers in the mean profile in their current order.
        /// </summary>
        /// <param name="request">Request containing the model ID.</param>
        /// <param name="context">gRPC call context.</param>
        /// <returns>One entry per soil layer.</returns>
        public override Task<ListSoilLayersResponse> ListSoilLayers(
            ListSoilLayersRequest request,
            ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction<ListSoilLayersRequest, ListSoilLayersResponse>(
                ScriptingData,
                request,
                context,
                ListSoilLayersImpl);
        }

        /// <summary>
        /// Gets the bedrock layer of the mean profile.
        /// </summary>
        /// <param name="request">Request containing the model ID.</param>
        /// <param name="context">gRPC call context.</param>
        /// <returns>Bedrock layer entry.</returns>
        public override Task<GetBedrockLayerResponse> GetBedrockLayer(
            GetBedrockLayerRequest request,
            ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction<GetBedrockLayerRequest, GetBedrockLayerResponse>(
                ScriptingData,
                request,
                context,
                GetBedrockLayerImpl);
        }

        /// <summary>
        /// Inserts a new soil layer immediately before the referenced soil layer.
        /// </summary>
        /// <param name="request">Request containing model ID and reference layer ID.</param>
        /// <param name="context">gRPC call context.</param>
        /// <returns>New layer ID and updated index.</returns>
        public override Task<InsertLayerResponse> InsertLayerBefore(
            InsertLayerBeforeRequest request,
            ServerCallContext context)
        {
            // Insert-before and insert-after share InsertLayerResponse, so both report the new
            // layer's ID and 1-based index the same way.
            return ScriptingRpcRunner.RunScriptingFunction<InsertLayerBeforeRequest, InsertLayerResponse>(
                ScriptingData,
                request,
                context,
                InsertLayerBeforeImpl);
        }

        /// <summary>
        /// Inserts a new soil layer immediately after the referenced soil layer.
        /// </summary>
        /// <param name="request">Request containing model ID and reference layer ID.</param>
        /// <param name="context">gRPC call context.</param>
        /// <returns>New layer ID and updated index.</returns>
        public override Task<InsertLayerResponse> InsertLayerAfter(
            InsertLayerAfterRequest request,
            ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction<InsertLayerAfterRequest, InsertLayerResponse>(
                ScriptingData,
                request,
                context,
                InsertLayerAfterImpl);
        }

        /// <summary>
        /// Appends one or more new soil layers at the end of the non-bedrock layer list.
        /// </summary>
        /// <param name="request">Request containing model ID and optional count.</param>
        /// <param name="context">gRPC call context.</param>
        /// <returns>IDs of appended layers in insertion order.</returns>
        public override Task<AppendLayersResponse> AppendLayers(
            AppendLayersRequest request,
            ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction<AppendLayersRequest, AppendLayersResponse>(
                ScriptingData,
                request,
                context,
                AppendLayersImpl);
        }

        /// <summary>
        /// Removes a soil layer from the mean profile.
        /// </summary>
        /// <param name="request">Request containing model ID and layer ID.</param>
        /// <param name="context">gRPC call context.</param>
        /// <returns>Deleted layer ID on success.</returns>
        public override Task<DeleteLayerResponse> DeleteLayer(
            DeleteLayerRequest request,
            ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction<DeleteLayerRequest, DeleteLayerResponse>(
                ScriptingData,
                request,
                context,
                DeleteLayerImpl);
        }

        /// <summary>
        /// Duplicates an existing soil layer (new layer ID; copy name suffixed).
        /// </summary>
        /// <param name="request">Request containing model ID, source layer ID, and insert-after flag.</param>
        /// <param name="context">gRPC call context.</param>
        /// <returns>New layer ID and index.</returns>
        public override Task<InsertLayerResponse> DuplicateLayer(
            DuplicateLayerRequest request,
            ServerCallContext context)
        {
            // Duplication also returns InsertLayerResponse; the ID it reports belongs to the copy,
            // not the source.
            return ScriptingRpcRunner.RunScriptingFunction<DuplicateLayerRequest, InsertLayerResponse>(
                ScriptingData,
                request,
                context,
                DuplicateLayerImpl);
        }

        /// <summary>
        /// Moves a soil layer to a new 1-based index in the layer list.
        /// </summary>
        /// <param name="request">Request containing model ID, layer ID, and target index.</param>
        /// <param name="context">gRPC call context.</param>
        /// <returns>Layer ID and updated index.</returns>
        public override Task<MoveLayerResponse> MoveLayer(
            MoveLayerRequest request,
            ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction<MoveLayerRequest, MoveLayerResponse>(
                ScriptingData,
                request,
                context,
                MoveLayerImpl);
        }

        #region Implementation

        /// <summary>
        /// Builds the summary straight from the mean profile: a null name is sent as an empty
        /// string, and LayerCount is the size of the soilLayers list.
        /// </summary>
        private static GetMeanProfileResponse GetMeanProfileImpl(GetMeanProfileRequest request)
        {
            try
            {
                var profile = RequireMeanProfile(request.ModelID);

                return new GetMeanProfileResponse
                {
                    Success = true,
                    ProfileName = profile.Name ?? string.Empty,
                    LayerCount = profile.soilLayers.Count,
                    TotalThickness = profile.totalThickness
                };
            }
            catch (RpcException rpcEx)
            {
                // An RpcException, such as a NotFound raised by RequireSoilLayer, is converted
                // through FromRpcException; any other exception goes through FromException below.
                return FailureGetMeanProfile(ScriptingServiceErrors.FromRpcException(rpcEx));
            }
            catch (System.Exception ex)
            {
                return FailureGetMeanProfile(ScriptingServiceErrors.FromException(ex));
            }
        }

        private static ListSoilLayersResponse ListSoilLayersImpl(ListSoilLayersRequest request)
        {
            try
            {
                var profile = RequireMeanProfile(request.ModelID);
                var response = new ListSoilLayersResponse { Success = true };

                // Entries follow the order of profile.soilLayers, the same list whose positions
                // the insert, duplicate and move operations use.
                foreach (var layer in profile.soilLayers)
                    response.Layers.Add(ScriptingConverters.ToSoilLayerEntry(layer));

                return response;
            }
            catch (RpcException rpcEx)
            {
                return FailureListSoilLayers(ScriptingServiceErrors.FromRpcException(rpcEx));
            }
            catch (System.Exception ex)
            {
                return FailureListSoilLayers(ScriptingServiceErrors.FromException(ex));
            }
        }

        private static GetBedrockLayerResponse GetBedrockLayerImpl(GetBedrockLayerRequest request)
        {
            try
            {
                var profile = RequireMeanProfile(request.ModelID);

                // Bedrock is read from profile.bedrockLayer, a separate property from soilLayers,
                // and converted with its own entry converter.
                return new GetBedrockLayerResponse
                {
                    Success = true,
                    Bedrock = ScriptingConverters.ToMeanProfileBedrockLayerEntry(profile.bedrockLayer)
                };
            }
            catch (RpcException rpcEx)
            {
                return FailureGetBedrockLayer(ScriptingServiceErrors.FromRpcException(rpcEx));
            }
            catch (System.Exception ex)
            {
                return FailureGetBedrockLayer(ScriptingServiceErrors.FromException(ex));
            }
        }

        private static InsertLayerResponse InsertLayerBeforeImpl(InsertLayerBeforeRequest request)
        {
            try
            {
                // The reference ID is validated before the project is resolved, so a malformed ID
                // is reported ahead of any model or profile-generation problem.
                SoilLayerScriptingRules.ValidateReferenceLayerId(request.ReferenceLayerID);

                var (project, profile) = RequireMeanProfileContext(request.ModelID);
                var referenceGuid = System.Guid.Parse(request.ReferenceLayerID);

                ISoilLayer newLayer;

                // The bedrock check comes before RequireSoilLayer, so a bedrock ID takes the
                // append branch instead of the soil-layer lookup.
                if (SoilLayerScriptingResolver.IsBedrockLayer(profile, referenceGuid))
                {
                    // Insert-before-bedrock maps to append at end of non-bedrock list.
                    newLayer = CreateAndAppendLayer(project, profile);
                }
                else
                {
                    var reference = RequireSoilLayer(profile, referenceGuid);
                    var referenceIndex = profile.soilLayers.IndexOf(reference);
                    // Inserting at the reference's own index pushes the reference down one place:
                    // with [A, B, C] and reference B at index 1, the result is [A, New, B, C].
                    newLayer = CreateAndInsertLayer(project, profile, referenceIndex);
                }

                // Commit and notification run once after the list edit, and only when nothing
                // above has thrown.
                FinishLayerStructureChange(project, profile);
                return SuccessInsert(newLayer);
            }
            catch (RpcException rpcEx)
            {
                return FailureInsert(ScriptingServiceErrors.FromRpcException(rpcEx));
            }
            catch (System.Exception ex)
            {
                return FailureInsert(ScriptingServiceErrors.FromException(ex));
            }
        }

        private static InsertLayerResponse InsertLayerAfterImpl(InsertLayerAfterRequest request)
        {
            try
            {
                SoilLayerScriptingRules.ValidateReferenceLayerId(request.ReferenceLayerID);

                var (project, profile) = RequireMeanProfileContext(request.ModelID);
                var referenceGuid = System.Guid.Parse(request.ReferenceLayerID);
                var reference = RequireSoilLayer(profile, referenceGuid);
                var referenceIndex = profile.soilLayers.IndexOf(reference);
                // Index plus one places the new layer directly below the reference: with [A, B, C]
                // and reference B the result is [A, B, New, C]; reference C gives index 3 and the
                // layer lands at the end. Unlike insert-before, a bedrock reference gets no
                // special branch here.
                var newLayer = CreateAndInsertLayer(project, profile, referenceIndex + 1);

                FinishLayerStructureChange(project, profile);
                return SuccessInsert(newLayer);
            }
            catch (RpcException rpcEx)
            {
                return FailureInsert(ScriptingServiceErrors.FromRpcException(rpcEx));
            }
            catch (System.Exception ex)
            {
                return FailureInsert(ScriptingServiceErrors.FromException(ex));
            }
        }

        private static AppendLayersResponse AppendLayersImpl(AppendLayersRequest request)
        {
            try
            {
                // A count of 0 is read as 1, and this default is applied before
                // ValidateAppendCount, so the validator only sees the effective count.
                int count = request.Count == 0 ? 1 : request.Count;
                SoilLayerScriptingRules.ValidateAppendCount(count);

                var (project, profile) = RequireMeanProfileContext(request.ModelID);
                var response = new AppendLayersResponse { Success = true };
                // Each layer is created against the list as it stands after the previous append,
                // and IDs are recorded in the order the layers were added.
                for (int i = 0; i < count; i++)
                {
                    var newLayer = CreateAndAppendLayer(project, profile);
                    response.LayerIDs.Add(newLayer.ID.ToString());
                }

                // The commit and project notification run once for the whole batch rather than per
                // appended layer.
                FinishLayerStructureChange(project, profile);
                return response;
            }
            catch (RpcException rpcEx)
            {
                return FailureAppend(ScriptingServiceErrors.FromRpcException(rpcEx));
            }
            catch (System.Exception ex)
            {
                return FailureAppend(ScriptingServiceErrors.FromException(ex));
            }
        }

        private static DeleteLayerResponse DeleteLayerImpl(DeleteLayerRequest request)
        {
            try
            {
                // The project is resolved here for the final notification, so an unknown model ID
                // fails before the layer ID is checked; RequireMeanProfileContext below resolves
                // it again and adds the automatic-generation check.
                var project = ModelBase.GetProjectFromId(request.ModelID);
                SoilLayerScriptingRules.ValidateLayerId(request.LayerID);

                var (_, profile) = RequireMeanProfileContext(request.ModelID);
                // Parse runs only after ValidateLayerId has accepted the string; if Parse still
                // throws, the generic catch turns it into a failure response.
                var layerGuid = System.Guid.Parse(request.LayerID);
                var layer = RequireSoilLayer(profile, layerGuid);

                // Delete rules are checked before Remove, so a rejected delete leaves soilLayers
                // untouched.
                SoilLayerScriptingRules.ValidateDeleteLayer(profile, layer);

                profile.soilLayers.Remove(layer);
                FinishLayerStructureChange(project, profile);

                // The ID echoed back is the caller's original string, not a reformatted Guid.
                return new DeleteLayerResponse
                {
                    Success = true,
                    DeletedLayerID = request.LayerID
                };
            }
            catch (RpcException rpcEx)
            {
                return FailureDelete(ScriptingServiceErrors.FromRpcException(rpcEx));
            }
            catch (System.Exception ex)
            {
                return FailureDelete(ScriptingServiceErrors.FromException(ex));
            }
        }

        private static InsertLayerResponse DuplicateLayerImpl(DuplicateLayerRequest request)
        {
            try
            {
                var project = ModelBase.GetProjectFromId(request.ModelID);
                SoilLayerScriptingRules.ValidateLayerId(request.SourceLayerID);

                var (_, profile) = RequireMeanProfileContext(request.ModelID);
                var sourceGuid = System.Guid.Parse(request.SourceLayerID);
                var source = RequireSoilLayer(profile, sourceGuid);

                // The copy's name is the source name plus " Copy", made unique against the current
                // soil layers, and its color is picked from the layer count before the copy is
                // inserted; with three layers, GetNewSoilColor receives 3.
                var duplicate = source.Clone();
                duplicate.Name = GetUniqueLayerName(profile.soilLayers, source.Name + " Copy");
                duplicate.Color = DeepSoilProject.ViewModels.SoilLayerVM.GetNewSoilColor(profile.soilLayers.Count);

                var sourceIndex = profile.soilLayers.IndexOf(source);
                // InsertAfter false puts the copy at the source's index, pushing the source down;
                // true places it right below. With [A, B, C] and source B: false gives [A, B', B,
                // C], true gives [A, B, B', C].
                var insertIndex = request.InsertAfter ? sourceIndex + 1 : sourceIndex;
                profile.soilLayers.Insert(insertIndex, duplicate);

                FinishLayerStructureChange(project, profile);
                return SuccessInsert(duplicate);
            }
            catch (RpcException rpcEx)
            {
                return FailureInsert(ScriptingServiceErrors.FromRpcException(rpcEx));
            }
            catch (System.Exception ex)
            {
                return FailureInsert(ScriptingServiceErrors.FromException(ex));
            }
        }

        private static MoveLayerResponse MoveLayerImpl(MoveLayerRequest request)
        {
            try
            {
                var project = ModelBase.GetProjectFromId(request.ModelID);
                SoilLayerScriptingRules.ValidateLayerId(request.LayerID);

                var (_, profile) = RequireMeanProfileContext(request.ModelID);
                // The target index is validated against the profile before the layer ID is
                // resolved, so an out-of-range index is reported ahead of an unknown layer ID.
                SoilLayerScriptingRules.ValidateMoveIndex(profile, request.NewIndex1Based);

                var layerGuid = System.Guid.Parse(request.LayerID);
                var layer = RequireSoilLayer(profile, layerGuid);
                var currentIndex = profile.soilLayers.IndexOf(layer);
                // Converts the caller's 1-based position to the 0-based index used by soilLayers;
                // position 1 becomes index 0.
                var targetIndex = request.NewIndex1Based - 1;

                // Moving a layer onto its current position changes nothing and skips the commit
                // and notification, but still returns success.
                if (currentIndex != targetIndex)
                {
                    // Example with [A, B, C, D]: moving A to position 3 removes it to give [B, C,
                    // D], then inserts at index 2 to give [B, C, A, D]; moving D to position 1
                    // gives [A, B, C], then [D, A, B, C].
                    profile.soilLayers.RemoveAt(currentIndex);
                    // Inserting into the shortened list at targetIndex leaves the layer at
                    // targetIndex, whichever direction it moves.
                    var insertIndex = targetIndex;
                    profile.soilLayers.Insert(insertIndex, layer);
                    FinishLayerStructureChange(project, profile);
                }

                // Index1Based is read from the layer itself after any commit rather than computed
                // from targetIndex.
                return new MoveLayerResponse
                {
                    Success = true,
                    LayerID = layer.ID.ToString(),
                    Index1Based = layer.Index1Based
                };
            }
            catch (RpcException rpcEx)
            {
                return FailureMove(ScriptingServiceErrors.FromRpcException(rpcEx));
            }
            catch (System.Exception ex)
            {
                return FailureMove(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Shortcut for read-only calls that need the profile but not the project; the
        /// automatic-generation check still applies.
        /// </summary>
        private static IProfile RequireMeanProfile(string modelId)
        {
            return RequireMeanProfileContext(modelId).profile;
        }

        /// <summary>
        /// Every mean-profile operation goes through here: resolve the project from the model ID,
        /// require automatic profile generation in its settings, then return project.meanProfile
        /// paired with the project for the later notification.
        /// </summary>
        private static (Project project, IProfile profile) RequireMeanProfileContext(string modelId)
        {
            var project = ModelBase.GetProjectFromId(modelId);
            ProfileGenerationSettingsScriptingRules.RequireAutomaticProfileGeneration(project.settings);

            return (project, project.meanProfile);
        }

        /// <summary>
        /// Turns a missing layer into a NotFound RpcException whose message points to
        /// ListSoilLayers; the calling implementation's RpcException catch converts it into a
        /// failure response.
        /// </summary>
        private static ISoilLayer RequireSoilLayer(IProfile profile, System.Guid layerId)
        {
            var layer = SoilLayerScriptingResolver.FindSoilLayer(profile, layerId);

            if (layer == null)
            {
                throw new RpcException(new Status(
                    StatusCode.NotFound,
                    $"Mean profile soil layer '{layerId}' was not found. Use MeanProfileService.ListSoilLayers to obtain a valid layerID."));
            }

            return layer;
        }

        /// <summary>
        /// The new layer is built from the current list and profile before it is added, then placed
        /// at insertIndex, shifting the layer at that position and every later one down by one.
        /// </summary>
        private static ISoilLayer CreateAndInsertLayer(Project project, IProfile profile, int insertIndex)
        {
            var newLayer = project.CreateNewSoilLayer(profile.soilLayers, profile);
            profile.soilLayers.Insert(insertIndex, newLayer);
            return newLayer;
        }

        /// <summary>
        /// Same construction as CreateAndInsertLayer, but the layer goes after the last soil layer;
        /// InsertLayerBefore uses this for a bedrock reference, and AppendLayers calls it once per
        /// requested layer.
        /// </summary>
        private static ISoilLayer CreateAndAppendLayer(Project project, IProfile profile)
        {
            var newLayer = project.CreateNewSoilLayer(profile.soilLayers, profile);
            profile.soilLayers.Add(newLayer);
            return newLayer;
        }

        /// <summary>
        /// Runs the profile commit first and the project-modified notification second; each
        /// mutating implementation calls this once after its list edit, and MoveLayer skips it when
        /// the layer did not move.
        /// </summary>
        private static void FinishLayerStructureChange(Project project, IProfile profile)
        {
            SoilLayerScriptingRules.CommitProfileLayerChanges(profile);
            ScriptingNotifierHelper.NotifyProjectModified(project);
        }

        /// <summary>
        /// Only names in the given list are compared, case-insensitively. Example: for base "Clay
        /// Copy" with "clay copy" already present the result is "Clay Copy (2)", or "Clay Copy (3)"
        /// if that is taken too.
        /// </summary>
        private static string GetUniqueLayerName(System.Collections.Generic.IList<ISoilLayer> layers, string baseName)
        {
            bool Exists(string name)
            {
                foreach (var layer in layers)
                {
                    if (string.Equals(layer.Name, name, System.StringComparison.OrdinalIgnoreCase))
                        return true;
                }

                return false;
            }

            if (!Exists(baseName))
                return baseName;

            // Numbering starts at 2, since the unnumbered base name counts as the first; the loop
            // returns the first suffix whose candidate is not in the list.
            var suffix = 2;
            while (true)
            {
                var candidate = $"{baseName} ({suffix})";
                if (!Exists(candidate))
                    return candidate;

                suffix++;
            }
        }

        /// <summary>
        /// Shared success builder for insert-before, insert-after and duplicate; the index is the
        /// layer's own Index1Based, read after the commit.
        /// </summary>
        private static InsertLayerResponse SuccessInsert(ISoilLayer layer)
        {
            return new InsertLayerResponse
            {
                Success = true,
                LayerID = layer.ID.ToString(),
                Index1Based = layer.Index1Based
            };
        }

        /// <summary>
        /// Each failure builder sets Success to false and replaces a null error with an empty
        /// string, so ErrorMessage is never assigned null.
        /// </summary>
        private static GetMeanProfileResponse FailureGetMeanProfile(string error)
        {
            return new GetMeanProfileResponse { Success = false, ErrorMessage = error ?? string.Empty };
        }

        private static ListSoilLayersResponse FailureListSoilLayers(string error)
        {
            return new ListSoilLayersResponse { Success = false, ErrorMessage = error ?? string.Empty };
        }

        private static GetBedrockLayerResponse FailureGetBedrockLayer(string error)
        {
            return new GetBedrockLayerResponse { Success = false, ErrorMessage = error ?? string.Empty };
        }

        private static InsertLayerResponse FailureInsert(string error)
        {
            return new InsertLayerResponse { Success = false, ErrorMessage = error ?? string.Empty };
        }

        private static AppendLayersResponse FailureAppend(string error)
        {
            return new AppendLayersResponse { Success = false, ErrorMessage = error ?? string.Empty };
        }

        private static DeleteLayerResponse FailureDelete(string error)
        {
            return new DeleteLayerResponse { Success = false, ErrorMessage = error ?? string.Empty };
        }

        private static MoveLayerResponse FailureMove(string error)
        {
            return new MoveLayerResponse { Success = false, ErrorMessage = error ?? string.Empty };
        }

        #endregion
    }
}
