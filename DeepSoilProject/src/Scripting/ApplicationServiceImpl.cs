/*
 * Handles application-level scripting calls over gRPC: opening a project file, creating an empty
 * project, a ping, and reading or changing the maximum number of concurrent analyses. Opening and
 * creating both build a Project and register it under a fresh GUID string, in
 * ScriptingData.ObjectReferences and in ScriptingProjectRegistry, and return that ID so later
 * calls can refer to the project. Both of these calls pass through a RunScriptingFunction helper
 * together with the shared ScriptingData. Failures while opening a file or setting the limit are
 * caught and returned as a Success flag with a "[StatusCode] message" string instead of being
 * thrown. Ping and the concurrency calls complete synchronously through Task.FromResult.
 */
using System;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using DeepSoilProject.Helpers;
using DeepSoilProject.ViewModels;
using LORRAVIA.CommonCode;
using Dallatix.Scripting.RPCSupport;
using System.Threading.Tasks;
using Grpc.Core;

namespace DeepSoilProject.Scripting
{
    /// <summary>
    /// Implements the gRPC service for managing application-level operations.
    /// </summary>
    public class ApplicationServiceImpl : ApplicationServiceDefinition.ApplicationService.ApplicationServiceBase
    {
        /// <summary>
        /// Receives the shared scripting state in which created projects are stored by model ID.
        /// </summary>
        public ApplicationServiceImpl(ScriptingData scriptingData)
        {
            ScriptingData = scriptingData;
        }

        /// <summary>
        /// Shared state; its ObjectReferences store holds every project this service opens or
        /// creates, keyed by the returned model ID.
        /// </summary>
        private ScriptingData ScriptingData { get; }

        /// <summary>
        /// Opens a file and registers the loaded project under a new model ID.
        /// </summary>
        public override Task<ApplicationServiceDefinition.OpenFileResponse> OpenFile(ApplicationServiceDefinition.OpenFileRequest request, ServerCallContext context)
        {
            // Passes the shared state, the request and the call context to ScriptingRpcRunner,
            // with OpenFileImpl as the work to run.
            return ScriptingRpcRunner.RunScriptingFunction(
                ScriptingData,
                request,
                context,
                OpenFileImpl);
        }

        /// <summary>
        /// Same pattern as OpenFile, but it uses the RunScriptingFunction overload on ScriptingData
        /// itself.
        /// </summary>
        public override Task<ApplicationServiceDefinition.NewProjectResponse> NewProject(ApplicationServiceDefinition.NewProjectRequest request, ServerCallContext context)
        {
            return ScriptingData.RunScriptingFunction(request, context, NewProjectImpl);
        }

        /// <summary>
        /// Loads the file through the model compatibility handler and wraps it in a Project. A file
        /// with the RSS extension keeps its own path. Any other file is saved as a new file with
        /// that extension beside it, so "data/site.xyz" produces "data/site.&lt;ext&gt;". Any
        /// exception, including a failed save, leaves Success false and skips registration.
        /// </summary>
        private ApplicationServiceDefinition.OpenFileResponse OpenFileImpl(ApplicationServiceDefinition.OpenFileRequest request)
        {
            var success = false;
            var errorMessage = string.Empty;
            IProject project = null;
            // The ID is generated before the attempt, so the response carries a ModelID even on
            // failure; callers must check Success before using it.
            var modelID = Guid.NewGuid().ToString();

            try
            {
                // The handler is whatever the recipient of this request message on the default
                // WeakReferenceMessenger supplies as its Response.
                var modelHandler = WeakReferenceMessenger.Default.Send<ModelCompatibilityHandlerRequestMessage>().Response;
                // The extension comparison ignores case, so ".RSS" and ".rss" both select the
                // first branch.
                var isRSS = FileNameHelper
                    .GetExtensionWithoutDot(request.FileName)
                    .Equals(PersisterConstants.ProjectFileExtensions.RSSESIMIC_FILE_EXT, StringComparison.OrdinalIgnoreCase);
                var model = modelHandler.LoadFileModel(request.FileName);
                // For "data/site.xyz" the document name is "site".
                var documentName = System.IO.Path.GetFileNameWithoutExtension(request.FileName);
                if (isRSS)
                {
                    project = new Project(model, true, request.FileName, documentName);
                }
                else
                {
                    // No path is passed here, because the project is written straight away to the
                    // sibling path computed below.
                    project = new Project(model, true, null, documentName);
                    var rsSeismicPath = GetRsseismicPathBesideImport(request.FileName);
                    ((Project)project).SaveFileToPath(rsSeismicPath);
                }
                success = true;
            }
            catch (Exception ex)
            {
                success = false;
                // A non-RPC exception becomes "[Internal] <exception message>"; an RpcException
                // keeps its own status code.
                errorMessage = ScriptingServiceErrors.FromException(ex);
            }

            if (success)
            {
                // Registration happens only after success, and the same ID is used in both the
                // reference store and the project registry.
                if (project is Project castedProject)
                {
                    ScriptingData.ObjectReferences.StoreReference(modelID, castedProject);
                    ScriptingProjectRegistry.Register(modelID, castedProject);
                }
            }

            return new ApplicationServiceDefinition.OpenFileResponse
            {
                ModelID = modelID,
                Success = success,
                ErrorMessage = errorMessage
            };
        }

