/*
 * Exposes motion-library operations as a gRPC service: converting motion files, deleting motions,
 * searching and importing database records, discovering motion pairs in a folder, matching motions
 * to target spectra, and reading or changing the unit system. Each public override passes its
 * request, the call context and a private static Impl function to
 * ScriptingRpcRunner.RunScriptingFunction, together with the shared ScriptingData. Most Impl
 * functions fetch the library through MotionLibrary.Get(), delegate the work to
 * MotionManagerScripting and copy the result into a protobuf response. Each Impl catches every
 * exception it raises and returns it as a response with Success false and an ErrorMessage built by
 * ScriptingServiceErrors. Callers must therefore check Success in the body rather than rely on a
 * gRPC error status for those failures.
 */
using System;
using Grpc.Core;
using MotionServiceDefinition;
using MotionManagerServiceDefinition;
using Dallatix.Scripting.RPCSupport;

namespace DeepSoilProject.Scripting
{
    /// <summary>
    /// Keeps no state except the ScriptingData given at construction; every Impl and Failure helper
    /// is static and works only on its arguments and on MotionLibrary.Get().
    /// </summary>
    public class MotionManagerServiceImpl : MotionManagerServiceDefinition.MotionManagerService.MotionManagerServiceBase
    {
        /// <summary>
        /// The ScriptingData is stored without a null check; it is only passed on to
        /// ScriptingRpcRunner with each call.
        /// </summary>
        public MotionManagerServiceImpl(ScriptingData scriptingData)
        {
            ScriptingData = scriptingData;
        }

        /// <summary>
        /// Read-only after construction, so all RPCs on one instance share the same ScriptingData.
        /// </summary>
        private ScriptingData ScriptingData { get; }

        /// <summary>
        /// Every override has this one-line shape; adding an RPC means adding an override, an Impl
        /// with the same try/catch layout and a matching Failure helper.
        /// </summary>
        public override System.Threading.Tasks.Task<ConvertMotionResponse> ConvertMotionText(ConvertMotionTextRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, ConvertMotionTextImpl);
        }

