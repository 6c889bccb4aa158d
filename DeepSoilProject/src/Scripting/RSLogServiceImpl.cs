/*
 * Exposes RSLog operations over gRPC by forwarding each call to RSLogScripting and copying the
 * computation result into the matching protobuf response. Each public override hands its request,
 * call context and a private Impl delegate to a runner along with the shared ScriptingData, so the
 * Impl methods see only the request. Each Impl catches exceptions and turns them into a response
 * with Success false and an error text, so RSLog failures reach the client as data rather than as
 * a failed call. ImportBoreholes alone needs a project, which it looks up from the request's
 * ModelID.
 */
using System;
using System.Threading.Tasks;
using Grpc.Core;
using Dallatix.Scripting.RPCSupport;
using RSLogServiceDefinition;

namespace DeepSoilProject.Scripting
{
    public class RSLogServiceImpl : RSLogService.RSLogServiceBase
    {
        public RSLogServiceImpl(ScriptingData scriptingData)
        {
            ScriptingData = scriptingData;
        }

        /// <summary>
        /// Shared scripting state received at construction. It is only handed to the call runners
        /// and never read directly in this class.
        /// </summary>
        private ScriptingData ScriptingData { get; }

        public override Task<AuthenticateResponse> Authenticate(AuthenticateRequest request, ServerCallContext context)
        {
            // The Impl delegate takes just the request. The call context and the scripting state
            // are handled by the runner, not by the Impl methods.
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, AuthenticateImpl);
        }

