/*
 * Runs project creation, saving and opening end to end against real files in a temporary folder
 * made for each test instance. The constructor registers messenger replies, so the code under test
 * gets this class's preferences and the scripted dialog launcher. Show makes each created or
 * opened project the active document view, so the save commands act on it. A round trip counts as
 * good when the Json text of the project's saved parts is the same before and after reopening.
 * Dispose undoes the registrations and deletes the folder.
 */
using System.IO.Compression;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using DeepSoilProject;
using DeepSoilProject.ViewModels;
using LORRAVIA.CommonCode;
using Newtonsoft.Json;

namespace RSSeismic.Tests;

/// <summary>
/// New, open and save as the workspace does them (it can't be built here: its help commands read the Windows
/// registry), through ModelCompatibilityHandler, Project and the save command, with the replies App registers.
/// </summary>
[Collection("Messenger")]
public class ProjectFileTests : IDisposable, IActiveOpViewRetriever
{
    /// <summary>
    /// A fresh folder for each test instance keeps saved files from different tests apart; Dispose
    /// deletes it recursively.
    /// </summary>
    readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
    readonly DeepSoilPreferences preferences;
    readonly TestDialogLauncher dialogs = new TestDialogLauncher();
    readonly List<Project> projects = new();
    readonly ModelCompatibilityHandler handler;
    readonly FileCommands fileCommands;

    public ProjectFileTests()
    {
        // The temporary folder is added to the motion directories of the preferences that the
        // messenger hands out.
        preferences = new DeepSoilPreferences(null) { motionDirectories = { dir } };
        // These replies are registered on the shared default messenger, which is why the class is
        // in the Messenger collection. xUnit runs the tests of one collection one at a time, so
        // two instances never reply at once.
        WeakReferenceMessenger.Default.Register<PreferencesRequestMessage<DeepSoilPreferences>>(this, (r, m) => m.Reply(preferences));
        WeakReferenceMessenger.Default.Register<DialogLauncherRequestMessage>(this, (r, m) => m.Reply(dialogs));
        handler = new ModelCompatibilityHandler();
        fileCommands = new FileCommands(this, dialogs);
    }

    public void Dispose()
    {
        // The projects, the handler and this instance all leave the shared messenger, so the next
        // test starts without their registrations.
        projects.ForEach(p => p.Unregister());
        WeakReferenceMessenger.Default.UnregisterAll(handler);
        WeakReferenceMessenger.Default.UnregisterAll(this);
        Directory.Delete(dir, true);
    }

    // The save command saves the project of the active document view.
    public IDocumentViewModel ActiveDocumentView { get; private set; }
    public IOperationManager OperationManager => null;

    /// <summary>
    /// Keeps the project so Dispose can unregister it, and makes it the active document view, so
    /// the next save command targets it.
    /// </summary>
    Project Show(Project project)
    {
        projects.Add(project);
        ActiveDocumentView = new DeepSoilDocumentViewModel(project, DeepSoilDocumentViewModel.PROJECTSETTINGS_VIEW_NAME, "");
        return project;
    }

    // Workspace CreateNewProject and OnOpenFileMessage (which names the project file only for .rsseismicfile).
    Project New() => Show(new Project(new Model(), false, null, "Project1"));
    /// <summary>
    /// The title is the file name without its extension for every format. A .dp or .dpz path leaves
    /// the file name unset, which is why the first Save of such a project asks for a name.
    /// </summary>
    Project Open(string path) => Show(new Project(handler.LoadFileModel(path), true, path.EndsWith(".rsseismicfile") ? path : null, Path.GetFileNameWithoutExtension(path)));

    static Project AddLayers(Project project, params (double thickness, double vs)[] layers)
    {
        // Layers are created against the active profile and appended in the order given; each gets
        // its thickness and velocity after it is created.
        var profile = project.activeProfile;
        foreach (var (thickness, vs) in layers)
        {
            var layer = project.CreateNewSoilLayer(profile.soilLayers, profile);
            (layer.Thickness, layer.ShearWaveVelocity) = (thickness, vs);
            profile.soilLayers.Add(layer);
        }
        // Runs once, after every layer is added, so the profile's model, which Json and the blob
        // test read, holds all of them.
        profile.soilLayersToModel();
        return project;
    }

    // The whole saved model, colors by value (blob files keep no color names).
    static string Json(Project p) => JsonConvert.SerializeObject(new object[] { p.settings, p.summary, p.displayOptions, p.dampingSettings,
        p.profileList.Select(x => ((ProfileVM)x).model), ((ProfileVM)p.meanProfile).model }, new Argb());

    class Argb : JsonConverter<System.Drawing.Color>
    {
        public override void WriteJson(JsonWriter writer, System.Drawing.Color value, JsonSerializer serializer) => writer.WriteValue(value.ToArgb());
        /// <summary>
        /// Only writing is needed, since Json only serializes, so reading throws.
        /// </summary>
        public override System.Drawing.Color ReadJson(JsonReader reader, Type t, System.Drawing.Color v, bool has, JsonSerializer serializer) => throw new NotSupportedException();
    }

