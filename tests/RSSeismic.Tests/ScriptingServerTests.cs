/*
 * An end-to-end scripting test and a scope-isolation test. The first registers the messenger
 * replies the host would give, starts the gRPC scripting server on a free port, and drives one new
 * project through each service client over a loopback channel, from profile and layer edits to
 * motion conversion, compute and close. The second checks that the project each parallel flow
 * enters inside a scripting scope is the one that flow later reads. Both tests undo all their
 * messenger registrations and delete their temp directories in a finally block, because the
 * Messenger collection shares the default messenger.
 */
using CommonMessages;
using CommunityToolkit.Mvvm.Messaging;
using Dallatix.Scripting.RPCSupport;
using DeepSoilProject;
using DeepSoilProject.Scripting;
using DeepSoilProject.ViewModels;
using Grpc.Core;

namespace RSSeismic.Tests;

[Collection("Messenger")]
public class ScriptingServerTests
{
    /// <summary>
    /// Checks any response generically through reflection. T must expose a bool Success property,
    /// or the null-forgiving dereference throws. When ErrorMessage exists, it becomes the
    /// assertion's failure text. The response is returned so that calls can chain into its fields.
    /// </summary>
    private static T Ok<T>(T response)
    {
        Assert.True((bool)typeof(T).GetProperty("Success")!.GetValue(response)!, typeof(T).GetProperty("ErrorMessage")?.GetValue(response) as string);
        return response;
    }

    /// <summary>
    /// The client is dynamic so one helper serves every generated data-service client that accepts
    /// the in-project request. The project id goes in the wrapper and the object id in the inner
    /// request.
    /// </summary>
    private static PropertyValue Get(dynamic client, string projectId, string objectId, string name) =>
        client.GetProperty(new GetPropertyInProjectRequest { ProjectId = projectId, GetPropRequest = new GetPropertyRequest { ObjectId = objectId, PropertyName = name } }).Value;

    private static void Set(dynamic client, string projectId, string objectId, string name, PropertyValue value) =>
        client.SetProperty(new SetPropertyInProjectRequest { ProjectId = projectId, SetPropRequest = new SetPropertyRequest { ObjectId = objectId, PropertyName = name, Value = value } });

