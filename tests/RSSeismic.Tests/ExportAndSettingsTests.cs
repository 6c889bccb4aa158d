/*
 * Checks exports, borehole import, preferences, theme, support details, keyboard shortcuts and
 * report files by driving the same commands and dialog models the program uses, then reading back
 * what they wrote. The constructor makes a temporary folder with a motions subfolder and adds it
 * to the preferences. It then registers messenger replies for preferences, the dialog launcher and
 * the help retriever, each answered by one shared Dialogs object. Dialogs answers file dialogs
 * from preset paths, records message box texts, and runs OnShow so a test can fill in and submit a
 * dialog model. Each test's extra replies are registered on this instance, and Dispose unregisters
 * them and deletes the folder. The "Messenger" collection keeps these tests from running in
 * parallel with other classes in that collection, since all of them share the default messenger.
 */
using System.ComponentModel;
using System.IO.Compression;
using System.Xml.Linq;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilProject;
using DeepSoilProject.Helpers;
using DeepSoilProject.Results;
using DeepSoilProject.ViewModels;
using DeepSoilProject.ViewModels.Motions;
using LORRAVIA.CommonCode;
using LORRAVIA.CommonCode.KeyboardShortcuts;
using LORRAVIA.CommonCode.Themes;

namespace RSSeismic.Tests;

/// <summary>
/// Exports (LS-DYNA, mean spectrum, Excel through the stand-in), RSLog import, preferences, theme,
/// technical support and keyboard shortcuts, through the commands and dialogs the program uses.
/// </summary>
[Collection("Messenger")]
public class ExportAndSettingsTests : IDisposable
{
    // The host's parts App hands out: build facts and dialogs (the dialogs answer as a user would).
    class SystemInfo : ISystemInformation
    {
        /// <summary>
        /// Fixed answers, so the technical support test can expect the version text and system text
        /// in the copied details.
        /// </summary>
        public string GetSystemInfoText() => "test";
        public string GetAppVersion(bool as_number = true) => "1.0";
        public string GetExtendedRegistrationInfo() => string.Empty;
        public string GetBuildDateString(string format = "yyyy-MM-dd") => "2024-01-01";
        public DateTime GetBuildDateTime() => new DateTime(2024, 1, 1);
    }

    /// <summary>
    /// One object serves as dialog launcher, help page retriever and clipboard, so requests for any
    /// of them can be answered with the same instance, and a test can read back what was shown or
    /// copied.
    /// </summary>
    class Dialogs : IDialogLauncher, IHelpPageRetriever, IClipboard
    {
        /// <summary>
        /// Preset answers for the file dialogs: a null path makes the dialog report cancel, and any
        /// other path is handed back as if the user had picked it.
        /// </summary>
        public string? SavePath, OpenPath;
        /// <summary>
        /// Runs synchronously inside ShowDialog, so the test can edit and submit the dialog model
        /// before the calling command continues.
        /// </summary>
        public Action<DialogViewModelBase>? OnShow;
        /// <summary>
        /// Texts of the error and OK/Cancel boxes in the order shown; tests assert on the single
        /// entry.
        /// </summary>
        public List<string> Messages { get; } = new();
        public void ShowDialog(DialogViewModelBase vm, bool waitForClose = true, bool performValidation = false) => OnShow?.Invoke(vm);
        public void ShowGroupedProperties(IEnumerable<DialogViewModelBase> viewModels, GroupedPropertyWindowVM vm, bool waitForClose = true, bool performValidation = false) { }
        public void ShowErrorMessageBox(string title, string message) => Messages.Add(message);
        /// <summary>
        /// Answers OK, and the Yes/No box below always answers No without cancel.
        /// </summary>
        public bool ShowOkCancelErrorMessageBox(string title, string message) { Messages.Add(message); return true; }
        public bool ShowYesNoMessageBox(string title, string message, out bool wasCanceled, bool includeCancel = false) { wasCanceled = false; return false; }
        /// <summary>
        /// The list holds OpenPath even when it is null, but the return value tells the caller not
        /// to read it then.
        /// </summary>
        public bool ShowOpenFileDialog(out IList<string> filenames, string filterString, bool multiSelect = false, string initialDir = "") { filenames = new List<string> { OpenPath! }; return OpenPath != null; }
        public bool ShowSaveFileDialog(string defaultFilename, string filterString, out string fileName, string initialDir = "") { fileName = SavePath!; return SavePath != null; }
        public bool ShowPickFolderDialog(out string folderPath, string initialDir = "") { folderPath = string.Empty; return false; }
        public IHelpPageRetriever helpPageRetriever => this;
        public string get_help_page(string str) => string.Empty;
        public bool OpenHelp(IHelpPageRetriever helpPageRetriever) => false;
        public string? Clipboard;
        /// <summary>
        /// Keeps only the last copied text, and Clear sets it back to null.
        /// </summary>
        public void Clear() => Clipboard = null;
        public void SetText(string text) => Clipboard = text;
        public void SetData(string format, object obj) { }
    }

    /// <summary>
    /// A fresh folder for each test instance; Dispose deletes it with everything written into it.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
    readonly Dialogs dialogs = new();
    readonly DeepSoilPreferences prefs = new(new SystemInfo());
    /// <summary>
    /// Set only by ComputedProject, so Dispose unregisters a handler only when a test made one.
    /// </summary>
    ModelCompatibilityHandler? handler;
    Project? project;

    public ExportAndSettingsTests()
    {
        // The motions folder must exist before any project is made, because a project loads its
        // motion list when it is created.
        Directory.CreateDirectory(Path.Combine(dir, "motions"));
        prefs.motionDirectories.Add(Path.Combine(dir, "motions"));
        var m = WeakReferenceMessenger.Default;
        // Replies are keyed to this instance, so UnregisterAll(this) in Dispose removes these and
        // any a test adds later.
        m.Register<ExportAndSettingsTests, PreferencesRequestMessage<DeepSoilPreferences>>(this, (r, msg) => msg.Reply(prefs));
        m.Register<ExportAndSettingsTests, DialogLauncherRequestMessage>(this, (r, msg) => msg.Reply(dialogs));
        m.Register<ExportAndSettingsTests, HelpPageRetrieverRequestMessage>(this, (r, msg) => msg.Reply(dialogs));
    }

