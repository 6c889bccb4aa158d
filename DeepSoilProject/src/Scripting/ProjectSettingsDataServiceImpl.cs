/*
 * Lets scripts read and write project settings and switch the unit system over gRPC. Property get
 * and set go through PropertyServiceUtility on project.settings, after ValidatePropertyAccess
 * rejects blank names and names on the blocked list. Set also runs the settings rules, applies
 * coupling and commit, and then raises notices. ChangeUnitSystem flips units.isMetric and
 * recomputes effective stress and motion data, while GetUnitSystem only reads the flag. The
 * property methods let errors escape as exceptions, whereas the unit methods catch them and return
 * Success false.
 */
using CommonMessages;
using DeepSoilProject.Helpers;
using DeepSoilProject.ViewModels;
using Grpc.Core;
using Dallatix.Scripting.RPCSupport;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.Versioning;
using System.Threading.Tasks;

namespace DeepSoilProject.Scripting
{
    public class ProjectSettingsDataServiceImpl : ProjectSettingsDataServiceDefinition.ProjectSettingsDataService.ProjectSettingsDataServiceBase
    {
        public ProjectSettingsDataServiceImpl(ScriptingData scriptingData)
        {
            ScriptingData = scriptingData;
        }

        private ScriptingData ScriptingData { get; }

        public override Task<SetPropertyResponse> SetProperty(SetPropertyRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, SetPropertyImpl);
        }

