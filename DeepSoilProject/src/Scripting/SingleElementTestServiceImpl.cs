/*
 * Runs single-element soil tests for scripting clients on a detached copy of a profile's soil
 * layer. Create clones a layer and registers the copy under the model ID, returning a new
 * element-test layer ID. SetProperty and GetProperty then work on that copy, Run pushes a strain
 * path through a strain-controlled calculation, and Close drops the registry entry. The registry
 * is the state shared across calls, so Create must come first and an ID stays usable until Close.
 * Create, Run and Close return failures as response fields, while the property calls let
 * exceptions propagate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CommonMessages;
using DeepSoilProject.Calculators;
using DeepSoilProject.Helpers;
using Grpc.Core;
using Dallatix.Scripting.RPCSupport;
using ResultsServiceDefinition;
using SingleElementTestServiceDefinition;

namespace DeepSoilProject.Scripting
{
    public class SingleElementTestServiceImpl : SingleElementTestService.SingleElementTestServiceBase
    {
        public SingleElementTestServiceImpl(ScriptingData scriptingData)
        {
            ScriptingData = scriptingData;
        }

        /// <summary>
        /// Shared state whose ObjectReferences are used to resolve a model ID and profile name into
        /// the live project and profile.
        /// </summary>
        private ScriptingData ScriptingData { get; }

        public override Task<CreateElementTestLayerResponse> CreateElementTestLayer(
            CreateElementTestLayerRequest request,
            ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, CreateElementTestLayerImpl);
        }

        public override Task<SetPropertyResponse> SetProperty(
            SetPropertyInProjectRequest request,
            ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, SetPropertyImpl);
        }

        public override Task<GetPropertyResponse> GetProperty(
            GetPropertyInProjectRequest request,
            ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, GetPropertyImpl);
        }

        public override Task<RunSingleElementTestResponse> RunSingleElementTest(
            RunSingleElementTestRequest request,
            ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, RunSingleElementTestImpl);
        }

        public override Task<CloseElementTestLayerResponse> CloseElementTestLayer(
            CloseElementTestLayerRequest request,
            ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, CloseElementTestLayerImpl);
        }

        private CreateElementTestLayerResponse CreateElementTestLayerImpl(CreateElementTestLayerRequest request)
        {
            try
            {
                // The source layer ID is checked before the profile is resolved. Guid.Parse below
                // still throws on a malformed string, and the general catch turns that into a
                // failure response.
                SingleElementTestScriptingRules.ValidateSourceLayerId(request.SourceLayerID);

                ResolvedProfile resolved = SoilLayerScriptingResolver.ResolveProfile(
                    ScriptingData.ObjectReferences,
                    request.ModelID,
                    request.ProfileName);

                Guid sourceLayerGuid = Guid.Parse(request.SourceLayerID);
                // After this line sourceLayer is non-null. RequireSoilLayer throws NotFound when
                // the GUID names no soil layer in the resolved profile.
                ISoilLayer sourceLayer = RequireSoilLayer(resolved.Profile, sourceLayerGuid);
                SingleElementTestScriptingRules.ValidateCreateContext(resolved.Project, sourceLayer);

                // Clone the live layer's backing SoilLayer; the test never mutates the real layer.
                DeepSoilFile.SoilLayer cloned = SoilLayerScriptingResolver.GetModel(sourceLayer).Clone();
                // PrepareClone works on the copy only. The strings it returns are handed back to
                // the caller as warnings in the response.
                IList<string> warnings = SingleElementTestScriptingRules.PrepareClone(cloned);

                // The entry is created with the request's ModelID, and later lookups pass a model
                // or project ID together with the returned ElementTestLayerId. Those calls must
                // therefore reuse the same model value.
                ElementTestLayerEntry entry = ElementTestLayerRegistry.Create(
                    request.ModelID,
                    resolved.Profile.Name ?? string.Empty,
                    sourceLayer.ID.ToString(),
                    cloned);

                // The response echoes the layer's own Guid.ToString() rather than the request
                // text. A request ID written in upper case comes back in the lower-case hyphenated
                // form.
                CreateElementTestLayerResponse response = new CreateElementTestLayerResponse
                {
                    Success = true,
                    ProfileName = resolved.Profile.Name ?? string.Empty,
                    SourceLayerID = sourceLayer.ID.ToString(),
                    ElementTestLayerID = entry.ElementTestLayerId
                };
                response.Warnings.AddRange(warnings);
                return response;
            }
            catch (RpcException rpcException)
            {
                return FailureCreate(ScriptingServiceErrors.FromRpcException(rpcException));
            }
            catch (Exception exception)
            {
                return FailureCreate(ScriptingServiceErrors.FromException(exception));
            }
        }

        private SetPropertyResponse SetPropertyImpl(SetPropertyInProjectRequest request)
        {
            // The wrapper's inner request is required, and a missing one is reported as
            // InvalidArgument. There is no try/catch in this method, so this and any later
            // exception go to the runner instead of becoming a response field.
            SetPropertyRequest innerRequest = request.SetPropRequest
                ?? throw new RpcException(new Status(StatusCode.InvalidArgument, "setPropRequest is required."));

            SingleElementTestScriptingRules.ValidateElementTestLayerId(innerRequest.ObjectId);
            // Looks up the entry by the outer ProjectId. That value must match the ModelID used
            // when the layer was created.
            ElementTestLayerEntry entry = ElementTestLayerRegistry.Get(request.ProjectId, innerRequest.ObjectId);

            // Name and value pass the element-test rules before being written into the cloned
            // SoilLayer, so the live profile layer is never changed.
            SingleElementTestScriptingRules.ValidatePropertySet(innerRequest.PropertyName, innerRequest.Value);
            PropertyServiceUtility.GetPropertyInfo(entry.Model.GetType(), innerRequest.PropertyName);
            PropertyServiceUtility.SetValue(entry.Model, innerRequest.PropertyName, innerRequest.Value);

            return new SetPropertyResponse();
        }

        private GetPropertyResponse GetPropertyImpl(GetPropertyInProjectRequest request)
        {
            GetPropertyRequest innerRequest = request.GetPropRequest
                ?? throw new RpcException(new Status(StatusCode.InvalidArgument, "getPropRequest is required."));

            // Read path mirrors SetPropertyImpl: the same ID check and registry lookup, with
            // exceptions left to the runner.
            SingleElementTestScriptingRules.ValidateElementTestLayerId(innerRequest.ObjectId);
            ElementTestLayerEntry entry = ElementTestLayerRegistry.Get(request.ProjectId, innerRequest.ObjectId);

            // Reads use ValidatePropertyAccess, which takes only the property name, in place of
            // the set check that also receives the value.
            SingleElementTestScriptingRules.ValidatePropertyAccess(innerRequest.PropertyName);
            PropertyValue value = PropertyServiceUtility.GetValue(entry.Model, innerRequest.PropertyName);

            return new GetPropertyResponse { Value = value };
        }

        private RunSingleElementTestResponse RunSingleElementTestImpl(RunSingleElementTestRequest request)
        {
            try
            {
                SingleElementTestScriptingRules.ValidateElementTestLayerId(request.ElementTestLayerID);
                // The entry's stored profile name, not a request field, picks the profile. A run
                // therefore uses the project and bedrock of the profile the layer was cloned from.
                ElementTestLayerEntry entry = ElementTestLayerRegistry.Get(request.ModelID, request.ElementTestLayerID);

                SingleElementTestScriptingRules.ValidateElementTestProjectContext(
                    SoilLayerScriptingResolver.ResolveProfile(
                        ScriptingData.ObjectReferences,
                        request.ModelID,
                        entry.ProfileName).Project);

                List<string> warnings = new List<string>();
                // NormalizeStrainPath may append to warnings. Its segments are cast to IStrainPath
                // and expanded into individual strain points.
                IList<ISoilStrain> strainData = SoilLayerHelpers.GetSoilStrains(
                    SingleElementTestScriptingRules.NormalizeStrainPath(request.StrainPath, warnings).Cast<IStrainPath>().ToList());
                // Rejected here so that StrainMotion and the calculator never receive an empty
                // strain series.
                if (strainData.Count == 0)
                {
                    throw new RpcException(new Status(
                        StatusCode.InvalidArgument,
                        "Strain path produced no strain points. Check starting/ending strain and increments."));
                }

                // Dissipation options are normalized against the clone's pore-pressure model. Any
                // adjustment is reported in the same warnings list as the strain path.
                DissipationRunSettings dissipation = SingleElementTestScriptingRules.NormalizeDissipation(
                    entry.Model.pwpModel,
                    request.Dissipation,
                    warnings);

                ResolvedProfile resolved = SoilLayerScriptingResolver.ResolveProfile(
                    ScriptingData.ObjectReferences,
                    request.ModelID,
                    entry.ProfileName);

                // The calculation runs on the registry's clone, so values set through SetProperty
                // between runs on one ID take effect in the next run.
                IList<ISoilStrain> results = RunElementTestCalculation(
                    entry.Model,
                    resolved.Profile.bedrockLayer,
                    resolved.Project,
                    strainData,
                    dissipation);

                // Table headers and units come from the resolved project's unit settings.
                RunSingleElementTestResponse response = new RunSingleElementTestResponse
                {
                    Success = true,
                    ElementTestLayerID = entry.ElementTestLayerId,
                    Table = BuildElementTestTable(results, resolved.Project.units)
                };
                response.Warnings.AddRange(warnings);
                return response;
            }
            catch (RpcException rpcException)
            {
                // The failure reply still carries the requested layer ID, so a client running
                // several tests can tell which one failed.
                return FailureRun(ScriptingServiceErrors.FromRpcException(rpcException), request.ElementTestLayerID);
            }
            catch (Exception exception)
            {
                return FailureRun(ScriptingServiceErrors.FromException(exception), request.ElementTestLayerID);
            }
        }

        /// <summary>
        /// Builds the element-test VM around the cloned layer, a StrainMotion from the strain data and
        /// units, and the pore-pressure settings with the dissipation options, then runs
        /// StrainControlledCalculator and derives the stresses and pore pressures.
        /// </summary>
        private static IList<ISoilStrain> RunElementTestCalculation(
            DeepSoilFile.SoilLayer clone,
            IBedrockLayer bedrock,
            Project project,
            IList<ISoilStrain> strainData,
            DissipationRunSettings dissipation)
        {
            DeepSoilProject.ViewModels.ElementTestSoilLayerVM elementTestSoilLayer =
                new DeepSoilProject.ViewModels.ElementTestSoilLayerVM(clone);

            DeepSoilProject.ViewModels.StrainMotion strainMotion =
                new DeepSoilProject.ViewModels.StrainMotion(strainData, project.units);
            DeepSoilProject.ViewModels.PorePressureSettings initPoreSettings =
                new DeepSoilProject.ViewModels.PorePressureSettings(project.projectSettings);
            // SetData runs before the dissipation fields are assigned. The request's choices
            // therefore override whatever SetData set on these settings.
            initPoreSettings.SetData(elementTestSoilLayer);
            initPoreSettings.enableDissipation = dissipation.EnableDissipation;
            initPoreSettings.topProfilePermeable = dissipation.TopBoundaryPermeable;
            initPoreSettings.bottomProfilePermeable = dissipation.BottomBoundaryPermeable;
            // A request timestep replaces the project-settings timestep only when one was given.
            if (dissipation.Timestep.HasValue)
            {
                initPoreSettings.porePressureTimestep = dissipation.Timestep.Value;
            }
            if (dissipation.EnableDissipation)
            {
                // With dissipation on, the motion's time step follows the pore-pressure timestep,
                // falling back to 0.1 when that is zero or negative. For example, Timestep 0.02
                // gives 0.02, while no Timestep with a project value of 0 gives 0.1. With
                // dissipation off, timeStep keeps StrainMotion's own value.
                strainMotion.timeStep = initPoreSettings.porePressureTimestep > 0
                    ? initPoreSettings.porePressureTimestep
                    : 0.1;
            }

            DeepSoilProject.ViewModels.ElementTestDataProvider testDefn =
                new DeepSoilProject.ViewModels.ElementTestDataProvider(elementTestSoilLayer, bedrock);

            // Reference strain and effective stress are saved here and written back after the
            // calculation. Whatever the run leaves in them then doesn't carry into later runs or
            // property reads on this clone.
            double testStrain = elementTestSoilLayer.ReferenceStrain;
            double effectiveStress = elementTestSoilLayer.EffectiveStress;

            StrainControlledCalculator cyclicStrainControlledCalc = new StrainControlledCalculator(
                testDefn,
                strainMotion,
                initPoreSettings.CreateProjectSettingsVM(),
                project.units);

            // StrainAnalysis runs first, and the backbone stress ratio passed below is read from
            // the calculator afterwards.
            cyclicStrainControlledCalc.StrainAnalysis();

            // Stresses and pore pressures are derived from the input strainData together with that
            // ratio, not from a series returned by the calculator.
            IList<ISoilStrain> cyclicStrainData = DeepSoilProject.ViewModels.SingleElementTestUCVM.CalculateStressAndPressure(
                elementTestSoilLayer,
                strainData,
                cyclicStrainControlledCalc.GetBackboneStressRatio());

            elementTestSoilLayer.ReferenceStrain = testStrain;
            elementTestSoilLayer.EffectiveStress = effectiveStress;

            return cyclicStrainData;
        }

        private static DataTable BuildElementTestTable(
            IList<ISoilStrain> rows,
            DeepSoilProject.ViewModels.IProvideUnits units)
        {
            // Names and units are parallel lists, so index i in each describes the same column.
            // Their five entries match the five values appended per row below.
            List<string> columnNames = new List<string>
            {
                "Shear Strain (%)",
                units.addUnitString("Shear Stress", units.pressure, false),
                "Shear Stress Ratio (Shear/Eff. Vert.)",
                units.addUnitString("Excess PWP", units.pressure, false),
                "Excess PWP Ratio, Ru"
            };
            List<string> columnUnits = new List<string>
            {
                "%",
                units.pressure.Unit.ToString(),
                string.Empty,
                units.pressure.Unit.ToString(),
                string.Empty
            };
            // Data is stored column by column: each row appends one value to every column. Three
            // strain points give five columns of three values each, with RowCount 3.
            List<DataColumn> columns = columnNames.Select(_ => new DataColumn()).ToList();

            foreach (ISoilStrain row in rows)
            {
                columns[0].Values.Add(row.Strain);
                columns[1].Values.Add(row.Stress);
                columns[2].Values.Add(row.Ratio);
                columns[3].Values.Add(row.PWP);
                columns[4].Values.Add(row.PWP_Ratio);
            }

            DataTable table = new DataTable { RowCount = rows.Count };
            table.Columns.AddRange(columnNames);
            table.ColumnUnits.AddRange(columnUnits);
            table.Data.AddRange(columns);
            return table;
        }

        private CloseElementTestLayerResponse CloseElementTestLayerImpl(CloseElementTestLayerRequest request)
        {
            try
            {
                SingleElementTestScriptingRules.ValidateElementTestLayerId(request.ElementTestLayerID);
                // Whether an entry was actually removed isn't checked, so closing an unknown or
                // already closed ID still reports success once the ID passes validation.
                ElementTestLayerRegistry.TryRemove(request.ModelID, request.ElementTestLayerID);

                return new CloseElementTestLayerResponse
                {
                    Success = true,
                    ElementTestLayerID = request.ElementTestLayerID ?? string.Empty
                };
            }
            catch (RpcException rpcException)
            {
                return FailureClose(ScriptingServiceErrors.FromRpcException(rpcException), request.ElementTestLayerID);
            }
            catch (Exception exception)
            {
                return FailureClose(ScriptingServiceErrors.FromException(exception), request.ElementTestLayerID);
            }
        }

        /// <summary>
        /// Turns a missing layer into a NotFound status whose message names the profile. Callers
        /// can then rely on a non-null result.
        /// </summary>
        private static ISoilLayer RequireSoilLayer(IProfile profile, Guid layerId)
        {
            ISoilLayer layer = SoilLayerScriptingResolver.FindSoilLayer(profile, layerId);
            if (layer == null)
            {
                throw new RpcException(new Status(
                    StatusCode.NotFound,
                    $"Soil layer '{layerId}' was not found in profile '{profile.Name}'. Use ProfileService.ListSoilLayers to obtain a valid layerID."));
            }
            return layer;
        }

        /// <summary>
        /// Failure reply for Create. The profile name, both layer IDs and the warnings stay empty.
        /// </summary>
        private static CreateElementTestLayerResponse FailureCreate(string error)
        {
            return new CreateElementTestLayerResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
        }

        /// <summary>
        /// Failure reply for Run. Table and warnings are left unset and only the layer ID is
        /// echoed.
        /// </summary>
        private static RunSingleElementTestResponse FailureRun(string error, string elementTestLayerId)
        {
            return new RunSingleElementTestResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty,
                ElementTestLayerID = elementTestLayerId ?? string.Empty
            };
        }

        /// <summary>
        /// Failure reply for Close, echoing the layer ID the same way as FailureRun.
        /// </summary>
        private static CloseElementTestLayerResponse FailureClose(string error, string elementTestLayerId)
        {
            return new CloseElementTestLayerResponse
            {
                Success = false,
                ErrorMessage = error ?? string.Empty,
                ElementTestLayerID = elementTestLayerId ?? string.Empty
            };
        }
    }
}
