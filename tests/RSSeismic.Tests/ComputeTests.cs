using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using DeepSoilProject;
using DeepSoilProject.Calculators;
using DeepSoilProject.Results;
using DeepSoilProject.ViewModels;
using DeepSoilProject.ViewModels.Motions;
using LORRAVIA.CommonCode;

namespace RSSeismic.Tests;

/// <summary>
/// Compute through the engine stand-in: the Compute command dispatches its tasks to the host,
/// which runs them as App does (ComputeBatchRunner), and the results are read back as the results
/// view reads them.
/// </summary>
[Collection("Messenger")]
public class ComputeTests : IDisposable
{
    readonly string dir = Path.Combine(Path.GetTempPath(), "ComputeTests" + Guid.NewGuid().ToString("N"));
    readonly DeepSoilPreferences preferences = new(null);
    readonly ModelCompatibilityHandler handler;
    readonly List<object> notices = new();
    // Views made by a test listen on the messenger until it lets them go.
    readonly List<object> views = new();
    Func<bool> cancel = () => false;
    Project? project;

    class ActiveView(Project project) : IActiveOpViewRetriever
    {
        public IDocumentViewModel ActiveDocumentView { get; } = new DocumentViewModel(project, "Results", "");
        public IOperationManager OperationManager => project.operationManager;
    }

    public ComputeTests()
    {
        var motions = Directory.CreateDirectory(Path.Combine(dir, "motions")).FullName;
        // 0.25 g pulse train at 2.5 Hz under a smooth envelope.
        var accel = Enumerable.Range(0, 1000).Select(i => 0.25 * Math.Sin(2 * Math.PI * 2.5 * i * 0.01) * Math.Sin(Math.PI * i / 1000)).ToList();
        File.WriteAllLines(Path.Combine(motions, "Pulse.txt"), accel.Select((a, i) => FormattableString.Invariant($"{i * 0.01} {a}")).Prepend("1000 0.01"));
        preferences.motionDirectories = [motions];
        var messenger = WeakReferenceMessenger.Default;
        messenger.Register<ComputeTests, PreferencesRequestMessage<DeepSoilPreferences>>(this, (r, m) => m.Reply(r.preferences));
        handler = new ModelCompatibilityHandler();
        // The workspace's part: answer for the active project.
        messenger.Register<ComputeTests, ActiveProjectRequestMessage>(this, (r, m) => m.Reply(r.project));
        messenger.Register<ComputeTests, ProjectSettingsRequestMessage>(this, (r, m) => m.Reply(r.project!.projectSettings));
        messenger.Register<ComputeTests, AnalysisComputedMessage>(this, (r, m) => r.notices.Add(m));
        messenger.Register<ComputeTests, AnalysisFailedMessage>(this, (r, m) => r.notices.Add(m));
        messenger.Register<ComputeTests, AnalysisCancelledMessage>(this, (r, m) => r.notices.Add(m));
        // The host's part (App.LaunchComputeWindow): run the tasks and say how the run ended.
        messenger.Register<ComputeTests, LaunchComputeWindowMessage>(this, (r, m) =>
        {
            var result = ComputeBatchRunner.Run(m.ComputeActions, new ComputeBatchRunnerOptions { IsCancellationRequested = r.cancel });
            if (result.WasCancelled) messenger.Send(new AnalysisCancelledMessage());
            else if (result.AtLeastOneSuccess) messenger.Send(new AnalysisComputedMessage());
            else messenger.Send(new AnalysisFailedMessage(result.ErrorTracker.GetSummary("Compute failed:")));
        });
    }