    [Fact]
    public void ScriptingServerAnswersEveryService()
    {
        // A fresh GUID-named temp folder isolates each run's files, and the finally block deletes
        // it recursively.
        var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        var motionDir = Directory.CreateDirectory(Path.Combine(dir, "motions")).FullName;
        // The motion converter writes into this same folder and the motion library reads from it,
        // so the converted motion becomes visible to the project.
        var preferences = new DeepSoilPreferences(null) { motionDirectories = { motionDir } };
        var host = new object();
        WeakReferenceMessenger.Default.Register<PreferencesRequestMessage<DeepSoilPreferences>>(host, (r, m) => m.Reply(preferences));
        MotionLibrary.Register(host, preferences);
        // Reads the project of the current scripting scope, so this reply only works while a
        // request is being served inside that scope; outside one, the null-forgiving access fails.
        WeakReferenceMessenger.Default.Register<ProjectSettingsRequestMessage>(host, (r, m) => m.Reply(ScriptingRequestContext.CurrentProject!.projectSettings));
        var handler = new ModelCompatibilityHandler();
        // The messages must be registered first, because the next line's request is answered by
        // what this call registers.
        ScriptingServerSetup.RegisterMessages(host, new SynchronizationContext());
        var server = WeakReferenceMessenger.Default.Send<ScriptingServerRequestMessage>().Response!;
        int port;
        // Tries random ports in the scripting range until StartServer reports success, so a port
        // already in use just leads to another try.
        do port = Random.Shared.Next(GRPCServer.MinScriptingPort, GRPCServer.MaxScriptingPort);
        while (!server.StartServer(port, out _));
        var channel = new Channel("127.0.0.1", port, ChannelCredentials.Insecure);
        try
        {
            // The returned ModelID identifies the project in every later call, whether as ModelID,
            // ProjectId or ObjectId.
            var id = Ok(new ApplicationServiceDefinition.ApplicationService.ApplicationServiceClient(channel)
                .NewProject(new ApplicationServiceDefinition.NewProjectRequest())).ModelID;

            Assert.True(Ok(new PreferencesServiceDefinition.PreferencesService.PreferencesServiceClient(channel)
                .GetIsMetric(new PreferencesServiceDefinition.GetIsMetricRequest())).IsMetric);

            var settings = new DeepSoilProject.Scripting.ProjectSettingsDataServiceDefinition.ProjectSettingsDataService.ProjectSettingsDataServiceClient(channel);
            // This service takes the plain property request, with the project id as the object id
            // and no project wrapper.
            settings.SetProperty(new SetPropertyRequest { ObjectId = id, PropertyName = "automaticProfileGeneration", Value = new PropertyValue { BoolValue = true } });
            Assert.True(settings.GetProperty(new GetPropertyRequest { ObjectId = id, PropertyName = "automaticProfileGeneration" }).Value.BoolValue);

            var profiles = new ProfileServiceDefinition.ProfileService.ProfileServiceClient(channel);
            // The count before the append lets the test check that exactly one layer was added,
            // whatever the default profile holds.
            var before = Ok(profiles.ListSoilLayers(new ProfileServiceDefinition.ListSoilLayersRequest { ModelID = id })).Layers.Count;
            // Single() also asserts that asking for one layer returned exactly one id.
            var layerId = Ok(new SoilLayerServiceDefinition.SoilLayerService.SoilLayerServiceClient(channel)
                .AppendLayers(new SoilLayerServiceDefinition.AppendLayersRequest { ModelID = id, Count = 1 })).LayerIDs.Single();
            var layers = Ok(profiles.ListSoilLayers(new ProfileServiceDefinition.ListSoilLayersRequest { ModelID = id })).Layers;
            Assert.Equal(before + 1, layers.Count);
            // The appended layer is expected at the end of the profile's list.
            Assert.Equal(layerId, layers.Last().LayerID);

            var layerData = new SoilLayerDataServiceDefinition.SoilLayerDataService.SoilLayerDataServiceClient(channel);
            Set(layerData, id, layerId, "Thickness", new PropertyValue { DoubleValue = 7.5 });
            Assert.Equal(7.5, Get(layerData, id, layerId, "Thickness").DoubleValue);

            var curves = new SoilLayerCurveDataServiceDefinition.SoilLayerCurveDataService.SoilLayerCurveDataServiceClient(channel);
            Ok(curves.SetDynamics(new SoilLayerCurveDataServiceDefinition.SetSoilLayerDynamicsRequest { ProjectId = id, LayerID = layerId, Points =
            {
                new SoilLayerCurveDataServiceDefinition.SoilLayerDynamicsPoint { Strain = 0.001, Ggmax = 1, Damping = 1, Strength = 0 },
                new SoilLayerCurveDataServiceDefinition.SoilLayerDynamicsPoint { Strain = 0.1, Ggmax = 0.5, Damping = 5, Strength = 0 },
            } }));
            // Two points in give the same two strains back, in the same order.
            Assert.Equal(new[] { 0.001, 0.1 }, Ok(curves.GetDynamics(new SoilLayerCurveDataServiceDefinition.GetSoilLayerDynamicsRequest { ProjectId = id, LayerID = layerId })).Points.Select(p => p.Strain));

            var reference = new ReferenceCurveDataServiceDefinition.ReferenceCurveDataService.ReferenceCurveDataServiceClient(channel);
            Set(reference, id, layerId, "CurveModel", new PropertyValue { EnumValue = "Darendeli_2001" });
            Assert.Equal("Darendeli_2001", Get(reference, id, layerId, "CurveModel").EnumValue);
            // The reported PointCount must equal what GetCurvePoints returns for the same layer.
            var generated = Ok(reference.GenerateReferenceCurve(new ReferenceCurveDataServiceDefinition.GenerateReferenceCurveRequest { ProjectId = id, LayerID = layerId })).PointCount;
            Assert.True(generated > 0);
            Assert.Equal(generated, Ok(reference.GetCurvePoints(new ReferenceCurveDataServiceDefinition.GetReferenceCurvePointsRequest { ProjectId = id, LayerID = layerId })).Points.Count);

            var bedrockId = Ok(profiles.GetBedrockLayer(new ProfileServiceDefinition.GetBedrockLayerRequest { ModelID = id })).Bedrock.LayerID;
            var bedrock = new BedrockLayerDataServiceDefinition.BedrockLayerDataService.BedrockLayerDataServiceClient(channel);
            Set(bedrock, id, bedrockId, "ElasticHalfSpace", new PropertyValue { BoolValue = true });
            Set(bedrock, id, bedrockId, "UnitWeight", new PropertyValue { DoubleValue = 22 });
            Assert.Equal(22, Get(bedrock, id, bedrockId, "UnitWeight").DoubleValue);

            // Relies on a new project's mean profile already having at least one stratum.
            var meanLayerId = Ok(new MeanProfileServiceDefinition.MeanProfileService.MeanProfileServiceClient(channel)
                .ListSoilLayers(new MeanProfileServiceDefinition.ListSoilLayersRequest { ModelID = id })).Layers.First().LayerID;
            var meanLayer = new MeanProfileSoilLayerDataServiceDefinition.MeanProfileSoilLayerDataService.MeanProfileSoilLayerDataServiceClient(channel);
            Set(meanLayer, id, meanLayerId, "ShearWaveVelocity", new PropertyValue { DoubleValue = 250 });
            Assert.Equal(250, Get(meanLayer, id, meanLayerId, "ShearWaveVelocity").DoubleValue);

            var generation = new ProfileGenerationSettingsServiceDefinition.ProfileGenerationSettingsService.ProfileGenerationSettingsServiceClient(channel);
            // A new project has not generated any realized profiles yet.
            Assert.False(generation.GetProperty(new GetPropertyRequest { ObjectId = id, PropertyName = "HasBeenGenerated" }).Value.BoolValue);

            settings.SetProperty(new SetPropertyRequest { ObjectId = id, PropertyName = "analysisMode", Value = new PropertyValue { EnumValue = "Nonlinear" } });
            // Setting only the analysis mode to Nonlinear must switch the solution type to time
            // domain.
            Assert.Equal("TimeDomain", settings.GetProperty(new GetPropertyRequest { ObjectId = id, PropertyName = "solutionType" }).Value.EnumValue);
            Assert.NotNull(Ok(new DampingFormulationServiceDefinition.DampingFormulationService.DampingFormulationServiceClient(channel)
                .GetSettings(new DampingFormulationServiceDefinition.GetSettingsRequest { ModelID = id })).Settings);

            Assert.NotEmpty(Ok(new SingleElementTestServiceDefinition.SingleElementTestService.SingleElementTestServiceClient(channel)
                .CreateElementTestLayer(new SingleElementTestServiceDefinition.CreateElementTestLayerRequest { ModelID = id, SourceLayerID = layerId })).ElementTestLayerID);

            var source = Path.Combine(dir, "motion.txt");
            // Writes 200 samples of a sine at 0.2 rad per step, about 6.4 cycles, so the peak
            // amplitude is reached. Invariant culture keeps '.' as the decimal separator.
            File.WriteAllLines(source, Enumerable.Range(0, 200).Select(i => (0.980665 * Math.Sin(i / 5.0)).ToString(System.Globalization.CultureInfo.InvariantCulture)));
            Ok(new MotionManagerServiceDefinition.MotionManagerService.MotionManagerServiceClient(channel).ConvertMotionText(new MotionManagerServiceDefinition.ConvertMotionTextRequest
            {
                SourceFilePath = source, MotionName = "Quake", OutputDirectory = motionDir, TimeStep = 0.01, HasTimeStep = true, AccelerationColumn = 1,
                Layout = MotionManagerServiceDefinition.MotionConvertLayout.AccelerationOnly,
                AccelerationUnit = MotionManagerServiceDefinition.MotionAccelerationUnit.Mps2,
                Delimiter = MotionManagerServiceDefinition.MotionConvertDelimiter.Space,
            }));
            // Read back in g: 0.980665 m/s² is 0.1 g.
            Assert.Equal(0.1, File.ReadLines(Path.Combine(motionDir, "Quake.txt")).Skip(1).Max(l => double.Parse(l.Split('\t')[1], System.Globalization.CultureInfo.InvariantCulture)), 3);
            // The refresh lets the project pick up the Quake.txt file just written into the motion
            // directory.
            var motions = new MotionServiceDefinition.MotionService.MotionServiceClient(channel);
            Ok(motions.RefreshMotionsList(new MotionServiceDefinition.RefreshMotionsListRequest { ModelID = id }));
            Ok(motions.SetMotionSelection(new MotionServiceDefinition.SetMotionSelectionRequest { ModelID = id, MotionNames = { "Quake" } }));
            // Single() also asserts that the converted file is the only motion in the folder.
            Assert.True(Ok(motions.ListMotions(new MotionServiceDefinition.ListMotionsRequest { ModelID = id })).Motions.Single().IsSelected);

            var json = Path.Combine(dir, "rslog.json");
            // The JSON holds only the fields the project listing needs.
            File.WriteAllText(json, """[{"project":{"id":"p1","title":"Site A","isMetric":true,"totalTestholes":1},"boreholes":[]}]""");
            Assert.Equal("Site A", Ok(new RSLogServiceDefinition.RSLogService.RSLogServiceClient(channel).ListProjects(new RSLogServiceDefinition.ListProjectsRequest
            {
                Source = new RSLogServiceDefinition.RSLogSource { File = new RSLogServiceDefinition.FileSource { JsonFilePath = json } },
            })).Projects.Single().Name);

            var model = new ModelServiceDefinition.ModelService.ModelServiceClient(channel);
            // Saving inside the temp folder means the recursive delete also removes the file and
            // anything the compute writes next to it.
            Ok(model.SaveAs(new ModelServiceDefinition.SaveAsRequest { ModelID = id, FilePath = Path.Combine(dir, "site.rsseismicfile") }));
            Ok(model.RunCompute(new ModelServiceDefinition.RunComputeRequest { ModelID = id }));
            var entry = Ok(new ResultsServiceDefinition.ResultsService.ResultsServiceClient(channel)
                .ListResultDatabases(new ResultsServiceDefinition.ListResultDatabasesRequest { ModelID = id, OnlyExisting = true })).Entries.Single();
            Assert.Equal("Quake", entry.MotionName);
            Assert.True(File.Exists(entry.ResultDatabasePath));
            Ok(model.Close(new ModelServiceDefinition.CloseRequest { ModelID = id }));

            // An unknown model id is reported as an RpcException with status InvalidArgument, not
            // as a Success=false reply.
            var refused = Assert.Throws<RpcException>(() => profiles.ListProfiles(new ProfileServiceDefinition.ListProfilesRequest { ModelID = "no-such-project" }));
            Assert.Equal((StatusCode.InvalidArgument, "Object not found"), (refused.StatusCode, refused.Status.Detail));
        }
        finally
        {
            // The channel shuts down before the server stops, then the registrations are removed
            // so later tests get no stale replies.
            channel.ShutdownAsync().Wait();
            server.StopServer();
            WeakReferenceMessenger.Default.UnregisterAll(host);
            WeakReferenceMessenger.Default.UnregisterAll(handler);
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void ParallelFlowsInsideAScriptingScopeEachSeeTheProjectTheyEntered()
    {
        // Only the preferences reply is registered; no server is started, because the scope is
        // entered directly.
        var dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
        var host = new object();
        WeakReferenceMessenger.Default.Register<PreferencesRequestMessage<DeepSoilPreferences>>(host, (r, m) => m.Reply(new DeepSoilPreferences(null) { motionDirectories = { dir } }));
        var projects = new List<Project>();
        try
        {
            for (int i = 0; i < 3; i++)
                projects.Add(new Project(new DeepSoilFile.Model(), false));
            // The outer scope holds the first project while the two children each enter one of the
            // other two.
            using (ScriptingRequestContext.Enter(projects[0]))
            {
                // Both children are inside their scopes before either reads, and both have read before either leaves.
                using var barrier = new Barrier(2);
                // Each Task.Run child enters its own project. The tasks are materialized with
                // ToArray so both start before the assertions block on their results.
                var children = projects.Skip(1).Select(p => Task.Run(() =>
                {
                    using (ScriptingRequestContext.Enter(p))
                    {
                        barrier.SignalAndWait();
                        var seen = ScriptingRequestContext.CurrentProject;
                        barrier.SignalAndWait();
                        return seen;
                    }
                })).ToArray();

                // Result blocks until both children finish. Each child must have read its own
                // project, neither the parent's nor its sibling's.
                Assert.Equal(projects.Skip(1), children.Select(t => t.Result));
                // The children's scopes must not change what the parent flow sees.
                Assert.Same(projects[0], ScriptingRequestContext.CurrentProject);
            }
            // Leaving the outermost scope clears the current project.
            Assert.Null(ScriptingRequestContext.CurrentProject);
        }
        finally
        {
            // Each project unregisters its own messenger handlers.
            foreach (var p in projects)
                p.Unregister();
            WeakReferenceMessenger.Default.UnregisterAll(host);
            Directory.Delete(dir, true);
        }
    }
}
