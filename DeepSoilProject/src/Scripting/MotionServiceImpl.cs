/*
 * Exposes motion-library and motion-selection operations over gRPC for scripts. Each override
 * passes its request and context, together with a private static worker, to a RunScriptingFunction
 * entry point. Every worker catches RpcException and other exceptions and turns them into a
 * response with Success=false and an ErrorMessage, so script-visible failures arrive as data
 * rather than as RPC faults. Project-bound calls find the project by ModelID. They gate selection
 * changes on the project's input-motion configuration (uni, bi or tri) and re-run the motion
 * provider's Validate afterwards. Library-bound calls resolve motions or pairs by name or id
 * through MotionLibrary.Get(). They compute tables, kappa estimates, scaling or corrections, and
 * can write motion files through SaveMotionToPath. Directory edits go through the shared
 * preferences object obtained by messenger request: they save it, broadcast SaveOptionsMessage and
 * reload the motion library.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using CommonCode;
using DeepSoilFile;
using DeepSoilProject.Helpers;
using DeepSoilProject.ViewModels;
using Grpc.Core;
using Dallatix.Scripting.RPCSupport;

namespace DeepSoilProject.Scripting
{
    /// <summary>
    /// Instance state is limited to ScriptingData, which is only handed to the dispatch calls; all
    /// request handling lives in static workers that see nothing but the request message.
    /// </summary>
    public class MotionServiceImpl : MotionServiceDefinition.MotionService.MotionServiceBase
    {
        /// <summary>
        /// Keeps the scripting context so every override can forward it to the dispatcher along
        /// with the request and context.
        /// </summary>
        public MotionServiceImpl(ScriptingData scriptingData)
        {
            ScriptingData = scriptingData;
        }

        private ScriptingData ScriptingData { get; }

        /// <summary>
        /// The dispatcher receives the worker as a delegate that takes only the request; the
        /// ServerCallContext stays with the dispatcher and is never passed into worker code.
        /// </summary>
        public override Task<MotionServiceDefinition.ListMotionDirectoriesResponse> ListMotionDirectories(MotionServiceDefinition.ListMotionDirectoriesRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, ListMotionDirectoriesImpl);
        }

        /// <summary>
        /// Adds a directory to the preferences list, not to a project; RefreshMotionsList is the
        /// call that copies the preferences list into a project.
        /// </summary>
        public override Task<MotionServiceDefinition.AddMotionDirectoryResponse> AddMotionDirectory(MotionServiceDefinition.AddMotionDirectoryRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, AddMotionDirectoryImpl);
        }

        /// <summary>
        /// Removes a directory from the preferences list; a project's own directory list changes
        /// only when RefreshMotionsList is called afterwards.
        /// </summary>
        public override Task<MotionServiceDefinition.RemoveMotionDirectoryResponse> RemoveMotionDirectory(MotionServiceDefinition.RemoveMotionDirectoryRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, RemoveMotionDirectoryImpl);
        }

        /// <summary>
        /// Rebuilds one project's directory list and motion list from the current preferences and
        /// reports how many motions were loaded.
        /// </summary>
        public override Task<MotionServiceDefinition.RefreshMotionsListResponse> RefreshMotionsList(MotionServiceDefinition.RefreshMotionsListRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, RefreshMotionsListImpl);
        }

        public override Task<MotionServiceDefinition.ListMotionsResponse> ListMotions(MotionServiceDefinition.ListMotionsRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, ListMotionsImpl);
        }

        /// <summary>
        /// Works only when the project's input motion configuration is uni-directional; pair and
        /// triplet selection have their own calls further down.
        /// </summary>
        public override Task<MotionServiceDefinition.SetMotionSelectionResponse> SetMotionSelection(MotionServiceDefinition.SetMotionSelectionRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, SetMotionSelectionImpl);
        }

        public override Task<MotionServiceDefinition.ListMotionPairsResponse> ListMotionPairs(MotionServiceDefinition.ListMotionPairsRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, ListMotionPairsImpl);
        }

        public override Task<MotionServiceDefinition.SetMotionPairSelectionResponse> SetMotionPairSelection(MotionServiceDefinition.SetMotionPairSelectionRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, SetMotionPairSelectionImpl);
        }

        public override Task<MotionServiceDefinition.ListMotionTripletsResponse> ListMotionTriplets(MotionServiceDefinition.ListMotionTripletsRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, ListMotionTripletsImpl);
        }

        public override Task<MotionServiceDefinition.SetMotionTripletSelectionResponse> SetMotionTripletSelection(MotionServiceDefinition.SetMotionTripletSelectionRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, SetMotionTripletSelectionImpl);
        }

        /// <summary>
        /// These four select/deselect overrides dispatch through the RunScriptingFunction member on
        /// ScriptingData rather than the static ScriptingRpcRunner, so a change to shared dispatch
        /// behaviour needs checking on both paths.
        /// </summary>
        public override Task<MotionServiceDefinition.SelectAllMotionsResponse> SelectAllMotions(MotionServiceDefinition.SelectAllMotionsRequest request, ServerCallContext context)
        {
            return ScriptingData.RunScriptingFunction(request, context, SelectAllMotionsImpl);
        }

        public override Task<MotionServiceDefinition.DeselectAllMotionsResponse> DeselectAllMotions(MotionServiceDefinition.DeselectAllMotionsRequest request, ServerCallContext context)
        {
            return ScriptingData.RunScriptingFunction(request, context, DeselectAllMotionsImpl);
        }

        /// <summary>
        /// The directory passed here must exist on disk, because NormalizeMotionDirectory checks
        /// for it before any selection changes.
        /// </summary>
        public override Task<MotionServiceDefinition.SelectAllMotionsInDirectoryResponse> SelectAllMotionsInDirectory(MotionServiceDefinition.SelectAllMotionsInDirectoryRequest request, ServerCallContext context)
        {
            return ScriptingData.RunScriptingFunction(request, context, SelectAllMotionsInDirectoryImpl);
        }

        public override Task<MotionServiceDefinition.DeselectAllMotionsInDirectoryResponse> DeselectAllMotionsInDirectory(MotionServiceDefinition.DeselectAllMotionsInDirectoryRequest request, ServerCallContext context)
        {
            return ScriptingData.RunScriptingFunction(request, context, DeselectAllMotionsInDirectoryImpl);
        }

        /// <summary>
        /// Library-bound from here on: this call and the calls below it until pair scaling take a
        /// motion name or pair id and use no ModelID.
        /// </summary>
        public override Task<MotionServiceDefinition.GetMotionPropertiesResponse> GetMotionProperties(MotionServiceDefinition.GetMotionPropertiesRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, GetMotionPropertiesImpl);
        }

        /// <summary>
        /// ScaleMotionToG and ScaleMotionBy share ScaleMotionResponse, so both workers report
        /// errors through FailureScaleMotion.
        /// </summary>
        public override Task<MotionServiceDefinition.ScaleMotionResponse> ScaleMotionToG(MotionServiceDefinition.ScaleMotionToGRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, ScaleMotionToGImpl);
        }

        public override Task<MotionServiceDefinition.ScaleMotionResponse> ScaleMotionBy(MotionServiceDefinition.ScaleMotionByRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, ScaleMotionByImpl);
        }

        public override Task<MotionServiceDefinition.GetMotionTimeHistoryTableResponse> GetMotionTimeHistoryTable(MotionServiceDefinition.GetMotionTimeHistoryTableRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, GetMotionTimeHistoryTableImpl);
        }

        public override Task<MotionServiceDefinition.GetMotionSpectralDataTablesResponse> GetMotionSpectralDataTables(MotionServiceDefinition.GetMotionSpectralDataTablesRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, GetMotionSpectralDataTablesImpl);
        }

        /// <summary>
        /// Both kappa estimators return EstimateKappaResponse and build it through
        /// SuccessEstimateKappa / FailureEstimateKappa.
        /// </summary>
        public override Task<MotionServiceDefinition.EstimateKappaResponse> EstimateKappaFromBoundingFrequencies(MotionServiceDefinition.EstimateKappaFromBoundingFrequenciesRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, EstimateKappaFromBoundingFrequenciesImpl);
        }

        public override Task<MotionServiceDefinition.EstimateKappaResponse> EstimateKappaFromConstantIntercept(MotionServiceDefinition.EstimateKappaFromConstantInterceptRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, EstimateKappaFromConstantInterceptImpl);
        }

        public override Task<MotionServiceDefinition.ApplyBaselineCorrectionResponse> ApplyBaselineCorrection(MotionServiceDefinition.ApplyBaselineCorrectionRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, ApplyBaselineCorrectionImpl);
        }

        public override Task<MotionServiceDefinition.ApplyTimestepReductionResponse> ApplyTimestepReduction(MotionServiceDefinition.ApplyTimestepReductionRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, ApplyTimestepReductionImpl);
        }

        public override Task<MotionServiceDefinition.GetMotionPairInfoResponse> GetMotionPairInfo(MotionServiceDefinition.GetMotionPairInfoRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, GetMotionPairInfoImpl);
        }

        public override Task<MotionServiceDefinition.GetMotionPairPropertiesResponse> GetMotionPairProperties(MotionServiceDefinition.GetMotionPairPropertiesRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, GetMotionPairPropertiesImpl);
        }

        public override Task<MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumResponse> GetMotionPairGeometricMeanSpectrum(MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, GetMotionPairGeometricMeanSpectrumImpl);
        }

        public override Task<MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumResponse> GetMotionPairEffectiveAmplitudeSpectrum(MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, GetMotionPairEffectiveAmplitudeSpectrumImpl);
        }

        /// <summary>
        /// Both pair-scaling calls share ScaleMotionPairResponse and write two files, one per
        /// horizontal component.
        /// </summary>
        public override Task<MotionServiceDefinition.ScaleMotionPairResponse> ScaleMotionPairToG(MotionServiceDefinition.ScaleMotionPairToGRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, ScaleMotionPairToGImpl);
        }

        public override Task<MotionServiceDefinition.ScaleMotionPairResponse> ScaleMotionPairBy(MotionServiceDefinition.ScaleMotionPairByRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, ScaleMotionPairByImpl);
        }

        /// <summary>
        /// Reads the directory list held by the project's motion provider, not the preferences list
        /// that AddMotionDirectory and RemoveMotionDirectory edit.
        /// </summary>
        private static MotionServiceDefinition.ListMotionDirectoriesResponse ListMotionDirectoriesImpl(MotionServiceDefinition.ListMotionDirectoriesRequest request)
        {
            try
            {
                // If the project lookup throws for an unknown ModelID, the catch blocks below
                // report it as a failed response.
                return SuccessListMotionDirectories(ModelBase.GetProjectFromId(request.ModelID));
            }
            catch (RpcException rpcException)
            {
                return FailureListMotionDirectories(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureListMotionDirectories(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Validates and normalizes the path, skips duplicates, then persists the preferences,
        /// broadcasts the new option directories and reloads the motion library in that order.
        /// </summary>
        private static MotionServiceDefinition.AddMotionDirectoryResponse AddMotionDirectoryImpl(MotionServiceDefinition.AddMotionDirectoryRequest request)
        {
            try
            {
                // Checked before Path.GetFullPath, which throws on an empty string, so a blank
                // argument gets a clear InvalidArgument message instead of a generic exception
                // text.
                if (string.IsNullOrWhiteSpace(request.MotionDirectory))
                {
                    return FailureAddMotionDirectory(ScriptingServiceErrors.InvalidArgument("Motion directory path is required."));
                }

                // Trimming and then taking the full path resolves relative input against the
                // process's current directory, so the stored entry and later comparisons use the
                // same absolute form.
                var directoryPath = Path.GetFullPath(request.MotionDirectory.Trim());
                // Only existing directories can be added; RemoveMotionDirectory has no such check,
                // so a directory that later disappears from disk can still be removed.
                if (!Directory.Exists(directoryPath))
                {
                    return FailureAddMotionDirectory(ScriptingServiceErrors.NotFound($"Motion directory does not exist: {directoryPath}"));
                }

                // The preferences object comes from whichever messenger recipient answers the
                // request; changes made to it below are changes to that shared instance.
                var preferences = WeakReferenceMessenger.Default.Send<PreferencesRequestMessage<DeepSoilPreferences>>().Response;
                // Matching is by normalized full path, ignoring case, so "C:\Motions" and
                // "c:\motions" count as the same entry.
                if (ContainsDirectory(preferences.motionDirectories, directoryPath))
                {
                    // A duplicate is reported as Success=true with an informational ErrorMessage.
                    // Nothing is saved, broadcast or reloaded in that case.
                    return new MotionServiceDefinition.AddMotionDirectoryResponse
                    {
                        Success = true,
                        ErrorMessage = "This directory has already been added to the motion directory list.",
                        Directories = { preferences.motionDirectories }
                    };
                }

                // The normalized full path is stored, not the raw request text, so later lookups
                // compare like with like.
                preferences.motionDirectories.Add(directoryPath);
                // Saving happens before the broadcast and reload so that listeners reading
                // preferences from storage see the new entry.
                preferences.SavePreferences();

                // The broadcast carries a provider built from preferences;
                // SyncProjectMotionsFromPreferences instead broadcasts the project's own option
                // directory.
                var optionDirectoryProvider = new OptionDirectoryProvider(preferences);
                WeakReferenceMessenger.Default.Send(new SaveOptionsMessage(optionDirectoryProvider));
                // Reloads the shared motion library used by the name-based calls; open projects
                // keep their motion lists until RefreshMotionsList runs.
                ReloadMotionLibraryFromPreferences(preferences);

                return new MotionServiceDefinition.AddMotionDirectoryResponse
                {
                    Success = true,
                    Directories = { preferences.motionDirectories }
                };
            }
            catch (RpcException rpcException)
            {
                return FailureAddMotionDirectory(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureAddMotionDirectory(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Mirrors AddMotionDirectoryImpl but refuses to empty the list and removes the stored
        /// entry that matches by normalized path.
        /// </summary>
        private static MotionServiceDefinition.RemoveMotionDirectoryResponse RemoveMotionDirectoryImpl(MotionServiceDefinition.RemoveMotionDirectoryRequest request)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(request.MotionDirectory))
                {
                    return FailureRemoveMotionDirectory(ScriptingServiceErrors.InvalidArgument("Motion directory path is required."));
                }

                // Normalized the same way as in AddMotionDirectoryImpl so a path typed differently
                // from the stored one still matches; there is no existence check here.
                var directoryPath = Path.GetFullPath(request.MotionDirectory.Trim());
                var preferences = WeakReferenceMessenger.Default.Send<PreferencesRequestMessage<DeepSoilPreferences>>().Response;
                // The size check runs before the lookup, so with a single entry the call fails
                // with FailedPrecondition even when the requested path is not in the list.
                if (preferences.motionDirectories.Count <= 1)
                {
                    return FailureRemoveMotionDirectory(ScriptingServiceErrors.FailedPrecondition("At least one motion directory must remain in preferences."));
                }

                // Returns the stored string itself. If the list holds "C:\Motions " and the
                // request is "c:\motions", Remove needs the stored text because List.Remove
                // compares exact strings.
                var matchedDirectory = FindMatchingDirectory(preferences.motionDirectories, directoryPath);
                if (matchedDirectory is null)
                {
                    return FailureRemoveMotionDirectory(ScriptingServiceErrors.NotFound($"Motion directory is not in the motion directory list: {directoryPath}"));
                }

                preferences.motionDirectories.Remove(matchedDirectory);
                // Same save, broadcast and reload sequence as adding, so listeners and the library
                // see the shorter list.
                preferences.SavePreferences();

                var optionDirectoryProvider = new OptionDirectoryProvider(preferences);
                WeakReferenceMessenger.Default.Send(new SaveOptionsMessage(optionDirectoryProvider));
                ReloadMotionLibraryFromPreferences(preferences);

                return new MotionServiceDefinition.RemoveMotionDirectoryResponse
                {
                    Success = true,
                    Directories = { preferences.motionDirectories }
                };
            }
            catch (RpcException rpcException)
            {
                return FailureRemoveMotionDirectory(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureRemoveMotionDirectory(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Thin wrapper that finds the project and delegates to SyncProjectMotionsFromPreferences,
        /// reporting the resulting motion count.
        /// </summary>
        private static MotionServiceDefinition.RefreshMotionsListResponse RefreshMotionsListImpl(MotionServiceDefinition.RefreshMotionsListRequest request)
        {
            try
            {
                var project = ModelBase.GetProjectFromId(request.ModelID);
                var motionsLoaded = SyncProjectMotionsFromPreferences(project);
                return new MotionServiceDefinition.RefreshMotionsListResponse { Success = true, MotionsLoaded = motionsLoaded };
            }
            catch (RpcException rpcException)
            {
                return FailureRefreshMotionsList(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureRefreshMotionsList(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Internal so other scripting code can resync a project. It replaces the project's
        /// directory list with the preferences list, reloads the project's motion provider, and
        /// broadcasts the project's option directory.
        /// </summary>
        internal static int SyncProjectMotionsFromPreferences(Project project)
        {
            var preferences = WeakReferenceMessenger.Default.Send<PreferencesRequestMessage<DeepSoilPreferences>>().Response;
            var directoryList = project.optionDirectory.motionDirectoryList;
            // Clearing first makes the project list an exact copy of preferences, in the same
            // order, with no leftovers from earlier entries.
            directoryList.Clear();
            foreach (var motionDirectory in preferences.motionDirectories)
            {
                directoryList.Add(motionDirectory);
            }

            // The directory list has already been replaced when this throws, and the throw is
            // caught by RefreshMotionsListImpl and reported as an Internal-status message.
            if (project.motionProvider is not MotionProvider motionProvider)
            {
                throw new RpcException(new Status(StatusCode.Internal, "Unable to reload motions for this project."));
            }

            // Reloads the motions from the directories just copied in, using the project's units.
            motionProvider.updateMotionProvider(project.optionDirectory, project.units);
            WeakReferenceMessenger.Default.Send(new SaveOptionsMessage(project.optionDirectory));
            // The count is read after the reload, so it reflects the motions found in the new
            // directory set.
            return project.motionProvider.motionList.Count;
        }

        /// <summary>
        /// Lists name, file path and selection flag for every motion in a uni-directional project's
        /// provider.
        /// </summary>
        private static MotionServiceDefinition.ListMotionsResponse ListMotionsImpl(MotionServiceDefinition.ListMotionsRequest request)
        {
            try
            {
                var project = ModelBase.GetProjectFromId(request.ModelID);
                // A non-null string means the configuration is wrong; its text becomes the
                // FailedPrecondition message.
                var apiError = GetUniDirectionalMotionApiError(project);
                if (apiError is not null)
                {
                    return FailureListMotions(ScriptingServiceErrors.FailedPrecondition(apiError));
                }

                var response = new MotionServiceDefinition.ListMotionsResponse { Success = true };
                foreach (var motion in project.motionProvider.motionList)
                {
                    // Protobuf string fields reject null, so missing names or file names are sent
                    // as empty strings.
                    response.Motions.Add(new MotionServiceDefinition.MotionEntry
                    {
                        Name = motion.Name ?? string.Empty,
                        FilePath = motion.FileName ?? string.Empty,
                        IsSelected = motion.isSelected
                    });
                }

                return response;
            }
            catch (RpcException rpcException)
            {
                return FailureListMotions(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureListMotions(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Selection by motion name for uni-directional projects, in either replace mode or
        /// add-only mode, followed by validation of the result.
        /// </summary>
        private static MotionServiceDefinition.SetMotionSelectionResponse SetMotionSelectionImpl(MotionServiceDefinition.SetMotionSelectionRequest request)
        {
            try
            {
                var project = ModelBase.GetProjectFromId(request.ModelID);
                var apiError = GetUniDirectionalMotionApiError(project);
                if (apiError is not null)
                {
                    return FailureSetMotionSelection(ScriptingServiceErrors.FailedPrecondition(apiError));
                }

                // Blank names are dropped and the set ignores case. Input ["A", "a", " "] yields
                // one entry, "A".
                var selectedNames = new HashSet<string>(
                    request.MotionNames.Where(n => !string.IsNullOrWhiteSpace(n)),
                    StringComparer.OrdinalIgnoreCase);

                // Failing here leaves every selection flag untouched, because no motion has been
                // changed yet.
                if (selectedNames.Count == 0)
                {
                    return FailureSetMotionSelection(ScriptingServiceErrors.InvalidArgument("At least one motion name is required."));
                }

                var motions = project.motionProvider.motionList;
                // Replace mode: every motion's flag becomes whether its name is listed, so
                // unlisted motions are deselected. Names that match no motion are ignored without
                // error.
                if (request.SelectOnlyListed)
                {
                    foreach (var motion in motions)
                    {
                        motion.isSelected = selectedNames.Contains(motion.Name ?? string.Empty);
                    }
                }
                else
                {
                    // Add-only mode: listed motions are turned on and nothing is ever turned off.
                    foreach (var motion in motions)
                    {
                        if (selectedNames.Contains(motion.Name ?? string.Empty))
                        {
                            motion.isSelected = true;
                        }
                    }
                }

                // The flags are already changed when validation runs, so a failure is reported
                // with the new selection still in place.
                if (!project.motionProvider.Validate(project.projectSettings, out var validationError))
                {
                    return FailureSetMotionSelection(ScriptingServiceErrors.FailedPrecondition(validationError));
                }

                return new MotionServiceDefinition.SetMotionSelectionResponse { Success = true };
            }
            catch (RpcException rpcException)
            {
                return FailureSetMotionSelection(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureSetMotionSelection(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Works for every configuration; SetAllMotionSelection picks the uni, pair or triplet path
        /// and throws a FailedPrecondition RpcException if validation fails.
        /// </summary>
        private static MotionServiceDefinition.SelectAllMotionsResponse SelectAllMotionsImpl(MotionServiceDefinition.SelectAllMotionsRequest request)
        {
            try
            {
                var project = ModelBase.GetProjectFromId(request.ModelID);
                SetAllMotionSelection(project, isSelected: true);
                return new MotionServiceDefinition.SelectAllMotionsResponse { Success = true };
            }
            catch (RpcException rpcException)
            {
                return FailureSelectAllMotions(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureSelectAllMotions(ScriptingServiceErrors.FromException(ex));
            }
        }

        private static MotionServiceDefinition.DeselectAllMotionsResponse DeselectAllMotionsImpl(MotionServiceDefinition.DeselectAllMotionsRequest request)
        {
            try
            {
                var project = ModelBase.GetProjectFromId(request.ModelID);
                SetAllMotionSelection(project, isSelected: false);
                return new MotionServiceDefinition.DeselectAllMotionsResponse { Success = true };
            }
            catch (RpcException rpcException)
            {
                return FailureDeselectAllMotions(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureDeselectAllMotions(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// The path is normalized and checked for existence before any flags change, so a bad path
        /// fails with NotFound or InvalidArgument and changes nothing.
        /// </summary>
        private static MotionServiceDefinition.SelectAllMotionsInDirectoryResponse SelectAllMotionsInDirectoryImpl(MotionServiceDefinition.SelectAllMotionsInDirectoryRequest request)
        {
            try
            {
                var project = ModelBase.GetProjectFromId(request.ModelID);
                var directoryPath = NormalizeMotionDirectory(request.MotionDirectory);
                SetDirectoryMotionSelection(project, directoryPath, isSelected: true);
                return new MotionServiceDefinition.SelectAllMotionsInDirectoryResponse { Success = true };
            }
            catch (RpcException rpcException)
            {
                return FailureSelectAllMotionsInDirectory(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureSelectAllMotionsInDirectory(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Same flow as SelectAllMotionsInDirectoryImpl with isSelected false.
        /// </summary>
        private static MotionServiceDefinition.DeselectAllMotionsInDirectoryResponse DeselectAllMotionsInDirectoryImpl(MotionServiceDefinition.DeselectAllMotionsInDirectoryRequest request)
        {
            try
            {
                var project = ModelBase.GetProjectFromId(request.ModelID);
                var directoryPath = NormalizeMotionDirectory(request.MotionDirectory);
                SetDirectoryMotionSelection(project, directoryPath, isSelected: false);
                return new MotionServiceDefinition.DeselectAllMotionsInDirectoryResponse { Success = true };
            }
            catch (RpcException rpcException)
            {
                return FailureDeselectAllMotionsInDirectory(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureDeselectAllMotionsInDirectory(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Uses the shared motion library rather than a project, with the library's own units for
        /// the reported properties.
        /// </summary>
        private static MotionServiceDefinition.GetMotionPropertiesResponse GetMotionPropertiesImpl(MotionServiceDefinition.GetMotionPropertiesRequest request)
        {
            try
            {
                var library = MotionLibrary.Get();
                var motion = MotionScripting.ResolveLibraryMotion(library.MotionProvider, request.MotionName);
                return new MotionServiceDefinition.GetMotionPropertiesResponse
                {
                    Success = true,
                    Properties = MotionScripting.BuildMotionProperties(motion, library.Units)
                };
            }
            catch (RpcException rpcException)
            {
                return FailureGetMotionProperties(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureGetMotionProperties(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Scales a library motion so its peak absolute acceleration equals TargetG, writes the
        /// result to FilePath and returns its properties and the factor used.
        /// </summary>
        private static MotionServiceDefinition.ScaleMotionResponse ScaleMotionToGImpl(MotionServiceDefinition.ScaleMotionToGRequest request)
        {
            try
            {
                var library = MotionLibrary.Get();
                var sourceMotion = MotionScripting.ResolveLibraryMotion(library.MotionProvider, request.MotionName);
                // The peak is the larger magnitude of the maximum and the minimum. For data [0.1,
                // -0.3, 0.2] it is max(|0.2|, |-0.3|) = 0.3. DefaultIfEmpty(0) makes empty data
                // give 0 instead of letting Max throw.
                var peak = Math.Max(Math.Abs(sourceMotion.accelerationData.DefaultIfEmpty(0).Max()), Math.Abs(sourceMotion.accelerationData.DefaultIfEmpty(0).Min()));
                // Zero peaks, which covers empty or all-zero records, and values rejected by
                // InvalidDouble stop before any division or file work.
                if (peak <= 0 || SoilLayerHelpers.InvalidDouble(peak))
                {
                    return FailureScaleMotion(ScriptingServiceErrors.FailedPrecondition("Source motion has invalid acceleration data for scaleToG."));
                }

                // For TargetG 0.6 and peak 0.3 the factor is 2. A negative TargetG passes the
                // check below and gives a negative factor.
                var factor = request.TargetG / peak;
                // A zero factor comes from TargetG = 0. Values rejected by InvalidDouble, such as
                // one produced from a bad TargetG, are refused here.
                if (factor == 0 || SoilLayerHelpers.InvalidDouble(factor))
                {
                    return FailureScaleMotion(ScriptingServiceErrors.InvalidArgument("Please provide a valid targetG value."));
                }

                // The scaled motion is a new object from GenerateNewMotionData; it keeps the
                // source name and takes the requested path as its file name before saving.
                var scaledMotion = TimeHistoryPlotsVM.GenerateNewMotionData(sourceMotion, factor, library.Units);
                scaledMotion.Name = sourceMotion.Name;
                scaledMotion.FileName = request.FilePath;

                // Saving throws RpcException for a missing path, a missing directory or an
                // existing file without Overwrite; the response below is built only after a
                // successful write.
                SaveMotionToPath(scaledMotion, request.FilePath, request.Overwrite);

                // FilePath echoes the request text, while the file itself was written to the
                // trimmed full path.
                return new MotionServiceDefinition.ScaleMotionResponse
                {
                    Success = true,
                    FilePath = request.FilePath ?? string.Empty,
                    Properties = MotionScripting.BuildMotionProperties(scaledMotion, library.Units),
                    AppliedScaleFactor = factor
                };
            }
            catch (RpcException rpcException)
            {
                return FailureScaleMotion(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureScaleMotion(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Same as ScaleMotionToGImpl except the factor comes directly from the request, and
        /// AppliedScaleFactor echoes it.
        /// </summary>
        private static MotionServiceDefinition.ScaleMotionResponse ScaleMotionByImpl(MotionServiceDefinition.ScaleMotionByRequest request)
        {
            try
            {
                var library = MotionLibrary.Get();
                // The motion is resolved before the factor check, so an unknown name is reported
                // ahead of an invalid factor.
                var sourceMotion = MotionScripting.ResolveLibraryMotion(library.MotionProvider, request.MotionName);

                // Zero and values rejected by InvalidDouble are refused; negative factors pass.
                if (request.Factor == 0 || SoilLayerHelpers.InvalidDouble(request.Factor))
                {
                    return FailureScaleMotion(ScriptingServiceErrors.InvalidArgument("Please provide a valid factor value."));
                }

                var scaledMotion = TimeHistoryPlotsVM.GenerateNewMotionData(sourceMotion, request.Factor, library.Units);
                scaledMotion.Name = sourceMotion.Name;
                scaledMotion.FileName = request.FilePath;

                SaveMotionToPath(scaledMotion, request.FilePath, request.Overwrite);

                return new MotionServiceDefinition.ScaleMotionResponse
                {
                    Success = true,
                    FilePath = request.FilePath ?? string.Empty,
                    Properties = MotionScripting.BuildMotionProperties(scaledMotion, library.Units),
                    AppliedScaleFactor = request.Factor
                };
            }
            catch (RpcException rpcException)
            {
                return FailureScaleMotion(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureScaleMotion(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Returns the motion's time series as six parallel columns with unit labels from the
        /// library's units.
        /// </summary>
        private static MotionServiceDefinition.GetMotionTimeHistoryTableResponse GetMotionTimeHistoryTableImpl(MotionServiceDefinition.GetMotionTimeHistoryTableRequest request)
        {
            try
            {
                var library = MotionLibrary.Get();
                var motion = MotionScripting.ResolveLibraryMotion(library.MotionProvider, request.MotionName);

                return new MotionServiceDefinition.GetMotionTimeHistoryTableResponse
                {
                    Success = true,
                    Table = BuildTimeHistoryTable(motion, library.Units)
                };
            }
            catch (RpcException rpcException)
            {
                return FailureGetMotionTimeHistoryTable(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureGetMotionTimeHistoryTable(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Spectral tables are computed from a prepared motion produced by CloneAndPrepareMotions,
        /// not from the library motion object itself.
        /// </summary>
        private static MotionServiceDefinition.GetMotionSpectralDataTablesResponse GetMotionSpectralDataTablesImpl(MotionServiceDefinition.GetMotionSpectralDataTablesRequest request)
        {
            try
            {
                var library = MotionLibrary.Get();
                var motion = MotionScripting.ResolveLibraryMotion(library.MotionProvider, request.MotionName);
                var preparedMotions = SingleMotionViewUCVM.CloneAndPrepareMotions(new List<MotionVM> { motion });
                // Single throws unless exactly one prepared motion comes back; that exception is
                // caught below and reported as a failure.
                var preparedMotion = preparedMotions.Single();

                // Both tables are built from the same prepared motion and share the library's
                // units.
                return new MotionServiceDefinition.GetMotionSpectralDataTablesResponse
                {
                    Success = true,
                    FourierTable = BuildFourierTable(preparedMotion, library.Units),
                    SpectralAccelerationTable = BuildSpectralAccelerationTable(preparedMotion, library.Units)
                };
            }
            catch (RpcException rpcException)
            {
                return FailureGetMotionSpectralDataTables(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureGetMotionSpectralDataTables(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// The start and end frequencies go to MotionScripting unchanged; the returned computation
        /// supplies all six result fields.
        /// </summary>
        private static MotionServiceDefinition.EstimateKappaResponse EstimateKappaFromBoundingFrequenciesImpl(MotionServiceDefinition.EstimateKappaFromBoundingFrequenciesRequest request)
        {
            try
            {
                var library = MotionLibrary.Get();
                var motion = MotionScripting.ResolveLibraryMotion(library.MotionProvider, request.MotionName);
                var computed = MotionScripting.FromMotionBoundingFrequencies(motion, request.StartFrequency, request.EndFrequency);
                return SuccessEstimateKappa(computed);
            }
            catch (RpcException rpcException)
            {
                return FailureEstimateKappa(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureEstimateKappa(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Takes a kappa and a y-intercept instead of a frequency range; the result is reported in
        /// the same shape as the bounding-frequency variant.
        /// </summary>
        private static MotionServiceDefinition.EstimateKappaResponse EstimateKappaFromConstantInterceptImpl(MotionServiceDefinition.EstimateKappaFromConstantInterceptRequest request)
        {
            try
            {
                var library = MotionLibrary.Get();
                var motion = MotionScripting.ResolveLibraryMotion(library.MotionProvider, request.MotionName);
                var computed = MotionScripting.FromMotionConstantIntercept(motion, request.Kappa, request.YIntercept);
                return SuccessEstimateKappa(computed);
            }
            catch (RpcException rpcException)
            {
                return FailureEstimateKappa(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureEstimateKappa(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Runs baseline correction with the library's gravity value, saves the corrected motion
        /// under the source name, and reports the time and point offsets the correction produced.
        /// </summary>
        private static MotionServiceDefinition.ApplyBaselineCorrectionResponse ApplyBaselineCorrectionImpl(MotionServiceDefinition.ApplyBaselineCorrectionRequest request)
        {
            try
            {
                var library = MotionLibrary.Get();
                var sourceMotion = MotionScripting.ResolveLibraryMotion(library.MotionProvider, request.MotionName);
                var corrected = MotionScripting.ApplyBaselineCorrection(sourceMotion, library.Units.Gravity);
                // Saving comes before the response is built, so a file error turns the whole call
                // into a failure even though the correction succeeded.
                SaveCorrectedMotion(corrected.CorrectedMotion, sourceMotion.Name, request.FilePath, request.Overwrite);

                return new MotionServiceDefinition.ApplyBaselineCorrectionResponse
                {
                    Success = true,
                    FilePath = request.FilePath ?? string.Empty,
                    Properties = MotionScripting.BuildMotionProperties(corrected.CorrectedMotion, library.Units),
                    OffsetSeconds = corrected.OffsetSeconds,
                    OffsetPoints = corrected.OffsetPoints,
                };
            }
            catch (RpcException rpcException)
            {
                return FailureApplyBaselineCorrection(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureApplyBaselineCorrection(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Reduces the time step by the requested factor, saves the result, and reports the factor
        /// the computation actually used rather than echoing the request.
        /// </summary>
        private static MotionServiceDefinition.ApplyTimestepReductionResponse ApplyTimestepReductionImpl(MotionServiceDefinition.ApplyTimestepReductionRequest request)
        {
            try
            {
                var library = MotionLibrary.Get();
                var sourceMotion = MotionScripting.ResolveLibraryMotion(library.MotionProvider, request.MotionName);
                var corrected = MotionScripting.ApplyTimestepReduction(sourceMotion, request.Factor, library.Units.Gravity);
                SaveCorrectedMotion(corrected.CorrectedMotion, sourceMotion.Name, request.FilePath, request.Overwrite);

                return new MotionServiceDefinition.ApplyTimestepReductionResponse
                {
                    Success = true,
                    FilePath = request.FilePath ?? string.Empty,
                    Properties = MotionScripting.BuildMotionProperties(corrected.CorrectedMotion, library.Units),
                    ReductionFactor = corrected.ReduceFactor,
                };
            }
            catch (RpcException rpcException)
            {
                return FailureApplyTimestepReduction(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureApplyTimestepReduction(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Reports only identifiers and file paths for one library pair, converted through
        /// ScriptingConverters.
        /// </summary>
        private static MotionServiceDefinition.GetMotionPairInfoResponse GetMotionPairInfoImpl(MotionServiceDefinition.GetMotionPairInfoRequest request)
        {
            try
            {
                var library = MotionLibrary.Get();
                var pair = MotionPairViewScripting.ResolveLibraryMotionPair(library.MotionProvider, request.PairId);
                var entry = ScriptingConverters.ToMotionPairEntry(pair);
                return new MotionServiceDefinition.GetMotionPairInfoResponse
                {
                    Success = true,
                    PairId = entry.PairId,
                    MotionH1Name = entry.MotionH1Name,
                    MotionH2Name = entry.MotionH2Name,
                    MotionH1FilePath = entry.MotionH1FilePath,
                    MotionH2FilePath = entry.MotionH2FilePath,
                };
            }
            catch (RpcException rpcException)
            {
                return FailureGetMotionPairInfo(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureGetMotionPairInfo(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Returns full motion properties for both components of a library pair, computed with the
        /// library's units.
        /// </summary>
        private static MotionServiceDefinition.GetMotionPairPropertiesResponse GetMotionPairPropertiesImpl(MotionServiceDefinition.GetMotionPairPropertiesRequest request)
        {
            try
            {
                var library = MotionLibrary.Get();
                var pair = MotionPairViewScripting.ResolveLibraryMotionPair(library.MotionProvider, request.PairId);

                // The type pattern also rejects null components, so only pairs whose components
                // are both MotionVM instances get past this point.
                if (pair.h1 is not MotionVM h1Motion || pair.h2 is not MotionVM h2Motion)
                {
                    return FailureGetMotionPairProperties(ScriptingServiceErrors.FailedPrecondition("Motion pair components must be standard library motions."));
                }

                return new MotionServiceDefinition.GetMotionPairPropertiesResponse
                {
                    Success = true,
                    PairId = pair.id ?? string.Empty,
                    MotionH1Name = h1Motion.Name ?? string.Empty,
                    MotionH2Name = h2Motion.Name ?? string.Empty,
                    H1Properties = MotionScripting.BuildMotionProperties(h1Motion, library.Units),
                    H2Properties = MotionScripting.BuildMotionProperties(h2Motion, library.Units)
                };
            }
            catch (RpcException rpcException)
            {
                return FailureGetMotionPairProperties(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureGetMotionPairProperties(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Builds a geometric-mean spectrum table for a pair; the requested SpectralType is echoed
        /// so callers can tell which variant they received.
        /// </summary>
        private static MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumResponse GetMotionPairGeometricMeanSpectrumImpl(MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumRequest request)
        {
            try
            {
                var library = MotionLibrary.Get();
                var pair = MotionPairViewScripting.ResolveLibraryMotionPair(library.MotionProvider, request.PairId);
                var rows = MotionPairViewScripting.GetGeometricMeanSpectrum(pair, request.SpectralType);

                return new MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumResponse
                {
                    Success = true,
                    Table = MotionPairViewScripting.BuildGeometricMeanTable(rows, library.Units),
                    SpectralType = request.SpectralType,
                };
            }
            catch (RpcException rpcException)
            {
                return FailureGetMotionPairGeometricMeanSpectrum(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureGetMotionPairGeometricMeanSpectrum(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Computes an effective amplitude spectrum for a pair; the bandwidth is resolved first
        /// from the presence flag and the value.
        /// </summary>
        private static MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumResponse GetMotionPairEffectiveAmplitudeSpectrumImpl(MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumRequest request)
        {
            try
            {
                var library = MotionLibrary.Get();
                var pair = MotionPairViewScripting.ResolveLibraryMotionPair(library.MotionProvider, request.PairId);
                // The resolved bandwidth is returned in the response, so callers see the value
                // actually used even when they sent none.
                var bandwidth = MotionPairViewScripting.ResolveBandwidth(request.HasBandwidth, request.Bandwidth);
                var rows = MotionPairViewScripting.GetEffectiveAmplitudeSpectrum(pair, bandwidth);

                return new MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumResponse
                {
                    Success = true,
                    Table = MotionPairViewScripting.BuildEasTable(rows, library.Units),
                    Bandwidth = bandwidth,
                };
            }
            catch (RpcException rpcException)
            {
                return FailureGetMotionPairEffectiveAmplitudeSpectrum(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureGetMotionPairEffectiveAmplitudeSpectrum(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Scales each component separately to the same target peak, so the two applied factors can
        /// differ; for example, peaks of 0.2 and 0.4 with TargetG 0.4 give factors 2 and 1.
        /// </summary>
        private static MotionServiceDefinition.ScaleMotionPairResponse ScaleMotionPairToGImpl(MotionServiceDefinition.ScaleMotionPairToGRequest request)
        {
            try
            {
                var library = MotionLibrary.Get();
                var pair = MotionPairViewScripting.ResolveLibraryMotionPair(library.MotionProvider, request.PairId);

                // Both components must be MotionVM instances before any scaling or file work
                // starts.
                if (pair.h1 is not MotionVM sourceH1 || pair.h2 is not MotionVM sourceH2)
                {
                    return FailureScaleMotionPair(ScriptingServiceErrors.FailedPrecondition("Motion pair components must be standard library motions."));
                }

                var (scaledH1, factorH1) = MotionPairViewScripting.ScaleMotionToG(sourceH1, request.TargetG, library.Units);
                var (scaledH2, factorH2) = MotionPairViewScripting.ScaleMotionToG(sourceH2, request.TargetG, library.Units);
                // The file names are set to the raw request paths before saving, so the returned
                // properties describe the motions as written.
                scaledH1.FileName = request.H1FilePath;
                scaledH2.FileName = request.H2FilePath;

                // H1 is written before H2. If the H2 save throws, the H1 file already exists on
                // disk while the call reports failure.
                SaveMotionToPath(scaledH1, request.H1FilePath, request.Overwrite);
                SaveMotionToPath(scaledH2, request.H2FilePath, request.Overwrite);

                return new MotionServiceDefinition.ScaleMotionPairResponse
                {
                    Success = true,
                    H1FilePath = request.H1FilePath ?? string.Empty,
                    H2FilePath = request.H2FilePath ?? string.Empty,
                    H1Properties = MotionScripting.BuildMotionProperties(scaledH1, library.Units),
                    H2Properties = MotionScripting.BuildMotionProperties(scaledH2, library.Units),
                    H1AppliedScaleFactor = factorH1,
                    H2AppliedScaleFactor = factorH2,
                };
            }
            catch (RpcException rpcException)
            {
                return FailureScaleMotionPair(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureScaleMotionPair(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Applies one factor to both components; the factors reported come from the scaling
        /// helper's return values.
        /// </summary>
        private static MotionServiceDefinition.ScaleMotionPairResponse ScaleMotionPairByImpl(MotionServiceDefinition.ScaleMotionPairByRequest request)
        {
            try
            {
                var library = MotionLibrary.Get();
                var pair = MotionPairViewScripting.ResolveLibraryMotionPair(library.MotionProvider, request.PairId);

                if (pair.h1 is not MotionVM sourceH1 || pair.h2 is not MotionVM sourceH2)
                {
                    return FailureScaleMotionPair(ScriptingServiceErrors.FailedPrecondition("Motion pair components must be standard library motions."));
                }

                // Factor validation happens inside MotionPairViewScripting.ScaleMotionBy; anything
                // it throws is turned into a failed response by the catch blocks below.
                var (scaledH1, factorH1) = MotionPairViewScripting.ScaleMotionBy(sourceH1, request.Factor, library.Units);
                var (scaledH2, factorH2) = MotionPairViewScripting.ScaleMotionBy(sourceH2, request.Factor, library.Units);
                scaledH1.FileName = request.H1FilePath;
                scaledH2.FileName = request.H2FilePath;

                // Same write order as ScaleMotionPairToGImpl: H1 first, then H2, each subject to
                // the Overwrite rule.
                SaveMotionToPath(scaledH1, request.H1FilePath, request.Overwrite);
                SaveMotionToPath(scaledH2, request.H2FilePath, request.Overwrite);

                return new MotionServiceDefinition.ScaleMotionPairResponse
                {
                    Success = true,
                    H1FilePath = request.H1FilePath ?? string.Empty,
                    H2FilePath = request.H2FilePath ?? string.Empty,
                    H1Properties = MotionScripting.BuildMotionProperties(scaledH1, library.Units),
                    H2Properties = MotionScripting.BuildMotionProperties(scaledH2, library.Units),
                    H1AppliedScaleFactor = factorH1,
                    H2AppliedScaleFactor = factorH2,
                };
            }
            catch (RpcException rpcException)
            {
                return FailureScaleMotionPair(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureScaleMotionPair(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Pair and triplet projects delegate to their own helpers. Any other configuration takes
        /// the single-motion loop. Validation runs last and throws on failure.
        /// </summary>
        private static void SetAllMotionSelection(Project project, bool isSelected)
        {
            if (IsBiDirectional(project))
            {
                MotionPairScripting.SetAllMotionPairSelection(project.motionProvider, isSelected);
            }
            else if (IsTriDirectional(project))
            {
                MotionTripletScripting.SetAllMotionTripletSelection(project.motionProvider, isSelected);
            }
            else
            {
                foreach (var motion in project.motionProvider.motionList)
                {
                    motion.isSelected = isSelected;
                }
            }

            // Runs after the flags change, so a validation failure reaches the caller as
            // FailedPrecondition with the new flags kept.
            ValidateMotionSelection(project);
        }

        /// <summary>
        /// Same dispatch as SetAllMotionSelection but limited to motions whose file sits in the
        /// given normalized directory.
        /// </summary>
        private static void SetDirectoryMotionSelection(Project project, string directoryPath, bool isSelected)
        {
            if (IsBiDirectional(project))
            {
                MotionPairScripting.SetDirectoryMotionPairSelection(project.motionProvider, directoryPath, isSelected);
            }
            else if (IsTriDirectional(project))
            {
                MotionTripletScripting.SetDirectoryMotionTripletSelection(project.motionProvider, directoryPath, isSelected);
            }
            else
            {
                foreach (var motion in project.motionProvider.motionList)
                {
                    // Only files directly inside the directory match. "C:\M\a.txt" matches "C:\M",
                    // while "C:\M\sub\b.txt" does not.
                    if (MotionIsInDirectory(motion.FileName, directoryPath))
                    {
                        motion.isSelected = isSelected;
                    }
                }
            }

            ValidateMotionSelection(project);
        }

        /// <summary>
        /// Throws instead of returning, so callers that want a response object rely on their
        /// RpcException catch to turn the validation message into a FailedPrecondition error.
        /// </summary>
        private static void ValidateMotionSelection(Project project)
        {
            if (!project.motionProvider.Validate(project.projectSettings, out var validationError))
            {
                throw new RpcException(new Status(StatusCode.FailedPrecondition, validationError));
            }
        }

        /// <summary>
        /// Bi-directional only. After the configuration gate, RequireMotionProvider supplies the
        /// provider whose pair entries are listed.
        /// </summary>
        private static MotionServiceDefinition.ListMotionPairsResponse ListMotionPairsImpl(MotionServiceDefinition.ListMotionPairsRequest request)
        {
            try
            {
                var project = ModelBase.GetProjectFromId(request.ModelID);
                var apiError = GetBiDirectionalMotionApiError(project);
                if (apiError is not null)
                {
                    return FailureListMotionPairs(ScriptingServiceErrors.FailedPrecondition(apiError));
                }

                var motionProvider = MotionPairScripting.RequireMotionProvider(project);
                var response = new MotionServiceDefinition.ListMotionPairsResponse { Success = true };
                response.Pairs.AddRange(MotionPairScripting.BuildMotionPairEntries(motionProvider));
                return response;
            }
            catch (RpcException rpcException)
            {
                return FailureListMotionPairs(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureListMotionPairs(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Tri-directional counterpart of ListMotionPairsImpl.
        /// </summary>
        private static MotionServiceDefinition.ListMotionTripletsResponse ListMotionTripletsImpl(MotionServiceDefinition.ListMotionTripletsRequest request)
        {
            try
            {
                var project = ModelBase.GetProjectFromId(request.ModelID);
                var apiError = GetTriDirectionalMotionApiError(project);
                if (apiError is not null)
                {
                    return FailureListMotionTriplets(ScriptingServiceErrors.FailedPrecondition(apiError));
                }

                var motionProvider = MotionTripletScripting.RequireMotionProvider(project);
                var response = new MotionServiceDefinition.ListMotionTripletsResponse { Success = true };
                response.Triplets.AddRange(MotionTripletScripting.BuildMotionTripletEntries(motionProvider));
                return response;
            }
            catch (RpcException rpcException)
            {
                return FailureListMotionTriplets(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureListMotionTriplets(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Applies triplet selection by id, maps argument errors from that step to InvalidArgument,
        /// then validates the whole provider.
        /// </summary>
        private static MotionServiceDefinition.SetMotionTripletSelectionResponse SetMotionTripletSelectionImpl(MotionServiceDefinition.SetMotionTripletSelectionRequest request)
        {
            try
            {
                var project = ModelBase.GetProjectFromId(request.ModelID);
                var apiError = GetTriDirectionalMotionApiError(project);
                if (apiError is not null)
                {
                    return FailureSetMotionTripletSelection(ScriptingServiceErrors.FailedPrecondition(apiError));
                }

                var motionProvider = MotionTripletScripting.RequireMotionProvider(project);
                // Only ArgumentException and its subclasses from the selection step become
                // InvalidArgument; other exceptions fall through to the outer catches.
                try
                {
                    MotionTripletScripting.ApplyMotionTripletSelection(motionProvider, request.TripletIds, request.SelectOnlyListed);
                }
                catch (ArgumentException argumentException)
                {
                    return FailureSetMotionTripletSelection(ScriptingServiceErrors.InvalidArgument(argumentException.Message));
                }

                // Validation goes through project.motionProvider with the project's settings,
                // after the selection has been applied.
                if (!project.motionProvider.Validate(project.projectSettings, out var validationError))
                {
                    return FailureSetMotionTripletSelection(ScriptingServiceErrors.FailedPrecondition(validationError));
                }

                return new MotionServiceDefinition.SetMotionTripletSelectionResponse { Success = true };
            }
            catch (RpcException rpcException)
            {
                return FailureSetMotionTripletSelection(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureSetMotionTripletSelection(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Bi-directional counterpart of SetMotionTripletSelectionImpl, with the same inner
        /// ArgumentException mapping and validation afterwards.
        /// </summary>
        private static MotionServiceDefinition.SetMotionPairSelectionResponse SetMotionPairSelectionImpl(MotionServiceDefinition.SetMotionPairSelectionRequest request)
        {
            try
            {
                var project = ModelBase.GetProjectFromId(request.ModelID);
                var apiError = GetBiDirectionalMotionApiError(project);
                if (apiError is not null)
                {
                    return FailureSetMotionPairSelection(ScriptingServiceErrors.FailedPrecondition(apiError));
                }

                var motionProvider = MotionPairScripting.RequireMotionProvider(project);
                try
                {
                    MotionPairScripting.ApplyMotionPairSelection(motionProvider, request.PairIds, request.SelectOnlyListed);
                }
                catch (ArgumentException argumentException)
                {
                    return FailureSetMotionPairSelection(ScriptingServiceErrors.InvalidArgument(argumentException.Message));
                }

                if (!project.motionProvider.Validate(project.projectSettings, out var validationError))
                {
                    return FailureSetMotionPairSelection(ScriptingServiceErrors.FailedPrecondition(validationError));
                }

                return new MotionServiceDefinition.SetMotionPairSelectionResponse { Success = true };
            }
            catch (RpcException rpcException)
            {
                return FailureSetMotionPairSelection(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception ex)
            {
                return FailureSetMotionPairSelection(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Applies the same blank, trim, full-path and existence rules as AddMotionDirectoryImpl,
        /// but reports problems by throwing RpcException with the matching status code.
        /// </summary>
        private static string NormalizeMotionDirectory(string motionDirectory)
        {
            if (string.IsNullOrWhiteSpace(motionDirectory))
            {
                throw new RpcException(new Status(StatusCode.InvalidArgument, "Motion directory path is required."));
            }

            var directoryPath = Path.GetFullPath(motionDirectory.Trim());
            if (!Directory.Exists(directoryPath))
            {
                throw new RpcException(new Status(StatusCode.NotFound, $"Motion directory does not exist: {directoryPath}"));
            }

            return directoryPath;
        }

        /// <summary>
        /// A blank file path never matches. Otherwise the file's parent folder is made absolute and
        /// compared to directoryPath, ignoring case, so relative motion paths resolve against the
        /// current directory.
        /// </summary>
        private static bool MotionIsInDirectory(string motionFilePath, string directoryPath)
        {
            return !string.IsNullOrWhiteSpace(motionFilePath) &&
                   string.Equals(Path.GetFullPath(Path.GetDirectoryName(motionFilePath) ?? string.Empty), directoryPath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// True when any stored entry equals the normalized path under FindMatchingDirectory's
        /// rules.
        /// </summary>
        private static bool ContainsDirectory(IEnumerable<string> directories, string directoryPath)
        {
            return FindMatchingDirectory(directories, directoryPath) is not null;
        }

        /// <summary>
        /// Skips null or blank entries and normalizes each stored entry with Trim and GetFullPath
        /// before comparing, ignoring case. The first matching entry is returned unmodified, or
        /// null if none match.
        /// </summary>
        private static string? FindMatchingDirectory(IEnumerable<string> directories, string directoryPath)
        {
            return directories.FirstOrDefault(d => !string.IsNullOrWhiteSpace(d) && string.Equals(Path.GetFullPath(d.Trim()), directoryPath, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Null means the project is uni-directional. Otherwise the message names the script
        /// functions that need that configuration, and callers wrap it as FailedPrecondition.
        /// </summary>
        internal static string? GetUniDirectionalMotionApiError(Project project)
        {
            if (project.settings.inputMotionConfiguration == eInputMotionConfiguration.UniDirectional)
            {
                return null;
            }

            return "listMotions and setMotionSelection require uni-directional input motion configuration.";
        }

        /// <summary>
        /// Null only for bi-directional projects; used as the gate for pair listing and pair
        /// selection.
        /// </summary>
        internal static string? GetBiDirectionalMotionApiError(Project project)
        {
            if (project.settings.inputMotionConfiguration == eInputMotionConfiguration.BiDirectional)
            {
                return null;
            }

            return "listMotionPairs and setMotionPairSelection require bi-directional input motion configuration.";
        }

        /// <summary>
        /// Null only for tri-directional projects; used as the gate for triplet listing and triplet
        /// selection.
        /// </summary>
        internal static string? GetTriDirectionalMotionApiError(Project project)
        {
            if (project.settings.inputMotionConfiguration == eInputMotionConfiguration.TriDirectional)
            {
                return null;
            }

            return "listMotionTriplets and setMotionTripletSelection require tri-directional input motion configuration.";
        }

        private static bool IsBiDirectional(Project project)
        {
            return project.settings.inputMotionConfiguration == eInputMotionConfiguration.BiDirectional;
        }

        private static bool IsTriDirectional(Project project)
        {
            return project.settings.inputMotionConfiguration == eInputMotionConfiguration.TriDirectional;
        }

        /// <summary>
        /// Asks the messenger for the motion library and reloads it from the given preferences.
        /// When Response is null the reload is skipped without error.
        /// </summary>
        private static void ReloadMotionLibraryFromPreferences(IDeepsoilPreferences preferences)
        {
            var request = WeakReferenceMessenger.Default.Send(new MotionLibraryRequestMessage());
            request.Response?.ReloadFromPreferences(preferences);
        }

        /// <summary>
        /// Builds six parallel columns from seismicData, labelling AriasIntensity and
        /// HousnerIntensity with the velocity unit. Names, units and data must stay in the same
        /// order because BuildDataTable only checks that the counts match.
        /// </summary>
        private static ResultsServiceDefinition.DataTable BuildTimeHistoryTable(MotionVM motion, IProvideUnits units)
        {
            // These strings are the column names callers see, so renaming them changes the
            // script-facing table.
            var columns = new[] { "Time", "Acceleration", "Velocity", "Displacement", "AriasIntensity", "HousnerIntensity" };
            var columnUnits = new[]
            {
                units.TimeString,
                units.acceleration.Unit.ToString(),
                units.velocity.Unit.ToString(),
                units.length.Unit.ToString(),
                units.velocity.Unit.ToString(),
                units.velocity.Unit.ToString()
            };
            var data = new List<ResultsServiceDefinition.DataColumn>
            {
                BuildDataColumn(motion.seismicData.Select(x => x.Time)),
                BuildDataColumn(motion.seismicData.Select(x => x.Acceleration)),
                BuildDataColumn(motion.seismicData.Select(x => x.Velocity)),
                BuildDataColumn(motion.seismicData.Select(x => x.Displacement)),
                BuildDataColumn(motion.seismicData.Select(x => x.AriasIntensity)),
                BuildDataColumn(motion.seismicData.Select(x => x.HousnerIntensity))
            };

            return BuildDataTable(columns, columnUnits, data);
        }

        /// <summary>
        /// Frequency and amplitude come from the amplitude-frequency series, phase from the second
        /// item of the phase-angle-period series, and smoothing from the smoothed series. RowCount
        /// follows the Frequency column.
        /// </summary>
        private static ResultsServiceDefinition.DataTable BuildFourierTable(MotionVM motion, IProvideUnits units)
        {
            var columns = new[] { "Frequency", "Amplitude", "PhaseAngle", "SmoothedAmplitude" };
            var columnUnits = new[]
            {
                units.frequency.Unit.ToString(),
                units.AmplitudeString,
                "Radian",
                units.AmplitudeString
            };
            var data = new List<ResultsServiceDefinition.DataColumn>
            {
                BuildDataColumn(motion.fourierAmplitudeFrequencyData.Select(x => x.Item1)),
                BuildDataColumn(motion.fourierAmplitudeFrequencyData.Select(x => x.Item2)),
                BuildDataColumn(motion.fourierPhaseAnglePeriodData.Select(x => x.Item2)),
                BuildDataColumn(motion.smoothedFASData.Select(x => x.Item2))
            };

            return BuildDataTable(columns, columnUnits, data);
        }

        /// <summary>
        /// Period and frequency-domain values come from spectralAccelerationPeriodData. The four
        /// Duhamel and Newmark columns take only the second item of their own series, with no check
        /// that they line up with the periods.
        /// </summary>
        private static ResultsServiceDefinition.DataTable BuildSpectralAccelerationTable(MotionVM motion, IProvideUnits units)
        {
            // Column names are sent to callers exactly as written, and callers may look columns up
            // by these strings.
            var columns = new[] { "Period", "FrequencyDomain", "DuhamelIntergral", "DuhamelIntergralTimestepCorrection", "NewmarkBeta", "NewmarkBetaTimestepCorrection" };
            var accelerationUnit = units.acceleration.Unit.ToString();
            var columnUnits = new[] { units.TimeString, accelerationUnit, accelerationUnit, accelerationUnit, accelerationUnit, accelerationUnit };
            var periodData = motion.spectralAccelerationPeriodData.Select(x => x.Item1);
            var data = new List<ResultsServiceDefinition.DataColumn>
            {
                BuildDataColumn(periodData),
                BuildDataColumn(motion.spectralAccelerationPeriodData.Select(x => x.Item2)),
                BuildDataColumn(motion.duhamelData.Select(x => x.Item2)),
                BuildDataColumn(motion.duhamelCorrectedData.Select(x => x.Item2)),
                BuildDataColumn(motion.newmarkData.Select(x => x.Item2)),
                BuildDataColumn(motion.newmarkCorrectedData.Select(x => x.Item2))
            };

            return BuildDataTable(columns, columnUnits, data);
        }

        /// <summary>
        /// Enumerates the sequence once into the protobuf repeated field; lazy Select projections
        /// over the motion data run here.
        /// </summary>
        private static ResultsServiceDefinition.DataColumn BuildDataColumn(IEnumerable<double> values)
        {
            var column = new ResultsServiceDefinition.DataColumn();
            column.Values.AddRange(values);
            return column;
        }

        /// <summary>
        /// Assembles a DataTable from names, units and columns. Its only structural check is that
        /// the name count equals the column count.
        /// </summary>
        private static ResultsServiceDefinition.DataTable BuildDataTable(
            IReadOnlyList<string> columns,
            IReadOnlyList<string> columnUnits,
            IReadOnlyList<ResultsServiceDefinition.DataColumn> data)
        {
            if (columns.Count != data.Count)
            {
                throw new InvalidOperationException("Column metadata does not match data columns.");
            }

            // RowCount comes from the first column alone. With columns of 100 and 98 values
            // RowCount is 100, and an empty column list gives 0.
            var rowCount = data.Count == 0 ? 0 : data[0].Values.Count;
            var table = new ResultsServiceDefinition.DataTable
            {
                RowCount = rowCount
            };
            table.Columns.AddRange(columns);
            // The unit count is not checked against the column count.
            table.ColumnUnits.AddRange(columnUnits);
            table.Data.AddRange(data);
            return table;
        }

        /// <summary>
        /// Writes a motion as a plain-text time history. The target directory must already exist,
        /// and an existing file is replaced only when overwrite is true.
        /// </summary>
        private static void SaveMotionToPath(MotionVM motion, string filePath, bool overwrite)
        {
            if (string.IsNullOrWhiteSpace(filePath))
            {
                throw new RpcException(new Status(StatusCode.InvalidArgument, "filePath is required."));
            }

            // The file goes to the trimmed full path, while callers set the motion's FileName and
            // response FilePath to the untrimmed request text.
            var fullPath = Path.GetFullPath(filePath.Trim());
            var directory = Path.GetDirectoryName(fullPath);
            // Missing output directories are not created; the call fails with NotFound and names
            // the directory it looked for.
            if (string.IsNullOrWhiteSpace(directory) || !Directory.Exists(directory))
            {
                throw new RpcException(new Status(StatusCode.NotFound, $"Output directory does not exist: {directory}"));
            }

            if (File.Exists(fullPath))
            {
                if (!overwrite)
                {
                    throw new RpcException(new Status(StatusCode.AlreadyExists, $"Output file already exists: {fullPath}"));
                }

                // The old file is deleted before the new text is written, so a failing write
                // leaves no file at that path.
                File.Delete(fullPath);
            }

            // The header line is the point count and the time step separated by a tab, formatted
            // with invariant culture so the decimal separator stays "." whatever the machine's
            // locale.
            var info = string.Format(CultureInfo.InvariantCulture, "{0}\t{1}\n", motion.numPoints, motion.timeStep);
            // Each line holds time plus one time step, rounded to at most five decimals, then the
            // acceleration. With timeStep 0.01 and timeList[0] = 0 the first time written is 0.01.
            // timeList and accelerationData must hold at least numPoints entries.
            var dataValues = Enumerable.Range(0, motion.numPoints)
                .Select(index => string.Format(CultureInfo.InvariantCulture, "{0:0.#####}\t{1}\n", motion.timeList[index] + motion.timeStep, motion.accelerationData[index]));
            // The whole file is built in memory and written in one call, with "\n" line endings.
            File.WriteAllText(fullPath, info + string.Join("", dataValues));
        }

        /// <summary>
        /// Lists the project's provider directories. A null provider directory list yields a
        /// successful response with no entries.
        /// </summary>
        private static MotionServiceDefinition.ListMotionDirectoriesResponse SuccessListMotionDirectories(Project project)
        {
            var response = new MotionServiceDefinition.ListMotionDirectoriesResponse
            {
                Success = true
            };

            var directories = project.motionProvider.optionDirectoryProvider?.motionDirectoryList;
            if (directories is not null)
            {
                response.Directories.AddRange(directories);
            }

            return response;
        }

        /// <summary>
        /// Every Failure* builder in this class follows this shape. The null guard matters because
        /// protobuf string setters reject null, and a null there would throw while an error was
        /// already being reported.
        /// </summary>
        private static MotionServiceDefinition.ListMotionDirectoriesResponse FailureListMotionDirectories(string error)
        {
            return new MotionServiceDefinition.ListMotionDirectoriesResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static MotionServiceDefinition.AddMotionDirectoryResponse FailureAddMotionDirectory(string error)
        {
            return new MotionServiceDefinition.AddMotionDirectoryResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static MotionServiceDefinition.RemoveMotionDirectoryResponse FailureRemoveMotionDirectory(string error)
        {
            return new MotionServiceDefinition.RemoveMotionDirectoryResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static MotionServiceDefinition.RefreshMotionsListResponse FailureRefreshMotionsList(string error)
        {
            return new MotionServiceDefinition.RefreshMotionsListResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static MotionServiceDefinition.ListMotionsResponse FailureListMotions(string error)
        {
            return new MotionServiceDefinition.ListMotionsResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static MotionServiceDefinition.SetMotionSelectionResponse FailureSetMotionSelection(string error)
        {
            return new MotionServiceDefinition.SetMotionSelectionResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static MotionServiceDefinition.SelectAllMotionsResponse FailureSelectAllMotions(string error)
        {
            return new MotionServiceDefinition.SelectAllMotionsResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static MotionServiceDefinition.DeselectAllMotionsResponse FailureDeselectAllMotions(string error)
        {
            return new MotionServiceDefinition.DeselectAllMotionsResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static MotionServiceDefinition.SelectAllMotionsInDirectoryResponse FailureSelectAllMotionsInDirectory(string error)
        {
            return new MotionServiceDefinition.SelectAllMotionsInDirectoryResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static MotionServiceDefinition.DeselectAllMotionsInDirectoryResponse FailureDeselectAllMotionsInDirectory(string error)
        {
            return new MotionServiceDefinition.DeselectAllMotionsInDirectoryResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static MotionServiceDefinition.ListMotionPairsResponse FailureListMotionPairs(string error)
        {
            return new MotionServiceDefinition.ListMotionPairsResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static MotionServiceDefinition.SetMotionPairSelectionResponse FailureSetMotionPairSelection(string error)
        {
            return new MotionServiceDefinition.SetMotionPairSelectionResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static MotionServiceDefinition.ListMotionTripletsResponse FailureListMotionTriplets(string error)
        {
            return new MotionServiceDefinition.ListMotionTripletsResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static MotionServiceDefinition.SetMotionTripletSelectionResponse FailureSetMotionTripletSelection(string error)
        {
            return new MotionServiceDefinition.SetMotionTripletSelectionResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static MotionServiceDefinition.GetMotionPropertiesResponse FailureGetMotionProperties(string error)
        {
            return new MotionServiceDefinition.GetMotionPropertiesResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static MotionServiceDefinition.ScaleMotionResponse FailureScaleMotion(string error)
        {
            return new MotionServiceDefinition.ScaleMotionResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static MotionServiceDefinition.GetMotionTimeHistoryTableResponse FailureGetMotionTimeHistoryTable(string error)
        {
            return new MotionServiceDefinition.GetMotionTimeHistoryTableResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static MotionServiceDefinition.GetMotionSpectralDataTablesResponse FailureGetMotionSpectralDataTables(string error)
        {
            return new MotionServiceDefinition.GetMotionSpectralDataTablesResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        /// <summary>
        /// Copies the six computed values into the result message; the fields match between the
        /// computation and the response.
        /// </summary>
        private static MotionServiceDefinition.EstimateKappaResponse SuccessEstimateKappa(EstimateKappaComputation computed)
        {
            return new MotionServiceDefinition.EstimateKappaResponse
            {
                Success = true,
                Result = new MotionServiceDefinition.EstimateKappaResult
                {
                    StartFrequency = computed.StartFrequency,
                    EndFrequency = computed.EndFrequency,
                    Kappa = computed.Kappa,
                    YIntercept = computed.YIntercept,
                    StartAmplitude = computed.StartAmplitude,
                    EndAmplitude = computed.EndAmplitude
                }
            };
        }

        private static MotionServiceDefinition.EstimateKappaResponse FailureEstimateKappa(string error)
        {
            return new MotionServiceDefinition.EstimateKappaResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static MotionServiceDefinition.ApplyBaselineCorrectionResponse FailureApplyBaselineCorrection(string error)
        {
            return new MotionServiceDefinition.ApplyBaselineCorrectionResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static MotionServiceDefinition.ApplyTimestepReductionResponse FailureApplyTimestepReduction(string error)
        {
            return new MotionServiceDefinition.ApplyTimestepReductionResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static MotionServiceDefinition.GetMotionPairInfoResponse FailureGetMotionPairInfo(string error)
        {
            return new MotionServiceDefinition.GetMotionPairInfoResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static MotionServiceDefinition.GetMotionPairPropertiesResponse FailureGetMotionPairProperties(string error)
        {
            return new MotionServiceDefinition.GetMotionPairPropertiesResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumResponse FailureGetMotionPairGeometricMeanSpectrum(string error)
        {
            return new MotionServiceDefinition.GetMotionPairGeometricMeanSpectrumResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumResponse FailureGetMotionPairEffectiveAmplitudeSpectrum(string error)
        {
            return new MotionServiceDefinition.GetMotionPairEffectiveAmplitudeSpectrumResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static MotionServiceDefinition.ScaleMotionPairResponse FailureScaleMotionPair(string error)
        {
            return new MotionServiceDefinition.ScaleMotionPairResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        /// <summary>
        /// Gives the corrected motion the source motion's name and the requested path before
        /// writing it, so the properties returned next carry those values.
        /// </summary>
        private static void SaveCorrectedMotion(MotionVM corrected, string sourceName, string filePath, bool overwrite)
        {
            corrected.Name = sourceName;
            corrected.FileName = filePath;
            SaveMotionToPath(corrected, filePath, overwrite);
        }
    }
}
