/*
 * Exposes scripting gRPC calls that read and write the data of one soil layer in a project's mean
 * profile. Each public override passes the shared ScriptingData, the request, the call context and
 * a private worker to ScriptingRpcRunner.RunScriptingFunction. Every worker first resolves the
 * layer through SoilLayerScriptingResolver.ResolveMeanProfileLayer and requires automatic profile
 * generation in the project settings before it touches any data. The generic property workers
 * report bad input by throwing RpcException. The four shear wave and shear strength workers
 * instead catch every exception and return Success false with a message. Successful writes end by
 * notifying that the project was modified.
 */
using System;
using System.Threading.Tasks;
using DeepSoilFile;
using DeepSoilProject.ViewModels;
using Grpc.Core;
using Dallatix.Scripting.RPCSupport;
using GetShearStrengthValuesRequest = MeanProfileSoilLayerDataServiceDefinition.GetShearStrengthValuesRequest;
using GetShearStrengthValuesResponse = MeanProfileSoilLayerDataServiceDefinition.GetShearStrengthValuesResponse;
using GetShearWaveValuesRequest = MeanProfileSoilLayerDataServiceDefinition.GetShearWaveValuesRequest;
using GetShearWaveValuesResponse = MeanProfileSoilLayerDataServiceDefinition.GetShearWaveValuesResponse;
using SetShearStrengthValuesRequest = MeanProfileSoilLayerDataServiceDefinition.SetShearStrengthValuesRequest;
using SetShearStrengthValuesResponse = MeanProfileSoilLayerDataServiceDefinition.SetShearStrengthValuesResponse;
using SetShearWaveValuesRequest = MeanProfileSoilLayerDataServiceDefinition.SetShearWaveValuesRequest;
using SetShearWaveValuesResponse = MeanProfileSoilLayerDataServiceDefinition.SetShearWaveValuesResponse;

namespace DeepSoilProject.Scripting
{
    /// <summary>
    /// Each override replaces one RPC of the generated MeanProfileSoilLayerDataService base and
    /// only delegates to a private worker of the same name with an Impl suffix.
    /// </summary>
    public class MeanProfileSoilLayerDataServiceImpl : MeanProfileSoilLayerDataServiceDefinition.MeanProfileSoilLayerDataService.MeanProfileSoilLayerDataServiceBase
    {
        public MeanProfileSoilLayerDataServiceImpl(ScriptingData scriptingData)
        {
            ScriptingData = scriptingData;
        }

        /// <summary>
        /// Set once in the constructor; its ObjectReferences map the project and layer IDs from a
        /// request to live objects, and the same instance goes to the runner on every call.
        /// </summary>
        private ScriptingData ScriptingData { get; }

        /// <summary>
        /// Writes one named property of a mean profile layer. Errors from this worker surface as a
        /// thrown RpcException, not as a failure response.
        /// </summary>
        public override Task<CommonMessages.SetPropertyResponse> SetProperty(CommonMessages.SetPropertyInProjectRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, SetPropertyImpl);
        }

