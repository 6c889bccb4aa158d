/*
 * Lets scripts read and replace a soil layer's dynamics points and discrete points, and run a
 * curve fit on it. Each public override passes the shared ScriptingData, the request and a private
 * Impl method to ScriptingRpcRunner.RunScriptingFunction. Each Impl resolves the project, layer
 * and model from the request ids and checks them against SoilLayerCurveDataScriptingRules. Reads
 * come from resolved.Model, and writes go to resolved.Layer and are followed by
 * NotifyProjectModified. Every Impl catches its own exceptions and returns a response with Success
 * false and an ErrorMessage, so failures reach the caller in the response body rather than as RPC
 * faults.
 */
using CommonCode;
using DeepSoilFile;
using DeepSoilProject.ViewModels;
using Grpc.Core;
using Dallatix.Scripting.RPCSupport;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DeepSoilProject.Scripting
{
    /// <summary>
    /// Implements SoilLayerCurveDataService for dynamics, discrete curve points, and curve fitting.
    /// </summary>
    public class SoilLayerCurveDataServiceImpl : SoilLayerCurveDataServiceDefinition.SoilLayerCurveDataService.SoilLayerCurveDataServiceBase
    {
        /// <summary>
        /// The same ScriptingData instance is handed to the runner on every call, and its
        /// ObjectReferences are what the Impl methods use to turn project and layer ids into live
        /// objects.
        /// </summary>
        public SoilLayerCurveDataServiceImpl(ScriptingData scriptingData)
        {
            ScriptingData = scriptingData;
        }

        private ScriptingData ScriptingData { get; }

        public override Task<SoilLayerCurveDataServiceDefinition.GetSoilLayerDynamicsResponse> GetDynamics(
            SoilLayerCurveDataServiceDefinition.GetSoilLayerDynamicsRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction<
                SoilLayerCurveDataServiceDefinition.GetSoilLayerDynamicsRequest,
                SoilLayerCurveDataServiceDefinition.GetSoilLayerDynamicsResponse>(
                ScriptingData,
                request,
                context,
                GetDynamicsImpl);
        }

        public override Task<SoilLayerCurveDataServiceDefinition.SetSoilLayerDynamicsResponse> SetDynamics(
            SoilLayerCurveDataServiceDefinition.SetSoilLayerDynamicsRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction<
                SoilLayerCurveDataServiceDefinition.SetSoilLayerDynamicsRequest,
                SoilLayerCurveDataServiceDefinition.SetSoilLayerDynamicsResponse>(
                ScriptingData,
                request,
                context,
                SetDynamicsImpl);
        }

        public override Task<SoilLayerCurveDataServiceDefinition.GetDiscretePointsResponse> GetDiscretePoints(
            SoilLayerCurveDataServiceDefinition.GetDiscretePointsRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction<
                SoilLayerCurveDataServiceDefinition.GetDiscretePointsRequest,
                SoilLayerCurveDataServiceDefinition.GetDiscretePointsResponse>(
                ScriptingData,
                request,
                context,
                GetDiscretePointsImpl);
        }

        public override Task<SoilLayerCurveDataServiceDefinition.SetDiscretePointsResponse> SetDiscretePoints(
            SoilLayerCurveDataServiceDefinition.SetDiscretePointsRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction<
                SoilLayerCurveDataServiceDefinition.SetDiscretePointsRequest,
                SoilLayerCurveDataServiceDefinition.SetDiscretePointsResponse>(
                ScriptingData,
                request,
                context,
                SetDiscretePointsImpl);
        }

        public override Task<SoilLayerCurveDataServiceDefinition.RunCurveFitResponse> RunCurveFit(
            SoilLayerCurveDataServiceDefinition.RunCurveFitRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction<
                SoilLayerCurveDataServiceDefinition.RunCurveFitRequest,
                SoilLayerCurveDataServiceDefinition.RunCurveFitResponse>(
                ScriptingData,
                request,
                context,
                RunCurveFitImpl);
        }

        private SoilLayerCurveDataServiceDefinition.GetSoilLayerDynamicsResponse GetDynamicsImpl(
            SoilLayerCurveDataServiceDefinition.GetSoilLayerDynamicsRequest request)
        {
            try
            {
                // ResolveLayer and ValidateDynamicsAccess may throw RpcException, which the first
                // catch below turns into a failure response.
                ResolvedSoilLayer resolved = SoilLayerScriptingResolver.ResolveLayer(ScriptingData.ObjectReferences, request.ProjectId, request.LayerID);
                SoilLayerCurveDataScriptingRules.ValidateDynamicsAccess(resolved.Project, resolved.Layer);

                SoilLayerCurveDataServiceDefinition.GetSoilLayerDynamicsResponse response =
                    new SoilLayerCurveDataServiceDefinition.GetSoilLayerDynamicsResponse
                    {
                        Success = true,
                    };

                // Reads from the model rather than the layer, and a null list is treated as empty,
                // so a layer without dynamics still returns Success true with zero points.
                foreach (SoilLayerDynamics point in resolved.Model.soilLayerDynamics ?? new List<SoilLayerDynamics>())
                {
                    response.Points.Add(ScriptingConverters.ToDynamicsPoint(point));
                }

                return response;
            }
            catch (RpcException ex)
            {
                // RpcException goes through FromRpcException and any other exception through
                // FromException, and both produce a Success false response instead of faulting the
                // call.
                return FailureGetDynamics(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureGetDynamics(ScriptingServiceErrors.FromException(ex));
            }
        }

        private SoilLayerCurveDataServiceDefinition.SetSoilLayerDynamicsResponse SetDynamicsImpl(
            SoilLayerCurveDataServiceDefinition.SetSoilLayerDynamicsRequest request)
        {
            try
            {
                // An empty list is rejected before the layer is even resolved, so this call can
                // never clear a layer's dynamics; the throw is caught below and returned as a
                // failure response.
                if (request.Points.Count == 0)
                {
                    throw new RpcException(new Status(StatusCode.InvalidArgument, "At least one dynamics point is required."));
                }

                ResolvedSoilLayer resolved = SoilLayerScriptingResolver.ResolveLayer(ScriptingData.ObjectReferences, request.ProjectId, request.LayerID);
                SoilLayerCurveDataScriptingRules.ValidateDynamicsAccess(resolved.Project, resolved.Layer);

                // Strength is copied as sent, unlike SetDiscretePoints where it is computed;
                // ToList builds the list now, so the layer does not keep a lazy query over the
                // request.
                List<ISoilDynamics> dynamicsRecords = request.Points.Select(point => (ISoilDynamics)new SoilDynamicsRecord
                {
                    Strain = point.Strain,
                    Ggmax = point.Ggmax,
                    Damping = point.Damping,
                    Strength = point.Strength,
                }).ToList();

                // The whole dynamics list is replaced, not merged with the existing points.
                resolved.Layer.soilLayerDynamics = dynamicsRecords;
                // Runs only after the assignment succeeds, so listeners are notified of the new
                // points and never of a half-applied change.
                ScriptingNotifierHelper.NotifyProjectModified(resolved.Project);
                return new SoilLayerCurveDataServiceDefinition.SetSoilLayerDynamicsResponse { Success = true };
            }
            catch (RpcException ex)
            {
                return FailureSetDynamics(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureSetDynamics(ScriptingServiceErrors.FromException(ex));
            }
        }

        private SoilLayerCurveDataServiceDefinition.GetDiscretePointsResponse GetDiscretePointsImpl(
            SoilLayerCurveDataServiceDefinition.GetDiscretePointsRequest request)
        {
            try
            {
                ResolvedSoilLayer resolved = SoilLayerScriptingResolver.ResolveLayer(ScriptingData.ObjectReferences, request.ProjectId, request.LayerID);
                // Discrete-point access is checked against the layer alone, while the dynamics
                // calls also pass the project.
                SoilLayerCurveDataScriptingRules.ValidateDiscretePointsAccess(resolved.Layer);

                SoilLayerCurveDataServiceDefinition.GetDiscretePointsResponse response =
                    new SoilLayerCurveDataServiceDefinition.GetDiscretePointsResponse
                    {
                        Success = true,
                    };

                // A null DiscretePointsData is treated as empty, giving Success true with no
                // points.
                foreach (DiscretePoint point in resolved.Model.DiscretePointsData ?? new List<DiscretePoint>())
                {
                    response.Points.Add(ScriptingConverters.ToDiscretePoint(point));
                }

                return response;
            }
            catch (RpcException ex)
            {
                return FailureGetDiscretePoints(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureGetDiscretePoints(ScriptingServiceErrors.FromException(ex));
            }
        }

        private SoilLayerCurveDataServiceDefinition.SetDiscretePointsResponse SetDiscretePointsImpl(
            SoilLayerCurveDataServiceDefinition.SetDiscretePointsRequest request)
        {
            try
            {
                // Same empty-list rule as SetDynamics: at least one point is needed, and the check
                // comes before resolving the layer.
                if (request.Points.Count == 0)
                {
                    throw new RpcException(new Status(StatusCode.InvalidArgument, "At least one discrete point is required."));
                }

                ResolvedSoilLayer resolved = SoilLayerScriptingResolver.ResolveLayer(ScriptingData.ObjectReferences, request.ProjectId, request.LayerID);
                SoilLayerCurveDataScriptingRules.ValidateDiscretePointsAccess(resolved.Layer);

                // The request points carry no strength, so only strain, G/Gmax and damping are
                // copied.
                List<DiscretePoint> discretePoints = request.Points.Select(point => new DiscretePoint
                {
                    Strain = point.Strain,
                    Ggmax = point.Ggmax,
                    Damping = point.Damping,
                }).ToList();

                resolved.Layer.DiscretePoints = discretePoints;
                // Must run after the assignment above, because the sync reads
                // layer.DiscretePoints; it changes nothing unless the layer uses the Points soil
                // model.
                SyncDynamicsFromDiscretePoints(resolved.Layer);
                ScriptingNotifierHelper.NotifyProjectModified(resolved.Project);
                return new SoilLayerCurveDataServiceDefinition.SetDiscretePointsResponse { Success = true };
            }
            catch (RpcException ex)
            {
                return FailureSetDiscretePoints(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureSetDiscretePoints(ScriptingServiceErrors.FromException(ex));
            }
        }

        private SoilLayerCurveDataServiceDefinition.RunCurveFitResponse RunCurveFitImpl(
            SoilLayerCurveDataServiceDefinition.RunCurveFitRequest request)
        {
            try
            {
                ResolvedSoilLayer resolved = SoilLayerScriptingResolver.ResolveLayer(ScriptingData.ObjectReferences, request.ProjectId, request.LayerID);
                // A message field left unset in the request reads as null, so hasLimits is false
                // when the script sent no GQ/H limits.
                bool hasLimits = request.GqHLimits != null;
                SoilLayerCurveDataScriptingRules.ValidateRunCurveFit(
                    resolved.Project,
                    resolved.Layer,
                    request.FittingProcedure,
                    hasLimits);

                // Parsing happens only after validation and ignores case, so "mrdf_uiuc" and
                // "MRDF_UIUC" give the same procedure; a name the enum lacks would throw
                // ArgumentException, which the general catch reports.
                eFittingProcedureModel procedure = Enum.Parse<eFittingProcedureModel>(request.FittingProcedure, ignoreCase: true);

                // Limits are applied only for the GQ_H model, through a static call before Fit;
                // they are not passed to Fit as an argument.
                if (resolved.Layer.soilModel == eSoilModel.GQ_H)
                {
                    FitLimitsVM.ApplyToFitModel(
                        SoilLayerCurveDataScriptingRules.ResolveGqHFittingLimits(request.GqHLimits));
                }

                // The layer's own ReferenceCurve is the fit target, and Fit returns a separate
                // ISoilLayer that ApplyCurveFitResult then copies back onto the layer.
                ISoilLayer fitResult = FittingProcedureCalculator.Fit(
                    resolved.Layer,
                    resolved.Layer.ReferenceCurve,
                    procedure,
                    resolved.Project.DefaultDataFactory,
                    resolved.Project.units,
                    null,
                    null);

                ApplyCurveFitResult(resolved.Layer, fitResult, procedure);
                ScriptingNotifierHelper.NotifyProjectModified(resolved.Project);

                // PointCount is read from the model after the fit has been copied in, and is 0
                // when the model has no dynamics list.
                return new SoilLayerCurveDataServiceDefinition.RunCurveFitResponse
                {
                    Success = true,
                    PointCount = resolved.Model.soilLayerDynamics?.Count ?? 0,
                };
            }
            catch (RpcException ex)
            {
                return FailureRunCurveFit(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureRunCurveFit(ScriptingServiceErrors.FromException(ex));
            }
        }

        /// <summary>
        /// Copies a fit result onto the live layer while keeping the layer's unit weight, shear
        /// wave velocity, effective vertical stress and reference curve. It writes those four
        /// values into fitResult first, so that CopyProperties puts back the layer's own values
        /// instead of whatever the fit produced.
        /// </summary>
        private static void ApplyCurveFitResult(
            ISoilLayer layer,
            ISoilLayer fitResult,
            eFittingProcedureModel procedure)
        {
            // Reported as Internal, not InvalidArgument, since the script cannot choose the layer
            // instance types.
            if (layer is not SoilLayerVM || fitResult is not SoilLayerVM)
            {
                throw new RpcException(new Status(
                    StatusCode.Internal,
                    "Curve fit results require open project soil layer instances."));
            }

            // These must be read before CopyProperties below, which overwrites the layer.
            double unitWeight = layer.UnitWeight;
            double shearWaveVelocity = layer.ShearWaveVelocity;
            double effectiveVerticalStress = layer.EffectiveVerticalStress;
            IReferenceCurve referenceCurve = layer.ReferenceCurve;

            // The two MRDF procedures map to their matching formulation, and every other procedure
            // clears it to None.
            fitResult.reductionFactorFormulation = procedure switch
            {
                eFittingProcedureModel.MRDF_UIUC => eReductionFactorFormulation.MRDF_UIUC,
                eFittingProcedureModel.MRDF_Derendeli => eReductionFactorFormulation.MRDF_Darendeli,
                _ => eReductionFactorFormulation.None,
            };

            fitResult.UnitWeight = unitWeight;
            fitResult.ShearWaveVelocity = shearWaveVelocity;
            fitResult.EffectiveVerticalStress = effectiveVerticalStress;
            fitResult.ReferenceCurve = referenceCurve;

            layer.CopyProperties(fitResult);
        }

        /// <summary>
        /// Rebuilds the dynamics list from the discrete points, only for layers on the Points soil
        /// model. Strength is derived as strain times 0.01 times G/Gmax times the layer's
        /// ShearModulus. For example, strain 0.1, G/Gmax 0.8 and ShearModulus 50000 give 0.1 × 0.01
        /// × 0.8 × 50000 = 40.
        /// </summary>
        private static void SyncDynamicsFromDiscretePoints(ISoilLayer layer)
        {
            if (layer.soilModel != eSoilModel.Points)
            {
                return;
            }

            layer.soilLayerDynamics = layer.DiscretePoints.Select(point => (ISoilDynamics)new SoilDynamicsRecord
            {
                Strain = point.Strain,
                Ggmax = point.Ggmax,
                Damping = point.Damping,
                Strength = point.Strain * 0.01 * point.Ggmax * layer.ShearModulus,
            }).ToList();
        }

        /// <summary>
        /// Each response type needs its own failure builder, because each is a separate message
        /// type with its own Success and ErrorMessage fields.
        /// </summary>
        private static SoilLayerCurveDataServiceDefinition.GetSoilLayerDynamicsResponse FailureGetDynamics(string message)
        {
            return new SoilLayerCurveDataServiceDefinition.GetSoilLayerDynamicsResponse
            {
                Success = false,
                ErrorMessage = message,
            };
        }

        private static SoilLayerCurveDataServiceDefinition.SetSoilLayerDynamicsResponse FailureSetDynamics(string message)
        {
            return new SoilLayerCurveDataServiceDefinition.SetSoilLayerDynamicsResponse
            {
                Success = false,
                ErrorMessage = message,
            };
        }

        private static SoilLayerCurveDataServiceDefinition.GetDiscretePointsResponse FailureGetDiscretePoints(string message)
        {
            return new SoilLayerCurveDataServiceDefinition.GetDiscretePointsResponse
            {
                Success = false,
                ErrorMessage = message,
            };
        }

        private static SoilLayerCurveDataServiceDefinition.SetDiscretePointsResponse FailureSetDiscretePoints(string message)
        {
            return new SoilLayerCurveDataServiceDefinition.SetDiscretePointsResponse
            {
                Success = false,
                ErrorMessage = message,
            };
        }

        private static SoilLayerCurveDataServiceDefinition.RunCurveFitResponse FailureRunCurveFit(string message)
        {
            return new SoilLayerCurveDataServiceDefinition.RunCurveFitResponse
            {
                Success = false,
                ErrorMessage = message,
            };
        }
    }
}