        public override Task<GetPropertyResponse> GetProperty(GetPropertyRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, GetPropertyImpl);
        }

        public override Task<DeepSoilProject.Scripting.ProjectSettingsDataServiceDefinition.ChangeUnitSystemResponse> ChangeUnitSystem(DeepSoilProject.Scripting.ProjectSettingsDataServiceDefinition.ChangeUnitSystemRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, ChangeUnitSystemImpl);
        }

        public override Task<DeepSoilProject.Scripting.ProjectSettingsDataServiceDefinition.GetUnitSystemResponse> GetUnitSystem(DeepSoilProject.Scripting.ProjectSettingsDataServiceDefinition.GetUnitSystemRequest request, ServerCallContext context)
        {
            return ScriptingRpcRunner.RunScriptingFunction(ScriptingData, request, context, GetUnitSystemImpl);
        }

        /// <summary>
        /// The names are matched ignoring case, so "Units" is blocked as well. Each name points the
        /// error message to a dedicated call.
        /// </summary>
        private static readonly HashSet<string> BlockedPropertyNames = new(StringComparer.OrdinalIgnoreCase)
        {
            "units",
            "profileGenerationSettings"
        };

        /// <summary>
        /// There is no try/catch here. Any exception from the lookup, the validation or SetValue
        /// leaves the method, and its handling is up to the runner.
        /// </summary>
        private static SetPropertyResponse SetPropertyImpl(SetPropertyRequest request)
        {
            var project = ModelBase.GetProjectFromId(request.ObjectId);
            // This check runs after the project lookup, so an unknown ObjectId fails before the
            // property name is checked.
            ValidatePropertyAccess(request.PropertyName);

            // The rules run before SetValue, so a rejected value never reaches settings.
            ProjectSettingsScriptingRules.ValidateProjectSettings(
                request.PropertyName,
                request.Value,
                project.settings);

            // Update the property value
            PropertyServiceUtility.SetValue(project.settings, request.PropertyName, request.Value);

            // Coupling for the changed property runs before the commit. Notices are raised only
            // after both.
            ProjectSettingsScriptingRules.ApplyProjectSettingsCoupling(project, request.PropertyName);
            ProjectSettingsScriptingRules.ApplyProjectSettingsCommit(project);

            ScriptingNotifierHelper.NotifyProjectSettingsChanged(project);
            ScriptingNotifierHelper.NotifyProjectModified(project);

            return new SetPropertyResponse { };
        }

        private static GetPropertyResponse GetPropertyImpl(GetPropertyRequest request)
        {
            var project = ModelBase.GetProjectFromId(request.ObjectId);
            ValidatePropertyAccess(request.PropertyName);

            // The value is returned in whatever form PropertyServiceUtility gives it, with no
            // extra conversion.
            var value = PropertyServiceUtility.GetValue(project.settings, request.PropertyName);

            var response = new GetPropertyResponse
            {
                Value = value
            };

            return response;
        }

        private static DeepSoilProject.Scripting.ProjectSettingsDataServiceDefinition.ChangeUnitSystemResponse ChangeUnitSystemImpl(
            DeepSoilProject.Scripting.ProjectSettingsDataServiceDefinition.ChangeUnitSystemRequest request)
        {
            try
            {
                var project = ModelBase.GetProjectFromId(request.ObjectId);

                // Asking for the system already in use returns success with the current flag. It
                // does no recalculation and raises no notices.
                if (project.units.isMetric != request.UseMetric)
                {
                    project.units.isMetric = request.UseMetric;
                    // Any OnUnitsUpdated subscribers run before the recalculations below, which
                    // then use the switched units.
                    project.units.OnUnitsUpdated?.Invoke();

                    RecalculateEffectiveStressForAllProfiles(project);
                    RecalculateMotionsData(project);

                    ScriptingNotifierHelper.NotifyProjectSettingsChanged(project);
                    ScriptingNotifierHelper.NotifyProjectModified(project);
                }

                return new DeepSoilProject.Scripting.ProjectSettingsDataServiceDefinition.ChangeUnitSystemResponse
                {
                    Success = true,
                    IsMetric = project.units.isMetric
                };
            }
            catch (RpcException ex)
            {
                return FailureChangeUnitSystem(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureChangeUnitSystem(ScriptingServiceErrors.FromException(ex));
            }
        }

        private static DeepSoilProject.Scripting.ProjectSettingsDataServiceDefinition.GetUnitSystemResponse GetUnitSystemImpl(
            DeepSoilProject.Scripting.ProjectSettingsDataServiceDefinition.GetUnitSystemRequest request)
        {
            try
            {
                var project = ModelBase.GetProjectFromId(request.ObjectId);
                return new DeepSoilProject.Scripting.ProjectSettingsDataServiceDefinition.GetUnitSystemResponse
                {
                    Success = true,
                    IsMetric = project.units.isMetric
                };
            }
            catch (RpcException ex)
            {
                return FailureGetUnitSystem(ScriptingServiceErrors.FromRpcException(ex));
            }
            catch (Exception ex)
            {
                return FailureGetUnitSystem(ScriptingServiceErrors.FromException(ex));
            }
        }

        private static void ValidatePropertyAccess(string propertyName)
        {
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                throw new RpcException(new Status(StatusCode.InvalidArgument, "propertyName is required."));
            }

            // The message suffix depends on the name. For "units" it points to ChangeUnitSystem,
            // and for profileGenerationSettings to ProfileGenerationSettingsService.
            if (BlockedPropertyNames.Contains(propertyName))
            {
                throw new RpcException(new Status(
                    StatusCode.InvalidArgument,
                    $"Property '{propertyName}' is not available through SetProperty/GetProperty. " +
                    (propertyName.Equals(nameof(Project.units), StringComparison.OrdinalIgnoreCase)
                        ? "Use ChangeUnitSystem to switch between metric and imperial."
                        : propertyName.Equals(nameof(DeepSoilFile.ProjectSettings.profileGenerationSettings), StringComparison.OrdinalIgnoreCase)
                            ? "Use ProfileGenerationSettingsService."
                            : "This property is not supported for scripting yet.")));
            }
        }

        /// <summary>
        /// Profiles with null or empty layer lists are skipped. Each other profile's effective
        /// stress is recomputed with the project's current units.
        /// </summary>
        private static void RecalculateEffectiveStressForAllProfiles(Project project)
        {
            foreach (IProfile profile in project.profileList)
            {
                if (profile.soilLayers == null || profile.soilLayers.Count == 0)
                {
                    continue;
                }

                SoilLayerHelpers.CalculateAllEffectiveStress(profile.soilLayers, project.units);
            }
        }

        private static void RecalculateMotionsData(Project project)
        {
            // Every motion is cast to MotionVM so that it can recompute its seismic data for the
            // new units.
            foreach (IMotion motion in project.motionProvider.motionList)
            {
                ((MotionVM)motion).RecalculateSeismicDataForUnits();
            }
        }

        /// <summary>
        /// Both helpers set Success false and turn a null error into an empty string, which
        /// protobuf string fields require.
        /// </summary>
        private static DeepSoilProject.Scripting.ProjectSettingsDataServiceDefinition.ChangeUnitSystemResponse FailureChangeUnitSystem(string error)
            => new()
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };

        private static DeepSoilProject.Scripting.ProjectSettingsDataServiceDefinition.GetUnitSystemResponse FailureGetUnitSystem(string error)
            => new()
            {
                Success = false,
                ErrorMessage = error ?? string.Empty
            };
    }
}