    public void Dispose()
    {
        // The project and the handler are messenger recipients apart from this instance, so each
        // is unregistered on its own.
        project?.Unregister();
        if (handler != null) WeakReferenceMessenger.Default.UnregisterAll(handler);
        WeakReferenceMessenger.Default.UnregisterAll(this);
        Directory.Delete(dir, true);
    }

    // Linear layers of unit weight 19 over elastic rock, entered as the layer editor does.
    Project NewProject(IEnumerable<(double h, double vs)> layers)
    {
        // The assignment also stores the project in the field, so Dispose unregisters it.
        var p = project = new Project(new DeepSoilFile.Model(), false, Path.Combine(dir, "site.rsseismicfile"));
        var profile = p.activeProfile;
        foreach (var (h, vs) in layers)
        {
            // The layer gets the project's defaults, which the lines below overwrite, and is then
            // added by hand, so the layers end up top first in input order.
            var layer = p.CreateNewSoilLayer(profile.soilLayers, profile);
            layer.soilModel = DeepSoilFile.eSoilModel.Linear;
            layer.Thickness = h;
            layer.ShearWaveVelocity = vs;
            layer.UnitWeight = 19;
            layer.DMin = 2;
            // The modulus is derived from the same Vs and unit weight, so the layer's stiffness
            // values agree with each other.
            layer.ShearModulus = SoilLayerHelpers.CalculateShearModulus(vs, 19, p.units.Gravity);
            // Each layer is marked for output so results exist for every layer after a compute.
            layer.wantResultOutput = true;
            profile.soilLayers.Add(layer);
        }
        profile.bedrockLayer.ElasticHalfSpace = true;
        profile.bedrockLayer.ShearWaveVelocity = 760;
        profile.bedrockLayer.UnitWeight = 22;
        profile.bedrockLayer.DampingRatio = 2;
        return p;
    }

    // A three-layer profile with two motions, computed by the engine stand-in.
    Project ComputedProject()
    {
        handler = new ModelCompatibilityHandler();
        // Two records of 400 points at 0.01 s. The first line gives the point count and time step,
        // and each later line gives time and acceleration. Motion k has amplitude 0.1·k and
        // frequency 2 + k Hz under an exponential decay, so the two spectra differ.
        for (int k = 1; k <= 2; k++)
            File.WriteAllLines(Path.Combine(dir, "motions", $"m{k}.txt"), new[] { "400 0.01" }
                .Concat(Enumerable.Range(0, 400).Select(i => FormattableString.Invariant($"{i * 0.01} {0.1 * k * Math.Sin(i * 0.01 * 2 * Math.PI * (2 + k)) * Math.Exp(-i * 0.01)}"))));
        var p = NewProject(new[] { (5.0, 200.0), (10.0, 300.0), (15.0, 450.0) });
        // Both loaded motions are selected, so the batch computes each of them.
        foreach (var motion in p.motionProvider.motionList) motion.isSelected = true;
        // Runs the prepared compute actions directly with default options, without sending the
        // compute window message.
        var result = ComputeBatchRunner.Run(p.PrepareComputeActions(), new ComputeBatchRunnerOptions());
        Assert.True(result.AtLeastOneSuccess);
        return p;
    }

    /// <summary>
    /// Splits on spaces, drops empty fields and parses each one in the current culture; for
    /// example, "  1   0.0   15.0" gives [1, 0, 15].
    /// </summary>
    static double[] Numbers(string line) => line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(double.Parse).ToArray();

    [Fact]
    public void LsDynaExportOfComputedProjectWritesOnePartPerProfileLayer()
    {
        var p = ComputedProject();
        // The MAT79 type writes a hysteretic soil material for each layer, and ApplyXDirection
        // makes the export take an X motion, whose name then appears in the file.
        var vm = new LSDYNAExportUCVM(p.activeProfile.soilLayers, p.motionProvider, p.units, p.activeProfile.bedrockLayer, eDYNAExportType.MAT79) { ApplyXDirection = true };
        (vm.TableData[0].K0, vm.TableData[1].K0, vm.TableData[2].K0) = (0.5, 0.4, 0.6);
        // SavePath answers the save dialog that the command opens.
        dialogs.SavePath = Path.Combine(dir, "model.k");
        vm.WriteShearBeamModelCommand.Execute(null);

        var lines = File.ReadAllLines(dialogs.SavePath);
        // Four nodes per horizon, from the base up: 0, 15, 25 and 30 m above the base.
        var z = lines.SkipWhile(l => l != "*NODE").Skip(2).Take(16).Select(l => Numbers(l)[3]);
        // Layers of 5, 10 and 15 m, top first, put the horizons at 0 (base), 15, 25 and 30 m
        // (surface).
        Assert.Equal(new double[] { 0, 15, 25, 30 }.SelectMany(x => Enumerable.Repeat(x, 4)), z);
        // One hysteretic soil per layer, top first: density and bulk modulus (Poisson 0.31) from its Vs and unit weight.
        var materials = lines.Select((l, n) => (l, n)).Where(x => x.l == "*MAT_HYSTERETIC_SOIL_TITLE").Select(x => lines[x.n + 3]).ToList();
        Assert.Equal(3, materials.Count);
        foreach (var (layer, i) in p.activeProfile.soilLayers.Select((l, i) => (l, i)))
        {
            // Expected density is 19/g and G = ρVs². The bulk modulus check uses K =
            // 2G(1+ν)/(3(1−2ν)) with ν = 0.31, so 1+ν = 1.31 and 1−2ν = 0.38.
            double rho = 19 / p.units.Gravity, g = rho * layer.ShearWaveVelocity * layer.ShearWaveVelocity;
            Assert.Equal(i + 1, int.Parse(materials[i][..10]));
            Assert.Equal(rho, double.Parse(materials[i][10..20]), 1e-3);
            // The tolerance scales with G, at one part in a thousand.
            Assert.Equal(2 * g * 1.31 / (3 * 0.38), double.Parse(materials[i][20..30]), g * 1e-3);
        }
        // Horizontal stress steps at each interface from the K0 of the layer below to that of the layer above.
        var horizontal = lines.SkipWhile(l => l != "HorizontalStress").Skip(4).Take(6).Select(Numbers).ToList();
        // 14.85 and 15.1 sit just below and above the interface at 15 m, and 24.9 and 25.05 do the
        // same around 25 m.
        Assert.Equal(new[] { 0, 14.85, 15.1, 24.9, 25.05, 30 }, horizontal.Select(x => x[0]));
        // Vertical stress is 19 × depth: 570 at the base (30 m deep), 285 at 15 m depth and 95 at
        // 5 m depth. It is scaled by K0 0.6 in the bottom layer, 0.4 in the middle one and 0.5 in
        // the top one, signed negative, and is zero at the surface.
        Assert.Equal(new[] { -570 * 0.6, -285 * 0.6, -285 * 0.4, -95 * 0.4, -95 * 0.5, 0 }, horizontal.Select(x => x[1]));
        Assert.Contains("MotionX - m1.txt", lines);
        Assert.Equal("*END", lines[^1]);
    }