        public override System.Threading.Tasks.Task<ConvertMotionResponse> ConvertMotionAT2(ConvertMotionAT2Request request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, ConvertMotionAT2Impl);
        }

        public override System.Threading.Tasks.Task<DeleteMotionsResponse> DeleteMotions(DeleteMotionsRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, DeleteMotionsImpl);
        }

        public override System.Threading.Tasks.Task<AuthenticateDatabaseResponse> AuthenticateDatabase(AuthenticateDatabaseRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, AuthenticateDatabaseImpl);
        }

        public override System.Threading.Tasks.Task<SearchDatabaseRecordsResponse> SearchDatabaseRecords(SearchDatabaseRecordsRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, SearchDatabaseRecordsImpl);
        }

        public override System.Threading.Tasks.Task<ImportDatabaseRecordsResponse> ImportDatabaseRecords(ImportDatabaseRecordsRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, ImportDatabaseRecordsImpl);
        }

        public override System.Threading.Tasks.Task<DiscoverMotionPairsInFolderResponse> DiscoverMotionPairsInFolder(DiscoverMotionPairsInFolderRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, DiscoverMotionPairsInFolderImpl);
        }

        public override System.Threading.Tasks.Task<GetTargetSpectraResponse> GetTargetSpectra(GetTargetSpectraRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, GetTargetSpectraImpl);
        }

        public override System.Threading.Tasks.Task<MatchToTargetSpectraResponse> MatchToTargetSpectraManual(MatchToTargetSpectraManualRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, MatchToTargetSpectraManualImpl);
        }

        public override System.Threading.Tasks.Task<MatchToTargetSpectraResponse> MatchToTargetSpectraAutomatic(MatchToTargetSpectraAutomaticRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, MatchToTargetSpectraAutomaticImpl);
        }

        public override System.Threading.Tasks.Task<GetUnitSystemResponse> GetUnitSystem(GetUnitSystemRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, GetUnitSystemImpl);
        }

        public override System.Threading.Tasks.Task<ChangeUnitSystemResponse> ChangeUnitSystem(ChangeUnitSystemRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, ChangeUnitSystemImpl);
        }

        /// <summary>
        /// The library is fetched once and passed both to the conversion and to
        /// SuccessConvertMotion, so the returned properties use the units of the same library that
        /// did the conversion.
        /// </summary>
        private static ConvertMotionResponse ConvertMotionTextImpl(ConvertMotionTextRequest request)
        {
            try
            {
                var library = MotionLibrary.Get();
                return SuccessConvertMotion(MotionManagerScripting.ConvertMotionText(request, library), library);
            }
            catch (RpcException rpcEx)
            {
                return FailureConvertMotion(ScriptingServiceErrors.FromRpcException(rpcEx));
            }
            catch (Exception ex)
            {
                return FailureConvertMotion(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Same flow as ConvertMotionTextImpl, with the AT2 request passed to its own conversion
        /// routine; both share the success and failure builders.
        /// </summary>
        private static ConvertMotionResponse ConvertMotionAT2Impl(ConvertMotionAT2Request request)
        {
            try
            {
                var library = MotionLibrary.Get();
                return SuccessConvertMotion(MotionManagerScripting.ConvertMotionAT2(request, library), library);
            }
            catch (RpcException rpcEx)
            {
                return FailureConvertMotion(ScriptingServiceErrors.FromRpcException(rpcEx));
            }
            catch (Exception ex)
            {
                return FailureConvertMotion(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Deletes by name and reports per-name outcomes; a partial result is not thrown as an
        /// error.
        /// </summary>
        private static DeleteMotionsResponse DeleteMotionsImpl(DeleteMotionsRequest request)
        {
            try
            {
                var library = MotionLibrary.Get();
                var computed = MotionManagerScripting.DeleteMotionsByNames(request.MotionNames, library);
                var hasDeleted = computed.DeletedMotionNames.Count > 0;
                var hasFailed = computed.FailedMotionNames.Count > 0;

                // Outcomes, traced through this initializer and the adjustment below: deleted
                // ["A"], failed ["B"] gives Success false here, then true; deleted ["A"], failed
                // none gives true, empty message; deleted none, failed ["X"] gives false with a
                // NotFound message; deleted none, failed none (for example an empty name list)
                // gives false with an empty message.
                var response = new DeleteMotionsResponse
                {
                    Success = hasDeleted && !hasFailed,
                    ErrorMessage = hasDeleted || !hasFailed ? string.Empty : ScriptingServiceErrors.NotFound("No motions were deleted.")
                };
                // Protobuf repeated fields have no setter, so they are filled after construction
                // instead of inside the initializer.
                response.DeletedMotionNames.AddRange(computed.DeletedMotionNames);
                response.FailedMotionNames.AddRange(computed.FailedMotionNames);

                // Turns a partial deletion into success; the caller then has to inspect
                // FailedMotionNames to learn which names were not removed.
                if (hasDeleted && hasFailed)
                    response.Success = true;

                return response;
            }
            catch (RpcException rpcEx)
            {
                return FailureDeleteMotions(ScriptingServiceErrors.FromRpcException(rpcEx));
            }
            catch (Exception ex)
            {
                return FailureDeleteMotions(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Success means only that MotionManagerScripting.AuthenticateDatabase returned without
        /// throwing; no library is fetched and nothing from the call is returned.
        /// </summary>
        private static AuthenticateDatabaseResponse AuthenticateDatabaseImpl(AuthenticateDatabaseRequest request)
        {
            try
            {
                MotionManagerScripting.AuthenticateDatabase(request);
                return new AuthenticateDatabaseResponse
                {
                    Success = true
                };
            }
            catch (RpcException rpcEx)
            {
                return FailureAuthenticateDatabase(ScriptingServiceErrors.FromRpcException(rpcEx));
            }
            catch (Exception ex)
            {
                return FailureAuthenticateDatabase(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Success is true whenever the search does not throw, including when it finds zero
        /// records, so an empty Records list is a valid result.
        /// </summary>
        private static SearchDatabaseRecordsResponse SearchDatabaseRecordsImpl(SearchDatabaseRecordsRequest request)
        {
            try
            {
                var computed = MotionManagerScripting.SearchDatabaseRecords(request);
                var response = new SearchDatabaseRecordsResponse
                {
                    Success = true
                };
                response.Records.AddRange(computed.Records);
                return response;
            }
            catch (RpcException rpcEx)
            {
                return FailureSearchDatabaseRecords(ScriptingServiceErrors.FromRpcException(rpcEx));
            }
            catch (Exception ex)
            {
                return FailureSearchDatabaseRecords(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Imports database records into the current library and reports imported motion names and
        /// failed record ids separately.
        /// </summary>
        private static ImportDatabaseRecordsResponse ImportDatabaseRecordsImpl(ImportDatabaseRecordsRequest request)
        {
            try
            {
                var library = MotionLibrary.Get();
                var computed = MotionManagerScripting.ImportDatabaseRecords(request, library);

                var hasImported = computed.ImportedMotionNames.Count > 0;
                var hasFailed = computed.FailedRecordIds.Count > 0;
                // Same outcome table as DeleteMotionsImpl, but a total failure is reported with an
                // Aborted status code instead of NotFound. Example: imported none, failed [7]
                // gives Success false and the Aborted message; imported ["M1"], failed [7] ends
                // with Success true after the adjustment below.
                var response = new ImportDatabaseRecordsResponse
                {
                    Success = hasImported && !hasFailed,
                    ErrorMessage = hasImported || !hasFailed
                        ? string.Empty
                        : ScriptingServiceErrors.Format(Grpc.Core.StatusCode.Aborted, "No motions were imported.")
                };
                response.ImportedMotionNames.AddRange(computed.ImportedMotionNames);
                response.FailedRecordIds.AddRange(computed.FailedRecordIds);

                // Partial imports count as success; FailedRecordIds still lists the records that
                // did not import.
                if (hasImported && hasFailed)
                    response.Success = true;

                return response;
            }
            catch (RpcException rpcEx)
            {
                return FailureImportDatabaseRecords(ScriptingServiceErrors.FromRpcException(rpcEx));
            }
            catch (Exception ex)
            {
                return FailureImportDatabaseRecords(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Only the library's unit settings are passed in, so the discovery reads units but is not
        /// given the library itself.
        /// </summary>
        private static DiscoverMotionPairsInFolderResponse DiscoverMotionPairsInFolderImpl(DiscoverMotionPairsInFolderRequest request)
        {
            try
            {
                var library = MotionLibrary.Get();
                var computed = MotionManagerScripting.DiscoverMotionPairsInFolder(request, library.Units);
                // FolderPath comes from the computation rather than being echoed from the request.
                var response = new DiscoverMotionPairsInFolderResponse
                {
                    Success = true,
                    FolderPath = computed.FolderPath
                };
                response.Pairs.AddRange(computed.Pairs);
                return response;
            }
            catch (RpcException rpcEx)
            {
                return FailureDiscoverMotionPairs(ScriptingServiceErrors.FromRpcException(rpcEx));
            }
            catch (Exception ex)
            {
                return FailureDiscoverMotionPairs(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// No library is fetched; the target spectra come from the request alone, and the computed
        /// spectra object is assigned to the response as is.
        /// </summary>
        private static GetTargetSpectraResponse GetTargetSpectraImpl(GetTargetSpectraRequest request)
        {
            try
            {
                var computed = MotionManagerScripting.GetTargetSpectra(request);
                return new GetTargetSpectraResponse
                {
                    Success = true,
                    TargetSpectra = computed.TargetSpectra
                };
            }
            catch (RpcException rpcEx)
            {
                return FailureGetTargetSpectra(ScriptingServiceErrors.FromRpcException(rpcEx));
            }
            catch (Exception ex)
            {
                return FailureGetTargetSpectra(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Manual and automatic matching share the response type, the converter and the failure
        /// helper; they differ only in the MotionManagerScripting routine called.
        /// </summary>
        private static MatchToTargetSpectraResponse MatchToTargetSpectraManualImpl(MatchToTargetSpectraManualRequest request)
        {
            try
            {
                var library = MotionLibrary.Get();
                var computed = MotionManagerScripting.MatchToTargetSpectraManual(request, library);
                // ScriptingConverters builds the whole response here, so any Success or
                // ErrorMessage on a successful match is set there.
                return ScriptingConverters.ToMatchToTargetSpectraResponse(computed);
            }
            catch (RpcException rpcEx)
            {
                return FailureMatchToTargetSpectra(ScriptingServiceErrors.FromRpcException(rpcEx));
            }
            catch (Exception ex)
            {
                return FailureMatchToTargetSpectra(ScriptingServiceErrors.FromException(ex));
            }
        }

        private static MatchToTargetSpectraResponse MatchToTargetSpectraAutomaticImpl(MatchToTargetSpectraAutomaticRequest request)
        {
            try
            {
                var library = MotionLibrary.Get();
                var computed = MotionManagerScripting.MatchToTargetSpectraAutomatic(request, library);
                return ScriptingConverters.ToMatchToTargetSpectraResponse(computed);
            }
            catch (RpcException rpcEx)
            {
                return FailureMatchToTargetSpectra(ScriptingServiceErrors.FromRpcException(rpcEx));
            }
            catch (Exception ex)
            {
                return FailureMatchToTargetSpectra(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// The request carries nothing used here; the answer is read straight from the current
        /// library's units.
        /// </summary>
        private static GetUnitSystemResponse GetUnitSystemImpl(GetUnitSystemRequest request)
        {
            try
            {
                var library = MotionLibrary.Get();
                return new GetUnitSystemResponse
                {
                    Success = true,
                    IsMetric = library.Units.isMetric
                };
            }
            catch (RpcException rpcEx)
            {
                return FailureGetUnitSystem(ScriptingServiceErrors.FromRpcException(rpcEx));
            }
            catch (Exception ex)
            {
                return FailureGetUnitSystem(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Changes the unit system of the shared library, so the change affects every later call
        /// that reads library.Units.
        /// </summary>
        private static ChangeUnitSystemResponse ChangeUnitSystemImpl(ChangeUnitSystemRequest request)
        {
            try
            {
                var library = MotionLibrary.Get();
                MotionManagerScripting.ChangeUnitSystem(library, request.UseMetric);
                // IsMetric is read back from the library after the change instead of copying
                // request.UseMetric, so the response shows the state the library actually holds.
                return new ChangeUnitSystemResponse
                {
                    Success = true,
                    IsMetric = library.Units.isMetric
                };
            }
            catch (RpcException rpcEx)
            {
                return FailureChangeUnitSystem(ScriptingServiceErrors.FromRpcException(rpcEx));
            }
            catch (Exception ex)
            {
                return FailureChangeUnitSystem(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Builds the success response shared by both conversion RPCs; FilePath and MotionName come
        /// from the computation, and the motion properties are expressed in the library's current
        /// units.
        /// </summary>
        private static ConvertMotionResponse SuccessConvertMotion(MotionConvertComputation computed, MotionLibrary library)
        {
            return new ConvertMotionResponse
            {
                Success = true,
                FilePath = computed.FilePath,
                MotionName = computed.MotionName,
                Properties = MotionScripting.BuildMotionProperties(computed.Motion, library.Units)
            };
        }

        /// <summary>
        /// Generated protobuf string setters reject null, so a null error message is replaced with
        /// an empty string rather than letting the failure path throw; every Failure helper below
        /// follows the same rule.
        /// </summary>
        private static ConvertMotionResponse FailureConvertMotion(string error)
        {
            return new ConvertMotionResponse { Success = false, ErrorMessage = error ?? string.Empty };
        }

        private static DeleteMotionsResponse FailureDeleteMotions(string error)
        {
            return new DeleteMotionsResponse { Success = false, ErrorMessage = error ?? string.Empty };
        }

        private static AuthenticateDatabaseResponse FailureAuthenticateDatabase(string error)
        {
            return new AuthenticateDatabaseResponse { Success = false, ErrorMessage = error ?? string.Empty };
        }

        private static SearchDatabaseRecordsResponse FailureSearchDatabaseRecords(string error)
        {
            return new SearchDatabaseRecordsResponse { Success = false, ErrorMessage = error ?? string.Empty };
        }

        private static ImportDatabaseRecordsResponse FailureImportDatabaseRecords(string error)
        {
            return new ImportDatabaseRecordsResponse { Success = false, ErrorMessage = error ?? string.Empty };
        }

        private static DiscoverMotionPairsInFolderResponse FailureDiscoverMotionPairs(string error)
        {
            return new DiscoverMotionPairsInFolderResponse { Success = false, ErrorMessage = error ?? string.Empty };
        }

        private static GetTargetSpectraResponse FailureGetTargetSpectra(string error)
        {
            return new GetTargetSpectraResponse { Success = false, ErrorMessage = error ?? string.Empty };
        }

        private static MatchToTargetSpectraResponse FailureMatchToTargetSpectra(string error)
        {
            // Shared by the manual and automatic matching RPCs, since both return
            // MatchToTargetSpectraResponse.
            return new MatchToTargetSpectraResponse { Success = false, ErrorMessage = error ?? string.Empty };
        }

        private static GetUnitSystemResponse FailureGetUnitSystem(string error)
        {
            return new GetUnitSystemResponse { Success = false, ErrorMessage = error ?? string.Empty };
        }

        /// <summary>
        /// IsMetric keeps its protobuf default of false on failure, so callers must check Success
        /// before trusting it.
        /// </summary>
        private static ChangeUnitSystemResponse FailureChangeUnitSystem(string error)
        {
            return new ChangeUnitSystemResponse { Success = false, ErrorMessage = error ?? string.Empty };
        }
    }
}