        /// <summary>
        /// Reads one named property of a mean profile layer. Like SetProperty, it reports errors by
        /// throwing and does not return a Success flag.
        /// </summary>
        public override Task<CommonMessages.GetPropertyResponse> GetProperty(CommonMessages.GetPropertyInProjectRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, GetPropertyImpl);
        }

        public override Task<GetShearWaveValuesResponse> GetShearWaveValues(GetShearWaveValuesRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, GetShearWaveValuesImpl);
        }

        public override Task<SetShearWaveValuesResponse> SetShearWaveValues(SetShearWaveValuesRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, SetShearWaveValuesImpl);
        }

        public override Task<GetShearStrengthValuesResponse> GetShearStrengthValues(GetShearStrengthValuesRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, GetShearStrengthValuesImpl);
        }

        public override Task<SetShearStrengthValuesResponse> SetShearStrengthValues(SetShearStrengthValuesRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, SetShearStrengthValuesImpl);
        }

        private CommonMessages.SetPropertyResponse SetPropertyImpl(CommonMessages.SetPropertyInProjectRequest request)
        {
            // Protobuf leaves an unset message field null, so a missing nested request is rejected
            // as InvalidArgument before any lookup is made.
            CommonMessages.SetPropertyRequest setPropertyRequest = request.SetPropRequest ?? throw new RpcException(new Status(StatusCode.InvalidArgument, "setPropRequest is required."));
            ResolvedSoilLayer target = SoilLayerScriptingResolver.ResolveMeanProfileLayer(ScriptingData.ObjectReferences, request.ProjectId, setPropertyRequest.ObjectId);
            // Every check from here to the numeric validation runs before the write. A request
            // rejected at any of them leaves the layer unchanged.
            MeanProfileSoilLayerDataScriptingRules.RequireAutomaticProfileGeneration(target.Project.settings);
            MeanProfileSoilLayerDataScriptingRules.ValidateSetPropertyAccess(setPropertyRequest.PropertyName);
            MeanProfileSoilLayerDataScriptingRules.ValidatePropertySet(
                target.Project,
                setPropertyRequest.PropertyName,
                setPropertyRequest.Value,
                target.Layer);

            // The same property name is looked up twice. The model's PropertyInfo drives parsing,
            // and the layer's PropertyInfo drives the numeric check.
            System.Reflection.PropertyInfo modelPropertyInfo = PropertyServiceUtility.GetPropertyInfo(target.Model.GetType(), setPropertyRequest.PropertyName);
            System.Reflection.PropertyInfo validationPropertyInfo = PropertyServiceUtility.GetPropertyInfo(target.Layer.GetType(), setPropertyRequest.PropertyName);
            // The parsed value is used only for validation. SetValue below receives the original
            // string from the request.
            object parsedValue = PropertyServiceUtility.ParsePropertyValue(modelPropertyInfo, setPropertyRequest.Value);
            string validationError = PropertyServiceUtility.ValidateNumericalData(target.Layer, validationPropertyInfo, parsedValue);
            // A null or whitespace result means the value passed. Any other text is returned to
            // the caller as an InvalidArgument status.
            if (!string.IsNullOrWhiteSpace(validationError))
            {
                throw new RpcException(new Status(StatusCode.InvalidArgument, validationError));
            }

            PropertyServiceUtility.SetValue(target.Model, setPropertyRequest.PropertyName, setPropertyRequest.Value);
            // Coupling runs only after the model already holds the new value, and it is keyed by
            // the same property name.
            MeanProfileSoilLayerDataScriptingRules.ApplyCoupling(
                target.Project,
                target.Profile,
                target.Layer,
                setPropertyRequest.PropertyName);
            // The notification is sent only after both the write and the coupling have finished
            // without throwing.
            ScriptingNotifierHelper.NotifyProjectModified(target.Project);
            return new CommonMessages.SetPropertyResponse();
        }

        private CommonMessages.GetPropertyResponse GetPropertyImpl(CommonMessages.GetPropertyInProjectRequest request)
        {
            CommonMessages.GetPropertyRequest getPropertyRequest = request.GetPropRequest ?? throw new RpcException(new Status(StatusCode.InvalidArgument, "getPropRequest is required."));
            ResolvedSoilLayer target = SoilLayerScriptingResolver.ResolveMeanProfileLayer(ScriptingData.ObjectReferences, request.ProjectId, getPropertyRequest.ObjectId);
            MeanProfileSoilLayerDataScriptingRules.RequireAutomaticProfileGeneration(target.Project.settings);
            MeanProfileSoilLayerDataScriptingRules.ValidateGetPropertyAccess(getPropertyRequest.PropertyName);
            // The profile is prepared for the requested property, using the project's units,
            // before the value is read from the model.
            MeanProfileSoilLayerDataScriptingRules.PrepareForGet(
                target.Profile,
                getPropertyRequest.PropertyName,
                target.Project.units);
            return new CommonMessages.GetPropertyResponse
            {
                Value = PropertyServiceUtility.GetValue(target.Model, getPropertyRequest.PropertyName)
            };
        }

        /// <summary>
        /// Returns the layer's shear wave velocity points. Any failure, including a bad layer ID,
        /// comes back as Success false rather than as a thrown error.
        /// </summary>
        private GetShearWaveValuesResponse GetShearWaveValuesImpl(GetShearWaveValuesRequest request)
        {
            try
            {
                // The layer ID is checked on its own before resolution. A failure here is caught
                // below like any later one.
                SoilLayerScriptingRules.ValidateLayerId(request.LayerID);
                ResolvedSoilLayer target = SoilLayerScriptingResolver.ResolveMeanProfileLayer(ScriptingData.ObjectReferences, request.ProjectId, request.LayerID);
                MeanProfileSoilLayerDataScriptingRules.RequireAutomaticProfileGeneration(target.Project.settings);
                MeanProfileSoilLayerDataScriptingRules.ValidateShearWaveValuesAccess(target.Layer);
                // Returns the layer typed as MeanProfileSoilLayerVM, which the loop needs for
                // shearWaveValues. This comes after the access check.
                MeanProfileSoilLayerVM layerVM = MeanProfileSoilLayerDataScriptingRules.RequireMeanProfileLayer(target.Layer);
                GetShearWaveValuesResponse response = new GetShearWaveValuesResponse { Success = true };
                // Points are converted one by one in stored order. An empty collection gives a
                // successful response with no points.
                foreach (VaryWithDepthValue point in layerVM.shearWaveValues)
                {
                    response.Points.Add(ScriptingConverters.ToVaryWithDepthPoint(point));
                }

                return response;
            }
            catch (RpcException ex)
            {
                return FailureGetShearWaveValues(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureGetShearWaveValues(ScriptingServiceErrors.FromException(ex));
            }
        }

        private SetShearWaveValuesResponse SetShearWaveValuesImpl(SetShearWaveValuesRequest request)
        {
            try
            {
                SoilLayerScriptingRules.ValidateLayerId(request.LayerID);
                // Points are validated before the layer is resolved, so malformed input fails
                // without a lookup. The second argument is the label for this quantity.
                MeanProfileSoilLayerDataScriptingRules.ValidateVaryWithDepthPoints(request.Points, "shear wave velocity");
                ResolvedSoilLayer target = SoilLayerScriptingResolver.ResolveMeanProfileLayer(ScriptingData.ObjectReferences, request.ProjectId, request.LayerID);
                MeanProfileSoilLayerDataScriptingRules.RequireAutomaticProfileGeneration(target.Project.settings);
                MeanProfileSoilLayerDataScriptingRules.ValidateShearWaveValuesAccess(target.Layer);
                MeanProfileSoilLayerVM layerVM = MeanProfileSoilLayerDataScriptingRules.RequireMeanProfileLayer(target.Layer);
                // Reached only after every validation above has passed. The project notification
                // follows only if this call returns normally.
                MeanProfileSoilLayerDataScriptingRules.ApplyShearWaveValues(target.Profile, layerVM, request.Points);
                ScriptingNotifierHelper.NotifyProjectModified(target.Project);
                return new SetShearWaveValuesResponse { Success = true };
            }
            catch (RpcException ex)
            {
                return FailureSetShearWaveValues(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureSetShearWaveValues(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Follows the same sequence as the shear wave read, but uses the shear strength access
        /// check and the layer's shearStrengthValues.
        /// </summary>
        private GetShearStrengthValuesResponse GetShearStrengthValuesImpl(GetShearStrengthValuesRequest request)
        {
            try
            {
                SoilLayerScriptingRules.ValidateLayerId(request.LayerID);
                ResolvedSoilLayer target = SoilLayerScriptingResolver.ResolveMeanProfileLayer(ScriptingData.ObjectReferences, request.ProjectId, request.LayerID);
                MeanProfileSoilLayerDataScriptingRules.RequireAutomaticProfileGeneration(target.Project.settings);
                MeanProfileSoilLayerDataScriptingRules.ValidateShearStrengthValuesAccess(target.Layer);
                MeanProfileSoilLayerVM layerVM = MeanProfileSoilLayerDataScriptingRules.RequireMeanProfileLayer(target.Layer);
                GetShearStrengthValuesResponse response = new GetShearStrengthValuesResponse { Success = true };
                // As with shear wave values, an empty collection still yields Success true with no
                // points.
                foreach (VaryWithDepthValue point in layerVM.shearStrengthValues)
                {
                    response.Points.Add(ScriptingConverters.ToVaryWithDepthPoint(point));
                }

                return response;
            }
            catch (RpcException ex)
            {
                return FailureGetShearStrengthValues(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureGetShearStrengthValues(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Follows the same order as the shear wave write: validate the ID and points, resolve the
        /// layer, check settings and access, apply, then notify.
        /// </summary>
        private SetShearStrengthValuesResponse SetShearStrengthValuesImpl(SetShearStrengthValuesRequest request)
        {
            try
            {
                SoilLayerScriptingRules.ValidateLayerId(request.LayerID);
                // Points are checked before any lookup. The label passed here is "shear strength".
                MeanProfileSoilLayerDataScriptingRules.ValidateVaryWithDepthPoints(request.Points, "shear strength");
                ResolvedSoilLayer target = SoilLayerScriptingResolver.ResolveMeanProfileLayer(ScriptingData.ObjectReferences, request.ProjectId, request.LayerID);
                MeanProfileSoilLayerDataScriptingRules.RequireAutomaticProfileGeneration(target.Project.settings);
                MeanProfileSoilLayerDataScriptingRules.ValidateShearStrengthValuesAccess(target.Layer);
                MeanProfileSoilLayerVM layerVM = MeanProfileSoilLayerDataScriptingRules.RequireMeanProfileLayer(target.Layer);
                MeanProfileSoilLayerDataScriptingRules.ApplyShearStrengthValues(target.Profile, layerVM, request.Points);
                ScriptingNotifierHelper.NotifyProjectModified(target.Project);
                return new SetShearStrengthValuesResponse { Success = true };
            }
            catch (RpcException ex)
            {
                return FailureSetShearStrengthValues(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureSetShearStrengthValues(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Builds the failure form shared by both catch blocks. Points stays empty and the
        /// converted text goes into ErrorMessage.
        /// </summary>
        private static GetShearWaveValuesResponse FailureGetShearWaveValues(string message)
        {
            return new GetShearWaveValuesResponse { Success = false, ErrorMessage = message };
        }

        /// <summary>
        /// Failure form for the shear wave write. It carries only the flag and the message.
        /// </summary>
        private static SetShearWaveValuesResponse FailureSetShearWaveValues(string message)
        {
            return new SetShearWaveValuesResponse { Success = false, ErrorMessage = message };
        }

        private static GetShearStrengthValuesResponse FailureGetShearStrengthValues(string message)
        {
            return new GetShearStrengthValuesResponse { Success = false, ErrorMessage = message };
        }

        private static SetShearStrengthValuesResponse FailureSetShearStrengthValues(string message)
        {
            return new SetShearStrengthValuesResponse { Success = false, ErrorMessage = message };
        }
    }
}