    [Fact]
    public void LsDynaExportOfSixteenLayersListsEveryHorizonAndLayerOnce()
    {
        // Sixteen equal layers give 17 horizons, so any gap or repeat in the written id sets shows
        // up in the range comparisons below.
        var p = NewProject(Enumerable.Repeat((2.0, 250.0), 16));
        var vm = new LSDYNAExportUCVM(p.activeProfile.soilLayers, p.motionProvider, p.units, p.activeProfile.bedrockLayer, eDYNAExportType.MAT79);
        dialogs.SavePath = Path.Combine(dir, "model.k");
        vm.WriteShearBeamModelCommand.Execute(null);

        var lines = File.ReadAllLines(dialogs.SavePath);
        // Reads the lines after a title up to the next keyword line, skips "$#" column comment
        // lines, and drops zero fields.
        int[] Ids(string title) => lines.SkipWhile(l => l != title).Skip(3).TakeWhile(l => !l.StartsWith('*')).Where(l => !l.StartsWith("$#"))
            .SelectMany(l => Numbers(l)).Where(x => x > 0).Select(x => (int)x).ToArray();
        // The first node of each horizon has id 4i + 1: 1, 5, and so on up to 65.
        Assert.Equal(Enumerable.Range(0, 17).Select(i => 4 * i + 1), Ids("OutputLocations"));
        // Layer parts are numbered 1 to 16, each listed once.
        Assert.Equal(Enumerable.Range(1, 16), Ids("AllSoil"));
    }

    // The sheets of a workbook the Excel stand-in saved, in order, each as cell address -> value.
    static List<(string name, Dictionary<string, string> cells)> Workbook(string path)
    {
        // Reads the saved workbook as a zip of spreadsheet XML parts. Sheet names come in order
        // from xl/workbook.xml, and sheet i's cells come from sheet{i+1}.xml, keyed by address
        // such as "B2". The raw cell text is used, so a value stored as a shared string would come
        // back as its index.
        using var zip = ZipFile.OpenRead(path);
        XNamespace ns = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        XDocument Part(string name) => XDocument.Load(zip.GetEntry(name)!.Open());
        return Part("xl/workbook.xml").Descendants(ns + "sheet").Select((s, i) => ((string)s.Attribute("name")!,
            Part($"xl/worksheets/sheet{i + 1}.xml").Descendants(ns + "c").ToDictionary(c => (string)c.Attribute("r")!, c => c.Value))).ToList();
    }

    [Fact]
    public void ExcelExportHandsTheStandInOneSheetPerResultTableWithTheComputedNumbers()
    {
        var p = ComputedProject();
        var vm = new ExportResultsToExcelUCVM(p.profileList, p.DeepSoilEngine.motionList) { AllProfilesSelected = true, Directory = Path.Combine(dir, "out") };
        // Only the second motion is selected, so one workbook is written for that motion.
        vm.Motions[1].IsSelected = true;
        // App's reply to the dialog's message (ExportResultsToExcel_Internal).
        WeakReferenceMessenger.Default.Register<ExportAndSettingsTests, ExportResultsToExcelMessage>(this, (r, m) => new ResultsExportUtility(p, m.ResultsExport).ExportToExcel());
        // Save sends ExportResultsToExcelMessage, which the reply registered above turns into the
        // export, so the reply must be in place before Execute.
        vm.SaveCommand.Execute(null);

        var motion = vm.SelectedMotions.Single();
        // The file name is built from the profile name and motion name inside the chosen output
        // folder.
        var sheets = Workbook($"{vm.Directory}\\Results_profile_{p.activeProfile.Name}_motion_{motion.Name}.xlsx");
        // Below, sheets[1] is Layer 2, sheets[4] the profile and sheets[5] the mobilized shear
        // stress.
        Assert.Equal(new[] { "Layer 1", "Layer 2", "Layer 3", "Input Motion", "Profile", "Mobilized Shear Stress", "Sheet1" }, sheets.Select(x => x.name));
        var layers = p.activeProfile.soilLayers.Select(x => (ISelectableLayer)new SelectableLayerVM(x)).ToList();
        // Results are read the way the results view reads them, so the sheets can be compared
        // against them.
        var results = ResultsViewVM.GetProfileResults(p.activeProfile, [motion], layers, p.projectSettings, p.DeepSoilEngine,
            p.ProfileResultDirectoryProvider, new DatabaseResultReader(), new FEMResultReader(), new ResultsErrorTracker());
        // Layer 2's surface acceleration history in columns A/B, the profile's PGA by depth in columns D/E.
        var accel = results.GetAccelerationData(motion, layers[1]);
        Assert.Equal(400, accel.Count);
        // Point i sits in row i + 2.
        Assert.Equal(accel.Select(x => x.Value), accel.Select((x, i) => double.Parse(sheets[1].cells[$"B{i + 2}"])));
        var pga = results.GetPGAData(motion);
        // The profile sheet starts a row lower: point i is in row i + 3, with depth in D and PGA
        // in E.
        Assert.Equal(pga.SelectMany(x => new[] { x.Argument, x.Value }), pga.SelectMany((x, i) => new[] { double.Parse(sheets[4].cells[$"D{i + 3}"]), double.Parse(sheets[4].cells[$"E{i + 3}"]) }));
        // The mobilized stress sheet's column C holds the mobilized friction angle, one row per depth.
        var friction = results.GetMobilizedFrictionAngleData(motion);
        // Consecutive points at the same depth collapse to the first, and angles are rounded to
        // one decimal; depths 0, 5, 5, 15 keep 0, 5 and 15.
        var angles = friction.Where((x, i) => i == 0 || x.Argument != friction[i - 1].Argument).Select(x => Math.Round(x.Value, 1)).ToList();
        Assert.Equal(angles, angles.Select((x, i) => double.Parse(sheets[5].cells[$"C{i + 2}"])));
    }

