/*
 * Lets scripts get and set named properties and the color of a soil layer. Each request wraps an
 * inner request whose ObjectId names the layer, and a missing inner request is rejected with
 * InvalidArgument. Property access goes through reflection on the resolved model, with rule checks
 * from SoilLayerDataScriptingRules before writes and PropertyServiceUtility doing the parsing and
 * value transfer. Unlike the curve service, nothing is caught here, so every RpcException reaches
 * ScriptingRpcRunner; successful writes end with NotifyProjectModified.
 */
using CommonMessages;
using DeepSoilFile;
using Grpc.Core;
using Dallatix.Scripting.RPCSupport;
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace DeepSoilProject.Scripting
{
    /// <summary>
    /// Implements SoilLayerDataService for generic soil layer data access.
    /// </summary>
    public class SoilLayerDataServiceImpl : SoilLayerDataServiceDefinition.SoilLayerDataService.SoilLayerDataServiceBase
    {
        public SoilLayerDataServiceImpl(ScriptingData scriptingData)
        {
            ScriptingData = scriptingData;
        }

        private ScriptingData ScriptingData { get; }

        public override Task<SetPropertyResponse> SetProperty(SetPropertyInProjectRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction<SetPropertyInProjectRequest, SetPropertyResponse>(ScriptingData, request, context, SetPropertyImpl);
        }

        public override Task<GetPropertyResponse> GetProperty(GetPropertyInProjectRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction<GetPropertyInProjectRequest, GetPropertyResponse>(ScriptingData, request, context, GetPropertyImpl);
        }

        public override Task<SetColorResponse> SetColor(SetColorInProjectRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction<SetColorInProjectRequest, SetColorResponse>(ScriptingData, request, context, SetColorImpl);
        }

        public override Task<GetColorResponse> GetColor(GetColorInProjectRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction<GetColorInProjectRequest, GetColorResponse>(ScriptingData, request, context, GetColorImpl);
        }

        private SetPropertyResponse SetPropertyImpl(SetPropertyInProjectRequest request)
        {
            // An unset message field reads as null, so this turns a missing inner request into
            // InvalidArgument instead of a NullReferenceException further down.
            SetPropertyRequest propRequest = request.SetPropRequest
                ?? throw new RpcException(new Status(StatusCode.InvalidArgument, "setPropRequest is required."));

            ResolvedSoilLayer resolved = SoilLayerScriptingResolver.ResolveLayer(
                ScriptingData.ObjectReferences,
                request.ProjectId,
                propRequest.ObjectId);

            // The rule check runs first and sees the raw string value along with the project,
            // model, profile and layer.
            SoilLayerDataScriptingRules.ValidatePropertySet(
                propRequest.PropertyName,
                propRequest.Value,
                resolved.Project,
                resolved.Model,
                resolved.Profile,
                resolved.Layer);

            Type modelType = resolved.Model.GetType();
            // The property must exist on both the model type and the layer type: the model's
            // PropertyInfo drives parsing, and the layer's drives numeric validation.
            PropertyInfo? modelProperty = modelType.GetProperty(propRequest.PropertyName)
                ?? throw new RpcException(new Status(StatusCode.InvalidArgument,
                    $"Property {propRequest.PropertyName} not found on soil layer model."));

            Type layerType = resolved.Layer.GetType();
            PropertyInfo layerProperty = layerType.GetProperty(propRequest.PropertyName)
                ?? throw new RpcException(new Status(StatusCode.InvalidArgument,
                    $"Property {propRequest.PropertyName} not found on soil layer."));

            // The parsed value is used only for validation; SetValue below is given the original
            // string.
            object parsedValue = PropertyServiceUtility.ParsePropertyValue(modelProperty, propRequest.Value);

            string validationError = PropertyServiceUtility.ValidateNumericalData(resolved.Layer, layerProperty, parsedValue);
            // A null, empty or whitespace-only result means the value passed, and any other text
            // becomes the InvalidArgument message.
            if (!string.IsNullOrWhiteSpace(validationError))
            {
                throw new RpcException(new Status(StatusCode.InvalidArgument, validationError));
            }

            PropertyServiceUtility.SetValue(resolved.Model, propRequest.PropertyName, propRequest.Value);
            // Coupling runs after the model has the new value and is keyed by property name, so
            // dependent layer or profile values are updated from the change.
            SoilLayerDataScriptingRules.ApplyCoupling(
                resolved.Project,
                resolved.Profile,
                resolved.Layer,
                propRequest.PropertyName);

            ScriptingNotifierHelper.NotifyProjectModified(resolved.Project);
            return new SetPropertyResponse();
        }

        private GetPropertyResponse GetPropertyImpl(GetPropertyInProjectRequest request)
        {
            GetPropertyRequest propRequest = request.GetPropRequest
                ?? throw new RpcException(new Status(StatusCode.InvalidArgument, "getPropRequest is required."));

            ResolvedSoilLayer resolved = SoilLayerScriptingResolver.ResolveLayer(
                ScriptingData.ObjectReferences,
                request.ProjectId,
                propRequest.ObjectId);

            // Reads are checked only against the blocked-name list, not the full
            // ValidatePropertySet rules used for writes.
            PropertyServiceUtility.ValidatePropertyAccess(
                propRequest.PropertyName,
                SoilLayerDataScriptingRules.BlockedPropertyNames,
                SoilLayerDataScriptingRules.GetBlockedPropertyHint);

            // Runs before the value is read, using the project's units.
            SoilLayerDataScriptingRules.PrepareForGet(resolved.Layer, propRequest.PropertyName, resolved.Project.units);

            return new GetPropertyResponse
            {
                Value = PropertyServiceUtility.GetValue(resolved.Model, propRequest.PropertyName),
            };
        }

        private SetColorResponse SetColorImpl(SetColorInProjectRequest request)
        {
            SetColorRequest colorRequest = request.SetColorRequest
                ?? throw new RpcException(new Status(StatusCode.InvalidArgument, "setColorRequest is required."));

            ResolvedSoilLayer resolved = SoilLayerScriptingResolver.ResolveLayer(
                ScriptingData.ObjectReferences,
                request.ProjectId,
                colorRequest.ObjectId);

            // The color is parsed once and the same value is stored on both model and layer, so
            // the two stay in step.
            resolved.Model.Color = RPCHelpers.ParseColor(colorRequest.Value);
            resolved.Layer.Color = resolved.Model.Color;

            ScriptingNotifierHelper.NotifyProjectModified(resolved.Project);
            return new SetColorResponse();
        }

        private GetColorResponse GetColorImpl(GetColorInProjectRequest request)
        {
            GetColorRequest colorRequest = request.GetColorRequest
                ?? throw new RpcException(new Status(StatusCode.InvalidArgument, "getColorRequest is required."));

            ResolvedSoilLayer resolved = SoilLayerScriptingResolver.ResolveLayer(
                ScriptingData.ObjectReferences,
                request.ProjectId,
                colorRequest.ObjectId);

            // Reads the color from the model, the copy that SetColor writes first.
            return new GetColorResponse
            {
                Value = RPCHelpers.EncodeColor(resolved.Model.Color),
            };
        }
    }
}