    public void Dispose()
    {
        project?.Unregister();
        WeakReferenceMessenger.Default.UnregisterAll(this);
        WeakReferenceMessenger.Default.UnregisterAll(handler);
        views.ForEach(WeakReferenceMessenger.Default.UnregisterAll);
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Saves a project of three soft layers over elastic rock (frequency domain, equivalent linear
    /// by default), opens it again as the workspace does and selects its one motion.
    /// </summary>
    Project SavedProject(eSolverType solver = eSolverType.LumpedMassModel)
    {
        var first = new Project(new Model(), false);
        var profile = ((ProfileVM)first.activeProfile).model;
        profile.soilLayers = new[] { (5.0, 150.0), (10.0, 200.0), (15.0, 300.0) }.Select((x, i) =>
        {
            var layer = first.DefaultDataFactory.GetDefault<SoilLayer>();
            (layer.Name, layer.Thickness, layer.ShearWaveVelocity, layer.PWaveVelocity, layer.UnitWeight, layer.DMin) = ($"Layer {i + 1}", x.Item1, x.Item2, 2 * x.Item2, 18, 2);
            (layer.soilModel, layer.ReferenceStrain, layer.Beta, layer.S) = (eSoilModel.MKZ, 0.05, 1, 0.9);
            return layer;
        }).ToList();
        var rock = profile.bedrockLayer;
        (rock.ElasticHalfSpace, rock.ShearWaveVelocity, rock.PWaveVelocity, rock.UnitWeight, rock.DampingRatio) = (true, 760, 1500, 22, 2);
        first.settings.solverType = solver;
        // The finite element solver runs in the time domain (equivalent linear: elastic elements).
        if (solver == eSolverType.FiniteElementMethod)
            first.settings.solutionType = eSolutionType.TimeDomain;
        var path = Path.Combine(dir, "Site.rsseismicfile");
        first.SaveFileToPath(path);
        first.Unregister();

        project = new Project(handler.LoadFileModel(path), true, path);
        project.motionProvider.motionList.Single().isSelected = true;
        return project;
    }

    void Compute(Project p) => new ProjectCommands(new ActiveView(p), null).ComputeCommand.Execute(null);

    (IMotion Motion, List<ISelectableLayer> Layers, IndividualProfileResultsProvider Results) ReadResults(Project p)
    {
        var motion = p.DeepSoilEngine.motionList.Single();
        var layers = p.activeProfile.soilLayers.Select(x => (ISelectableLayer)new SelectableLayerVM(x)).ToList();
        var errors = new ResultsErrorTracker();
        var results = ResultsViewVM.GetProfileResults(p.activeProfile, p.DeepSoilEngine.motionList, layers, p.projectSettings, p.DeepSoilEngine,
            p.ProfileResultDirectoryProvider, new DatabaseResultReader(), new FEMResultReader(), errors);
        Assert.False(errors.HasErrors, errors.GetSummary(""));
        return (motion, layers, results);
    }

    [Fact]
    public void FrequencyDomainRunGivesTimeHistorySpectrumProfilesAndConvergenceThenClears()
    {
        var p = SavedProject();
        Compute(p);
        Assert.IsType<AnalysisComputedMessage>(Assert.Single(notices));

        var (motion, layers, results) = ReadResults(p);
        var surface = results.GetAccelerationData(motion, layers[0]);
        Assert.Equal(1000, surface.Count);
        double inputPga = ((MotionVM)motion).PGA, surfacePga = surface.Max(x => Math.Abs(x.Value));
        // Soft layers over stiff rock amplify the motion.
        Assert.InRange(surfacePga / inputPga, 1.2, 5);
        Assert.Equal(61, results.GetRSData(motion, layers[0]).Count);
        var pga = results.GetPGAData(motion);
        Assert.Equal(new[] { 0.0, 5, 15 }, pga.Select(x => x.Argument));
        Assert.Equal(surfacePga, pga[0].Value, 6);
        Assert.Equal(3, results.GetMaxStrainData(motion).Count(x => x.Value > 0));
        // Equivalent-linear passes settle: the last two give the same strains.
        var convergence = results.GetStrainConvergenceData(motion);
        Assert.True(convergence.Count > 1);
        Assert.Equal(convergence[^2], convergence[^1], (a, b) => Math.Abs(a - b) < 1e-3 * b);

        Assert.True(p.TryGetComputeWorkingDirectory(out var working) && Directory.Exists(working));
        new ProjectCommands(new ActiveView(p), null).ClearResultsCommand.Execute(null);
        Assert.False(Directory.Exists(working));
    }

    [Fact]
    public void FiniteElementRunGivesResults()
    {
        var p = SavedProject(eSolverType.FiniteElementMethod);
        Compute(p);
        Assert.True(Assert.Single(notices) is AnalysisComputedMessage, (notices[0] as AnalysisFailedMessage)?.ErrorMessage);

        var (motion, layers, results) = ReadResults(p);
        var surface = results.GetAccelerationData(motion, layers[0]);
        Assert.Equal(1000, surface.Count);
        Assert.InRange(surface.Max(x => Math.Abs(x.Value)) / ((MotionVM)motion).PGA, 1.2, 5);
        Assert.Equal(3, results.GetPGAData(motion).Count);
        Assert.NotEmpty(results.GetRSData(motion, layers[2]));
    }

    [Fact]
    public void ResultsViewOffersTopOfRockExactlyWhenTheEngineIsToldToWriteIt()
    {
        var p = SavedProject();
        p.settings.bedrockOutputDeconvolution = true;
        var view = new ResultsViewVM(p.projectSettings, p.units, p, p.motionProvider, p.ProfileResultDirectoryProvider);
        views.Add(view);
        foreach (var output in new[] { eLayerOutputSetting.ALL_LAYERS, eLayerOutputSetting.SURFACE_ONLY })
        {
            p.settings.layerOutputSetting = output;
            var written = new AnalysisControl(p.settings, p.dampingSettings, p.activeProfile, p.motionProvider.motionList.Single(), p.units).outputTopOfRock;
            Assert.Equal(output == eLayerOutputSetting.ALL_LAYERS, written);
            Assert.Equal(written, view.layerList.Any(l => l.Layer is IBedrockLayer));
        }
    }

    [Fact]
    public void DampingPlotGivesTransferFunctionPeakingAtSiteFrequencyAndSpectrum()
    {
        var p = SavedProject();
        var motion = p.motionProvider.motionList.Single();
        // As App builds the damping definition view.
        var view = new DampingDefinitionViewVM(p.units, p.motionProvider, p.dampingSettings, p.settings, p.DeepSoilEngine, p.activeProfile);
        views.Add(view);
        var calculator = view.DampingCalculator;
        Assert.True(calculator.TryPlotDomainSolution(false, true, motion, out var transfer, out var spectrum, out var error), error);

        // The peak sits at the site frequency; stiffening with depth puts it a little above the
        // travel-time estimate 1 / (4 sum H/Vs).
        var peak = transfer.MaxBy(x => x.y);
        Assert.InRange(peak.x / ((ProfileVM)p.activeProfile).naturalFrequency, 1, 1.3);
        Assert.True(peak.y > 2);
        Assert.Equal(61, spectrum.Count);
        Assert.All(spectrum, x => Assert.True(x.y > 0));

        // A stiff layer added below and the profiles saved as the properties view saves them:
        // the view follows the project's new profile, whose site frequency is lower.
        var edited = new Profile(((ProfileVM)p.activeProfile).model);
        var layer = p.DefaultDataFactory.GetDefault<SoilLayer>();
        (layer.Name, layer.Thickness, layer.ShearWaveVelocity, layer.PWaveVelocity, layer.UnitWeight, layer.DMin) = ("Layer 4", 5, 500, 1000, 18, 2);
        edited.soilLayers = edited.soilLayers.Append(layer).ToList();
        WeakReferenceMessenger.Default.Send(new ProfilesChangedMessage(new List<Profile> { edited }, this));
        Assert.True(calculator.TryPlotDomainSolution(false, true, motion, out transfer, out _, out error), error);
        Assert.True(transfer.MaxBy(x => x.y).x < peak.x);
        view.dampingDataGridVM.SetRecommendFreqCommand.Execute(null);
        Assert.Equal(p.activeProfile.naturalFrequency, view.dampingDataGridVM.DampingEntries[0].Value, 9);
    }

    [Fact]
    public void RunWithoutEngineCannotStartAndCancelledRunReportsCancelled()
    {
        var p = SavedProject();
        var engine = Path.Combine(AppContext.BaseDirectory, Project._engineExecutableName);
        File.Move(engine, engine + ".away");
        try
        {
            Compute(p);
        }
        catch (FileNotFoundException)
        {
            // The error box that follows the failure notice needs WPF, which is not loaded here.
        }
        finally
        {
            File.Move(engine + ".away", engine);
        }
        Assert.StartsWith("Compute could not start", Assert.IsType<AnalysisFailedMessage>(Assert.Single(notices)).ErrorMessage);

        notices.Clear();
        cancel = () => true;
        Compute(p);
        Assert.IsType<AnalysisCancelledMessage>(Assert.Single(notices));
    }

    [Fact]
    public void FixedStepControlTurnsTheFlexibleOnlyBoxOffAtOnce()
    {
        project = new Project(new Model(), false);
        project.settings.solutionType = eSolutionType.TimeDomain;
        WeakReferenceMessenger.Default.Register<ComputeTests, HelpPageRetrieverRequestMessage>(this, (r, m) => m.Reply(null!));
        // As App opens the compute view.
        var options = new ComputeViewVM(project).computeOptionsVM;
        views.Add(options);
        options.isFlexible = true;
        Assert.True(options.isFlexibleEnabled);
        var raised = new List<string?>();
        options.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
        // The max strain increment box is enabled through isFlexibleEnabled.
        options.isFixed = true;
        Assert.False(options.isFlexibleEnabled);
        Assert.Contains(nameof(options.isFlexibleEnabled), raised);
    }

    [Fact]
    public void TimeDomainCalculatorOnRigidRockGivesTheSurfaceMotion()
    {
        var p = SavedProject();
        ((ProfileVM)p.activeProfile).model.bedrockLayer.ElasticHalfSpace = false;
        (p.settings.analysisMode, p.settings.solutionType, p.settings.stepControl, p.settings.numSubIncrements) = (eAnalysisMode.Linear, eSolutionType.TimeDomain, eStepControl.FIXED, 2);
        var motion = p.motionProvider.motionList.Single();
        var input = motion.accelerationData.ToArray();
        double pga = input.Max(Math.Abs);
        double[] Surface(TimeDomainCalculator calculator)
        {
            calculator.TimeAnalysis();
            return p.activeProfile.soilLayers[0].output.acceleration.ToArray();
        }

        // Ten times stiffer, the column's site frequency is far above the 2.5 Hz pulse, so it moves with the rock.
        foreach (var layer in p.activeProfile.soilLayers)
            layer.ShearWaveVelocity *= 10;
        Assert.All(Surface(new(p, motion, p.projectSettings, p.units)).Zip(input), x => Assert.Equal(x.Second, x.First, 0.03 * pga));

        // As saved, sub-increments interpolated by zero-padding the spectrum give the motion of linear ones.
        foreach (var layer in p.activeProfile.soilLayers)
            layer.ShearWaveVelocity /= 10;
        var linear = Surface(new(p, motion, p.projectSettings, p.units));
        p.settings.timeHistoryInterpolationMethod = eTimeHistoryInterpolationMethod.ZERO_PADDED;
        Assert.All(Surface(new(p, motion, p.projectSettings, p.units)).Zip(linear), x => Assert.Equal(x.Second, x.First, 0.01 * pga));

        // Asked to redo, the run leaves the densified motion, at half the step, to be run again with
        // one linear increment per point; that run gives the same motion at the record's points.
        var redo = new TimeDomainCalculator(p, motion, p.projectSettings, p.units) { ZeroPaddedRedo = true };
        Surface(redo);
        Assert.Equal((0.005, 1999, eTimeHistoryInterpolationMethod.LINEAR), (motion.timeStep, motion.numPoints, p.settings.timeHistoryInterpolationMethod));
        Assert.All(input.Select((a, i) => (a, i, point: motion.seismicData[2 * i])), x =>
        {
            Assert.Equal(x.a, x.point.Acceleration, 1e-6);
            Assert.Equal(x.i * 0.01, x.point.Time, 1e-9);
        });
        var fine = Surface(redo);
        Assert.All(linear.Select((a, i) => (a, fine[2 * i])), x => Assert.Equal(x.a, x.Item2, 0.01 * pga));
    }
}