    [Fact]
    public void ExcelExportThatCannotBeSavedReportsTheFailure()
    {
        var p = ComputedProject();
        // The chosen folder is gone by the time the workbook is saved.
        var vm = new ExportResultsToExcelUCVM(p.profileList, p.DeepSoilEngine.motionList) { AllProfilesSelected = true, Directory = Path.Combine(dir, "gone", "out") };
        vm.Motions[1].IsSelected = true;
        // The export is called directly, and the failure comes back as an IOException or one of
        // its subtypes.
        Assert.ThrowsAny<IOException>(() => new ResultsExportUtility(p, vm).ExportToExcel());
    }

    [Fact]
    public void MeanSpectrumExportWritesTheMeanOfTheSelectedMotionsSpectraInTheRange()
    {
        var p = ComputedProject();
        // With the top layer's output off, only two layers remain selectable.
        p.activeProfile.soilLayers[0].wantResultOutput = false;
        var vm = new S2iMeanSpectrumExportUCVM(p.activeProfile, p.DeepSoilEngine.motionList, p.units, p.projectSettings, p.DeepSoilEngine, p.ProfileResultDirectoryProvider)
            { AllMotionsSelected = true, MinPeriodEnabled = true, MinPeriodValue = 0.1, MaxPeriodEnabled = true, MaxPeriodValue = 1 };
        // Only output layers are offered, each named with the depth of its top.
        Assert.Equal(new[] { "Layer 2 - Depth: 5 m", "Layer 3 - Depth: 15 m" }, vm.SelectableLayers.Select(x => ((SelectableLayerVM)x).CustomName));
        // Picks Layer 3, whose top is at 15 m.
        vm.SelectedLayer = vm.SelectableLayers[1];
        dialogs.SavePath = Path.Combine(dir, "mean.txt");
        // Browse opens the save dialog and takes SavePath as the output file.
        vm.BrowseCommand.Execute(null);
        // App's reply to the dialog's message.
        WeakReferenceMessenger.Default.Register<ExportAndSettingsTests, ExportMeanSpectrumMessage>(this, (r, m) => S2iMeanSpectrumExportUCVM.ExportMeanSpectrum(m));
        // Save sends ExportMeanSpectrumMessage, and the static export registered above answers it.
        vm.SaveCommand.Execute(null);

        var results = ResultsViewVM.GetProfileResults(p.activeProfile, p.DeepSoilEngine.motionList, vm.SelectableLayers, p.projectSettings, p.DeepSoilEngine,
            p.ProfileResultDirectoryProvider, new DatabaseResultReader(), new FEMResultReader(), new ResultsErrorTracker());
        var spectra = p.DeepSoilEngine.motionList.Select(x => results.GetRSData(x, vm.SelectableLayers[1])).ToList();
        // At each period the expected value is the mean of the two motions' spectral values, kept
        // only when 0.1 ≤ T ≤ 1; for example, 0.3 and 0.5 at 0.2 s give 0.4.
        var expected = spectra[0].Select((x, i) => new[] { x.Argument, (x.Value + spectra[1][i].Value) / 2 }).Where(x => x[0] >= 0.1 && x[0] <= 1).ToList();
        // Each line is a tab-separated period and value, parsed in the current culture.
        var written = File.ReadAllLines(dialogs.SavePath).Select(l => l.Split('\t').Select(double.Parse).ToArray()).ToList();
        Assert.Equal(vm.NumberOfPeriods, written.Count);
        Assert.Equal(expected.Count, written.Count);
        for (int i = 0; i < expected.Count; i++)
        {
            Assert.Equal(expected[i][0], written[i][0]);
            Assert.Equal(expected[i][1], written[i][1], 1e-12);
        }
        // The two spectra differ, so the written mean cannot equal just one of them.
        Assert.NotEqual(spectra[0][5].Value, spectra[1][5].Value);
        Assert.True(vm.success);
    }

    class ActiveView(Project project) : IActiveOpViewRetriever
    {
        /// <summary>
        /// Makes the Profile document the active view, from which ProjectCommands takes its
        /// project.
        /// </summary>
        public IDocumentViewModel ActiveDocumentView { get; } = new DocumentViewModel(project, "Profile", "");
        public IOperationManager OperationManager => project.operationManager;
    }