        /// <summary>
        /// Creates an empty Model and a Project with no path or document name, then registers it.
        /// On any exception the response has Success false with no ModelID and no error message.
        /// </summary>
        private ApplicationServiceDefinition.NewProjectResponse NewProjectImpl(ApplicationServiceDefinition.NewProjectRequest request)
        {
            var modelID = Guid.NewGuid().ToString();

            try
            {
                var model = new Model();
                var projectFromModel = new Project(model, false, null, null);
                ScriptingData.ObjectReferences.StoreReference(modelID, projectFromModel);
                ScriptingProjectRegistry.Register(modelID, projectFromModel);

                return new ApplicationServiceDefinition.NewProjectResponse
                {
                    ModelID = modelID,
                    Success = true
                };
            }
            catch
            {
                return new ApplicationServiceDefinition.NewProjectResponse
                {
                    Success = false
                };
            }
        }

        /// <summary>
        /// Builds the save path for an imported file: same directory and base name, with the RSS
        /// extension. A bare name such as "site.csv" has no directory part and yields just
        /// "site.&lt;ext&gt;", which is relative.
        /// </summary>
        private static string GetRsseismicPathBesideImport(string importPath)
        {
            var directory = System.IO.Path.GetDirectoryName(importPath);
            var withoutExt = System.IO.Path.GetFileNameWithoutExtension(importPath);
            var fileName = withoutExt + "." + PersisterConstants.ProjectFileExtensions.RSSESIMIC_FILE_EXT;
            return string.IsNullOrEmpty(directory)
                ? fileName
                : System.IO.Path.Combine(directory, fileName);
        }

        /// <summary>
        /// Returns an empty response; clients can use it only to check that the service answers.
        /// </summary>
        public override System.Threading.Tasks.Task<ApplicationServiceDefinition.PingResponse> Ping(ApplicationServiceDefinition.PingRequest request, ServerCallContext context)
        {
            return Task.FromResult(new ApplicationServiceDefinition.PingResponse());
        }

        public override Task<ApplicationServiceDefinition.GetMaxConcurrentAnalysesResponse> GetMaxConcurrentAnalyses(
            ApplicationServiceDefinition.GetMaxConcurrentAnalysesRequest request,
            ServerCallContext context)
        {
            return Task.FromResult(GetMaxConcurrentAnalysesImpl());
        }

        /// <summary>
        /// Reads the current limit from the preferences helper; this call has no failure path of
        /// its own.
        /// </summary>
        private static ApplicationServiceDefinition.GetMaxConcurrentAnalysesResponse GetMaxConcurrentAnalysesImpl()
        {
            return new ApplicationServiceDefinition.GetMaxConcurrentAnalysesResponse
            {
                MaxConcurrentAnalyses = PreferencesScriptingHelper.GetMaxConcurrentAnalyses(),
            };
        }

        public override Task<ApplicationServiceDefinition.SetMaxConcurrentAnalysesResponse> SetMaxConcurrentAnalyses(
            ApplicationServiceDefinition.SetMaxConcurrentAnalysesRequest request,
            ServerCallContext context)
        {
            return Task.FromResult(SetMaxConcurrentAnalysesImpl(request));
        }

        /// <summary>
        /// Returns the value the preferences helper reports back after the update, not the
        /// requested value. Any exception becomes a failure response.
        /// </summary>
        private static ApplicationServiceDefinition.SetMaxConcurrentAnalysesResponse SetMaxConcurrentAnalysesImpl(
            ApplicationServiceDefinition.SetMaxConcurrentAnalysesRequest request)
        {
            try
            {
                var updatedValue = PreferencesScriptingHelper.SetMaxConcurrentAnalyses(request.MaxConcurrentAnalyses);
                return new ApplicationServiceDefinition.SetMaxConcurrentAnalysesResponse
                {
                    Success = true,
                    MaxConcurrentAnalyses = updatedValue,
                };
            }
            catch (RpcException ex)
            {
                // An RpcException keeps its status code and detail in the message, for example
                // "[InvalidArgument] ...".
                return SetMaxConcurrentAnalysesFailure(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                // Any other exception is reported with the Internal status.
                return SetMaxConcurrentAnalysesFailure(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Failure responses leave MaxConcurrentAnalyses at its protobuf default.
        /// </summary>
        private static ApplicationServiceDefinition.SetMaxConcurrentAnalysesResponse SetMaxConcurrentAnalysesFailure(string message)
        {
            return new ApplicationServiceDefinition.SetMaxConcurrentAnalysesResponse
            {
                Success = false,
                ErrorMessage = message,
            };
        }
    }
}
