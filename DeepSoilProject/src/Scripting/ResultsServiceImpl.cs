/*
 * Serves the results part of the scripting gRPC API. Each public override receives a request and
 * hands a synchronous *Impl method either to a runner or, for PDF export, to a thread-pool task;
 * that method resolves the project from request.ModelID and builds a typed response. Every Impl
 * catches exceptions and turns them into a response with Success false and an ErrorMessage through
 * the matching Failure* helper, so callers check Success rather than a gRPC status. Path queries
 * combine TryGetResultsRoot, GetComputeSelectedMotions and BuildResultDatabaseEntry, which ask the
 * project's ProfileResultDirectoryProvider for file paths and test each one on disk at the moment
 * of the call. Table and list queries delegate to ScriptingProfileResultsLoader and copy out its
 * table, layers, motions and warnings, while PDF export is marshalled onto the UI synchronization
 * context and carried out by the recipient of a messenger request.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilProject.Scripting;
using DeepSoilProject.Results;
using DeepSoilProject.ViewModels;
using Grpc.Core;
using Dallatix.Scripting.RPCSupport;

namespace DeepSoilProject.Scripting
{
    public class ResultsServiceImpl : ResultsServiceDefinition.ResultsService.ResultsServiceBase
    {
        /// <summary>
        /// The UI context is mandatory because ExportReportToPdf dispatches onto it with Send;
        /// scriptingData is stored as given and passed to the runner calls.
        /// </summary>
        public ResultsServiceImpl(ScriptingData scriptingData, System.Threading.SynchronizationContext uiSynchronizationContext)
        {
            ScriptingData = scriptingData;
            UiSynchronizationContext = uiSynchronizationContext ?? throw new System.ArgumentNullException(nameof(uiSynchronizationContext));
        }

        private ScriptingData ScriptingData { get; }

        /// <summary>
        /// Captured at construction so the export handler, running on a worker thread, can run its
        /// messenger call on the UI context; Send on it blocks the calling thread until the
        /// delegate finishes.
        /// </summary>
        private System.Threading.SynchronizationContext UiSynchronizationContext { get; }

        public override Task<ResultsServiceDefinition.GetResultsRootResponse> GetResultsRoot(
            ResultsServiceDefinition.GetResultsRootRequest request,
            ServerCallContext context)
        {
            // Hands the synchronous GetResultsRootImpl to the shared runner together with the
            // scripting data and call context; the Impl does its own exception-to-response
            // conversion.
            return ScriptingRpcRunner.RunScriptingFunction(
                ScriptingData,
                request,
                context,
                GetResultsRootImpl);
        }

        public override Task<ResultsServiceDefinition.ListResultDatabasesResponse> ListResultDatabases(
            ResultsServiceDefinition.ListResultDatabasesRequest request,
            ServerCallContext context)
        {
            // Same pattern as GetResultsRoot: the runner receives the scripting data, the request,
            // the call context and the synchronous Impl.
            return ScriptingRpcRunner.RunScriptingFunction(
                ScriptingData,
                request,
                context,
                ListResultDatabasesImpl);
        }

        public override Task<ResultsServiceDefinition.GetResultDatabasePathResponse> GetResultDatabasePath(
            ResultsServiceDefinition.GetResultDatabasePathRequest request,
            ServerCallContext context)
        {
            // Routed through ScriptingRpcRunner like the two methods above; the Impl validates the
            // names itself and reports problems in the response.
            return ScriptingRpcRunner.RunScriptingFunction(
                ScriptingData,
                request,
                context,
                GetResultDatabasePathImpl);
        }

        public override Task<ResultsServiceDefinition.GetLayerTimeHistoryTableResponse> GetLayerTimeHistoryTable(
            ResultsServiceDefinition.GetLayerTimeHistoryTableRequest request,
            ServerCallContext context)
        {
            // The table and list queries from here on go through
            // ScriptingData.RunScriptingFunction instead of ScriptingRpcRunner; the Impl delegate
            // has the same request-to-response shape in both cases.
            return ScriptingData.RunScriptingFunction(
                request,
                context,
                GetLayerTimeHistoryTableImpl);
        }

        public override Task<ResultsServiceDefinition.GetProfileResultsTableResponse> GetProfileResultsTable(
            ResultsServiceDefinition.GetProfileResultsTableRequest request,
            ServerCallContext context)
        {
            // Forwards to GetProfileResultsTableImpl, which wraps a loader call and converts any
            // exception into a failure response.
            return ScriptingData.RunScriptingFunction(
                request,
                context,
                GetProfileResultsTableImpl);
        }

        public override Task<ResultsServiceDefinition.GetResultSeriesResponse> GetResultSeries(
            ResultsServiceDefinition.GetResultSeriesRequest request,
            ServerCallContext context)
        {
            // Forwards to GetResultSeriesImpl through the same runner as the other table queries.
            return ScriptingData.RunScriptingFunction(
                request,
                context,
                GetResultSeriesImpl);
        }

        public override Task<ResultsServiceDefinition.GetStrainConvergenceTableResponse> GetStrainConvergenceTable(
            ResultsServiceDefinition.GetStrainConvergenceTableRequest request,
            ServerCallContext context)
        {
            // Forwards to GetStrainConvergenceTableImpl through the same runner as the other table
            // queries.
            return ScriptingData.RunScriptingFunction(
                request,
                context,
                GetStrainConvergenceTableImpl);
        }

        public override Task<ResultsServiceDefinition.GetRealTimeDisplacementTableResponse> GetRealTimeDisplacementTable(
            ResultsServiceDefinition.GetRealTimeDisplacementTableRequest request,
            ServerCallContext context)
        {
            // Forwards to GetRealTimeDisplacementTableImpl through the same runner as the other
            // table queries.
            return ScriptingData.RunScriptingFunction(
                request,
                context,
                GetRealTimeDisplacementTableImpl);
        }

        public override Task<ResultsServiceDefinition.ListResultLayersResponse> ListResultLayers(
            ResultsServiceDefinition.ListResultLayersRequest request,
            ServerCallContext context)
        {
            // Forwards to ListResultLayersImpl, which requires a profile name but no motion.
            return ScriptingData.RunScriptingFunction(
                request,
                context,
                ListResultLayersImpl);
        }

        public override Task<ResultsServiceDefinition.ListResultMotionsResponse> ListResultMotions(
            ResultsServiceDefinition.ListResultMotionsRequest request,
            ServerCallContext context)
        {
            // Forwards to ListResultMotionsImpl, which needs only the model ID.
            return ScriptingData.RunScriptingFunction(
                request,
                context,
                ListResultMotionsImpl);
        }

        public override Task<ResultsServiceDefinition.ExportReportToPdfResponse> ExportReportToPdf(
            ResultsServiceDefinition.ExportReportToPdfRequest request,
            ServerCallContext context)
        {
            // Not routed through either runner: the Impl runs on a thread-pool task and marshals
            // onto the UI context itself, so the thread blocked by Send is the pool thread and not
            // the gRPC call thread.
            return Task.Run(() => ExportReportToPdfImpl(request));
        }

        private ResultsServiceDefinition.GetResultsRootResponse GetResultsRootImpl(
            ResultsServiceDefinition.GetResultsRootRequest request)
        {
            try
            {
                // Any exception from resolving the project, including one raised later inside
                // TryGetResultsRoot, is caught below and returned as a failure response.
                var project = ModelBase.GetProjectFromId(request.ModelID);
                // The root is the project's compute working directory; an unsaved project has
                // none, and the precondition message built by TryGetResultsRoot is returned as it
                // stands.
                if (!TryGetResultsRoot(project, out var resultsRoot, out var resultsError))
                {
                    return FailureGetResultsRoot(resultsError);
                }

                return new ResultsServiceDefinition.GetResultsRootResponse
                {
                    Success = true,
                    ResultsRoot = resultsRoot
                };
            }
            catch (Grpc.Core.RpcException e)
            {
                // RpcException is caught before the general case so its status is formatted by
                // FromRpcException; any other exception goes through FromException.
                return FailureGetResultsRoot(ScriptingServiceErrors.FromRpcException(e));
            }
            catch (System.Exception ex)
            {
                return FailureGetResultsRoot(ScriptingServiceErrors.FromException(ex));
            }
        }

        private ResultsServiceDefinition.ListResultDatabasesResponse ListResultDatabasesImpl(
            ResultsServiceDefinition.ListResultDatabasesRequest request)
        {
            try
            {
                var project = ModelBase.GetProjectFromId(request.ModelID);
                // Only the precondition matters here; the root string itself is discarded because
                // each entry's paths come from the directory provider.
                if (!TryGetResultsRoot(project, out _, out var resultsError))
                {
                    // Thrown rather than returned so it lands in this method's own RpcException
                    // catch and becomes a failure response through FromRpcException.
                    throw new Grpc.Core.RpcException(new Grpc.Core.Status(
                        Grpc.Core.StatusCode.FailedPrecondition,
                        resultsError));
                }

                var directoryProvider = project.ProfileResultDirectoryProvider;
                // The motion list comes from the engine after it has been refreshed from the
                // current selection and settings, not from every motion defined in the project.
                var computeMotions = GetComputeSelectedMotions(project);
                IEnumerable<IProfile> profiles = project.profileList.AsEnumerable();
                // A blank ProfileName means all profiles; a non-blank one is matched
                // case-insensitively, and a name that matches nothing yields Success with an empty
                // entry list rather than an error.
                if (!string.IsNullOrWhiteSpace(request.ProfileName))
                {
                    profiles = profiles.Where(p => string.Equals(p.Name, request.ProfileName, System.StringComparison.OrdinalIgnoreCase));
                }

                var response = new ResultsServiceDefinition.ListResultDatabasesResponse
                {
                    Success = true
                };

                foreach (var profile in profiles)
                {
                    foreach (var motion in computeMotions)
                    {
                        // Complementary equivalent-linear motions are left out of this listing,
                        // though GetResultDatabasePath still accepts them by name. Example: 2
                        // profiles and 3 compute motions, one of them complementary
                        // equivalent-linear, give at most 2 × 2 = 4 entries.
                        if (motion.Type == eMotionVMType.Complementary_Equivalent_Linear)
                        {
                            continue;
                        }

                        var entry = BuildResultDatabaseEntry(directoryProvider, profile, motion, project.projectSettings, project, computeMotions);
                        // With OnlyExisting set, an entry is kept only when its primary or
                        // complementary database file exists; input, convergence and deconvolution
                        // files do not count toward this test.
                        if (!request.OnlyExisting || HasAnyResultDatabase(entry))
                        {
                            response.Entries.Add(entry);
                        }
                    }
                }

                return response;
            }
            catch (Grpc.Core.RpcException e)
            {
                return FailureListResultDatabases(ScriptingServiceErrors.FromRpcException(e));
            }
            catch (System.Exception ex)
            {
                return FailureListResultDatabases(ScriptingServiceErrors.FromException(ex));
            }
        }

        private ResultsServiceDefinition.GetResultDatabasePathResponse GetResultDatabasePathImpl(
            ResultsServiceDefinition.GetResultDatabasePathRequest request)
        {
            try
            {
                // Both names are checked before the project is resolved, so a missing name fails
                // with InvalidArgument even when ModelID is also wrong.
                if (string.IsNullOrWhiteSpace(request.ProfileName))
                {
                    return FailureGetResultDatabasePath(ScriptingServiceErrors.InvalidArgument("Profile name is required."));
                }

                if (string.IsNullOrWhiteSpace(request.MotionName))
                {
                    return FailureGetResultDatabasePath(ScriptingServiceErrors.InvalidArgument("Motion name is required."));
                }

                var project = ModelBase.GetProjectFromId(request.ModelID);
                if (!TryGetResultsRoot(project, out _, out var resultsError))
                {
                    throw new Grpc.Core.RpcException(new Grpc.Core.Status(
                        Grpc.Core.StatusCode.FailedPrecondition,
                        resultsError));
                }

                // The profile is found through the shared resolver, while the motion below is
                // matched locally against the compute motion list.
                var profile = SoilLayerScriptingResolver.FindProfile(project, request.ProfileName);
                if (profile == null)
                {
                    return FailureGetResultDatabasePath(ScriptingServiceErrors.NotFound(
                        $"Profile '{request.ProfileName}' was not found."));
                }

                var computeMotions = GetComputeSelectedMotions(project);
                // The first case-insensitive name match wins; unlike ListResultDatabases, a
                // complementary equivalent-linear motion is not excluded here, and
                // BuildResultDatabaseEntry maps it to its source motion's folder.
                var motion = computeMotions.FirstOrDefault(m =>
                    string.Equals(m.Name, request.MotionName, System.StringComparison.OrdinalIgnoreCase));
                if (motion == null)
                {
                    // The message points the caller to ListResultDatabases because only names from
                    // the compute motion set, not every project motion, can be matched here.
                    return FailureGetResultDatabasePath(ScriptingServiceErrors.NotFound(
                        $"Motion '{request.MotionName}' was not found in the compute motion set. " +
                        $"Call ListResultDatabases after runCompute and use a motionName from the response."));
                }

                // The entry is built whether or not its files exist; each *Exists flag reports
                // what is on disk at this moment.
                var entry = BuildResultDatabaseEntry(
                    project.ProfileResultDirectoryProvider,
                    profile,
                    motion,
                    project.projectSettings,
                    project,
                    computeMotions);

                return new ResultsServiceDefinition.GetResultDatabasePathResponse
                {
                    Success = true,
                    Entry = entry
                };
            }
            catch (Grpc.Core.RpcException e)
            {
                return FailureGetResultDatabasePath(ScriptingServiceErrors.FromRpcException(e));
            }
            catch (System.Exception ex)
            {
                return FailureGetResultDatabasePath(ScriptingServiceErrors.FromException(ex));
            }
        }

        private ResultsServiceDefinition.GetLayerTimeHistoryTableResponse GetLayerTimeHistoryTableImpl(
            ResultsServiceDefinition.GetLayerTimeHistoryTableRequest request)
        {
            try
            {
                // No arguments are validated here; profile, motion and layer ID go to the loader
                // unchanged, and any exception it raises is converted by the catch blocks below.
                var project = ModelBase.GetProjectFromId(request.ModelID);
                var result = ScriptingProfileResultsLoader.GetLayerTimeHistoryTable(
                    project,
                    request.ProfileName,
                    request.MotionName,
                    request.LayerID);

                return ToLayerTimeHistoryTableResponse(result);
            }
            catch (Grpc.Core.RpcException e)
            {
                return FailureGetLayerTimeHistoryTable(ScriptingServiceErrors.FromRpcException(e));
            }
            catch (System.Exception ex)
            {
                return FailureGetLayerTimeHistoryTable(ScriptingServiceErrors.FromException(ex));
            }
        }

        private ResultsServiceDefinition.GetProfileResultsTableResponse GetProfileResultsTableImpl(
            ResultsServiceDefinition.GetProfileResultsTableRequest request)
        {
            try
            {
                // Same delegation as the layer time history query, without a layer argument.
                var project = ModelBase.GetProjectFromId(request.ModelID);
                var result = ScriptingProfileResultsLoader.GetProfileResultsTable(
                    project,
                    request.ProfileName,
                    request.MotionName);

                return ToProfileResultsTableResponse(result);
            }
            catch (Grpc.Core.RpcException e)
            {
                return FailureGetProfileResultsTable(ScriptingServiceErrors.FromRpcException(e));
            }
            catch (System.Exception ex)
            {
                return FailureGetProfileResultsTable(ScriptingServiceErrors.FromException(ex));
            }
        }

        private ResultsServiceDefinition.GetResultSeriesResponse GetResultSeriesImpl(
            ResultsServiceDefinition.GetResultSeriesRequest request)
        {
            try
            {
                var project = ModelBase.GetProjectFromId(request.ModelID);
                // Kind and LayerID are forwarded unchanged; this method only converts the loader
                // result or the exception.
                var result = ScriptingProfileResultsLoader.GetResultSeries(
                    project,
                    request.ProfileName,
                    request.MotionName,
                    request.Kind,
                    request.LayerID);

                return ToResultSeriesResponse(result);
            }
            catch (Grpc.Core.RpcException e)
            {
                return FailureGetResultSeries(ScriptingServiceErrors.FromRpcException(e));
            }
            catch (System.Exception ex)
            {
                return FailureGetResultSeries(ScriptingServiceErrors.FromException(ex));
            }
        }

        private ResultsServiceDefinition.GetStrainConvergenceTableResponse GetStrainConvergenceTableImpl(
            ResultsServiceDefinition.GetStrainConvergenceTableRequest request)
        {
            try
            {
                var project = ModelBase.GetProjectFromId(request.ModelID);
                // Profile and motion names are passed straight to the loader, which produces the
                // table and its warnings.
                var result = ScriptingProfileResultsLoader.GetStrainConvergenceTable(
                    project,
                    request.ProfileName,
                    request.MotionName);

                return ToStrainConvergenceTableResponse(result);
            }
            catch (Grpc.Core.RpcException e)
            {
                return FailureGetStrainConvergenceTable(ScriptingServiceErrors.FromRpcException(e));
            }
            catch (System.Exception ex)
            {
                return FailureGetStrainConvergenceTable(ScriptingServiceErrors.FromException(ex));
            }
        }

        private ResultsServiceDefinition.GetRealTimeDisplacementTableResponse GetRealTimeDisplacementTableImpl(
            ResultsServiceDefinition.GetRealTimeDisplacementTableRequest request)
        {
            try
            {
                var project = ModelBase.GetProjectFromId(request.ModelID);
                // Same delegation as the strain convergence query; only the loader method differs.
                var result = ScriptingProfileResultsLoader.GetRealTimeDisplacementTable(
                    project,
                    request.ProfileName,
                    request.MotionName);

                return ToRealTimeDisplacementTableResponse(result);
            }
            catch (Grpc.Core.RpcException e)
            {
                return FailureGetRealTimeDisplacementTable(ScriptingServiceErrors.FromRpcException(e));
            }
            catch (System.Exception ex)
            {
                return FailureGetRealTimeDisplacementTable(ScriptingServiceErrors.FromException(ex));
            }
        }

        private ResultsServiceDefinition.ListResultLayersResponse ListResultLayersImpl(
            ResultsServiceDefinition.ListResultLayersRequest request)
        {
            try
            {
                // Only a profile name is required because the layer list does not depend on any
                // motion.
                if (string.IsNullOrWhiteSpace(request.ProfileName))
                {
                    return FailureListResultLayers(ScriptingServiceErrors.InvalidArgument("Profile name is required."));
                }

                var project = ModelBase.GetProjectFromId(request.ModelID);
                var layers = ScriptingProfileResultsLoader.GetResultLayers(project, request.ProfileName);
                // ProfileName is echoed exactly as the caller sent it, not in the casing of the
                // stored profile.
                var response = new ResultsServiceDefinition.ListResultLayersResponse
                {
                    Success = true,
                    ProfileName = request.ProfileName
                };

                // Each loader layer becomes one entry; an empty loader result gives Success with
                // no layers.
                foreach (var layer in layers)
                {
                    response.Layers.Add(new ResultsServiceDefinition.ResultLayerEntry
                    {
                        LayerID = layer.LayerId,
                        Index1Based = layer.Index1Based,
                        Name = layer.Name,
                        IsTopOfRock = layer.IsTopOfRock
                    });
                }

                return response;
            }
            catch (Grpc.Core.RpcException e)
            {
                return FailureListResultLayers(ScriptingServiceErrors.FromRpcException(e));
            }
            catch (System.Exception ex)
            {
                return FailureListResultLayers(ScriptingServiceErrors.FromException(ex));
            }
        }

        private ResultsServiceDefinition.ListResultMotionsResponse ListResultMotionsImpl(
            ResultsServiceDefinition.ListResultMotionsRequest request)
        {
            try
            {
                var project = ModelBase.GetProjectFromId(request.ModelID);
                // These motions come from the loader, not from GetComputeSelectedMotions, so this
                // list and the ListResultDatabases listing have different sources.
                var motions = ScriptingProfileResultsLoader.GetResultMotions(project);
                var response = new ResultsServiceDefinition.ListResultMotionsResponse
                {
                    Success = true
                };

                foreach (var motion in motions)
                {
                    // The motion type is converted to the API enum by the shared converter, and
                    // SourceMotionName is copied as the loader supplies it.
                    response.Motions.Add(new ResultsServiceDefinition.ResultMotionEntry
                    {
                        MotionName = motion.MotionName,
                        MotionType = ScriptingConverters.ToMotionType(motion.MotionType),
                        SourceMotionName = motion.SourceMotionName
                    });
                }

                return response;
            }
            catch (Grpc.Core.RpcException e)
            {
                return FailureListResultMotions(ScriptingServiceErrors.FromRpcException(e));
            }
            catch (System.Exception ex)
            {
                return FailureListResultMotions(ScriptingServiceErrors.FromException(ex));
            }
        }

        private ResultsServiceDefinition.ExportReportToPdfResponse ExportReportToPdfImpl(
            ResultsServiceDefinition.ExportReportToPdfRequest request)
        {
            try
            {
                // The output path is checked before any project lookup or UI dispatch.
                if (string.IsNullOrWhiteSpace(request.OutputPath))
                {
                    return FailureExportReportToPdf(ScriptingServiceErrors.InvalidArgument("Output path is required."));
                }

                var project = ModelBase.GetProjectFromId(request.ModelID);
                // Declared outside the delegate so the UI-thread code can hand its result back to
                // this worker thread.
                ResultsServiceDefinition.ExportReportToPdfResponse result = null;
                System.Exception failure = null;

                // Send runs the delegate synchronously on the UI context and blocks this thread
                // until it returns, so result has been set before the code below reads it.
                UiSynchronizationContext.Send(_ =>
                {
                    // The scripting request context is entered for this project on the UI thread
                    // and disposed when the delegate ends, so it brackets the message handling.
                    using var scriptingContext = ScriptingRequestContext.Enter(project);

                    // The export is carried out by whichever recipient is registered for this
                    // message type on the default messenger; the returned path comes from that
                    // handler's Response rather than from echoing request.OutputPath.
                    var outputPath =
                        WeakReferenceMessenger.Default.Send(new ExportReportToPdfScriptingRequestMessage(project, request.OutputPath)).Response;

                    result = new ResultsServiceDefinition.ExportReportToPdfResponse
                    {
                        Success = true,
                        OutputPath = outputPath
                    };
                }, null);

                if (failure is Grpc.Core.RpcException rpcEx)
                {
                    return FailureExportReportToPdf(ScriptingServiceErrors.FromRpcException(rpcEx));
                }

                if (failure != null)
                {
                    return FailureExportReportToPdf(ScriptingServiceErrors.FromException(failure));
                }

                // If result was never assigned, a fixed failure message is returned instead of a
                // null response.
                return result ?? FailureExportReportToPdf("Report export did not complete.");
            }
            catch (Grpc.Core.RpcException e)
            {
                return FailureExportReportToPdf(ScriptingServiceErrors.FromRpcException(e));
            }
            catch (System.Exception ex)
            {
                return FailureExportReportToPdf(ScriptingServiceErrors.FromException(ex));
            }
        }

        private static bool HasAnyResultDatabase(ResultsServiceDefinition.ResultDatabaseEntry entry)
        {
            // Example: a missing primary database with an existing complementary database still
            // counts as having a result.
            return entry.ResultDatabaseExists || entry.ComplementaryResultDatabaseExists;
        }

        /// <summary>
        /// Maps a listed ground response motion to the motion that identifies the compute result folder (complements nest under their source motion).
        /// </summary>
        public static IMotion GetDirectoryMotion(
            IMotion motion,
            Project project,
            System.Collections.Generic.IList<IMotion> computeMotions)
        {
            // A complementary equivalent-linear motion returns its SourceMotion, so all of its
            // paths resolve inside the source motion's result folder.
            if (motion.Type == eMotionVMType.Complementary_Equivalent_Linear)
            {
                return motion.SourceMotion;
            }

            if (project.projectSettings.solverType == SolverType.FiniteElementMethod &&
                project.motionProvider is MotionProvider motionProvider &&
                motion.Type == eMotionVMType.Complementary_Equivalent_Linear)
            {
                if (project.projectSettings.inputMotionConfiguration == InputMotionConfiguration.BiDirectional)
                {
                    foreach (var pair in motionProvider.MotionPairs.Where(p => p.IsSelected))
                    {
                        if (string.Equals(pair.MotionH2.FileName, motion.FileName, System.StringComparison.OrdinalIgnoreCase))
                        {
                            return computeMotions.FirstOrDefault(m =>
                                       string.Equals(m.FileName, pair.MotionH1.FileName, System.StringComparison.OrdinalIgnoreCase)) ??
                                   motion;
                        }
                    }
                }
                else if (project.projectSettings.inputMotionConfiguration == InputMotionConfiguration.Triirectional)
                {
                    foreach (var triplet in motionProvider.MotionTriplets.Where(t => t.IsSelected))
                    {
                        var matchesH2 = string.Equals(triplet.MotionH2.FileName, motion.FileName, System.StringComparison.OrdinalIgnoreCase);
                        var matchesV = string.Equals(triplet.MotionV.FileName, motion.FileName, System.StringComparison.OrdinalIgnoreCase);
                        if (matchesH2 || matchesV)
                        {
                            return computeMotions.FirstOrDefault(m =>
                                       string.Equals(m.FileName, triplet.MotionH1.FileName, System.StringComparison.OrdinalIgnoreCase)) ??
                                   motion;
                        }
                    }
                }
            }

            return motion;
        }

        /// <summary>
        /// Example: with the finite element solver an ordinary motion gives true, while either
        /// complementary type gives false and falls back to the provider's general database and
        /// input paths; any other solver always gives false.
        /// </summary>
        public static bool UsesFemPrimaryResultDatabase(IProjectSettings settings, IMotion motion)
        {
            return settings.solverType == SolverType.FiniteElementMethod &&
                   motion.Type != eMotionVMType.Complementary_Nonlinear_Total_stress &&
                   motion.Type != eMotionVMType.Complementary_Equivalent_Linear;
        }

        private static ResultsServiceDefinition.ResultDatabaseEntry BuildResultDatabaseEntry(
            ProfileResultDirectoryProvider provider,
            IProfile profile,
            IMotion motion,
            IProjectSettings settings,
            Project project,
            System.Collections.Generic.IList<IMotion> computeMotions)
        {
            // The listed motion supplies the names and type in the entry, while directoryMotion
            // determines every path, so a complementary motion reports its own name alongside its
            // source motion's files.
            var directoryMotion = GetDirectoryMotion(motion, project, computeMotions);
            // Decided from the listed motion rather than directoryMotion, so the complementary
            // type is still visible to the check.
            var usesFemPrimaryDatabase = UsesFemPrimaryResultDatabase(settings, motion);

            var entry = new ResultsServiceDefinition.ResultDatabaseEntry
            {
                ProfileName = profile.Name ?? string.Empty,
                MotionName = motion.Name ?? string.Empty,
                MotionType = ScriptingConverters.ToMotionType(motion.Type),
                ResultsFolderPath = provider.GetResultsFolderPath(profile, directoryMotion)
            };

            if (usesFemPrimaryDatabase)
            {
                // In the FEM branch the input path is joined from the results folder and the FEM
                // input file name rather than asked from the provider, which relies on
                // ResultsFolderPath having been set above.
                AssignPath(
                    provider.GetFEMResultDatabaseFilePath(profile, directoryMotion),
                    (path, exists) =>
                    {
                        entry.ResultDatabasePath = path;
                        entry.ResultDatabaseExists = exists;
                    });
                AssignPath(
                    Path.Combine(entry.ResultsFolderPath, MotionResultDirectory.FEMInputFileName),
                    (path, exists) =>
                    {
                        entry.InputFilePath = path;
                        entry.InputFileExists = exists;
                    });
            }
            else
            {
                // Motions outside the FEM primary case use the provider's general database and
                // input file paths.
                AssignPath(
                    provider.GetResultDatabaseFilePath(profile, directoryMotion),
                    (path, exists) =>
                    {
                        entry.ResultDatabasePath = path;
                        entry.ResultDatabaseExists = exists;
                    });
                AssignPath(
                    provider.GetInputFilePath(profile, directoryMotion),
                    (path, exists) =>
                    {
                        entry.InputFilePath = path;
                        entry.InputFileExists = exists;
                    });
            }

            // Complementary, strain-convergence, non-convergence and deconvolution files are
            // listed for every motion in both branches, each with a File.Exists check made now.
            AssignPath(
                provider.GetComplementaryResultDatabasePath(profile, directoryMotion),
                (path, exists) =>
                {
                    entry.ComplementaryResultDatabasePath = path;
                    entry.ComplementaryResultDatabaseExists = exists;
                });
            AssignPath(
                provider.GetStrainConvergenceFilePath(profile, directoryMotion),
                (path, exists) =>
                {
                    entry.StrainConvergencePath = path;
                    entry.StrainConvergenceExists = exists;
                });
            AssignPath(
                provider.GetStrainNonConvergenceIdFilePath(profile, directoryMotion),
                (path, exists) =>
                {
                    entry.StrainNonConvergenceIdPath = path;
                    entry.StrainNonConvergenceExists = exists;
                });
            AssignPath(
                provider.GetDeconvolutionBedrockMotionFilePath(profile, directoryMotion),
                (path, exists) =>
                {
                    entry.DeconvolutionBedrockMotionPath = path;
                    entry.DeconvolutionBedrockMotionExists = exists;
                });
            AssignPath(
                provider.GetDeconvolutionBedrockFASTransferFunctionFilePath(profile, directoryMotion),
                (path, exists) =>
                {
                    entry.DeconvolutionBedrockFasTransferFunctionPath = path;
                    entry.DeconvolutionBedrockFasTransferFunctionExists = exists;
                });

            // Layer indices run from 1 to layerCount; null soilLayers gives zero and an empty
            // DeconvolutionLayerFiles list. Example: 3 soil layers produce entries with LayerIndex
            // 1, 2 and 3.
            var layerCount = profile.soilLayers?.Count ?? 0;
            for (var layerIndex = 1; layerIndex <= layerCount; layerIndex++)
            {
                var layerMotionPath = provider.GetDeconvolutionLayerMotionFilePath(profile, directoryMotion, layerIndex);
                var layerFasPath = provider.GetDeconvolutionLayerFASTransferFunctionFilePath(profile, directoryMotion, layerIndex);
                entry.DeconvolutionLayerFiles.Add(new ResultsServiceDefinition.DeconvolutionLayerResultFiles
                {
                    LayerIndex = layerIndex,
                    LayerMotionPath = layerMotionPath,
                    LayerMotionExists = File.Exists(layerMotionPath),
                    LayerFasTransferFunctionPath = layerFasPath,
                    LayerFasTransferFunctionExists = File.Exists(layerFasPath)
                });
            }

            // The top-of-rock fields read profile.bedrockLayer directly, so the profile must have
            // a bedrock layer for the entry to be built.
            entry.TopOfRockOutputEnabled = ScriptingProfileResultsLoader.ShouldIncludeTopOfRockInResults(profile, settings);
            entry.TopOfRockLayerID = profile.bedrockLayer.ID.ToString();
            entry.TopOfRockLayerIndex1Based = profile.bedrockLayer.Index1Based;

            return entry;
        }

        private static void AssignPath(string path, System.Action<string, bool> assign)
        {
            // Existence is tested once and passed with the path, so each path and its flag in an
            // entry come from the same string.
            assign(path, File.Exists(path));
        }

        private static bool TryGetResultsRoot(Project project, out string resultsRoot, out string error)
        {
            // Both outputs are set to empty first so callers get non-null strings on every return
            // path.
            resultsRoot = string.Empty;
            error = string.Empty;

            // A project without a file name is rejected before the working directory is requested.
            if (string.IsNullOrWhiteSpace(project.FileName))
            {
                error = ScriptingServiceErrors.FailedPrecondition(
                    "Project has no file path. Use SaveAs with a file path before querying results.");
                return false;
            }

            // On success resultsRoot holds the directory the project reports; on failure a
            // precondition message is set and false returned.
            if (!project.TryGetComputeWorkingDirectory(out resultsRoot))
            {
                error = ScriptingServiceErrors.FailedPrecondition(
                    "Could not determine the compute results directory for this project.");
                return false;
            }

            return true;
        }

        private static System.Collections.Generic.IList<IMotion> GetComputeSelectedMotions(Project project)
        {
            // Only motions flagged as selected are handed to the engine.
            var selectedMotions = project.motionProvider.motionList
                .Where(m => m.isSelected)
                .ToList();

            // This updates the engine's motionList, which is shared project state; the list
            // returned is that engine list, not selectedMotions, so its contents are whatever the
            // engine derives from the selection and settings.
            project.DeepSoilEngine.UpdateMotionsList(selectedMotions, project.projectSettings);
            return project.DeepSoilEngine.motionList;
        }

        private static ResultsServiceDefinition.GetLayerTimeHistoryTableResponse ToLayerTimeHistoryTableResponse(
            ScriptingProfileResultsLoadResult result)
        {
            var response = new ResultsServiceDefinition.GetLayerTimeHistoryTableResponse
            {
                Success = true,
                Table = result.Table
            };
            // Warnings travel alongside Success true; they are never turned into a failure.
            response.Warnings.AddRange(result.Warnings);
            return response;
        }

        private static ResultsServiceDefinition.GetProfileResultsTableResponse ToProfileResultsTableResponse(
            ScriptingProfileResultsLoadResult result)
        {
            var response = new ResultsServiceDefinition.GetProfileResultsTableResponse
            {
                Success = true,
                Table = result.Table
            };
            // Same conversion as the layer time history response: table copied, warnings appended.
            response.Warnings.AddRange(result.Warnings);
            return response;
        }

        private static ResultsServiceDefinition.GetResultSeriesResponse ToResultSeriesResponse(
            ScriptingProfileResultsLoadResult result)
        {
            var response = new ResultsServiceDefinition.GetResultSeriesResponse
            {
                Success = true,
                Table = result.Table
            };
            // Same conversion pattern; the series data arrives as a table in the loader result.
            response.Warnings.AddRange(result.Warnings);
            return response;
        }

        private static ResultsServiceDefinition.GetStrainConvergenceTableResponse ToStrainConvergenceTableResponse(
            ScriptingProfileResultsLoadResult result)
        {
            var response = new ResultsServiceDefinition.GetStrainConvergenceTableResponse
            {
                Success = true,
                Table = result.Table
            };
            // Same conversion pattern for the strain convergence table.
            response.Warnings.AddRange(result.Warnings);
            return response;
        }

        private static ResultsServiceDefinition.GetRealTimeDisplacementTableResponse ToRealTimeDisplacementTableResponse(
            ScriptingProfileResultsLoadResult result)
        {
            var response = new ResultsServiceDefinition.GetRealTimeDisplacementTableResponse
            {
                Success = true,
                Table = result.Table
            };
            // Same conversion pattern for the real-time displacement table.
            response.Warnings.AddRange(result.Warnings);
            return response;
        }

        private static ResultsServiceDefinition.GetResultsRootResponse FailureGetResultsRoot(string error)
        {
            // ErrorMessage is a protobuf string and cannot hold null, hence the fallback; every
            // Failure* helper below follows this pattern for its own response type.
            return new ResultsServiceDefinition.GetResultsRootResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static ResultsServiceDefinition.ListResultDatabasesResponse FailureListResultDatabases(string error)
        {
            return new ResultsServiceDefinition.ListResultDatabasesResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static ResultsServiceDefinition.GetResultDatabasePathResponse FailureGetResultDatabasePath(string error)
        {
            return new ResultsServiceDefinition.GetResultDatabasePathResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static ResultsServiceDefinition.GetLayerTimeHistoryTableResponse FailureGetLayerTimeHistoryTable(string error)
        {
            return new ResultsServiceDefinition.GetLayerTimeHistoryTableResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static ResultsServiceDefinition.GetProfileResultsTableResponse FailureGetProfileResultsTable(string error)
        {
            return new ResultsServiceDefinition.GetProfileResultsTableResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static ResultsServiceDefinition.GetResultSeriesResponse FailureGetResultSeries(string error)
        {
            return new ResultsServiceDefinition.GetResultSeriesResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static ResultsServiceDefinition.GetStrainConvergenceTableResponse FailureGetStrainConvergenceTable(string error)
        {
            return new ResultsServiceDefinition.GetStrainConvergenceTableResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static ResultsServiceDefinition.GetRealTimeDisplacementTableResponse FailureGetRealTimeDisplacementTable(string error)
        {
            return new ResultsServiceDefinition.GetRealTimeDisplacementTableResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static ResultsServiceDefinition.ListResultLayersResponse FailureListResultLayers(string error)
        {
            return new ResultsServiceDefinition.ListResultLayersResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static ResultsServiceDefinition.ListResultMotionsResponse FailureListResultMotions(string error)
        {
            return new ResultsServiceDefinition.ListResultMotionsResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static ResultsServiceDefinition.ExportReportToPdfResponse FailureExportReportToPdf(string error)
        {
            // Also used when the export delegate never produced a result, where the message is
            // passed as a plain string rather than through ScriptingServiceErrors.
            return new ResultsServiceDefinition.ExportReportToPdfResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }
    }
}