    [Fact]
    public void RSLogFileBoreholeWithTwoStrataBecomesAProfileWithThoseLayers()
    {
        // One project with one borehole: two strata, Vs readings at 2 and 7 m, and groundwater at
        // 4 m.
        File.WriteAllText(Path.Combine(dir, "rslog.json"), """
            [ { "project": { "id": "p1", "title": "Site", "isMetric": true, "totalTestholes": 1 },
                "boreholes": [ { "id": "b1", "name": "BH-1",
                  "stratigraphy": [ { "id": "s1", "title": "Clay", "fromDepth": 0, "toDepth": 4, "thickness": 4, "unitWeight": 17 },
                                    { "id": "s2", "title": "Sand", "fromDepth": 4, "toDepth": 10, "thickness": 6, "unitWeight": 19.5 } ],
                  "shearWaveVelocityFieldTest": [ { "Depth": 2, "Vs": 180 }, { "Depth": 7, "Vs": 320 } ],
                  "drillingGroundwaterLevels": { "groundwaterDepth": 4 } } ] } ]
            """);
        var p = project = new Project(new DeepSoilFile.Model(), false);
        // The import asks for the active project by message, so this reply hands back the project
        // just stored in the field.
        WeakReferenceMessenger.Default.Register<ExportAndSettingsTests, ActiveProjectRequestMessage>(this, (r, m) => m.Reply(r.project));
        // Import preferences are requested with their own message, apart from the program
        // preferences.
        WeakReferenceMessenger.Default.Register<ExportAndSettingsTests, PreferencesRequestMessage<RSLogPreferences>>(this, (r, m) => m.Reply(new RSLogPreferences(new SystemInfo())));
        // The user walks the wizard: a project file, its one project, then Finish on the checked test hole.
        dialogs.OnShow = vm =>
        {
            // Runs when the wizard is shown: page 0 takes the file, page 1 the project, and page 2
            // finishes.
            var pages = ((WizardUCVM)vm).wizardPages;
            var method = (ImportRSLogImportMethodVM)pages[0];
            method.ImportFromRSLogProjectFile = true;
            // OpenPath answers the open file dialog that OpenFileCommand shows.
            dialogs.OpenPath = Path.Combine(dir, "rslog.json");
            method.OpenFileCommand.Execute(null);
            method.OnGoForward(new CancelEventArgs());
            var projects = (ImportRSLogProjectSelectionVM)pages[1];
            projects.SelectedProject = projects.ProjectList.Single();
            projects.OnGoForward(new CancelEventArgs());
            ((ImportRSLogTestHoleSelectionVM)pages[2]).OnFinish(new CancelEventArgs());
        };
        // The command runs the whole wizard inside ShowDialog, so the profile already exists when
        // Execute returns.
        new ProjectCommands(new ActiveView(p), dialogs).ImportRSLogCommand.Execute(null);

        // The new project's default profile is not kept, and the list holds only the imported one.
        var profile = Assert.Single(p.profileList);
        Assert.Equal("BH-1", profile.Name);
        Assert.Equal(new[] { "Clay", "Sand" }, profile.soilLayers.Select(x => x.Name));
        Assert.Equal(new[] { 4.0, 6 }, profile.soilLayers.Select(x => x.Thickness));
        Assert.Equal(new[] { 17, 19.5 }, profile.soilLayers.Select(x => x.UnitWeight));
        // Each stratum takes the Vs measured inside it: 180 at 2 m in the clay and 320 at 7 m in
        // the sand.
        Assert.Equal(new[] { 180.0, 320 }, profile.soilLayers.Select(x => x.ShearWaveVelocity));
        // Groundwater at 4 m puts the water table on top of the sand.
        Assert.Equal(new[] { false, true }, profile.soilLayers.Select(x => x.waterTableAtTop));
        Assert.True(p.settings.applyWaterTable);
    }