    [Fact]
    public void NewProjectWithTwoEditedLayersSavedThenReopenedComparesEqual()
    {
        // Two layers (4 thick at 180, and 11 thick at 420) plus a title give the round trip
        // something besides defaults to carry.
        var project = AddLayers(New(), (4, 180), (11, 420));
        project.summary.ProjectTitle = "Site A";

        dialogs.SavePath = Path.Combine(dir, "siteA.rsseismicfile");
        // The project has no file name yet, so Save shows the save dialog, which returns the path
        // set just above.
        fileCommands.SaveFileCommand.Execute(null);
        var reopened = Open(dialogs.SavePath);

        // Equal text means every saved part, including both layers and the title, came back
        // unchanged.
        Assert.Equal(Json(project), Json(reopened));
        // Saving also renames the project after the chosen file.
        Assert.Equal(("siteA", dialogs.SavePath), (project.Title, reopened.FileName));
    }

    [Fact]
    public void SaveAsNewNameUpdatesRecentFilesAndLaterSavesKeepThatName()
    {
        var project = New();
        dialogs.SavePath = dir + "/first.rsseismicfile";
        fileCommands.SaveFileCommand.Execute(null);
        dialogs.SavePath = dir + "/second.rsseismicfile";
        fileCommands.SaveFileAsCommand.Execute(null);
        // A null path would make the save dialog report cancel. The dialog count staying at 2
        // shows that this Save wrote to the remembered second path without asking.
        dialogs.SavePath = null;
        fileCommands.SaveFileCommand.Execute(null);

        Assert.Equal(2, dialogs.SaveDialogs);
        Assert.Equal(("second", false), (project.Title, project.isModified));
        // Recent files are listed newest first, and the folder they share appears once.
        Assert.Equal(new[] { dir + "/second.rsseismicfile", dir + "/first.rsseismicfile" }, preferences.RecentFilesFolders.RecentFiles);
        Assert.Equal(new[] { dir }, preferences.RecentFilesFolders.RecentFolders);
    }

    /// <summary>
    /// A version 1 profile with a one-frequency Rayleigh setting, the water table at layer 1 and no
    /// layer names.
    /// </summary>
    const string Dp = """
        [FILE_VERSION]:[1]
        [ANALYSIS_DOMAIN]:[TIME] [ANALYSIS_TYPE]:[NONLINEAR] [SHEAR_TYPE]:[VELOCITY]
        [WATER_UNIT_WEIGHT]:[9.81] [DAMPING_WATER]:[FALSE]
        [STEP_CONTROL]:[FLEXIBLE] [MAX_STRAIN_INC]:[0.0001] [INTERPOLATION]:[LINEAR]
        [VISCOUS_DAMPING]:[RAYLEIGH_1] [RAYLEIGH_TYPE]:[FREQUENCIES] [1]
        [DAMPING_UPDATE]:[FALSE]
        [NUM_LAYERS]:[2] [WATER_TABLE]:[1]
        [LAYER]:[1] [THICKNESS]:[5] [WEIGHT]:[18] [SHEAR]:[200] [DMIN]:[0.02]
        	[MODEL]:[MKZ] [REFERENCE_STRAIN]:[0.0005] [REFERENCE_STRESS]:[0.08] [BETA]:[1.2] [S]:[0.9] [B]:[0.1] [D]:[0.05]
        	[MRDF]:[UIUC] [P1]:[0.8] [P2]:[0.3] [P3]:[10] [OUTPUT]:[TRUE]
        [LAYER]:[2] [THICKNESS]:[10] [WEIGHT]:[19.5] [SHEAR]:[350] [DMIN]:[0.01] [MODEL]:[LINEAR] [OUTPUT]:[FALSE]
        [HALFSPACE]:[ELASTIC] [UNIT_WEIGHT]:[22] [SHEAR]:[760] [DAMPING]:[0.02]
        [RS_TYPE]:[FREQUENCY] [BELOW]:[FALSE]
        [UNITS]:[METRIC]
        [LAYER_NAMES]:[0]

        """;

    [Fact]
    public void DpFileOpensWithLayersAndBedrockAndNeedsSaveAs()
    {
        var path = Path.Combine(dir, "legacy.dp");
        File.WriteAllText(path, Dp);

        var project = Open(path);

        // The title comes from the file name, but the project's file name stays empty.
        Assert.Equal(("legacy", ""), (project.Title, project.FileName));
        Assert.Equal(new[] { (5.0, 200.0), (10.0, 350.0) }, project.SoilLayers.Select(l => (l.Thickness, l.ShearWaveVelocity)));
        // Stored in MPa by the legacy program, read into the project's kPa.
        Assert.Equal(80.0, project.SoilLayers[0].ReferenceStress, 9);
        Assert.Equal((true, 22.0, 760.0), (project.bedrockLayer.ElasticHalfSpace, project.bedrockLayer.UnitWeight, project.bedrockLayer.ShearWaveVelocity));

        // Never saved as a project file, so Save asks for a name.
        dialogs.SavePath = Path.Combine(dir, "legacy.rsseismicfile");
        fileCommands.SaveFileCommand.Execute(null);
        Assert.Equal(1, dialogs.SaveDialogs);
        // Reopening the file picked in the dialog gives back the same two velocities.
        Assert.Equal(new[] { 200.0, 350.0 }, Open(dialogs.SavePath).SoilLayers.Select(l => l.ShearWaveVelocity));
    }

