/*
 * Connects the scripting request messages to shared objects through the weak-reference messenger.
 * RegisterMessages builds the data and notifier objects once and registers three handlers on the
 * recipient. Each handler writes one of those objects into the message's Response. The server
 * handler is the only one that builds its object on demand, by calling CreateServer. Every bound
 * service shares the same ScriptingData. Only the model and results services also receive the UI
 * synchronization context.
 */
using System.Threading;
using CommunityToolkit.Mvvm.Messaging;
using Dallatix.Scripting.RPCSupport;
using Grpc.Core;

namespace DeepSoilProject.Scripting;

/// <summary>
/// Answers the scripting request messages for the program. One ScriptingData and one UserNotifier
/// serve the whole session; the scripting server is created, with every scripting service bound,
/// the first time it is asked for.
/// </summary>
public static class ScriptingServerSetup
{
    /// <param name="recipient">Kept alive by the caller; the messenger holds it weakly.</param>
    /// <param name="uiSynchronizationContext">Scripting requests run through it, on the UI thread.</param>
    public static void RegisterMessages(object recipient, SynchronizationContext uiSynchronizationContext)
    {
        // Made once per call, so every request answered through this recipient gets the same
        // instance.
        var scriptingData = new ScriptingData(uiSynchronizationContext);
        var notifier = new UserNotifier(scriptingData);
        // Captured by the server handler below. It starts null and keeps the first server built
        // for the life of the registration.
        GRPCServer? server = null;
        // The toolkit messenger throws if the same message type is registered twice for one
        // recipient, so a second call with the same recipient fails here.
        WeakReferenceMessenger.Default.Register<ScriptingDataRequestMessage>(recipient, (r, m) => m.Response = scriptingData);
        WeakReferenceMessenger.Default.Register<UserNotifierRequestMessage>(recipient, (r, m) => m.Response = notifier);
        // On the first request, ??= calls CreateServer and stores the result. Later requests get
        // the stored server.
        WeakReferenceMessenger.Default.Register<ScriptingServerRequestMessage>(recipient,
            (r, m) => m.Response = server ??= CreateServer(scriptingData, uiSynchronizationContext));
    }

    /// <summary>
    /// Each call builds a new server with a new set of service implementations. Through the
    /// messenger it runs only once, because that handler keeps the first result.
    /// </summary>
    public static GRPCServer CreateServer(ScriptingData scriptingData, SynchronizationContext uiSynchronizationContext)
    {
        // The server is only built and given its services here; nothing in this method starts it.
        var server = new GRPCServer();
        server.AddServices(new ServerServiceDefinition[]
        {
            ApplicationServiceDefinition.ApplicationService.BindService(new ApplicationServiceImpl(scriptingData)),
            ModelServiceDefinition.ModelService.BindService(new ModelServiceImpl(scriptingData, uiSynchronizationContext)),
            PreferencesServiceDefinition.PreferencesService.BindService(new PreferencesServiceImpl(scriptingData)),
            ProjectSettingsDataServiceDefinition.ProjectSettingsDataService.BindService(new ProjectSettingsDataServiceImpl(scriptingData)),
            ProfileGenerationSettingsServiceDefinition.ProfileGenerationSettingsService.BindService(new ProfileGenerationSettingsServiceImpl(scriptingData)),
            ProfileServiceDefinition.ProfileService.BindService(new ProfileServiceImpl(scriptingData)),
            MeanProfileServiceDefinition.MeanProfileService.BindService(new MeanProfileServiceImpl(scriptingData)),
            SoilLayerServiceDefinition.SoilLayerService.BindService(new SoilLayerServiceImpl(scriptingData)),
            SoilLayerDataServiceDefinition.SoilLayerDataService.BindService(new SoilLayerDataServiceImpl(scriptingData)),
            SoilLayerCurveDataServiceDefinition.SoilLayerCurveDataService.BindService(new SoilLayerCurveDataServiceImpl(scriptingData)),
            MeanProfileSoilLayerDataServiceDefinition.MeanProfileSoilLayerDataService.BindService(new MeanProfileSoilLayerDataServiceImpl(scriptingData)),
            ReferenceCurveDataServiceDefinition.ReferenceCurveDataService.BindService(new ReferenceCurveDataServiceImpl(scriptingData)),
            BedrockLayerDataServiceDefinition.BedrockLayerDataService.BindService(new BedrockLayerDataServiceImpl(scriptingData)),
            DampingFormulationServiceDefinition.DampingFormulationService.BindService(new DampingFormulationServiceImpl(scriptingData)),
            SingleElementTestServiceDefinition.SingleElementTestService.BindService(new SingleElementTestServiceImpl(scriptingData)),
            MotionServiceDefinition.MotionService.BindService(new MotionServiceImpl(scriptingData)),
            MotionManagerServiceDefinition.MotionManagerService.BindService(new MotionManagerServiceImpl(scriptingData)),
            RSLogServiceDefinition.RSLogService.BindService(new RSLogServiceImpl(scriptingData)),
            ResultsServiceDefinition.ResultsService.BindService(new ResultsServiceImpl(scriptingData, uiSynchronizationContext)),
        });
        // Returned as soon as the services are added, ready for the caller to use.
        return server;
    }
}