    [Fact]
    public void RSLogSignInThatTheServerRefusesStopsTheWizardWithoutLogin()
    {
        // A local server that knows the company but refuses the credentials.
        var port = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        // Port 0 lets the system pick a free port, which is read and then released so HttpListener
        // can bind it.
        port.Start();
        var server = $"127.0.0.1:{((System.Net.IPEndPoint)port.LocalEndpoint).Port}";
        port.Stop();
        using var listener = new System.Net.HttpListener();
        listener.Prefixes.Add($"http://{server}/");
        listener.Start();
        // Answers 200 with a tenant id for the company lookup path, 401 for any POST and 404 for
        // anything else.
        _ = Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                var c = await listener.GetContextAsync();
                var company = c.Request.Url!.AbsolutePath == "/api/abp/multi-tenancy/tenants/by-name/Acme";
                c.Response.StatusCode = company ? 200 : c.Request.HttpMethod == "POST" ? 401 : 404;
                if (company) c.Response.OutputStream.Write("""{ "success": true, "tenantId": "t1" }"""u8);
                c.Response.Close();
            }
        });
        // The client's protocol is static, so it is switched to plain http for the local server
        // and put back in finally, leaving other tests unaffected.
        var protocol = RSLogApiClient.Protocol;
        RSLogApiClient.Protocol = "http://";
        try
        {
            WeakReferenceMessenger.Default.Register<ExportAndSettingsTests, PreferencesRequestMessage<RSLogPreferences>>(this, (r, m) => m.Reply(new RSLogPreferences(new SystemInfo())));
            // A custom server with wrong credentials; going forward first signs in and only then
            // loads projects.
            var method = new ImportRSLogImportMethodVM { UseCustomServer = true, CustomServer = server, Company = "Acme", Username = "user", Password = "wrong" };
            bool loaded = false;
            // Set only if projects get loaded.
            method.OnLoadProjects = () => loaded = true;
            var e = new CancelEventArgs();
            method.OnGoForward(e);

            // Cancel keeps the wizard on this page.
            Assert.True(e.Cancel);
            Assert.False(loaded);
            Assert.Null(method.Login);
            Assert.Equal("Invalid username and/or password.", Assert.Single(dialogs.Messages));
        }
        finally
        {
            RSLogApiClient.Protocol = protocol;
        }
    }

    [Fact]
    public void PreferencesEditedInTheDialogAreSavedAndLoadedBack()
    {
        // The existing motions folder, kept to check that the order holds after the dialog adds
        // dir.
        var motions = prefs.motionDirectories.Single();
        // The dialog is edited and saved while LaunchPreferences shows it.
        dialogs.OnShow = d =>
        {
            var vm = (PreferencesUCVM)d;
            vm.MotionDirectoryList.Add(dir);
            vm.WorkingDirectory = dir;
            // 300 is above the allowed maximum, and the value read back is
            // MaxConcurrentAnalysesUpperLimit.
            vm.MaxConcurrentAnalyses = 300;
            vm.IsMetric = false;
            vm.SaveCommand.Execute(null);
        };
        // A recent file is added directly to check that the list survives saving and loading.
        prefs.RecentFilesFolders.RecentFiles.Add(Path.Combine(dir, "a.rsseismicfile"));
        FileCommands.LaunchPreferences();
        // Toggling the light theme asks for the dark one; App keeps the choice in the preferences.
        WeakReferenceMessenger.Default.Register<ExportAndSettingsTests, ChangeThemeMessage>(this, (r, m) => r.prefs.isDarkTheme = m.Value == ThemeControl.getDarkTheme());
        // The toggle sends ChangeThemeMessage, and the reply above records dark when the message
        // carries the dark theme.
        new ViewCommands(null!, dialogs).ToggleThemeCommand.Execute(null);
        var path = Path.Combine(dir, "Preferences.txt");
        // The preferences are written to a file and read into a new object, so every value checked
        // comes from the file.
        prefs.SavePreferences(path);

        var loaded = new DeepSoilPreferences(new SystemInfo());
        loaded.LoadPreferences(path);
        Assert.Equal(new[] { motions, dir }, loaded.motionDirectories);
        Assert.Equal(dir, loaded.workingDirectory);
        Assert.Equal(DeepSoilPreferences.MaxConcurrentAnalysesUpperLimit, loaded.maxConcurrentAnalyses);
        Assert.False(loaded.isMetric);
        Assert.True(loaded.isDarkTheme);
        Assert.Equal(prefs.RecentFilesFolders.RecentFiles, loaded.RecentFilesFolders.RecentFiles);
    }

    [Fact]
    public void TechnicalSupportCopiesTheProgramAndSystemDetails()
    {
        // The support window asks for system information and the clipboard by message, and both
        // replies point at objects of this class.
        WeakReferenceMessenger.Default.Register<ExportAndSettingsTests, SystemInformationRequestMessage>(this, (r, m) => m.Reply(new SystemInfo()));
        WeakReferenceMessenger.Default.Register<ExportAndSettingsTests, ClipboardRequestMessage>(this, (r, m) => m.Reply(r.dialogs));
        // Presses Copy as soon as the window is shown.
        dialogs.OnShow = d => ((TechnicalSupportWindowViewModel)d).CopyCommand.Execute(null);
        new HelpCommands(null!, dialogs).TechnicalSupportCommand.Execute(null);

        // The details start with the program, version and build date, on lines joined by \n, and
        // the architecture value is left open.
        Assert.StartsWith("Program: RSSeismic\nBuild: 1.0\nBuild Date: 2024-01-01\nBuild Architecture: ", dialogs.Clipboard);
        Assert.Contains("\n\nSystem Info\ntest", dialogs.Clipboard);
    }

    // The host's key handling (CommonCode_WPF KeyHelper reads WPF keys): keys by name, F1..F12 as 90..101.
    record Key(int keyVal, string keyName, string modifiers = "") : IKeyModel;
    /// <summary>
    /// Key handling that records each binding as "command:key", so the test can see what was bound.
    /// </summary>
    class Keys : IKeyHelper
    {
        public List<string> Bindings { get; } = new();
        /// <summary>
        /// Function keys are codes 90 to 101, the same range KeyFromString produces.
        /// </summary>
        public bool IsFunctionKey(IKeyModel key) => key.keyVal is >= 90 and <= 101;
        public bool IsNoneKey(IKeyModel key) => key.keyName == "None";
        /// <summary>
        /// Only Ctrl is read from the input text, so Shift and Alt stay false.
        /// </summary>
        public IModifierKey GetModifiers(string input) => new Modifiers { isCtrl = input.ToUpper().Contains("CTRL") };
        /// <summary>
        /// Names longer than one character that start with F are function keys with code 89 + n, so
        /// "F5" gives 94. Any other name uses its first character's code, so "K" gives 75.
        /// </summary>
        public IKeyModel KeyFromString(string input) => new Key(input.Length > 1 && input[0] == 'F' ? 89 + int.Parse(input[1..]) : input[0], input);
        public void ClearBindings() => Bindings.Clear();
        public void CreateKeyBinding(IKeyModel key, IModifierKey modifiers, IUICommandModel commandModel) => Bindings.Add($"{commandModel.Name}:{key.keyName}");
        /// <summary>
        /// Prefix plus key name, so Key('K', "K", "Ctrl + ") gives "Ctrl + K".
        /// </summary>
        public string getUserInputString(IKeyModel key) => ((Key)key).modifiers + key.keyName;
    }
    class Modifiers : IModifierKey
    {
        public bool isCtrl { get; set; }
        public bool isShift { get; set; }
        public bool isAlt { get; set; }
        public bool isNone => !isCtrl && !isShift && !isAlt;
    }

    // The program's file and project commands as menu items, the way the ribbon lists them for the shortcut editor.
    IList<ISearchableUICommand> MenuCommands()
    {
        // Commands are collected by name from the file and project command sets, and each is
        // wrapped as a menu item under its title.
        var lookup = new Dictionary<string, IUICommandModel>();
        new FileCommands(null!, dialogs).CreateCommands(lookup);
        new ProjectCommands(null!, dialogs).CreateCommands(lookup);
        return lookup.Values.Select(x => (ISearchableUICommand)new MenuItemModel(x.Title, x)).ToList();
    }

    /// <summary>
    /// Depth-first search for a leaf whose header matches; a node with children is passed over even
    /// if its header matches.
    /// </summary>
    static IShortcutTreeItem? Find(IShortcutTreeItem item, string header) =>
        item.Header?.ToString() == header && item.Items.Count == 0 ? item : item.Items.Select(x => Find(x, header)).FirstOrDefault(x => x != null);

    [Fact]
    public void KeyboardShortcutsAssignedAndAcceptedAreReadBackOnTheNextStart()
    {
        // The shortcut file location is derived from the preferences file path, so the file lands
        // in dir.
        var file = DeepSoilPreferences.GetKeyboardShortcutsSettingsFileLocation(Path.Combine(dir, "Preferences.txt"));
        var keys = new Keys();
        var editor = new EditKeyboardShortcutsViewModel(file, MenuCommands(), keys, null);
        // Selects the command in the tree, presses and releases the key in the assign box, then
        // presses Assign.
        void Assign(string command, Key key)
        {
            editor.HandleCommandsTreeViewSelectedItemChanged(Find(editor.treeViewItems[0], command));
            editor.OnTextAssignPreviewKeyDown(key);
            editor.HandleTextAssign_KeyUp();
            editor.AssignButtonCommand.Execute(null);
        }
        Assign("Preferences", new Key('K', "K", "Ctrl + "));
        // A function key may stand alone; a letter may not.
        Assign("Compute", new Key(94, "F5"));
        // A plain J is not accepted for Compute, so F5 stays its only shortcut.
        Assign("Compute", new Key('J', "J"));
        // Accept writes the shortcuts to the file.
        editor.AcceptButtonCommand.Execute(null);

        var shortcuts = new List<IKeyboardShortcut>();
        // Loads the shortcuts from the file the way a new start does, against a fresh command
        // list.
        KeyboardShortcutHelper.AssignShortcuts(true, MenuCommands(), keys, shortcuts, file);
        string[] Of(string title) => shortcuts.First(x => x.searchableCommand.uiCommand?.Title == title).shortcuts.ToArray();
        // "Ctrl + " plus K was entered, and the shortcut is read back as "Ctrl+K".
        Assert.Equal(new[] { "Ctrl+K" }, Of("Preferences"));
        Assert.Equal(new[] { "F5" }, Of("Compute"));
        Assert.Contains("Compute:F5", keys.Bindings);
    }

    [Fact]
    public void ReportColumnWidthsSavedToAReportFileAreReadBack()
    {
        // A report with one section of two columns at 25% and 75% width.
        var report = new ReportFlowCreator.LORRAVIAReportCreator("", "Report");
        var section = new ReportFlowCreator.LORRAVIAReportSection("Layers");
        section.SetColumnPercentageWidths(new List<int> { 25, 75 });
        report.AddSection(section);
        var file = Path.Combine(dir, "report.xml");
        // FileIO(false, …) writes and FileIO(true, …) reads, and each returns whether it
        // succeeded.
        Assert.True(report.FileIO(false, file));

        var loaded = new ReportFlowCreator.LORRAVIAReportCreator("", "");
        Assert.True(loaded.FileIO(true, file));
        Assert.Equal(new[] { 25, 75 }, loaded.GetSections()[0].column_percent_widths);
        // A corrupt file is reported as not read.
        File.WriteAllText(file, "<ReportCreator");
        // An unclosed tag cannot be parsed, so the read returns false rather than throwing.
        Assert.False(loaded.FileIO(true, file));
    }

    [Fact]
    public void LsDynaExportKeepsEachNodeCoordinateInItsSixteenColumnField()
    {
        // 2.2 + 1.1 sums to 3.3000000000000003, which prints wider than 16 columns; a comma-decimal
        // culture still writes decimal points.
        var p = NewProject(new[] { (1.1, 200.0), (2.2, 300.0) });
        var vm = new LSDYNAExportUCVM(p.activeProfile.soilLayers, p.motionProvider, p.units, p.activeProfile.bedrockLayer, eDYNAExportType.MAT79);
        dialogs.SavePath = Path.Combine(dir, "model.k");
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // de-DE uses a comma as the decimal separator, and the written file must still use points.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try { vm.WriteShearBeamModelCommand.Execute(null); }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }

        // Twelve node lines: three horizons of four nodes each.
        var nodes = File.ReadAllLines(dialogs.SavePath).SkipWhile(l => l != "*NODE").Skip(2).Take(12).ToList();
        // nid 8, x, y and z 16 each, tc and rc 8 each.
        Assert.All(nodes, l => Assert.Equal(72, l.Length));
        // z sits in columns 40 to 56. Rounding to 9 decimals lets a written 3.3000000000000003
        // compare equal to 3.3.
        Assert.Equal(new double[] { 0, 2.2, 3.3 }.SelectMany(x => Enumerable.Repeat(x, 4)), nodes.Select(l => Math.Round(double.Parse(l[40..56], System.Globalization.CultureInfo.InvariantCulture), 9)));
        // tc and rc are both written as 0, right aligned in eight columns each.
        Assert.All(nodes, l => Assert.Equal("       0       0", l[56..]));
    }

    [Fact]
    public void LsDynaExportWithAMotionTheProjectHasNotLoadedWritesNoFileAndReportsTheFailure()
    {
        var p = NewProject(new[] { (5.0, 200.0) });
        // A motion put in the folder after the project loaded its motions.
        File.WriteAllLines(Path.Combine(dir, "motions", "late.txt"), new[] { "2 0.01", "0 0", "0.01 0.1" });
        var vm = new LSDYNAExportUCVM(p.activeProfile.soilLayers, p.motionProvider, p.units, p.activeProfile.bedrockLayer, eDYNAExportType.MAT79) { ApplyXDirection = true };
        dialogs.SavePath = Path.Combine(dir, "model.k");
        // The X motion taken from the folder is one the project never loaded, so the export
        // reports it as invalid.
        vm.WriteShearBeamModelCommand.Execute(null);

        // No file is written when building the model fails.
        Assert.False(File.Exists(dialogs.SavePath));
        Assert.Equal("Failed to generate model. Details:\nThe selected X-Motion is invalid. Please choose another one.", Assert.Single(dialogs.Messages));
    }

    [Fact]
    public void LsDynaExportRefusesAPoissonsRatioOfOneHalf()
    {
        var p = NewProject(new[] { (5.0, 200.0) });
        var vm = new LSDYNAExportUCVM(p.activeProfile.soilLayers, p.motionProvider, p.units, p.activeProfile.bedrockLayer, eDYNAExportType.MAT79);
        // Per the expected message, this is layer 1's Poisson's ratio, and 0.5 is refused.
        vm.TableData[0].DefinitionRatio = 0.5;
        dialogs.SavePath = Path.Combine(dir, "model.k");
        vm.WriteShearBeamModelCommand.Execute(null);

        Assert.False(File.Exists(dialogs.SavePath));
        Assert.Equal("The provided value of Poisson's ratio for layer 1 is greater than or equal to 0.5. Please input another value.", Assert.Single(dialogs.Messages));
    }

    [Fact]
    public void LsDynaISoilExportWritesBAndTheSmallStrainStressesWithTheDigitsOfTheirField()
    {
        // A soft GQ/H layer: the stress at the first strain, 1e-6, is about 0.04 kPa.
        var p = NewProject(new[] { (5.0, 150.0) });
        var layer = p.activeProfile.soilLayers[0];
        layer.soilModel = DeepSoilFile.eSoilModel.GQ_H;
        // Shear strength and the five theta values define the GQ/H curve written to the card.
        layer.ShearStrength = 50;
        (layer.Theta1, layer.Theta2, layer.Theta3, layer.Theta4, layer.Theta5) = (0, 0.95, 5, 1, 0.8);
        var vm = new LSDYNAExportUCVM(p.activeProfile.soilLayers, p.motionProvider, p.units, p.activeProfile.bedrockLayer, eDYNAExportType.ISoil);
        // b is the first field of the card checked below.
        vm.TableData[0].b = 0.45;
        dialogs.SavePath = Path.Combine(dir, "model.k");
        vm.WriteShearBeamModelCommand.Execute(null);

        Assert.StartsWith("File was succesfully created", Assert.Single(dialogs.Messages));
        // b, P1, P2, P3, then the stresses, each within the ten columns of its field.
        var fields = File.ReadAllLines(dialogs.SavePath).SkipWhile(l => l != "*MAT_USER_DEFINED_MATERIAL_MODELS").ElementAt(4).Split(',');
        // Each field fits ten columns, so small stresses are written with only as many digits as
        // fit.
        Assert.All(fields, f => Assert.True(f.Length <= 10));
        Assert.Equal("0.45", fields[0]);
        // fields[4] is the first stress, about 0.0436 kPa, checked to seven decimals.
        Assert.Equal(0.0435556, double.Parse(fields[4], System.Globalization.CultureInfo.InvariantCulture), 7);
    }

    [Fact]
    public void ReportControlsFollowEachMarginChangeInThePreview()
    {
        // A full-width line on a page with half-inch margins, printed once as the preview does.
        var report = new ReportFlow.ResizableMergeableReport { Margins = new(50, 50, 50, 50) };
        // Width 750 fills the page with margins of 50, and each extra 50 on both sides takes 100
        // off.
        var line = new ReportFlow.LORRAVIALine(750);
        var band = new DevExpress.XtraReports.UI.DetailBand();
        band.Controls.Add(line);
        report.Bands.Add(band);
        // The document is built once before the margins change, as the preview does.
        report.CreateDocument();
        // The user sets new side margins in the preview, which then raises its margins-changed event.
        void SetSideMargins(int side)
        {
            report.PrintingSystem.PageMargins = new(side, side, 50, 50);
            // The margins-changed event is a private field of PrintingSystemBase, read by
            // reflection and invoked directly so the report's handler runs.
            var changed = (MulticastDelegate)typeof(DevExpress.XtraPrinting.PrintingSystemBase)
                .GetField("AfterMarginsChange", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!.GetValue(report.PrintingSystem)!;
            changed.DynamicInvoke(report.PrintingSystem, new DevExpress.XtraPrinting.MarginsChangeEventArgs());
        }
        SetSideMargins(100);
        // With side margins of 100, the width is 750 − 2 × 50 = 650; with 150, it is 550.
        Assert.Equal(650, line.WidthF, 2);
        SetSideMargins(150);
        Assert.Equal(550, line.WidthF, 2);
    }

    [Fact]
    public void CoordinateGridExportedUnderACommaDecimalCultureImportsBackUnchanged()
    {
        var culture = System.Globalization.CultureInfo.CurrentCulture;
        // Both export and import run under de-DE, where 1.5 is normally written as "1,5".
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            // Two numeric columns and one text column.
            var columns = new[] { new ColumnHeader("X", "m", true, typeof(double)), new ColumnHeader("Y", "m", true, typeof(double)), new ColumnHeader("Name", "", false, typeof(string)) };
            var grid = new CoordinateDataGridVM(columns, new List<System.Collections.IList> { new object[] { 1.5, 2.25, "A" } });
            // The same path answers the save and open dialogs, so the import reads back what was
            // exported.
            dialogs.SavePath = dialogs.OpenPath = Path.Combine(dir, "coordinates.csv");
            grid.ExportCSV();
            grid.ImportCSV();
            // The values come back with their types: the doubles 1.5 and 2.25 and the string "A".
            Assert.Equal(new object[] { 1.5, 2.25, "A" }, ((IDictionary<string, object>)Assert.Single(grid.GridData)).Values);
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
    }
}
