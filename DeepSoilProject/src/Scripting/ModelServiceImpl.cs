/*
 * Exposes scripting gRPC calls that save, save as, close, compute, clear results, generate
 * profiles and reset generated profiles for a model chosen by its model ID. Each worker passes the
 * ID and the other request fields to a static ModelBase method and maps the outcome onto a
 * response with Success and ErrorMessage. Every worker catches all exceptions, so failures come
 * back as data rather than as a gRPC error status. All calls except RunCompute go through
 * ScriptingRpcRunner.RunScriptingFunction. The compute and both profile operations also receive
 * the UI SynchronizationContext supplied at construction.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using DeepSoilProject.ViewModels;
using Grpc.Core;
using Dallatix.Scripting.RPCSupport;
using ModelServiceDefinition;

namespace DeepSoilProject.Scripting
{
    public class ModelServiceImpl : ModelServiceDefinition.ModelService.ModelServiceBase
    {
        public ModelServiceImpl(ScriptingData scriptingData, SynchronizationContext uiSynchronizationContext)
        {
            ScriptingData = scriptingData;
            // A null context is rejected when the service is built, because compute and profile
            // calls pass it on to ModelBase. scriptingData is stored without a check.
            UiSynchronizationContext = uiSynchronizationContext ?? throw new ArgumentNullException(nameof(uiSynchronizationContext));
        }

        private ScriptingData ScriptingData { get; }

        /// <summary>
        /// Passed as is to RunCompute, GenerateProfiles and ResetGeneratedProfiles. It is never
        /// used directly in this class.
        /// </summary>
        private SynchronizationContext UiSynchronizationContext { get; }

        public override Task<SaveResponse> Save(SaveRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, SaveImpl);
        }

        public override Task<SaveAsResponse> SaveAs(SaveAsRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, SaveAsImpl);
        }

        public override Task<CloseResponse> Close(CloseRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, CloseImpl);
        }

        public override Task<RunComputeResponse> RunCompute(RunComputeRequest request, ServerCallContext context)
        {
            // Unlike the other overrides, this one bypasses ScriptingRpcRunner and ignores the
            // call context. RunComputeImpl runs on a thread-pool task via Task.Run and catches its
            // own exceptions.
            return Task.Run(() => RunComputeImpl(request));
        }

        public override Task<ClearResultsResponse> ClearResults(ClearResultsRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, ClearResultsImpl);
        }

        public override Task<GenerateProfilesResponse> GenerateProfiles(GenerateProfilesRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, GenerateProfilesImpl);
        }

        public override Task<ResetGeneratedProfilesResponse> ResetGeneratedProfiles(ResetGeneratedProfilesRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, ResetGeneratedProfilesImpl);
        }

        private SaveResponse SaveImpl(SaveRequest request)
        {
            string modelId = request.ModelID;
            try
            {
                // Success is reported only if Save returns without throwing. RpcException and
                // other exceptions are turned into text by separate helpers.
                ModelBase.Save(modelId);
                return SuccessSave();
            }
            catch (RpcException ex)
            {
                return FailureSave(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureSave(ScriptingServiceErrors.FromException(ex));
            }
        }

        private SaveAsResponse SaveAsImpl(SaveAsRequest request)
        {
            string modelId = request.ModelID;
            string filePath = request.FilePath;
            try
            {
                // The file path from the request is passed to ModelBase.SaveAs unchanged. Any
                // error it raises is caught below.
                ModelBase.SaveAs(modelId, filePath);
                return SuccessSaveAs();
            }
            catch (RpcException ex)
            {
                return FailureSaveAs(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureSaveAs(ScriptingServiceErrors.FromException(ex));
            }
        }

        private CloseResponse CloseImpl(CloseRequest request)
        {
            string modelId = request.ModelID;
            bool saveProject = request.SaveProject;
            try
            {
                // The SaveProject flag from the request is forwarded unchanged together with the
                // model ID.
                ModelBase.Close(modelId, saveProject);
                return SuccessClose();
            }
            catch (RpcException ex)
            {
                return FailureClose(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureClose(ScriptingServiceErrors.FromException(ex));
            }
        }

        private RunComputeResponse RunComputeImpl(RunComputeRequest request)
        {
            string modelId = request.ModelID;
            try
            {
                RunComputeScriptingResult result = ModelBase.RunCompute(modelId, UiSynchronizationContext);
                // A successful run may still carry PartialSuccess and a message. A null message
                // becomes empty because generated protobuf string setters reject null.
                if (result.Success)
                {
                    return new RunComputeResponse
                    {
                        Success = true,
                        PartialSuccess = result.PartialSuccess,
                        ErrorMessage = result.ErrorMessage ?? string.Empty
                    };
                }

                // Only the failure path passes the message through FormatComputeFailure. On
                // success the message is copied as is.
                return FailureCompute(ScriptingServiceErrors.FormatComputeFailure(result.ErrorMessage));
            }
            catch (RpcException ex)
            {
                return FailureCompute(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureCompute(ScriptingServiceErrors.FromException(ex));
            }
        }

        private ClearResultsResponse ClearResultsImpl(ClearResultsRequest request)
        {
            string modelId = request.ModelID;
            try
            {
                ModelBase.ClearResults(modelId);
                return SuccessClearResults();
            }
            catch (RpcException ex)
            {
                return FailureClearResults(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureClearResults(ScriptingServiceErrors.FromException(ex));
            }
        }

        private GenerateProfilesResponse GenerateProfilesImpl(GenerateProfilesRequest request)
        {
            string modelId = request.ModelID;
            try
            {
                // The seed from the request is forwarded directly, together with the UI context,
                // to ModelBase.GenerateProfiles.
                GenerateProfilesScriptingResult result = ModelBase.GenerateProfiles(modelId, request.Seed, UiSynchronizationContext);
                if (!result.Success)
                {
                    // A reported failure keeps the profile count, the generated flag and the
                    // validation errors. The exception paths below return only the message,
                    // leaving the count at 0 and the flag false as proto3 defaults.
                    GenerateProfilesResponse failure = new GenerateProfilesResponse { Success = false };
                    failure.ErrorMessage = result.ErrorMessage ?? string.Empty;
                    failure.ProfileCount = result.ProfileCount;
                    failure.HasBeenGenerated = result.HasBeenGenerated;
                    failure.ValidationErrors.AddRange(result.ValidationErrors);
                    return failure;
                }

                GenerateProfilesResponse success = new GenerateProfilesResponse
                {
                    Success = true,
                    ProfileCount = result.ProfileCount,
                    HasBeenGenerated = result.HasBeenGenerated
                };
                // ProfileNames is filled only on success and ValidationErrors only on a reported
                // failure, so a response never carries both.
                success.ProfileNames.AddRange(result.ProfileNames);
                return success;
            }
            catch (RpcException ex)
            {
                return FailureGenerateProfiles(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureGenerateProfiles(ScriptingServiceErrors.FromException(ex));
            }
        }

        private ResetGeneratedProfilesResponse ResetGeneratedProfilesImpl(ResetGeneratedProfilesRequest request)
        {
            string modelId = request.ModelID;
            try
            {
                ResetGeneratedProfilesScriptingResult result = ModelBase.ResetGeneratedProfiles(modelId, UiSynchronizationContext);
                if (!result.Success)
                {
                    // Unlike RunCompute, the message from ModelBase is passed on without
                    // FormatComputeFailure. The helper still turns null into an empty string.
                    return FailureResetGeneratedProfiles(result.ErrorMessage);
                }

                // A successful reset returns the generated flag as ModelBase reports it after the
                // reset.
                return new ResetGeneratedProfilesResponse
                {
                    Success = true,
                    HasBeenGenerated = result.HasBeenGenerated
                };
            }
            catch (RpcException ex)
            {
                return FailureResetGeneratedProfiles(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureResetGeneratedProfiles(ScriptingServiceErrors.FromException(ex));
            }
        }

        private static SaveResponse SuccessSave()
        {
            return new SaveResponse { Success = true };
        }

        /// <summary>
        /// Every failure helper in this class maps a null message to an empty string, because
        /// protobuf string fields cannot hold null.
        /// </summary>
        private static SaveResponse FailureSave(string error)
        {
            return new SaveResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static SaveAsResponse SuccessSaveAs()
        {
            return new SaveAsResponse { Success = true };
        }

        private static SaveAsResponse FailureSaveAs(string error)
        {
            return new SaveAsResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static CloseResponse SuccessClose()
        {
            return new CloseResponse { Success = true };
        }

        private static CloseResponse FailureClose(string error)
        {
            return new CloseResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        /// <summary>
        /// PartialSuccess is set to false explicitly, which matches its proto3 default. No failure
        /// path can report partial success.
        /// </summary>
        private static RunComputeResponse FailureCompute(string error)
        {
            return new RunComputeResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty,
                PartialSuccess = false
            };
        }

        private static ClearResultsResponse SuccessClearResults()
        {
            return new ClearResultsResponse { Success = true };
        }

        private static ClearResultsResponse FailureClearResults(string error)
        {
            return new ClearResultsResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        /// <summary>
        /// Used only for exceptions. ProfileCount, HasBeenGenerated and both lists stay at their
        /// defaults.
        /// </summary>
        private static GenerateProfilesResponse FailureGenerateProfiles(string error)
        {
            return new GenerateProfilesResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        private static ResetGeneratedProfilesResponse FailureResetGeneratedProfiles(string error)
        {
            return new ResetGeneratedProfilesResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }
    }
}
