/*
 * Serves the damping-formulation scripting RPCs: reading and writing a project's damping settings,
 * applying recommended frequencies, and building damping-curve and solution tables for a named
 * profile and motion. Each override passes its request and a static handler to ScriptingRpcRunner.
 * The handlers find the project by the request's ModelID through ModelBase, not through
 * ScriptingData, and leave the work to DampingFormulationScripting. Every handler catches all
 * exceptions and returns a response with Success false and an ErrorMessage instead of rethrowing.
 */
using DeepSoilFile;
using DeepSoilProject.ViewModels;
using Grpc.Core;
using Dallatix.Scripting.RPCSupport;
using DampingFormulationServiceDefinition;

namespace DeepSoilProject.Scripting;

public class DampingFormulationServiceImpl(ScriptingData scriptingData)
    : DampingFormulationService.DampingFormulationServiceBase
{
    /// <summary>
    /// This is only passed as the state argument to ScriptingRpcRunner. The handlers are static and
    /// never read it.
    /// </summary>
    private ScriptingData ScriptingData { get; } = scriptingData;

    /// <summary>
    /// All six overrides delegate the same way: the runner is given the shared state, the request,
    /// the call context and the matching handler.
    /// </summary>
    public override Task<GetSettingsResponse> GetSettings(
        GetSettingsRequest request,
        ServerCallContext context)
    {
        return ScriptingRpcRunner.RunScriptingFunction(
            ScriptingData,
            request,
            context,
            GetSettingsImpl);
    }

    public override Task<SetSettingsResponse> SetSettings(
        SetSettingsRequest request,
        ServerCallContext context)
    {
        return ScriptingRpcRunner.RunScriptingFunction(
            ScriptingData,
            request,
            context,
            SetSettingsImpl);
    }

    public override Task<ApplyRecommendedFrequenciesResponse> ApplyRecommendedFrequencies(
        ApplyRecommendedFrequenciesRequest request,
        ServerCallContext context)
    {
        return ScriptingRpcRunner.RunScriptingFunction(
            ScriptingData,
            request,
            context,
            ApplyRecommendedFrequenciesImpl);
    }

    public override Task<GetDampingCurveTableResponse> GetDampingCurveTable(
        GetDampingCurveTableRequest request,
        ServerCallContext context)
    {
        return ScriptingRpcRunner.RunScriptingFunction(
            ScriptingData,
            request,
            context,
            GetDampingCurveTableImpl);
    }

    public override Task<GetFrequencyDomainSolutionTablesResponse> GetFrequencyDomainSolutionTables(
        GetFrequencyDomainSolutionTablesRequest request,
        ServerCallContext context)
    {
        return ScriptingRpcRunner.RunScriptingFunction(
            ScriptingData,
            request,
            context,
            GetFrequencyDomainSolutionTablesImpl);
    }

    public override Task<GetTimeDomainSolutionTablesResponse> GetTimeDomainSolutionTables(
        GetTimeDomainSolutionTablesRequest request,
        ServerCallContext context)
    {
        return ScriptingRpcRunner.RunScriptingFunction(
            ScriptingData,
            request,
            context,
            GetTimeDomainSolutionTablesImpl);
    }

    /// <summary>
    /// Returns the project's current damping settings in proto form. Any exception, including one
    /// from the project lookup, becomes a failure response.
    /// </summary>
    private static GetSettingsResponse GetSettingsImpl(GetSettingsRequest request)
    {
        try
        {
            var project = ModelBase.GetProjectFromId(request.ModelID);
            return new GetSettingsResponse
            {
                Success = true,
                Settings = DampingFormulationScripting.GetSettingsForProject(project)
            };
        }
        catch (RpcException ex)
        {
            // C# requires this more specific catch to come before the general one below. It
            // converts the message through FromRpcException rather than FromException.
            return FailureGetSettings(ScriptingServiceErrors.FromRpcException(ex));
        }
        catch (Exception ex)
        {
            return FailureGetSettings(ScriptingServiceErrors.FromException(ex));
        }
    }

    private static SetSettingsResponse SetSettingsImpl(SetSettingsRequest request)
    {
        try
        {
            // This is checked before the project lookup so a missing settings message gets its own
            // error. It is thrown and then caught below, so the caller receives a failure
            // response, not an RPC error.
            if (request.Settings == null)
            {
                throw new RpcException(new Status(StatusCode.InvalidArgument, "settings is required."));
            }

            var project = ModelBase.GetProjectFromId(request.ModelID);
            // Validation runs against the project's settings before anything is applied. If it
            // throws, dampingSettings is not changed and no notification is sent.
            DampingFormulationScripting.ValidateSettingsForProject(request.Settings, project.settings);
            DampingFormulationScripting.ApplyProtoSettings(project.dampingSettings, request.Settings);
            ScriptingNotifierHelper.NotifyProjectModified(project);

            return new SetSettingsResponse { Success = true };
        }
        catch (RpcException ex)
        {
            return FailureSetSettings(ScriptingServiceErrors.FromRpcException(ex));
        }
        catch (Exception ex)
        {
            return FailureSetSettings(ScriptingServiceErrors.FromException(ex));
        }
    }

    private static ApplyRecommendedFrequenciesResponse ApplyRecommendedFrequenciesImpl(
        ApplyRecommendedFrequenciesRequest request)
    {
        try
        {
            var project = ModelBase.GetProjectFromId(request.ModelID);
            // The profile is resolved before anything is applied, so if ResolveProfile throws, the
            // damping settings stay as they were.
            var profile = DampingFormulationScripting.ResolveProfile(project, request.ProfileName);

            DampingFormulationScripting.ApplyRecommendedFrequencies(
                project.settings,
                project.dampingSettings,
                profile);
            // The notification is sent only after the apply returns without throwing.
            ScriptingNotifierHelper.NotifyProjectModified(project);

            // Returns the settings as they stand after the apply, so the caller can see the
            // resulting frequencies without a separate GetSettings call.
            return new ApplyRecommendedFrequenciesResponse
            {
                Success = true,
                Settings = DampingFormulationScripting.ToProtoSettings(project.dampingSettings)
            };
        }
        catch (RpcException ex)
        {
            return FailureApplyRecommendedFrequencies(ScriptingServiceErrors.FromRpcException(ex));
        }
        catch (Exception ex)
        {
            return FailureApplyRecommendedFrequencies(ScriptingServiceErrors.FromException(ex));
        }
    }

    private static GetDampingCurveTableResponse GetDampingCurveTableImpl(
        GetDampingCurveTableRequest request)
    {
        try
        {
            var project = ModelBase.GetProjectFromId(request.ModelID);

            var profile = DampingFormulationScripting.ResolveProfile(project, request.ProfileName);
            // The table is built for the resolved profile only. Unlike the write handlers, this
            // one sends no project-modified notification.
            var dataTable = DampingFormulationScripting.BuildDampingCurveTable(project, profile);

            return new GetDampingCurveTableResponse
            {
                Success = true,
                Table = dataTable
            };
        }
        catch (RpcException ex)
        {
            return FailureGetDampingCurveTable(ScriptingServiceErrors.FromRpcException(ex));
        }
        catch (Exception ex)
        {
            return FailureGetDampingCurveTable(ScriptingServiceErrors.FromException(ex));
        }
    }

    private static GetFrequencyDomainSolutionTablesResponse GetFrequencyDomainSolutionTablesImpl(
        GetFrequencyDomainSolutionTablesRequest request)
    {
        try
        {
            var project = ModelBase.GetProjectFromId(request.ModelID);
            // Profile and motion are both resolved by name before either table is built. An
            // exception from either lookup becomes a failure response.
            var profile = DampingFormulationScripting.ResolveProfile(project, request.ProfileName);
            var selectedMotion = DampingFormulationScripting.ResolveMotion(project, request.MotionName);
            // The frequency-domain and time-domain calls differ only in the frequencyDomain flag
            // passed here.
            var (ftfTable, saTable) = DampingFormulationScripting.BuildDomainSolutionTables(
                project,
                profile,
                selectedMotion,
                frequencyDomain: true);

            return new GetFrequencyDomainSolutionTablesResponse
            {
                Success = true,
                FourierTransferFunctionTable = ftfTable,
                SpectralAccelerationTable = saTable
            };
        }
        catch (RpcException ex)
        {
            return FailureGetFrequencyDomainSolutionTables(ScriptingServiceErrors.FromRpcException(ex));
        }
        catch (Exception ex)
        {
            return FailureGetFrequencyDomainSolutionTables(ScriptingServiceErrors.FromException(ex));
        }
    }

    /// <summary>
    /// Builds the same pair of tables as the frequency-domain handler, the Fourier transfer
    /// function table and the spectral acceleration table, for the time-domain case of the named
    /// profile and motion.
    /// </summary>
    private static GetTimeDomainSolutionTablesResponse GetTimeDomainSolutionTablesImpl(
        GetTimeDomainSolutionTablesRequest request)
    {
        try
        {
            var project = ModelBase.GetProjectFromId(request.ModelID);
            var profile = DampingFormulationScripting.ResolveProfile(project, request.ProfileName);
            var selectedMotion = DampingFormulationScripting.ResolveMotion(project, request.MotionName);
            var (ftfTable, saTable) = DampingFormulationScripting.BuildDomainSolutionTables(
                project,
                profile,
                selectedMotion,
                frequencyDomain: false);

            // Both tables come from the single BuildDomainSolutionTables call above and are
            // returned together.
            return new GetTimeDomainSolutionTablesResponse
            {
                Success = true,
                FourierTransferFunctionTable = ftfTable,
                SpectralAccelerationTable = saTable
            };
        }
        catch (RpcException ex)
        {
            return FailureGetTimeDomainSolutionTables(ScriptingServiceErrors.FromRpcException(ex));
        }
        catch (Exception ex)
        {
            return FailureGetTimeDomainSolutionTables(ScriptingServiceErrors.FromException(ex));
        }
    }

    /// <summary>
    /// These factories give every handler the same failure shape: Success false plus the converted
    /// message, with every other field left at its default.
    /// </summary>
    private static GetSettingsResponse FailureGetSettings(string errorMessage)
    {
        return new GetSettingsResponse { Success = false, ErrorMessage = errorMessage };
    }

    private static SetSettingsResponse FailureSetSettings(string errorMessage)
    {
        return new SetSettingsResponse { Success = false, ErrorMessage = errorMessage };
    }

    private static ApplyRecommendedFrequenciesResponse FailureApplyRecommendedFrequencies(string errorMessage)
    {
        return new ApplyRecommendedFrequenciesResponse { Success = false, ErrorMessage = errorMessage };
    }

    private static GetDampingCurveTableResponse FailureGetDampingCurveTable(string errorMessage)
    {
        return new GetDampingCurveTableResponse { Success = false, ErrorMessage = errorMessage };
    }

    private static GetFrequencyDomainSolutionTablesResponse FailureGetFrequencyDomainSolutionTables(string errorMessage)
    {
        return new GetFrequencyDomainSolutionTablesResponse { Success = false, ErrorMessage = errorMessage };
    }

    private static GetTimeDomainSolutionTablesResponse FailureGetTimeDomainSolutionTables(string errorMessage)
    {
        return new GetTimeDomainSolutionTablesResponse { Success = false, ErrorMessage = errorMessage };
    }
}
