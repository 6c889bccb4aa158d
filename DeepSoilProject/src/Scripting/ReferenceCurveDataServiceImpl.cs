/*
 * Serves the scripting gRPC calls that read and change a soil layer's reference curve: its
 * properties, its list of strain points, and generating that list from the layer's state. Each
 * public override hands the request and ScriptingData to ScriptingRpcRunner.RunScriptingFunction
 * along with a private Impl method. Every Impl first resolves the project, profile, layer and
 * curve from ScriptingData.ObjectReferences and checks layer access before touching data. The
 * property calls report errors by throwing RpcException, while the three curve-point calls catch
 * every exception and return Success = false with a message. Writes end by notifying that the
 * project was modified.
 */
using DeepSoilFile;
using DeepSoilProject.Helpers;
using DeepSoilProject.ViewModels;
using CommonMessages;
using Grpc.Core;
using ReferenceCurveDataServiceDefinition;
using Dallatix.Scripting.RPCSupport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace DeepSoilProject.Scripting
{
    /// <summary>
    /// Exposes reference-curve operations to scripts; all state comes from the shared ScriptingData
    /// passed in.
    /// </summary>
    public class ReferenceCurveDataServiceImpl : ReferenceCurveDataService.ReferenceCurveDataServiceBase
    {
        public ReferenceCurveDataServiceImpl(ScriptingData scriptingData)
        {
            ScriptingData = scriptingData;
        }

        /// <summary>
        /// Holds the object references that every Impl method uses to turn a project id and an
        /// object or layer id into the resolved curve.
        /// </summary>
        private ScriptingData ScriptingData { get; }

        public override Task<SetPropertyResponse> SetProperty(SetPropertyInProjectRequest request, ServerCallContext context)
        {
            // The runner receives the request, context and SetPropertyImpl; the Impl itself sees
            // only the request.
            return ScriptingRpcRunner.RunScriptingFunction(
                ScriptingData,
                request,
                context,
                SetPropertyImpl);
        }

        public override Task<GetPropertyResponse> GetProperty(GetPropertyInProjectRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(
                ScriptingData,
                request,
                context,
                GetPropertyImpl);
        }

        /// <summary>
        /// Reaches GetCurvePointsImpl, which turns failures into a response with Success = false
        /// instead of a faulted call.
        /// </summary>
        public override Task<GetReferenceCurvePointsResponse> GetCurvePoints(GetReferenceCurvePointsRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(
                ScriptingData,
                request,
                context,
                GetCurvePointsImpl);
        }

        public override Task<SetReferenceCurvePointsResponse> SetCurvePoints(SetReferenceCurvePointsRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(
                ScriptingData,
                request,
                context,
                SetCurvePointsImpl);
        }

        public override Task<GenerateReferenceCurveResponse> GenerateReferenceCurve(GenerateReferenceCurveRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(
                ScriptingData,
                request,
                context,
                GenerateReferenceCurveImpl);
        }

        /// <summary>
        /// Sets one named property on the resolved reference curve by reflection, after the access,
        /// rule and numeric checks have all passed.
        /// </summary>
        private SetPropertyResponse SetPropertyImpl(SetPropertyInProjectRequest request)
        {
            // A request without the nested property request is rejected before any lookup.
            var propRequest = request.SetPropRequest
                ?? throw new RpcException(new Status(StatusCode.InvalidArgument, "setPropRequest is required."));

            var resolved = SoilLayerScriptingResolver.ResolveReferenceCurve(
                ScriptingData.ObjectReferences,
                request.ProjectId,
                propRequest.ObjectId);

            ReferenceCurveDataScriptingRules.ValidateLayerAccess(resolved.Project, resolved.Layer);
            // Rule checks run before reflection, so a blocked or disallowed property name fails
            // here even if the type has it.
            ReferenceCurveDataScriptingRules.ValidatePropertySet(
                propRequest.PropertyName,
                propRequest.Value,
                resolved.Layer,
                resolved.LiveReferenceCurve);

            // The name must exist on the reference curve model type; its PropertyInfo decides how
            // the text value is parsed.
            PropertyInfo? prop = resolved.ReferenceCurve.GetType().GetProperty(propRequest.PropertyName);
            if (prop == null)
            {
                throw new RpcException(new Status(
                    StatusCode.InvalidArgument,
                    $"Property {propRequest.PropertyName} not found on reference curve model."));
            }

            // The same name must also exist on the live curve type, because the numeric check
            // below runs against the live object.
            PropertyInfo? liveProp = resolved.LiveReferenceCurve.GetType().GetProperty(propRequest.PropertyName)
                ?? throw new RpcException(new Status(
                    StatusCode.InvalidArgument,
                    $"Property {propRequest.PropertyName} not found on reference curve."));
            // The parsed value feeds only the numeric check; the assignment below gets the
            // original string from the request.
            object? convertedValue = PropertyServiceUtility.ParsePropertyValue(prop, propRequest.Value);
            string? validationMessage = PropertyServiceUtility.ValidateNumericalData(
                resolved.LiveReferenceCurve,
                liveProp,
                convertedValue);
            // A null or whitespace message means the value passed; any other text becomes the
            // InvalidArgument error.
            if (!string.IsNullOrWhiteSpace(validationMessage))
            {
                throw new RpcException(new Status(StatusCode.InvalidArgument, validationMessage));
            }

            PropertyServiceUtility.SetValue(resolved.ReferenceCurve, propRequest.PropertyName, propRequest.Value);

            // Runs only after the value has been assigned; a failure at any earlier step leaves
            // the project unchanged and unnotified.
            ScriptingNotifierHelper.NotifyProjectModified(resolved.Project);

            return new SetPropertyResponse();
        }

        /// <summary>
        /// Reads one property as returned by PropertyServiceUtility.GetValue, after the layer
        /// access check and the blocked-name check.
        /// </summary>
        private GetPropertyResponse GetPropertyImpl(GetPropertyInProjectRequest request)
        {
            var propRequest = request.GetPropRequest
                ?? throw new RpcException(new Status(StatusCode.InvalidArgument, "getPropRequest is required."));

            var resolved = SoilLayerScriptingResolver.ResolveReferenceCurve(
                ScriptingData.ObjectReferences,
                request.ProjectId,
                propRequest.ObjectId);

            ReferenceCurveDataScriptingRules.ValidateLayerAccess(resolved.Project, resolved.Layer);

            // Names on the blocked list are refused; the hint function lets the error message
            // suggest another route.
            PropertyServiceUtility.ValidatePropertyAccess(
                propRequest.PropertyName,
                ReferenceCurveDataScriptingRules.BlockedPropertyNames,
                ReferenceCurveDataScriptingRules.GetBlockedPropertyHint);

            return new GetPropertyResponse
            {
                Value = PropertyServiceUtility.GetValue(resolved.ReferenceCurve, propRequest.PropertyName)
            };
        }

        private GetReferenceCurvePointsResponse GetCurvePointsImpl(GetReferenceCurvePointsRequest request)
        {
            try
            {
                // For point calls the layer id identifies the curve, unlike the property calls,
                // which use the object id.
                var resolved = SoilLayerScriptingResolver.ResolveReferenceCurve(
                    ScriptingData.ObjectReferences,
                    request.ProjectId,
                    request.LayerID);

                ReferenceCurveDataScriptingRules.ValidateLayerAccess(resolved.Project, resolved.Layer);

                var response = new GetReferenceCurvePointsResponse { Success = true };
                // A curve with no point list yields a successful response with zero points rather
                // than an error.
                foreach (SoilLayerDynamics point in resolved.ReferenceCurve.curveDynamics ?? new List<SoilLayerDynamics>())
                {
                    response.Points.Add(ScriptingConverters.ToReferenceCurvePoint(point));
                }

                return response;
            }
            catch (RpcException ex)
            {
                // RpcExceptions from resolution or access checks become a failure message instead
                // of propagating to the caller.
                return FailureGetCurvePoints(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureGetCurvePoints(ScriptingServiceErrors.FromException(ex));
            }
        }

        private SetReferenceCurvePointsResponse SetCurvePointsImpl(SetReferenceCurvePointsRequest request)
        {
            try
            {
                // An empty point list is rejected before resolving, so it never clears an existing
                // curve.
                if (request.Points.Count == 0)
                {
                    throw new RpcException(new Status(StatusCode.InvalidArgument, "At least one curve point is required."));
                }

                var resolved = SoilLayerScriptingResolver.ResolveReferenceCurve(
                    ScriptingData.ObjectReferences,
                    request.ProjectId,
                    request.LayerID);

                ReferenceCurveDataScriptingRules.ValidateLayerAccess(resolved.Project, resolved.Layer);

                // Each request point maps field for field into a new SoilDynamicsRecord, keeping
                // the order of the request.
                var points = request.Points.Select(point => (ISoilDynamics)new SoilDynamicsRecord
                {
                    Strain = point.Strain,
                    Ggmax = point.Ggmax,
                    Damping = point.Damping,
                    Strength = point.Strength
                }).ToList();

                // Replaces the whole live point list; existing points are not merged. Three
                // request points give a list of exactly three.
                resolved.LiveReferenceCurve.curveDynamics = points;
                ScriptingNotifierHelper.NotifyProjectModified(resolved.Project);

                return new SetReferenceCurvePointsResponse { Success = true };
            }
            catch (RpcException ex)
            {
                return FailureSetCurvePoints(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureSetCurvePoints(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Fills the curve's points from the layer's state, or for a mean profile only checks that
        /// a curve can be produced and returns a note.
        /// </summary>
        private GenerateReferenceCurveResponse GenerateReferenceCurveImpl(GenerateReferenceCurveRequest request)
        {
            try
            {
                var resolved = SoilLayerScriptingResolver.ResolveReferenceCurve(
                    ScriptingData.ObjectReferences,
                    request.ProjectId,
                    request.LayerID);

                ReferenceCurveDataScriptingRules.ValidateLayerAccess(resolved.Project, resolved.Layer);
                // Checks that the live curve is fit for generation; a failure is caught below and
                // returned as Success = false.
                ReferenceCurveDataScriptingRules.ValidateGenerateReferenceCurve(resolved.LiveReferenceCurve);

                string? warningMessage = null;
                // Mean profiles take a separate path built from all layers of the profile rather
                // than from this one layer alone.
                if (SoilLayerScriptingResolver.IsMeanProfile(resolved.Project, resolved.Profile))
                {
                    // Effective stress is recalculated for every layer before generation, so that
                    // the next call works from current stress values.
                    SoilLayerHelpers.CalculateAllEffectiveStress(resolved.Profile.soilLayers, resolved.Project.units);
                    int layerIndex = resolved.Profile.GetSoilLayerIndex(resolved.Layer);
                    var meanProfileCurve = AutoProfileGenerationFunctions.GenerateMeanProfileLayerReferenceCurve(
                        resolved.Profile.soilLayers,
                        layerIndex,
                        resolved.Project.units);

                    // Here the generated curve is used only to test for null; this branch assigns
                    // no points to the curve.
                    if (meanProfileCurve == null)
                    {
                        throw new RpcException(new Status(
                            StatusCode.FailedPrecondition,
                            "Mean profile reference curve could not be generated for this layer."));
                    }

                    // The note travels in ErrorMessage while Success stays true, so callers must
                    // not read a non-empty ErrorMessage as failure.
                    warningMessage = "Mean profile layer: reference curves are regenerated automatically when you call GenerateProfiles. Manual generation is optional for preview only.";
                }
                else
                {
                    // Points come from the live curve's settings together with the layer's
                    // effective vertical stress and shear modulus, in the project's units.
                    IList<SoilDynamicsRecord> generatedPoints = SoilDynamicsCalculator.CreateDynamics(
                        resolved.LiveReferenceCurve,
                        resolved.Layer.EffectiveVerticalStress,
                        resolved.Layer.ShearModulus,
                        resolved.Project.units);

                    // Replaces the live list with the generated records, cast to the interface
                    // type the list holds.
                    resolved.LiveReferenceCurve.curveDynamics = generatedPoints.Cast<ISoilDynamics>().ToList();
                }

                ScriptingNotifierHelper.NotifyProjectModified(resolved.Project);

                return new GenerateReferenceCurveResponse
                {
                    Success = true,
                    ErrorMessage = warningMessage ?? string.Empty,
                    PointCount = resolved.ReferenceCurve.curveDynamics?.Count ?? 0
                };
            }
            catch (RpcException ex)
            {
                return FailureGenerateReferenceCurve(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureGenerateReferenceCurve(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Builds the failure shape shared by the point calls: Success = false and the message,
        /// with no points.
        /// </summary>
        private static GetReferenceCurvePointsResponse FailureGetCurvePoints(string message) =>
            new GetReferenceCurvePointsResponse { Success = false, ErrorMessage = message };

        private static SetReferenceCurvePointsResponse FailureSetCurvePoints(string message) =>
            new SetReferenceCurvePointsResponse { Success = false, ErrorMessage = message };

        private static GenerateReferenceCurveResponse FailureGenerateReferenceCurve(string message) =>
            new GenerateReferenceCurveResponse { Success = false, ErrorMessage = message };
    }
}
