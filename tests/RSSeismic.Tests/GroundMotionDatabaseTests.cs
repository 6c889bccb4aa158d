/*
 * Drives the motion download wizard, the scaling wizard and the target spectrum calculators from
 * end to end against a local GroundMotionServer. The constructor points every web client's static
 * BaseUrl at that server, and Dispose restores them. The constructor also registers messenger
 * replies, so the view models get the test's preferences, the Dialogs launcher and an empty
 * property grid. Because the wizard commands hand their view model to ShowDialog, Dialogs.OnShow
 * is where each test's user steps run, inside the command's Execute call. Next, Until and
 * SearchAndSaveFirst simulate page navigation and poll the asynchronous searches and downloads.
 * The client URLs and the default messenger are process-wide, so the class sits in the "Messenger"
 * collection, whose tests xUnit runs one at a time.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using DeepSoilProject;
using DeepSoilProject.Calculators;
using DeepSoilProject.Clients;
using DeepSoilProject.NSHMP;
using DeepSoilProject.REXEL;
using DeepSoilProject.ViewModels;
using GroundMotionServices;
using LORRAVIA.CommonCode;
using QuasaLia;

namespace RSSeismic.Tests;

/// <summary>
/// The motion database wizard, the target spectra and the ground-motion scaling wizard, opened from
/// the program's own commands, with every web service answered by the local replacement server.
/// </summary>
[Collection("Messenger")]
public class GroundMotionDatabaseTests : IDisposable
{
    /// <summary>
    /// Answers the program's dialog requests without any window. ShowDialog runs OnShow
    /// synchronously, and error texts collect in Messages for the assertions. OK/Cancel always
    /// answers true and Yes/No answers false. The file and folder pickers return whatever OpenFile
    /// or Folder hold.
    /// </summary>
    class Dialogs : IDialogLauncher
    {
        /// <summary>
        /// Set by a test before a browse command runs, since the folder picker below hands it back.
        /// </summary>
        public string? Folder;
        public Action<DialogViewModelBase>? OnShow;
        public List<string> Messages { get; } = new();
        public void ShowDialog(DialogViewModelBase vm, bool waitForClose = true, bool performValidation = false) => OnShow?.Invoke(vm);
        public void ShowGroupedProperties(IEnumerable<DialogViewModelBase> viewModels, GroupedPropertyWindowVM vm, bool waitForClose = true, bool performValidation = false) { }
        public void ShowErrorMessageBox(string title, string message) => Messages.Add(message);
        public bool ShowOkCancelErrorMessageBox(string title, string message) => true;
        public bool ShowYesNoMessageBox(string title, string message, out bool wasCanceled, bool includeCancel = false) => wasCanceled = false;
        public string? OpenFile;
        /// <summary>
        /// Succeeds with a single file only when OpenFile is set; otherwise it reports a cancel
        /// with an empty list.
        /// </summary>
        public bool ShowOpenFileDialog(out IList<string> filenames, string filterString, bool multiSelect = false, string initialDir = "") { filenames = new List<string>(); if (OpenFile != null) filenames.Add(OpenFile); return OpenFile != null; }
        /// <summary>
        /// Always reports a cancelled save, so no code path under test can write through it.
        /// </summary>
        public bool ShowSaveFileDialog(string defaultFilename, string filterString, out string fileName, string initialDir = "") { fileName = string.Empty; return false; }
        /// <summary>
        /// Reports success exactly when Folder is non-null, and returns Folder as the chosen path.
        /// </summary>
        public bool ShowPickFolderDialog(out string folderPath, string initialDir = "") => (folderPath = Folder!) != null;
        public IHelpPageRetriever helpPageRetriever => null!;
    }

    // The property grid generator App hands out is a WPF class: this one keeps the grid empty.
    class Grid : IQuasaLiaGenerator
    {
        public IQuasaLiaSubDialogLauncher launcher { get; private set; } = null!;
        public IQuasaLia Property { get; private set; } = null!;
        public Action regenerationAction { get; private set; } = null!;
        public Func<IHaveThemeIconLookup, object?> dialogImageSourceRetriever { get; set; } = null!;
        /// <summary>
        /// Only records its arguments; nothing is generated from them.
        /// </summary>
        public void SetupGenerator(IQuasaLia property, IQuasaLiaSubDialogLauncher launcher, Action regenerationAction) =>
            (Property, this.launcher, this.regenerationAction) = (property, launcher, regenerationAction);
        /// <summary>
        /// A new empty collection each call, so every property grid the view models build has no
        /// rows.
        /// </summary>
        public ObservableCollection<IDataGridDisplayProperty> GenerateDataGrid() => new();
    }

    /// <summary>
    /// Gives the project command an active document bound to the given project, plus that project's
    /// operation manager.
    /// </summary>
    class ActiveView(Project project) : IActiveOpViewRetriever
    {
        public IDocumentViewModel ActiveDocumentView { get; } = new DocumentViewModel(project, "Motions", "");
        public IOperationManager OperationManager => project.operationManager;
    }

    readonly GroundMotionServer server = new();
    /// <summary>
    /// Saved so that Dispose can put back the static client addresses. Otherwise later tests would
    /// send requests to a disposed server.
    /// </summary>
    readonly (string, string, string, string, string) urls = (CESMDClient.BaseUrl, FDSNClient.BaseUrl, GMDBClient.BaseUrl, REXELClient.BaseUrl, NSHMPClient.BaseUrl);
    /// <summary>
    /// Captured so that Dispose can restore it after the constructor clears it.
    /// </summary>
    readonly SynchronizationContext? context = SynchronizationContext.Current;
    /// <summary>
    /// A unique temporary folder per test instance. Field initializers run before the constructor,
    /// so motionDir can be created inside it.
    /// </summary>
    readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
    readonly string motionDir;
    readonly DeepSoilPreferences preferences = new(null);
    readonly Dialogs dialogs = new();

    /// <summary>
    /// The REXEL client is pointed at the same server address as the FDSN client, and the CESMD,
    /// GMDB and NSHMP clients at their own.
    /// </summary>
    public GroundMotionDatabaseTests()
    {
        (CESMDClient.BaseUrl, FDSNClient.BaseUrl, GMDBClient.BaseUrl, REXELClient.BaseUrl, NSHMPClient.BaseUrl) = (server.CesmdUrl, server.EsmUrl, server.GmdbUrl, server.EsmUrl, server.NshmpUrl);
        // The view models' awaits resume on the thread pool while a page step waits for them.
        SynchronizationContext.SetSynchronizationContext(null);
        // Registered as a motion directory in the preferences that the messenger hands out, so
        // downloads land in the per-test folder; the CESMD test checks this.
        motionDir = Directory.CreateDirectory(Path.Combine(dir, "motions")).FullName;
        preferences.motionDirectories.Add(motionDir);
        var clientPreferences = new DatabaseClientPreferences(null);
        var m = WeakReferenceMessenger.Default;
        // The handlers read the recipient r rather than capturing this. clientPreferences is a
        // local, so it is captured instead.
        m.Register<GroundMotionDatabaseTests, PreferencesRequestMessage<DeepSoilPreferences>>(this, (r, msg) => msg.Reply(r.preferences));
        m.Register<GroundMotionDatabaseTests, PreferencesRequestMessage<DatabaseClientPreferences>>(this, (r, msg) => msg.Reply(clientPreferences));
        m.Register<GroundMotionDatabaseTests, DialogLauncherRequestMessage>(this, (r, msg) => msg.Reply(r.dialogs));
        // The help retriever is answered with null; no page under test is shown to open help.
        m.Register<GroundMotionDatabaseTests, HelpPageRetrieverRequestMessage>(this, (r, msg) => msg.Reply(null!));
        // Every request gets a fresh Grid, so no generator state is shared between pages.
        m.Register<GroundMotionDatabaseTests, IQuasaLiaGeneratorRequestMessage>(this, (r, msg) => msg.Reply(new Grid()));
    }

    /// <summary>
    /// Undoes each constructor step, so the next test in the collection starts with the real URLs,
    /// context and messenger.
    /// </summary>
    public void Dispose()
    {
        (CESMDClient.BaseUrl, FDSNClient.BaseUrl, GMDBClient.BaseUrl, REXELClient.BaseUrl, NSHMPClient.BaseUrl) = urls;
        SynchronizationContext.SetSynchronizationContext(context);
        WeakReferenceMessenger.Default.UnregisterAll(this);
        server.Dispose();
        // The recursive delete also removes the downloaded motions and any generated record
        // folders.
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Polls every 20 ms, and an Assert fails the test once 60 seconds have passed. Blocking here
    /// is allowed because continuations resume on pool threads, not on this one.
    /// </summary>
    static void Until(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(clock.Elapsed < TimeSpan.FromSeconds(60), "timed out");
            Thread.Sleep(20);
        }
    }

    /// <summary>
    /// Simulates pressing Next. A page refuses by setting Cancel, so true means the wizard would
    /// advance.
    /// </summary>
    static bool Next(object page)
    {
        var e = new CancelEventArgs();
        ((ISupportWizardNextCommand)page).OnGoForward(e);
        return !e.Cancel;
    }

    /// <summary>
    /// Opens the download wizard from the motion view's command as the menu does; the user's steps
    /// run on its three pages while it is shown.
    /// </summary>
    MotionLibrary DownloadWizard(Action<DatabaseServiceSelectionVM, DatabaseSearchParameterSelectionVM, DatabaseMotionSelectionVM> user)
    {
        // A fresh library built on the test preferences, so saved motions go to motionDir.
        var library = new MotionLibrary(preferences);
        var view = new MotionViewVM(library.MotionProvider, library.Units, library.ProjectSettings, true);
        // Casts assume the wizard's page order: service selection, search parameters, then motion
        // selection.
        dialogs.OnShow = vm =>
        {
            var pages = ((WizardUCVM)vm).wizardPages;
            user((DatabaseServiceSelectionVM)pages[0], (DatabaseSearchParameterSelectionVM)pages[1], (DatabaseMotionSelectionVM)pages[2]);
        };
        // The command shows the wizard through Dialogs, so the user's steps run and finish before
        // Execute returns.
        view.downloadMotionCommand.Execute(null);
        // The view registers with the default messenger. Unregistering keeps its handlers from
        // answering during later tests.
        WeakReferenceMessenger.Default.UnregisterAll(view);
        return library;
    }

    /// <summary>
    /// Lists the search results, then previews the first row's record and saves it to the motion
    /// folder as Finish does.
    /// </summary>
    void SearchAndSaveFirst(DatabaseSearchParameterSelectionVM search, DatabaseMotionSelectionVM results, out List<MotionRequestInfo> rows)
    {
        // Leaving the search page starts the query; the results arrive asynchronously.
        Assert.True(Next(search));
        // Also stops on an error message, so a refused search fails on the assertion below rather
        // than by timing out.
        Until(() => results.DataRows.Count > 0 || dialogs.Messages.Count > 0);
        rows = results.DataRows.ToList();
        // Replaces the grid's selection callback so that only row 0 counts as selected.
        results.SelectedRowIndexes = () => new List<int> { 0 };
        // Starts the preview download for the selected row; CanFinish becomes true once it is
        // ready.
        results.CheckSelectedRows();
        Until(() => results.CanFinish || dialogs.Messages.Count > 0);
        var e = new CancelEventArgs();
        // Finish saves the previewed record to the motion folder. The failure message carries any
        // dialog errors.
        results.OnFinish(e);
        Assert.False(e.Cancel, string.Join("\n", dialogs.Messages));
    }

    [Fact]
    public void CesmdSearchByMagnitudeListsOnlyMatchingStationsAndDownloadSavesThreeMotions()
    {
        List<MotionRequestInfo> rows = null!;
        var library = DownloadWizard((service, search, results) =>
        {
            service.SelectedDatabase = eGroundMotionDatabase.Cesmd;
            // With no username, Next is refused and one error is shown, before any request.
            Assert.False(Next(service));
            Assert.Equal("Please enter a username.", Assert.Single(dialogs.Messages));
            dialogs.Messages.Clear();
            service.LoginVM.Username = "user@example.org";
            Assert.True(Next(service));
            // The filters object is specific to the chosen database, hence the CESMD cast.
            var magnitude = ((CESMDEventsMetadataFilters)search.FiltersVM.EventsMetadata).Magnitude;
            (magnitude.From, magnitude.To) = (5.5, 6.5);
            Assert.True(search.CanNext);
            SearchAndSaveFirst(search, results, out rows);
        });

        // Only the Mw 6.0 event lies in the range; its two stations come back, lowest PGA first.
        Assert.Equal(new[] { "Vallejo Hwy 37", "Napa Fire Station 3" }, rows.Select(r => r.Station));
        Assert.All(rows, r => Assert.Equal(6.0, r.Magnitude));
        // Saved motions are named after the database, the record id and the component.
        var saved = library.MotionProvider.motionList.Where(m => m.Name.StartsWith("Cesmd_motion_nc72282711-68206_")).ToList();
        // Takes the last two characters and trims an underscore: a name ending "_v" gives "v", and
        // one ending "_h1" gives "h1".
        Assert.Equal(new[] { "h1", "h2", "v" }, saved.Select(m => m.Name[^2..].TrimStart('_')).Order());
        Assert.All(saved, m => Assert.Equal(motionDir, Path.GetDirectoryName(m.FileName)));
        // Compares to 2 decimal places.
        Assert.Equal(0.13, saved.Max(m => ((MotionVM)m).PGA), 2);
    }

    [Fact]
    public void EsmSignInIsRefusedAndItsOpenRecordsAreSearchedFromTheCsvAndDownloaded()
    {
        List<MotionRequestInfo> rows = null!;
        var library = DownloadWizard((service, search, results) =>
        {
            // The ESM service is chosen through the fdsn entry.
            service.SelectedDatabase = eGroundMotionDatabase.fdsn;
            (service.LoginVM.Username, service.LoginVM.Password) = ("user@example.org", "secret");
            // A username and password are present, so the refusal comes from the server's
            // Unauthorized answer, not from the page.
            Assert.False(Next(service));
            Assert.Contains("Unauthorized", Assert.Single(dialogs.Messages));
            dialogs.Messages.Clear();
            // Without a signed message the client sends plain requests, which reach ESM's open
            // records; the pages are handed the client as the wizard does after sign-in.
            service.OnLoadSearchParamters();
            var magnitude = ((FDSNEventsMetadataFilters)search.FiltersVM.EventsMetadata).Magnitude;
            (magnitude.From, magnitude.To) = (6.2, 7);
            SearchAndSaveFirst(search, results, out rows);
        });

        // Rows are compared in the order the client returns them.
        Assert.Equal(new[] { "NRC", "AMT", "CSC", "PTJ", "ZAG" }, rows.Select(r => r.Station));
        Assert.Equal(new[] { 6.5, 6.5, 6.5, 6.4, 6.4 }, rows.Select(r => r.Magnitude));
        Assert.Equal("EMSC-20161030_0000029_NRC", rows[0].Id);
        // Compares to 6 decimal places.
        Assert.Equal(0.36, rows[0].MaxAccelh1, 6);
        var saved = library.MotionProvider.motionList.Where(m => m.Name.StartsWith("fdsn_motion_EMSC-20161030_0000029_NRC_")).ToList();
        // ESM component codes are three characters, so the last three characters of each name are
        // compared.
        Assert.Equal(new[] { "HNE", "HNN", "HNZ" }, saved.Select(m => m.Name[^3..]).Order());
        Assert.Equal(0.48, saved.Max(m => ((MotionVM)m).PGA), 2);
    }

    [Fact]
    public void EsmFlatfileRowKeepsItsMagnitudeFromMlAndItsAriasIntensity()
    {
        // A semicolon-separated flatfile row whose mw column is empty. The magnitude must come
        // from ml (5.1), and u_ia and v_ia land in the h1 and h2 Arias fields.
        var row = Assert.Single(FDSNClient.TryParseEvents("esm_event_id;station_code;mw;ml;u_pga;v_pga;u_ia;v_ia\nEV1;STA;;5.1;980.665;490.3325;0.5;0.25\n", eGroundMotionDatabase.fdsn));
        Assert.Equal((5.1, 0.5, 0.25), (row.Magnitude, row.MaxAriash1, row.MaxAriash2));
    }

    [Fact]
    public void GmdbSignInIsRefusedAndASearchWithoutTokenReturnsNothing()
    {
        DownloadWizard((service, search, results) =>
        {
            service.SelectedDatabase = eGroundMotionDatabase.Gmdatabase;
            (service.LoginVM.Username, service.LoginVM.Password) = ("user", "secret");
            // The refusal is the only dialog message so far; the later Assert.Single counts on it.
            Assert.False(Next(service));
            Assert.Contains("Unauthorized", Assert.Single(dialogs.Messages));
            // The client itself refuses to search without a token: no rows and no request.
            service.OnLoadSearchParamters();
            ((GMDBEventsMetadataFilters)search.FiltersVM.EventsMetadata).Magnitude.From = 5;
            // The search page still advances. The client then returns no rows, and GridLoading is
            // cleared.
            Assert.True(Next(search));
            Assert.Empty(results.DataRows);
            Assert.False(results.GridLoading);
            // Still just the sign-in message: the empty search adds no error.
            Assert.Single(dialogs.Messages);
        });
    }

    [Fact]
    public async Task RexelAndNshmpTargetSpectraAreReadForTheSiteAsked()
    {
        var page = new MotionScalingTargetSpectraVM(new MotionLibrary(preferences).Units);
        var target = page.TargetSpectraCalculator;
        var raised = new List<string?>();
        // Collected so the test can check that CanNext is announced to the wizard.
        page.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
        target.SelectedSpectraProfile = eTargetSpectraModel.REXEL;
        // Awaited directly, since the target page is built here without a wizard.
        await target.GenerateSpectraDataCommand.ExecuteAsync(null);
        // Naples on rock, NTC18 life-safety state, 50-year life, class II: 475 years, ag = 0.17 g,
        // so the plateau is 2.5 ag; the zero period row is not read.
        var rexel = target.TargetSpectraMotion.spectralAccelerationPeriodData;
        Assert.Equal(18, rexel.Count);
        // Plateau value 2.5 × 0.17 = 0.425 g, read at the 0.3 s row, to 3 decimals.
        Assert.Equal(2.5 * 0.17, rexel.Single(x => x.period == 0.3).sa, 3);
        // The last row: 0.425 × 0.4 × 2 / 16 = 0.02125 g.
        Assert.Equal(2.5 * 0.17 * 0.4 * 2 / 16, rexel.Last().sa, 3);
        Assert.True(page.CanNext);
        // The wizard's Next button hears of it.
        Assert.Contains(nameof(page.CanNext), raised);

        target.SelectedSpectraProfile = eTargetSpectraModel.NSHMP;
        await target.GenerateSpectraDataCommand.ExecuteAsync(null);
        // Los Angeles, 2475 years on Vs30 = 760 m/s: the curves cross 1/2475 at the site's values.
        var nshmp = target.TargetSpectraMotion.spectralAccelerationPeriodData;
        // Only the six periods the server answers for are read, in ascending order.
        Assert.Equal(new[] { 0.1, 0.2, 0.5, 1, 2, 5 }, nshmp.Select(x => x.period));
        // Compared after rounding to 3 decimals.
        Assert.Equal(new[] { 1.9, 2.0, 1.55, 0.8, 0.45, 0.2 }, nshmp.Select(x => Math.Round(x.sa, 3)));
        Assert.Empty(dialogs.Messages);

        // A user-defined target after a generated one gets the number of points typed.
        target.SelectedSpectraProfile = eTargetSpectraModel.UserDefined;
        target.UserDefinedRow = 5;
        // Setting the row count rebuilds the grid with that many points, replacing the generated
        // NSHMP rows.
        Assert.Equal(5, target.SpectraDataVM.SpectraSource.Count);
    }

    [Fact]
    public void EsmChoiceFiltersChosenOnTheSearchPageReachTheQueryAsCodes()
    {
        // Filters for the fdsn service, so its waveform and station filter groups exist.
        var filters = new DatabaseMetadataFiltersVM(eGroundMotionDatabase.fdsn);
        var all = GenericFilterVM.GenerateAllFilters(filters);
        // A single choice of (code, name) pairs, and a multiple choice of plain strings.
        var instrument = all.Single(f => f.PropertyPath == nameof(FDSNWaveformsMetadataFilters.InstrumentType));
        // The first option is a (code, name) pair, and only its code reaches the query.
        instrument.SelectedItems = instrument.OptionsList.First();
        all.Single(f => f.PropertyPath == nameof(FDSNStationsMetadataFilters.SoilClass)).SelectedItems = new List<object> { "A", "C" };
        // Filters join with '&', and a multiple choice is joined with commas.
        Assert.Equal("instrument-type=A&soil-class=A,C", filters.ApplyFilters(eGroundMotionDatabase.fdsn));
    }

    /// <summary>
    /// Two records of two horizontal components each in a folder of their own, as text motions.
    /// </summary>
    string TwoRecords(double pgaA, double pgaB)
    {
        // Both records share one folder; CreateDirectory does nothing if it already exists.
        var folder = Directory.CreateDirectory(Path.Combine(dir, "records")).FullName;
        foreach (var (name, pga, period) in new[] { ("RecA", pgaA, 0.3), ("RecB", pgaB, 0.6) })
            for (int c = 1; c <= 2; c++)
            {
                // 1500 samples at 0.01 s span 15 s. A sine at the record's period is modulated by
                // a slower sine at three times the period and decays with a 5 s constant. The
                // component index c shifts the phase by c radians, so h1 and h2 differ.
                var acc = Enumerable.Range(0, 1500).Select(i => i * 0.01)
                    .Select(t => pga * Math.Sin(2 * Math.PI * t / period + c) * Math.Sin(2 * Math.PI * t / (3 * period)) * Math.Exp(-t / 5)).ToList();
                GroundMotionDatabaseHelpers.SaveMotionData(100, acc, Path.Combine(folder, $"{name}_h{c}.txt"));
            }
        return folder;
    }

    /// <summary>
    /// Opens the scaling wizard from the project command as the ribbon does, with the REXEL target
    /// spectrum of the first page; the user's steps run on the other three pages.
    /// </summary>
    MotionScalingResultsVM ScalingWizard(Action<MotionScalingInputSelectionVM, MotionScalingParametersSelectionVM> user)
    {
        // A fresh project whose document the scaling command opens against.
        var project = new Project(new Model(), false);
        MotionScalingResultsVM results = null!;
        dialogs.OnShow = vm =>
        {
            var pages = ((WizardUCVM)vm).wizardPages;
            var target = ((MotionScalingTargetSpectraVM)pages[0]).TargetSpectraCalculator;
            target.SelectedSpectraProfile = eTargetSpectraModel.REXEL;
            // Blocking Wait is safe here because, with no synchronization context, the generation
            // does not need this thread to resume.
            target.GenerateSpectraDataCommand.ExecuteAsync(null).Wait();
            // The target page must accept Next once a spectrum exists; otherwise the later pages
            // would start without one.
            Assert.True(Next(pages[0]));
            // Captured before the user steps, so the results page can be returned after the
            // command ends.
            results = (MotionScalingResultsVM)pages[3];
            user((MotionScalingInputSelectionVM)pages[1], (MotionScalingParametersSelectionVM)pages[2]);
        };
        // Shows the wizard through Dialogs; all the steps above run inside Execute.
        new ProjectCommands(new ActiveView(project), dialogs).GroundMotionScalingCommand.Execute(null);
        // Releases the project's messenger registrations before the next test.
        project.Unregister();
        return results;
    }

    /// <summary>
    /// Single fails unless exactly one motion matches the prefix.
    /// </summary>
    static IMotion Named(IEnumerable<IMotion> motions, string prefix) => motions.Single(m => m.Name.StartsWith(prefix));

    [Fact]
    public void AmplitudeScalingOfTwoRecordsKeepsScaleFactorsWithinTheBoundsAsked()
    {
        IList<IMotion> inputs = null!;
        var results = ScalingWizard((input, parameters) =>
        {
            dialogs.Folder = TwoRecords(0.02, 0.03);
            // Reads both records from the folder that the picker returns.
            input.BrowseInputFolderCommand.Execute(null);
            input.SelectAllCommand.Execute(null);
            // The input page must accept Next before Motions is read; the list is then kept for
            // the PGA comparisons.
            Assert.True(Next(input));
            inputs = input.Motions;
            var approach = (AmplitudeScalingApproachVM)parameters.CurrentScalingApproach!;
            (approach.LowerScaleFactor, approach.UpperScaleFactor) = (0.5, 3);
            Assert.True(Next(parameters));
        });

        Assert.Empty(dialogs.Messages);
        // Both weak records would need more than the upper bound; each stops at it.
        foreach (var name in new[] { "RecA_h1", "RecA_h2", "RecB_h1", "RecB_h2" })
        {
            var scaled = (MotionVM)Named(results.ScaledMotions, name + "_scaled_SF=");
            // The factor is the text after '=', parsed with the invariant culture so a decimal
            // point always reads the same way.
            double factor = double.Parse(scaled.Name.Split('=')[1], CultureInfo.InvariantCulture);
            Assert.InRange(factor, 0.5, 3);
            // Checks to 3 decimals that the factor stopped exactly at the upper bound.
            Assert.Equal(3, factor, 3);
            // Amplitude scaling multiplies the whole trace, so PGA scales by the same factor, to 4
            // decimals.
            Assert.Equal(factor * ((MotionVM)Named(inputs, name)).PGA, scaled.PGA, 4);
        }
    }

    [Fact]
    public void SpectralMatchingBringsEachComponentCloserToTheTarget()
    {
        IList<IMotion> inputs = null!;
        var results = ScalingWizard((input, parameters) =>
        {
            dialogs.Folder = TwoRecords(0.2, 0.3);
            input.BrowseInputFolderCommand.Execute(null);
            // Only the first pair (RecA) is selected, which is why no RecB output is expected
            // below.
            input.MotionPairs[0].IsSelected = true;
            Assert.True(Next(input));
            inputs = input.Motions;
            parameters.SelectedScalingProfile = eScalingModel.SpectralMatching;
            ((SpectralMatchingApproachVM)parameters.CurrentScalingApproach!).PassFrequencyRanges.Add((0.25, 20));
            Assert.True(Next(parameters));
        });

        Assert.Empty(dialogs.Messages);
        // Periods below 0.05 s are left out of the comparison.
        var target = results.TargetSpectraMotion!.spectralAccelerationPeriodData.Where(x => x.period >= 0.05).ToList();
        // Mean log misfit of a motion's 5 % spectrum to the target at the target's periods.
        double Misfit(IMotion m) => GroundMotionScalingCalculator.ComputeResponseSpectrum(m.accelerationData.ToArray(), m.timeStep, 0.05, target.Select(x => x.period).ToList())
            .Zip(target, (sa, t) => Math.Abs(Math.Log(sa.Sa / t.sa))).Average();
        foreach (var name in new[] { "RecA_h1", "RecA_h2" })
        {
            double before = Misfit(Named(inputs, name)), after = Misfit(Named(results.ScaledMotions, name + "_scaled"));
            // Matching must at least halve each component's misfit.
            Assert.True(after < before / 2, $"{name}: {before} -> {after}");
        }
        Assert.DoesNotContain(results.ScaledMotions, m => m.Name.StartsWith("RecB"));
    }

    [Fact]
    public void RecordSelectionPicksDistinctEsmCandidatesAndScalesThemWithinBounds()
    {
        var results = ScalingWizard((input, parameters) =>
        {
            // Automatic selection searches the database itself instead of reading a folder.
            input.SelectedMethod = MotionScalingInputSelectionVM.eSelectionMethod.Automatic;
            input.SelectedDatabase = eGroundMotionDatabase.fdsn;
            ((FDSNEventsMetadataFilters)input.DatabaseSearchParameterSelection.FiltersVM.EventsMetadata).Magnitude.From = 6.2;
            input.RecordSelectionParameters.NGm = 3;
            (input.LoginVM.Username, input.LoginVM.Password) = ("user@example.org", "secret");
            // The sign-in is refused and the page stays; the search options were handed on already
            // and the open records need no signed message.
            Assert.False(Next(input));
            Assert.Contains("Unauthorized", Assert.Single(dialogs.Messages));
            dialogs.Messages.Clear();
            var approach = (AmplitudeScalingApproachVM)parameters.CurrentScalingApproach!;
            (approach.LowerScaleFactor, approach.UpperScaleFactor) = (0.5, 4);
            Assert.True(Next(parameters));
        });

        Assert.Empty(dialogs.Messages);
        // Three distinct records of the Mw 6.5 and 6.4 events, each pair scaled by one factor within
        // the bounds, then the geometric mean with its spread and the target.
        var chosen = results.ScaledMotions.Where(m => m.Name.Contains("_SF=")).ToList();
        // Three records of two components each give six motions.
        Assert.Equal(6, chosen.Count);
        // The record key is the name up to the last "_HN", which strips the component code.
        var records = chosen.GroupBy(m => m.Name[..m.Name.LastIndexOf("_HN")]).ToList();
        Assert.Equal(3, records.Count);
        Assert.All(records, r => Assert.Matches("^fdsn_motion_EMSC-(20161030_0000029|20201229_0000082)_[A-Z]{3}$", r.Key));
        // Both components of a record must share one factor, and that factor must lie within 0.5
        // to 4.
        Assert.All(records, r => Assert.InRange(double.Parse(Assert.Single(r.Select(m => m.Name.Split('=')[1]).Distinct()), CultureInfo.InvariantCulture), 0.5, 4));
        // Ten in all: the six scaled components plus four other results.
        Assert.Equal(10, results.ScaledMotions.Count);
    }

    [Theory]
    [InlineData(0.6, 0.2533471031357998)]
    [InlineData(0.01, -2.3263478740408408)]
    [InlineData(0.99, 2.3263478740408408)]
    public void LatinHypercubeMapsItsDrawsThroughTheStandardNormalQuantile(double p, double z)
    {
        // The record selection's simulated targets take their normal draws from this quantile;
        // the values are python's statistics.NormalDist().inv_cdf(p).
        Assert.Equal(z, SimulateLhs.NormInv(p), 1e-8);
    }

    [Fact]
    public void LatinHypercubeTargetSpectraSpreadAroundTheMeanWithTheGivenSigma()
    {
        // 200 simulated spectra of two uncorrelated periods, ln SA means 0 and -1 and sigma 0.5, as
        // the record selection asks for them: the draws in the tails keep the log spread at 0.5.
        var mean = MathNet.Numerics.LinearAlgebra.Vector<double>.Build.DenseOfArray(new[] { 0.0, -1.0 });
        // A diagonal covariance of 0.25 gives sigma 0.5 with no correlation between the two
        // periods.
        var cov = MathNet.Numerics.LinearAlgebra.Matrix<double>.Build.DenseDiagonal(2, 2, 0.25);
        // The seeded Random makes the 200 draws the same on every run.
        var sa = SimulateLhs.SimulateSpectraLhs(mean, cov, 200, 1, 1, 1, 1, new Random(1));
        for (int j = 0; j < 2; j++)
        {
            var ln = sa.Column(j).Select(v => Math.Log(v)).ToArray();
            // The mean of ln SA must be within 0.02 of the requested mean.
            Assert.Equal(mean[j], ln.Average(), 0.02);
            // The population standard deviation of ln SA must be 0.5 within 0.02.
            Assert.Equal(0.5, Math.Sqrt(ln.Select(v => Math.Pow(v - ln.Average(), 2)).Average()), 0.02);
        }
    }

    [Fact]
    public void HazardModelParametersEditedAreKeptAfterVisitingTheUserDefinedProfile()
    {
        var target = new MotionScalingTargetSpectraVM(new MotionLibrary(preferences).Units).TargetSpectraCalculator;
        target.SelectedSpectraProfile = eTargetSpectraModel.REXEL;
        ((REXELSpectraParametersVM)target.SpectraParamsGridVM.Property!).Latitude = 45.46;
        target.SelectedSpectraProfile = eTargetSpectraModel.UserDefined;
        target.SelectedSpectraProfile = eTargetSpectraModel.REXEL;
        // Switching to UserDefined and back to REXEL must not rebuild the REXEL parameters with
        // their initial values.
        Assert.Equal(45.46, ((REXELSpectraParametersVM)target.SpectraParamsGridVM.Property!).Latitude);
    }

    [Fact]
    public void UserDefinedSpectrumImportReportsAFileThatCannotBeReadAsGenerationDoes()
    {
        var target = new MotionScalingTargetSpectraVM(new MotionLibrary(preferences).Units).TargetSpectraCalculator;
        target.SelectedSpectraProfile = eTargetSpectraModel.UserDefined;
        dialogs.OpenFile = Path.Combine(dir, "target.txt");
        // A header line plus two data rows, so the import must report 2 points.
        File.WriteAllLines(dialogs.OpenFile, new[] { "Period Sa", "0.1 0.5", "1 0.2" });
        target.ImportSpectraDataCommand.Execute(null);
        Assert.Equal(2, target.UserDefinedRow);
        Assert.Empty(dialogs.Messages);

        // The file is gone by the time it is read.
        dialogs.OpenFile = Path.Combine(dir, "moved.txt");
        target.ImportSpectraDataCommand.Execute(null);
        // The read failure must be reported as one dialog message with this prefix, not thrown.
        Assert.StartsWith("Failed to extract target spectrum: ", Assert.Single(dialogs.Messages));
    }
}