    [Fact]
    public void DpzArchiveOpensWithItsRealizedProfiles()
    {
        var path = Path.Combine(dir, "random.dpz");
        using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            foreach (var (name, text) in new[] { ("Profile1", Dp + "[SHEAR_WAVE_VELOCITY]:[0] [CV_STRENGTH]:[0]"), ("Profile2", Dp.Replace("[SHEAR]:[200]", "[SHEAR]:[230]")),
                ("RandomizationSettings", "<root><values><isThicknessRandomized>false</isThicknessRandomized><isVelocityRandomized>true</isVelocityRandomized>" +
                "<isDynamicCurveRandomized>false</isDynamicCurveRandomized><VRandomMethod>USGS_C</VRandomMethod><NumberOfRealizations>2</NumberOfRealizations>" +
                "<sigma>0.3</sigma><min_thickness>1.5</min_thickness><IsWaterTableChecked>true</IsWaterTableChecked></values></root>") })
            {
                using var w = new StreamWriter(zip.CreateEntry(name).Open());
                w.Write(text);
            }

        var project = Open(path);

        Assert.True(project.settings.automaticProfileGeneration);
        Assert.Equal(new[] { 200.0, 230.0 }, project.profileList.Select(p => p.soilLayers[0].ShearWaveVelocity));
        // The MPa to kPa conversion applies to every realized profile, not just the first.
        Assert.Equal(new[] { 80.0, 80.0 }, project.profileList.Select(p => p.soilLayers[0].ReferenceStress));
        Assert.Equal(2, project.settings.profileGenerationSettings.numProfiles);
    }

    [Fact]
    public void BlobProjectFileReopens()
    {
        var project = AddLayers(New(), (6, 275));
        var path = Path.Combine(dir, "old.rsseismicfile");
        // Writes the blob format directly from a Model built from the project's parts, with the
        // active profile as the only realization.
        new BlobPersister().SaveFile(new Model { projectSettings = project.settings, projectSummary = project.summary, displayOptions = project.displayOptions,
            dampingSettings = project.dampingSettings, profileList = new() { ((ProfileVM)project.activeProfile).model }, meanProfile = ((ProfileVM)project.meanProfile).model }, path);

        // Protobuf gives empty lists back as null.
        Assert.Equal(Json(project).Replace("[]", "null"), Json(Open(path)).Replace("[]", "null"));
    }

    [Fact]
    public void FileNoPersisterAcceptsOpensAsAnEmptyModel()
    {
        var text = Path.Combine(dir, "notes.txt");
        var junk = Path.Combine(dir, "junk.rsseismicfile");
        File.WriteAllText(text, "not a project");
        File.WriteAllText(junk, "not a project");

        // Support is decided by the extension alone, so the unreadable .rsseismicfile still counts
        // as supported.
        Assert.False(ModelCompatibilityHandler.IsSupportedFileType(text));
        Assert.True(ModelCompatibilityHandler.IsSupportedFileType(junk));
        foreach (var path in new[] { text, junk })
        {
            // Neither file shows an error box, because the launcher's ShowErrorMessageBox throws;
            // each opens with an active profile named Profile 1 that has no layers.
            var project = Open(path);
            Assert.Equal(("Profile 1", 0), (project.activeProfile.Name, project.SoilLayers.Count));
        }
    }

    /// <summary>
    /// Scripted dialogs: the save dialog returns SavePath and counts its calls, and the yes/no,
    /// ok/cancel, open and folder dialogs return false. An error box throws its message, so any
    /// reported error fails the test.
    /// </summary>
    class TestDialogLauncher : IDialogLauncher
    {
        public string SavePath;
        public int SaveDialogs;
        public IHelpPageRetriever helpPageRetriever => null;
        public void ShowDialog(DialogViewModelBase vm, bool waitForClose = true, bool performValidation = false) { }
        public void ShowGroupedProperties(IEnumerable<DialogViewModelBase> viewModels, GroupedPropertyWindowVM vm, bool waitForClose = true, bool performValidation = false) { }
        public void ShowErrorMessageBox(string title, string message) => throw new InvalidOperationException(message);
        public bool ShowOkCancelErrorMessageBox(string title, string message) => false;
        public bool ShowYesNoMessageBox(string title, string message, out bool wasCanceled, bool includeCancel = false) => wasCanceled = false;
        public bool ShowOpenFileDialog(out IList<string> filenames, string filterString, bool multiSelect = false, string initialDir = "") => (filenames = null) != null;
        public bool ShowSaveFileDialog(string defaultFilename, string filterString, out string fileName, string initialDir = "")
        {
            SaveDialogs++;
            fileName = SavePath;
            // A null SavePath reports cancel, but the call is still counted.
            return SavePath != null;
        }
        public bool ShowPickFolderDialog(out string folderPath, string initialDir = "") => (folderPath = null) != null;
    }
}