        /// <summary>
        /// This is the second sign-in step and replies with the same AuthenticateResponse shape as
        /// Authenticate. A client can therefore read Success, ErrorMessage and TwoFactorRequired
        /// the same way after either call.
        /// </summary>
        public override Task<AuthenticateResponse> VerifyTwoFactor(VerifyTwoFactorRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, VerifyTwoFactorImpl);
        }

        public override Task<ListProjectsResponse> ListProjects(ListProjectsRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, ListProjectsImpl);
        }

        public override Task<ListBoreholesResponse> ListBoreholes(ListBoreholesRequest request, ServerCallContext context)
        {
            // Dispatched through ScriptingData.RunScriptingFunction, with the same request,
            // context and Impl delegate as the other calls.
            return ScriptingData.RunScriptingFunction(request, context, ListBoreholesImpl);
        }

        public override Task<ListPiezometerGroundwaterMeasurementsResponse> ListPiezometerGroundwaterMeasurements(
            ListPiezometerGroundwaterMeasurementsRequest request,
            ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(
                ScriptingData,
                request,
                context,
                ListPiezometerGroundwaterMeasurementsImpl);
        }

        public override Task<ImportBoreholesResponse> ImportBoreholes(
            ImportBoreholesRequest request,
            ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, ImportBoreholesImpl);
        }

        private static AuthenticateResponse AuthenticateImpl(AuthenticateRequest request)
        {
            // Copies the three result fields into the proto response. The RpcException catch sits
            // above the general one so that its status goes through FromRpcException. C# rejects a
            // catch for a derived type placed after its base, so this order cannot be swapped.
            try
            {
                RSLogAuthenticateComputation result = RSLogScripting.Authenticate(request);
                return new AuthenticateResponse
                {
                    Success = result.Success,
                    ErrorMessage = result.ErrorMessage,
                    TwoFactorRequired = result.TwoFactorRequired
                };
            }
            catch (RpcException rpcException)
            {
                return FailureAuthenticate(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception exception)
            {
                return FailureAuthenticate(ScriptingServiceErrors.FromException(exception));
            }
        }

        private static AuthenticateResponse VerifyTwoFactorImpl(VerifyTwoFactorRequest request)
        {
            try
            {
                RSLogAuthenticateComputation result = RSLogScripting.VerifyTwoFactor(request);
                return new AuthenticateResponse
                {
                    Success = result.Success,
                    ErrorMessage = result.ErrorMessage,
                    TwoFactorRequired = result.TwoFactorRequired
                };
            }
            catch (RpcException rpcException)
            {
                return FailureAuthenticate(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception exception)
            {
                return FailureAuthenticate(ScriptingServiceErrors.FromException(exception));
            }
        }

        private static ListProjectsResponse ListProjectsImpl(ListProjectsRequest request)
        {
            try
            {
                RSLogListProjectsComputation result = RSLogScripting.ListProjects(request);
                ListProjectsResponse response = new ListProjectsResponse
                {
                    Success = result.Success,
                    ErrorMessage = result.ErrorMessage
                };
                // Repeated protobuf fields are read-only properties, so the projects are copied in
                // with AddRange rather than assigned in the initializer above.
                response.Projects.AddRange(result.Projects);
                return response;
            }
            catch (RpcException rpcException)
            {
                return FailureListProjects(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception exception)
            {
                return FailureListProjects(ScriptingServiceErrors.FromException(exception));
            }
        }

        private static ListBoreholesResponse ListBoreholesImpl(ListBoreholesRequest request)
        {
            try
            {
                // The computation's Success and ErrorMessage are copied as given. A computation
                // that reports failure without throwing still yields a normal response carrying
                // its own error text.
                RSLogListBoreholesComputation result = RSLogScripting.ListBoreholes(request);
                ListBoreholesResponse response = new ListBoreholesResponse
                {
                    Success = result.Success,
                    ErrorMessage = result.ErrorMessage
                };
                response.Boreholes.AddRange(result.Boreholes);
                return response;
            }
            catch (RpcException rpcException)
            {
                return FailureListBoreholes(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception exception)
            {
                return FailureListBoreholes(ScriptingServiceErrors.FromException(exception));
            }
        }

        private static ListPiezometerGroundwaterMeasurementsResponse ListPiezometerGroundwaterMeasurementsImpl(
            ListPiezometerGroundwaterMeasurementsRequest request)
        {
            try
            {
                RSLogListPiezometerGroundwaterComputation result =
                    RSLogScripting.ListPiezometerGroundwaterMeasurements(request);
                ListPiezometerGroundwaterMeasurementsResponse response =
                    new ListPiezometerGroundwaterMeasurementsResponse
                    {
                        Success = result.Success,
                        ErrorMessage = result.ErrorMessage
                    };
                response.Measurements.AddRange(result.Measurements);
                return response;
            }
            catch (RpcException rpcException)
            {
                return FailureListPiezometerGroundwater(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception exception)
            {
                return FailureListPiezometerGroundwater(ScriptingServiceErrors.FromException(exception));
            }
        }

        private static ImportBoreholesResponse ImportBoreholesImpl(ImportBoreholesRequest request)
        {
            try
            {
                // ModelID is turned into a Project before the import, because the computation
                // takes the project as a second argument. If the lookup throws, the catch blocks
                // below turn that into a failure response.
                Project project = ModelBase.GetProjectFromId(request.ModelID);
                RSLogImportBoreholesComputation result = RSLogScripting.ImportBoreholes(request, project);
                ImportBoreholesResponse response = new ImportBoreholesResponse
                {
                    Success = result.Success,
                    ErrorMessage = result.ErrorMessage
                };
                // All three lists are copied whatever Success says. Imported names, failed
                // borehole IDs and warnings reach the client side by side.
                response.ImportedProfileNames.AddRange(result.ImportedProfileNames);
                response.FailedBoreholeIds.AddRange(result.FailedBoreholeIds);
                response.Warnings.AddRange(result.Warnings);
                return response;
            }
            catch (RpcException rpcException)
            {
                return FailureImportBoreholes(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception exception)
            {
                return FailureImportBoreholes(ScriptingServiceErrors.FromException(exception));
            }
        }

        /// <summary>
        /// Builds the error reply shared by Authenticate and VerifyTwoFactor, and TwoFactorRequired
        /// stays at its default false. The null guard matters because protobuf string setters throw
        /// on null, and this helper is called inside a catch block, so such a throw would escape
        /// uncaught.
        /// </summary>
        private static AuthenticateResponse FailureAuthenticate(string error)
        {
            return new AuthenticateResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        /// <summary>
        /// Failure reply for project listing. Projects is left empty and the error text is guarded
        /// against null for the same protobuf reason.
        /// </summary>
        private static ListProjectsResponse FailureListProjects(string error)
        {
            return new ListProjectsResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        /// <summary>
        /// Failure reply for borehole listing. The Boreholes list stays empty.
        /// </summary>
        private static ListBoreholesResponse FailureListBoreholes(string error)
        {
            return new ListBoreholesResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        /// <summary>
        /// Failure reply for groundwater measurements. The Measurements list stays empty.
        /// </summary>
        private static ListPiezometerGroundwaterMeasurementsResponse FailureListPiezometerGroundwater(string error)
        {
            return new ListPiezometerGroundwaterMeasurementsResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        /// <summary>
        /// Failure reply for imports. ImportedProfileNames, FailedBoreholeIds and Warnings all stay
        /// empty, so a client cannot tell which boreholes were tried before the error.
        /// </summary>
        private static ImportBoreholesResponse FailureImportBoreholes(string error)
        {
            return new ImportBoreholesResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }
    }
}
