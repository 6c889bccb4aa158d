/*
 * Tests of the soil profile editors, reference and fitted curves, realized profiles, damping, the
 * element test, project settings and the borehole-log import, run without a UI. The constructor
 * registers messenger replies in place of the host and then builds a fresh Project; xUnit creates
 * one instance per test and calls Dispose after it. Three small classes stand in for UI services:
 * one builds empty property grids, one records error text and answers every dialog negatively, and
 * one runs long actions inline. Results are checked against hand-worked values, closed-form
 * formulas or traced depths.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using DeepSoilProject;
using DeepSoilProject.Calculators;
using DeepSoilProject.Helpers;
using DeepSoilProject.ViewModels;
using LORRAVIA.CommonCode;
using QuasaLia;

namespace RSSeismic.Tests;

/// <summary>
/// Profile editing, reference curves and fitting, realized profiles, damping, the single element test and
/// project settings, through the view models and calculators the program uses, with the replies App and the
/// workspace register.
/// </summary>
[Collection("Messenger")]
public class SoilProfileTests : IDisposable
{
    /// <summary>
    /// Collects error-box messages so tests can assert on the exact text shown.
    /// </summary>
    readonly Dialogs dialogs = new();
    readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
    readonly Project project;

    public SoilProfileTests()
    {
        var preferences = new DeepSoilPreferences(null) { motionDirectories = { dir } };
        // Each reply is registered on this instance, so one UnregisterAll in Dispose removes them
        // all.
        WeakReferenceMessenger.Default.Register<PreferencesRequestMessage<DeepSoilPreferences>>(this, (r, m) => m.Reply(preferences));
        WeakReferenceMessenger.Default.Register<DialogLauncherRequestMessage>(this, (r, m) => m.Reply(dialogs));
        WeakReferenceMessenger.Default.Register<IQuasaLiaGeneratorRequestMessage>(this, (r, m) => m.Reply(new Grid()));
        WeakReferenceMessenger.Default.Register<HelpPageRetrieverRequestMessage>(this, (r, m) => m.Reply(null));
        // Long actions run inline on the test thread, so generation and fitting finish before the
        // next line.
        WeakReferenceMessenger.Default.Register<AutoProfileGenerationActionHandlerRequestMessage>(this, (r, m) => m.Reply(new Worker()));
        // The project is created after the replies above are registered and before the replies
        // that need it below.
        project = new Project(new Model(), false);
        // As the workspace answers for its active project.
        WeakReferenceMessenger.Default.Register<ActiveProjectRequestMessage>(this, (r, m) => m.Reply(project));
        WeakReferenceMessenger.Default.Register<ProjectSettingsRequestMessage>(this, (r, m) => m.Reply(project.projectSettings));
        WeakReferenceMessenger.Default.Register<DefaultsProviderRequestMessage>(this, (r, m) => m.Reply(project.DefaultDataFactory));
    }

    public void Dispose()
    {
        // The project's own handlers go first, then the fixture's replies, then the temp folder.
        project.Unregister();
        WeakReferenceMessenger.Default.UnregisterAll(this);
        Directory.Delete(dir, true);
    }

    // Host roles App fills with WPF classes: the property grid generator, the dialog launcher, the progress window.
    class Grid : IQuasaLiaGenerator
    {
        public IQuasaLiaSubDialogLauncher launcher { get; private set; }
        public IQuasaLia Property { get; private set; }
        public Action regenerationAction { get; private set; }
        public Func<IHaveThemeIconLookup, object?> dialogImageSourceRetriever { get; set; }
        public void SetupGenerator(IQuasaLia property, IQuasaLiaSubDialogLauncher launcher, Action regenerationAction) =>
            (Property, this.launcher, this.regenerationAction) = (property, launcher, regenerationAction);
        public ObservableCollection<IDataGridDisplayProperty> GenerateDataGrid() => new();
    }

    class Dialogs : IDialogLauncher
    {
        public List<string> Errors = new();
        public IHelpPageRetriever helpPageRetriever => null;
        public void ShowDialog(DialogViewModelBase vm, bool waitForClose = true, bool performValidation = false) { }
        public void ShowGroupedProperties(IEnumerable<DialogViewModelBase> viewModels, GroupedPropertyWindowVM vm, bool waitForClose = true, bool performValidation = false) { }
        /// <summary>
        /// Only the message is kept, not the title.
        /// </summary>
        public void ShowErrorMessageBox(string title, string message) => Errors.Add(message);
        public bool ShowOkCancelErrorMessageBox(string title, string message) => false;
        /// <summary>
        /// Every yes/no question is answered "no" and never cancelled.
        /// </summary>
        public bool ShowYesNoMessageBox(string title, string message, out bool wasCanceled, bool includeCancel = false) => wasCanceled = false;
        /// <summary>
        /// The null assignment makes the comparison false, so every file dialog reports that
        /// nothing was chosen.
        /// </summary>
        public bool ShowOpenFileDialog(out IList<string> filenames, string filterString, bool multiSelect = false, string initialDir = "") => (filenames = null) != null;
        public bool ShowSaveFileDialog(string defaultFilename, string filterString, out string fileName, string initialDir = "") => (fileName = null) != null;
        public bool ShowPickFolderDialog(out string folderPath, string initialDir = "") => (folderPath = null) != null;
    }

    class Worker : ILongActionHandler
    {
        public void SetupLongAction(string action_title, bool is_finite, bool can_cancel, CancelEventHandler on_cancel = null) { }
        /// <summary>
        /// Runs the work synchronously with a fresh args object and returns whatever the work put
        /// in Result.
        /// </summary>
        public object DoLongAction(DoWorkEventHandler DoWork, object arg) { var e = new DoWorkEventArgs(arg); DoWork(null, e); return e.Result; }
        /// <summary>
        /// Runs each pair in order, pairing each handler with the argument at the same index.
        /// </summary>
        public object[] DoLongActionsBulk(DoWorkEventHandler[] DoWorks, object[] args) => DoWorks.Select((w, i) => DoLongAction(w, args[i])).ToArray();
        public bool DoLongActionModeless(DoWorkEventHandler DoWork, object arg, EventHandler<RunWorkerCompletedEventArgs> OnComplete)
        {
            // The completion handler runs at once with the result, no error and not cancelled.
            OnComplete(null, new RunWorkerCompletedEventArgs(DoLongAction(DoWork, arg), null, false));
            return true;
        }
        /// <summary>
        /// Runs the delegate on the calling thread and always reports success.
        /// </summary>
        public bool ExecOnGUI(Delegate fn) { fn.DynamicInvoke(); return true; }
        public void KeepAlive(long refresh_interval = 1000) { }
    }

    static void SetLayer(ISoilLayer layer, double thickness, double unitWeight, double velocity)
    {
        // The order is thickness, then unit weight, then velocity, matching the arguments.
        layer.Thickness = thickness;
        layer.UnitWeight = unitWeight;
        layer.ShearWaveVelocity = velocity;
    }

    [Fact]
    public void ProfilesMessageWithNoProfilesLeavesTheProjectAndItsProfilesViewAsTheyAre()
    {
        // The view is created only so its handlers exist when the broadcast arrives.
        var view = new ProfilesViewVM(project.profileList, project.units, project.projectSettings, project, project.DefaultDataFactory);
        var profile = project.activeProfile;
        // Views that earlier tests left would hear the broadcast and its settings message too.
        GC.Collect();
        GC.WaitForPendingFinalizers();

        // As scripting sends it, with the project as sender.
        WeakReferenceMessenger.Default.Send(new ProfilesChangedMessage(new List<Profile>(), project));

        // An empty list sent by the project must not clear its profiles: the one profile stays,
        // still active and still shown.
        Assert.Same(profile, Assert.Single(project.profileList));
        Assert.Same(profile, project.activeProfile);
        Assert.Same(profile, Assert.Single(view.soilProfiles));
    }

    [Fact]
    public void ThreeLayerProfileEditedByInsertMoveAndDeleteKeepsDepthsConsistent()
    {
        var view = new ProfilesViewVM(project.profileList, project.units, project.projectSettings, project, project.DefaultDataFactory);
        var editor = view.SoilLayersThicknessUCVM;
        var layers = editor.internalSoilLayers;
        // A new profile starts with one layer, so two inserts before bedrock give three.
        editor.InsertLayerBefore(editor.bedrockLayer);
        editor.InsertLayerBefore(editor.bedrockLayer);
        Assert.Equal(new[] { "Layer 1", "Layer 2", "Layer 3" }, layers.Select(x => x.Name));
        SetLayer(layers[0], 2, 18, 150);
        SetLayer(layers[1], 3, 19, 250);
        SetLayer(layers[2], 5, 20, 400);
        editor.applyWaterTable = true;
        editor.waterTableLayer = layers[1];

        // Stack before the insert: 2, 3 and 5 m, with the water table at the top of the 3 m layer.
        // After it: 2, 4, 3 and 5 m.
        var inserted = editor.InsertLayerAfter(layers[0]);
        SetLayer(inserted, 4, 18.5, 200);
        // Move the new layer to the bottom, as the scripting move does, then delete the original top layer.
        var list = (ObservableCollection<ISoilLayer>)layers;
        // Moving index 1 to 3 gives 2, 3, 5 and 4 m. The 3 m layer is then at index 1 and is still
        // the water table layer.
        list.Move(1, 3);
        var water = layers[1];
        // Removing the top 2 m layer leaves 3, 5 and 4 m, 12 m in all, with the water table layer
        // now on top at depth 0.
        editor.RemoveLayer(layers[0]);

        Assert.Equal(new[] { 3d, 5d, 4d }, layers.Select(x => x.Thickness));
        Assert.Equal(new[] { 1, 2, 3 }, layers.Select(x => x.Index1Based));
        Assert.Same(water, editor.waterTableLayer);
        Assert.Equal(0d, editor.waterTableLineVM.Value);
        Assert.Equal(12d, editor.TotalSoilThickness);
        // With 12 m of soil, the bedrock thickness the editor reports is 1.2.
        Assert.Equal(1.2, editor.BedrockThickness, 9);
        Assert.True(layers.All(x => x.isBelowGroundwater));
        // Mid-depth effective stress follows the new order: 1.5 m and 5.5 m and 10 m, all under water.
        SoilLayerHelpers.CalculateAllEffectiveStress(layers, project.units);
        var w = project.units.WaterWeight;
        Assert.Equal(1.5 * (19 - w), layers[0].EffectiveVerticalStress, 6);
        Assert.Equal(3 * (19 - w) + 2.5 * (20 - w), layers[1].EffectiveVerticalStress, 6);
        Assert.Equal(3 * (19 - w) + 5 * (20 - w) + 2 * (18.5 - w), layers[2].EffectiveVerticalStress, 6);
        // The profile model built from the view must carry the edited order of thicknesses.
        Assert.Equal(layers.Select(x => x.Thickness), view.GetProfileModels()[0].soilLayers.Select(x => x.Thickness));

        // A copy of the edited profile keeps its layers.
        view.CreatProfileCommands[1].Command.Execute(null);
        Assert.Equal("Profile 2", view.SelectedSoilProfile.Name);
        Assert.Equal(new[] { 3d, 5d, 4d }, view.SelectedSoilProfile.soilLayers.Select(x => x.Thickness));
    }

    [Fact]
    public void WaterTableTurnedOffAndOnAgainStaysOnTheChosenLayer()
    {
        var editor = new ProfilesViewVM(project.profileList, project.units, project.projectSettings, project, project.DefaultDataFactory).SoilLayersThicknessUCVM;
        var layers = editor.internalSoilLayers;
        editor.InsertLayerBefore(editor.bedrockLayer);
        editor.InsertLayerBefore(editor.bedrockLayer);
        editor.applyWaterTable = true;
        editor.waterTableLayer = layers[1];
        // Turning the water table off and on must not reset the chosen layer. Only layers from the
        // second one down stay under water.
        editor.applyWaterTable = false;
        editor.applyWaterTable = true;
        Assert.Same(layers[1], editor.waterTableLayer);
        Assert.Equal(new[] { false, true, true }, layers.Select(x => x.isBelowGroundwater));
    }

    // Darendeli (2001) by hand: reference strain, G/Gmax, minimum and Masing damping for a mean stress ratio p.
    static (double ggmax, double damping) Darendeli(double strain, double sigmaV_kPa, double pi, double ocr, double k0, double n, double f)
    {
        // p is the mean effective stress, from the vertical stress and K0, over atmospheric
        // pressure in kPa.
        var p = sigmaV_kPa * (1 + 2 * k0) / 3 / 101.325;
        var gr = (0.0352 + 0.0010 * pi * Math.Pow(ocr, 0.3246)) * Math.Pow(p, 0.3483);
        var ggmax = 1 / (1 + Math.Pow(strain / gr, 0.919));
        var dmin = (0.8005 + 0.0129 * pi * Math.Pow(ocr, -0.1069)) * Math.Pow(p, -0.2889) * (1 + 0.2919 * Math.Log(f));
        // dm1 is the Masing damping, in percent, of a hyperbolic curve with curvature 1 at this
        // strain. The next lines adjust it for curvature 0.919 with a cubic in dm1.
        var dm1 = 100 / Math.PI * (4 * (strain - gr * Math.Log((strain + gr) / gr)) / (strain * strain / (strain + gr)) - 2);
        var a = 0.919;
        var dm = (-1.1143 * a * a + 1.8618 * a + 0.2523) * dm1 + (0.0805 * a * a - 0.0710 * a - 0.0095) * dm1 * dm1 + (-0.0005 * a * a + 0.0002 * a + 0.0003) * Math.Pow(dm1, 3);
        // The Masing damping is scaled by the cycle-count term and (G/Gmax)^0.1, then the
        // small-strain minimum is added.
        return (ggmax, (0.6329 - 0.0057 * Math.Log(n)) * Math.Pow(ggmax, 0.1) * dm + dmin);
    }

    SoilLayerVM NewLayer(eSoilModel model, double effectiveStress)
    {
        // The layer belongs to no profile; an empty list and a null profile are passed in. Gmax
        // comes from 200 m/s and 19.
        var layer = (SoilLayerVM)project.CreateNewSoilLayer(new List<ISoilLayer>(), null);
        layer.soilModel = model;
        SetLayer(layer, 4, 19, 200);
        layer.ShearModulus = SoilLayerHelpers.CalculateShearModulus(200, 19, project.units.Gravity);
        layer.EffectiveVerticalStress = effectiveStress;
        return layer;
    }

    static void DarendeliClay(ReferenceCurveCalculatorUCVM calculator)
    {
        calculator.SelectedSoilType = eSoilType.Clay;
        calculator.SelectedCurveProfile = eCurveModel.Darendeli_2001;
        // The curve object exists only after the model is chosen, so the parameters are set
        // afterwards. They match the Darendeli call in the theory below.
        var curve = (ReferenceCurveVM)calculator.GetCurveData();
        (curve.PI, curve.OCR, curve.Ko, curve.N, curve.Frequency) = (20, 1, 0.5, 10, 1);
    }

    [Theory]
    [InlineData(true, 100)]
    [InlineData(false, 100 / 0.0478802589803)]
    public void DarendeliReferenceCurveMatchesItsFormulaInMetricAndImperialUnits(bool metric, double effectiveStress)
    {
        project.units.isMetric = metric;
        var calculator = new ReferenceCurveCalculatorUCVM(NewLayer(eSoilModel.GQ_H, effectiveStress), project.DefaultDataFactory, project.units);
        DarendeliClay(calculator);

        var points = calculator.GetDynamicsData();
        // The curve is sampled at 13 strains, and its G/Gmax list must equal the dynamics points.
        Assert.Equal(13, points.Count);
        Assert.Equal(points.Select(x => x.Ggmax), calculator.GetCurveData().Ggmax);
        foreach (var point in points)
        {
            var (ggmax, damping) = Darendeli(point.Strain, 100, 20, 1, 0.5, 10, 1);
            // The tolerance is 1 % of the expected value, for both G/Gmax and damping.
            Assert.Equal(ggmax, point.Ggmax, ggmax * 0.01);
            Assert.Equal(damping, point.Damping, damping * 0.01);
        }
    }

    [Theory]
    [InlineData(eSoilModel.MKZ)]
    [InlineData(eSoilModel.Yee)]
    public void ModulusFitToTheDarendeliCurveReproducesIt(eSoilModel model)
    {
        // Masing is set before the fit, in the settings the fit reads.
        project.projectSettings.hystereticFormulation = HystereticFormulation.Masing;
        var layer = NewLayer(model, 100);
        var fitting = new CurveFittingUCVM(layer, 1, project.units, project.DefaultDataFactory);
        DarendeliClay(fitting.ReferenceCurveCalculator);
        fitting.FittingProcedureCalculator.SelectedProcedureProfile = eFittingProcedureModel.MRF;
        fitting.FittingProcedureCalculator.FitCommand.Execute(null);
        // Okay writes the fitted model's points and parameters onto the layer.
        fitting.OkayCommand.Execute(null);

        var reference = fitting.ReferenceCurveCalculator.GetDynamicsData();
        var fitted = layer.soilLayerDynamics;
        Assert.Equal(reference.Select(x => x.Strain), fitted.Select(x => x.Strain));
        for (int i = 0; i < reference.Count; i++)
            Assert.Equal(reference[i].Ggmax, fitted[i].Ggmax, 0.005);
        // The saved points are the fitted model's own backbone, 1 / (1 + β (γ/γr)^s) below γ1.
        var (beta, s) = model == eSoilModel.MKZ ? (layer.Beta, layer.S) : (1, layer.alpha);
        Assert.All(fitted.Where(x => x.Strain <= 1), x => Assert.Equal(1 / (1 + beta * Math.Pow(x.Strain / layer.ReferenceStrain, s)), x.Ggmax, 1e-6));
        Assert.Equal(eReductionFactorFormulation.None, layer.reductionFactorFormulation);
    }

    [Fact]
    public void CurveFittingOkayWithoutAFitKeepsTheChosenReferenceCurve()
    {
        var layer = NewLayer(eSoilModel.GQ_H, 100);
        var fitting = new CurveFittingUCVM(layer, 1, project.units, project.DefaultDataFactory);
        DarendeliClay(fitting.ReferenceCurveCalculator);
        // No fit is run; the reference curve settings alone must end up on the layer's model.
        fitting.OkayCommand.Execute(null);

        var curve = layer.model.ReferenceCurve;
        Assert.Equal((eCurveModel.Darendeli_2001, 20.0, 10.0), (curve.CurveModel, curve.PI, curve.N));
    }

    [Fact]
    public void FiveRealizedProfilesFromTheMeanProfileEachSpanItsDepth()
    {
        // Linear mode with automatic generation, so strata need only thickness, unit weight and
        // velocity.
        project.projectSettings.analysisMode = AnalysisMode.Linear;
        project.projectSettings.automaticProfileGeneration = true;
        var meanView = new MeanProfileViewVM(project.units, project.projectSettings, project, project.meanProfile, project.DefaultDataFactory);
        var strata = meanView.SoilLayersThicknessUCVM;
        strata.InsertLayerBefore(strata.bedrockLayer);
        // The layer editor of the mean profile adds strata too.
        var added = meanView.ActiveSoilLayerUCVM.InsertLayerBefore(strata.bedrockLayer);
        Assert.IsType<MeanProfileSoilLayerVM>(added);
        Assert.Equal(new[] { "Stratum 1", "Stratum 2", "Stratum 3" }, project.meanProfile.soilLayers.Select(x => x.Name));
        var layers = project.meanProfile.soilLayers;
        SetLayer(layers[0], 8, 18, 180);
        // The zero thickness is deliberate, to trigger the validation error below.
        SetLayer(layers[1], 0, 19, 300);
        SetLayer(layers[2], 20, 20, 500);
        foreach (var layer in layers)
            layer.soilModel = eSoilModel.Linear;

        var realized = new RealizedProfilesViewVM(project.profileList, project.units, project.projectSettings, project, project.meanProfile, project.DefaultDataFactory);
        var settings = realized.profileSettingsVM;
        (settings.numProfiles, settings.ThicknessRandomization, settings.VelocityRandomization, settings.MaximumFrequency) = (5, true, true, 10);
        realized.GenerateProfiles();
        Assert.Equal("Stratum 2 has invalid properties. Thickness must be greater than zero.", dialogs.Errors.Single().Split('\n')[1]);
        Assert.False(realized.HasBeenGenerated);

        // Strata of 8, 12 and 20 m span 40 m, the depth every realized profile must cover.
        layers[1].Thickness = 12;
        realized.GenerateProfiles();
        Assert.True(realized.HasBeenGenerated);
        Assert.Equal(5, realized.soilProfiles.Count);
        // The five realized profiles also make up the project's whole profile list.
        Assert.Equal(5, project.profileList.Count);
        foreach (var profile in realized.soilProfiles)
        {
            // A random boundary within 1 mm of a stratum interface leaves a sliver that generation drops.
            Assert.Equal(40, profile.soilLayers.Sum(x => x.Thickness), 0.002);
            Assert.True(profile.soilLayers.Count >= 3);
            Assert.All(profile.soilLayers, x => Assert.True(x.ShearWaveVelocity > 0));
        }
    }

    [Theory]
    [InlineData(Damping.eRayleighDampingType.Frequencies, new[] { 2.0 }, new[] { 2.0 })]
    [InlineData(Damping.eRayleighDampingType.Frequencies, new[] { 1.0, 5.0 }, new[] { 1.0, 5.0 })]
    [InlineData(Damping.eRayleighDampingType.Modes, new[] { 1.0, 2.0 }, new[] { 5.0, 15.0 })]
    public void RayleighDampingCurveEqualsTheTargetRatioAtItsFrequencies(Damping.eRayleighDampingType type, double[] targets, double[] frequencies)
    {
        var damping = project.dampingSettings;
        (damping.dampingMatrixType, damping.rayleighDampingType, damping.modeFreq1, damping.modeFreq2) =
            (Damping.eDampingMatrixType.RayleighDamping, type, targets[0], targets[^1]);
        // One target uses the one-frequency option; two targets use the two-frequency option.
        damping.modeFrequencyOption = targets.Length == 1 ? Damping.eModeFrequencyOption.One : Damping.eModeFrequencyOption.Two;
        // One 10 m layer at 200 m/s: fundamental period 4H/Vs = 0.2 s, so modes 1 and 2 are at 5 Hz and 15 Hz.
        var layers = new List<ISoilLayer> { NewLayer(eSoilModel.Linear, 100) };
        layers[0].Thickness = 10;
        var calculator = new DampingCalculator(project.DeepSoilEngine, damping, project.settings, project.units, null, project.activeProfile);

        var curve = calculator.PlotDampingCurve(layers);
        // At each target frequency, the plotted curve value is 1 to nine places.
        Assert.All(frequencies, f => Assert.Equal(1, curve.Single(x => Math.Abs(x.Item1 - f) < 1e-9).Item2, 9));
        // At the mean frequency, the curve falls below 1 only between two distinct targets. With
        // one target at 2 Hz, the mean is 2 Hz itself and the value is exactly 1.
        Assert.True(curve.Single(x => Math.Abs(x.Item1 - frequencies.Average()) < 1e-9).Item2 < 1 == targets.Length > 1);
    }

    [Fact]
    public void StrainControlledElementTestOfALinearBackboneGivesStressEqualToGTimesStrain()
    {
        var layer = NewLayer(eSoilModel.MKZ, 100);
        // β = 0 makes the backbone 1 / (1 + 0) = 1 everywhere, so the response stays linear.
        layer.Beta = 0;
        var test = new SingleElementTestUCVM(layer, 1, project.units, project.activeProfile.bedrockLayer);
        test.StrainPathData.DataSource.Clear();
        foreach (var (from, to, steps) in new[] { (0.0, 0.1, 10), (0.1, -0.1, 20), (-0.1, 0.05, 15) })
            test.StrainPathData.DataSource.Add(new StrainPathRecord { StartingStrain = from, EndingStrain = to, Increments = steps });
        test.ElementTestPlotCommand.Execute(null);

        var results = test.ElementTestResultData.DataSource;
        // 10 + 20 + 15 increments plus the starting point give 46 results.
        Assert.Equal(46, results.Count);
        var g = SoilLayerHelpers.CalculateShearModulus(200, 19, project.units.Gravity);
        // Strain is in percent, hence the division by 100; stress must equal G times the decimal
        // strain.
        Assert.All(results, x => Assert.Equal(g * x.Strain / 100, x.Stress, 1e-6 * g));
        // The largest stress comes at 0.1 %, which is G × 0.001.
        Assert.Equal(g * 0.001, results.Max(x => x.Stress), 1e-6 * g);
    }

    [Fact]
    public void ReloadingAfterAnInnerLoopRejoinsTheEarlierLoadingCurveAndEndsOnTheBackbone()
    {
        var layer = NewLayer(eSoilModel.MKZ, 100);
        (layer.Beta, layer.S, layer.ReferenceStrain, layer.ReferenceStress, layer.b) = (1, 0.9, 0.06, 100, 0);
        var test = new SingleElementTestUCVM(layer, 1, project.units, project.activeProfile.bedrockLayer);
        test.StrainPathData.DataSource.Clear();
        foreach (var (from, to) in new[] { (0.0, 0.1), (0.1, -0.1), (-0.1, 0.05), (0.05, -0.02), (-0.02, 0.1) })
            test.StrainPathData.DataSource.Add(new StrainPathRecord { StartingStrain = from, EndingStrain = to, Increments = 20 });
        test.ElementTestPlotCommand.Execute(null);

        // Masing: past 0.05 % the path follows the loading curve from -0.1 %, which closes the loop at the first peak.
        var results = test.ElementTestResultData.DataSource;
        // Five segments of 20 increments give 101 points. Point 20 is the first peak at 0.1 %, and
        // the last point returns to 0.1 %.
        Assert.Equal(results[20].Stress, results[^1].Stress, 1e-6 * results[20].Stress);
    }

    [Fact]
    public void ElementTestPorePressureFollowsTheVuceticDobryModelCycleByCycle()
    {
        var layer = NewLayer(eSoilModel.MKZ, 100);
        (layer.Beta, layer.S, layer.ReferenceStrain, layer.ReferenceStress, layer.b) = (1, 0.9, 0.06, 100, 0);
        layer.pwpModel = ePWPModel.Sand_Vucetic_Dobry;
        (layer.pwp_f, layer.pwp_p, layer.pwp_F, layer.pwp_s, layer.pwp_gamma_tvp, layer.MaxRu) = (1, 1, 0.73, 1, 0.02, 1);
        var test = new SingleElementTestUCVM(layer, 1, project.units, project.activeProfile.bedrockLayer);
        var path = test.StrainPathData.DataSource;
        path.Clear();
        // The first segment of 10 increments reaches 0.1 %. Each later pair of 20-increment
        // segments is one full cycle back to +0.1 %.
        path.Add(new StrainPathRecord { StartingStrain = 0, EndingStrain = 0.1, Increments = 10 });
        for (int i = 0; i < 10; i++)
            path.Add(new StrainPathRecord { StartingStrain = 0.1 - 0.2 * (i % 2), EndingStrain = -0.1 + 0.2 * (i % 2), Increments = 20 });
        test.ElementTestPlotCommand.Execute(null);

        // ru = f F N (γ - γtvp)^s / (1 + f F N (γ - γtvp)^s) after N cycles of 0.1 % strain.
        var results = test.ElementTestResultData.DataSource;
        foreach (var n in new[] { 1, 2, 5 })
        {
            var x = 0.73 * n * (0.1 - 0.02);
            // Index 10 + 40n is the +0.1 % peak after n cycles. For n = 1, x = 0.73 × 0.08 =
            // 0.0584, so ru is about 0.0552.
            Assert.Equal(x / (1 + x), results[10 + 40 * n].PWP_Ratio, 0.002);
        }
        // The final peak at 0.1 % carries less stress than the first one.
        Assert.True(results[^1].Stress < results[10].Stress);
    }

    [Fact]
    public void AnalysisTypeAndSolverChosenInProjectSettingsSetTheDomainAndEveryLayersSoilModel()
    {
        var view = new ProjectSettingsViewVM(project.projectSettings, project.units);
        // The settings view must be reported as the active document; this registration on the
        // fixture is removed in Dispose.
        WeakReferenceMessenger.Default.Register<ActiveDocumentViewRequestMessage>(this, (r, m) =>
            m.Reply(new DeepSoilDocumentViewModel(project, DeepSoilDocumentViewModel.PROJECTSETTINGS_VIEW_NAME, "") { ContentViewModel = view }));
        foreach (var profile in new[] { project.activeProfile, project.meanProfile })
            profile.soilLayers.Add(project.CreateNewSoilLayer(profile.soilLayers, profile));
        // The baseline is recorded before any edit, so the save compares against it.
        view.SaveInitialState();

        view.context.analysisMode = AnalysisMode.Nonlinear;
        view.context.soilModelDialog = soilModelDialogVM.MKZ;
        Assert.True(view.ValidateAndSave());
        Assert.Equal(SolutionType.TimeDomain, project.projectSettings.solutionType);
        Assert.Equal(eSoilModel.MKZ, project.activeProfile.soilLayers.Single().soilModel);
        Assert.Equal(eSoilModel.MKZ, project.meanProfile.soilLayers.Single().soilModel);

        view.context.analysisMode = AnalysisMode.EquivalentLinear;
        view.context.solverType = SolverType.FiniteElementMethod;
        // Edits in the view's context leave the project settings unchanged until ValidateAndSave
        // runs.
        Assert.Equal((AnalysisMode.Nonlinear, SolutionType.TimeDomain), (project.projectSettings.analysisMode, project.projectSettings.solutionType));
        Assert.True(view.ValidateAndSave());
        // Equivalent linear with the finite element solver sets the layers to GQ_H.
        Assert.Equal(eSoilModel.GQ_H, project.activeProfile.soilLayers.Single().soilModel);
    }

    [Fact]
    public void SwitchingToImperialUnitsInProjectSettingsChangesTheLayersUnits()
    {
        var view = new ProjectSettingsViewVM(project.projectSettings, project.units);
        var editor = new ProfilesViewVM(project.profileList, project.units, project.projectSettings, project, project.DefaultDataFactory).SoilLayersThicknessUCVM;
        var layer = editor.internalSoilLayers[0];
        SetLayer(layer, 10, 120, 600);
        // Only the unit selection changes; the project's units follow it.
        view.context.selectedUnits = DeepSoilUnitsVM.imperialUnits;

        Assert.False(project.settings.units.isMetric);
        Assert.Equal("Thickness (ft)", editor.thicknessColumnHeader);
        Assert.Equal(62.4, project.units.WaterWeight);
        // Gmax uses γ/g times Vs², with gravity converted to feet per second squared.
        Assert.Equal(120 / (9.8065 / 0.3048) * 600 * 600, SoilLayerHelpers.CalculateShearModulus(layer.ShearWaveVelocity, layer.UnitWeight, project.units.Gravity), 1e-3);
        // The stored numbers are not converted; 10 and 120 stay as entered.
        Assert.Equal((10d, 120d), (layer.Thickness, layer.UnitWeight));
    }

    [Fact]
    public void MeanProfileLayerOffersTheShearStrengthThatTheCheckAsksOfGqhAndYee()
    {
        project.projectSettings.analysisMode = AnalysisMode.Nonlinear;
        var layer = (MeanProfileSoilLayerVM)project.CreateNewSoilLayer(project.meanProfile.soilLayers, project.meanProfile);
        project.meanProfile.soilLayers.Add(layer);
        SetLayer(layer, 10, 18, 200);
        foreach (var model in new[] { eSoilModel.GQ_H, eSoilModel.Yee })
        {
            layer.soilModel = model;
            // Under nonlinear analysis, GQ_H and Yee both need a shear strength above zero. The
            // new layer fails the check with exactly that one error.
            Assert.False(MeanProfileViewVM.CheckMeanProfile(project.meanProfile, project.projectSettings, out var errors));
            Assert.Equal(layer.Name + " has invalid properties. Shear strength must be greater than zero.", errors.Single());
            // The layer's property grid has the field to mend it, as the mean profile table has.
            Assert.Contains(nameof(layer.ShearStrength), QuasaLiaGeneratorModel.GetDataValueLookup(layer).Keys);
        }
    }

    [Fact]
    public void RSLogTestHoleWithDrillingGroundwaterShowsItsFirstReadingAsTheChosenLevel()
    {
        var json = Path.Combine(dir, "rslog.json");
        File.WriteAllText(json, """
            [ { "project": { "id": "p1", "title": "Site", "isMetric": true, "totalTestholes": 1 },
                "boreholes": [ { "id": "b1", "name": "BH-1", "drillingGroundwaterLevels": { "groundwaterDepth": 4, "groundwaterDepthAfterLongTerm": 3 } } ] } ]
            """);
        var page = new ImportRSLogTestHoleSelectionVM();
        page.UpdateTestHoleListFromFile(json, new Dallatix.ImportRSLog.RSLogProject { Id = "p1", IsMetric = true });

        var hole = Assert.Single(page.TestHoleList);
        // Both drilling readings are listed in order, followed by an entry with no depth.
        Assert.Equal(new double?[] { 4, 3, null }, hole.GroundwaterLevels.Select(x => x.Depth));
        // The choice shown is the listed reading whose depth the import takes.
        Assert.Same(hole.GroundwaterLevels[0], hole.SelectedGroundwaterLevel);
        // The selected reading's text and the test hole's groundwater depth both come from the
        // first reading, 4.
        Assert.Equal(("4", 4.0), (hole.SelectedGroundwaterText, hole.TestHole.GroundwaterDepth));
    }

    [Fact]
    public void RSLogStratumWithSeveralShearWaveTestsTakesTheirAverageWhenAutoProfileIsOff()
    {
        var json = Path.Combine(dir, "rslog.json");
        File.WriteAllText(json, """
            [ { "project": { "id": "p1", "title": "Site", "isMetric": true, "totalTestholes": 1 },
                "boreholes": [ { "id": "b1", "name": "BH-1",
                  "stratigraphy": [ { "id": "s1", "title": "Sand", "fromDepth": 0, "toDepth": 10, "thickness": 10, "unitWeight": 19 } ],
                  "shearWaveVelocityFieldTest": [ { "Depth": 2, "Vs": 180 }, { "Depth": 8, "Vs": 320 } ] } ] } ]
            """);
        var page = new ImportRSLogTestHoleSelectionVM();
        page.UpdateTestHoleListFromFile(json, new Dallatix.ImportRSLog.RSLogProject { Id = "p1", IsMetric = true });

        // The user declines auto profile generation when asked.
        Assert.True(DeepSoilRSLog.ConvertRSLogBoreholeToProfile(page.TestHoleList.Single().TestHole, project.DefaultDataFactory, project.settings, out var profile, dialogs));
        Assert.False(project.settings.automaticProfileGeneration);
        // Vs readings of 180 and 320 within the one 0–10 m stratum average to 250.
        Assert.Equal(250, profile.soilLayers.Single().ShearWaveVelocity);
    }
}
