/*
 * Drives motion import and the motion tools end to end through their view models, menu commands
 * and dialogs, inside a per-test temporary motion folder. The constructor answers the shared
 * messenger's requests for preferences, the dialog service, the help page retriever and the motion
 * provider, so view models created inside a test find them; Dispose removes those handlers and
 * deletes the folder. Motion writes a record in the program's motion format and loads it, Menu
 * runs a context-menu entry with a scripted user action, and Listed reads back a motion that a
 * tool added to the provider's list. Results are checked against hand-computed values, and the
 * raw-record, V2A and miniSEED parsers get files built line by line or byte by byte.
 * Dialogs.OnShow and SavePath must be set before the command that opens a dialog is executed.
 */
using System.Buffers.Binary;
using System.Globalization;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using DeepSoilProject;
using DeepSoilProject.Calculators;
using DeepSoilProject.Clients;
using DeepSoilProject.Helpers;
using DeepSoilProject.ViewModels;
using LORRAVIA.CommonCode;

namespace RSSeismic.Tests;

/// <summary>
/// Motion import, the motion views and the motion manager tools, through the view models, menu
/// commands and dialogs the program uses, with the replies App and the workspace register.
/// </summary>
[Collection("Messenger")]
public class MotionTests : IDisposable
{
    /// <summary>
    /// Each test instance gets its own folder under the temp path, named by a fresh GUID, so runs
    /// never share files; Dispose deletes it recursively.
    /// </summary>
    readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
    readonly string motionDir;
    /// <summary>
    /// The constructor adds motionDir to its motion directories before MotionLibrary.Register reads
    /// the preferences.
    /// </summary>
    readonly DeepSoilPreferences preferences = new(null);
    /// <summary>
    /// One dialog service for every view model in a test; it is handed out through the
    /// DialogLauncherRequestMessage reply.
    /// </summary>
    readonly Dialogs dialogs = new();
    readonly MotionLibrary library;

    public MotionTests()
    {
        // Tools save their output here, and the provider lists motions from here, so Listed can
        // find what a tool wrote.
        motionDir = Directory.CreateDirectory(Path.Combine(dir, "motions")).FullName;
        preferences.motionDirectories.Add(motionDir);
        // The handlers live on the process-wide default messenger; the "Messenger" collection
        // keeps xUnit from running these tests in parallel with others that register the same
        // message types.
        var m = WeakReferenceMessenger.Default;
        m.Register<MotionTests, PreferencesRequestMessage<DeepSoilPreferences>>(this, (r, msg) => msg.Reply(r.preferences));
        m.Register<MotionTests, DialogLauncherRequestMessage>(this, (r, msg) => msg.Reply(r.dialogs));
        m.Register<MotionTests, HelpPageRetrieverRequestMessage>(this, (r, msg) => msg.Reply(null!));
        // Register must run before Get; the provider reply below is registered once library is
        // set, because its handler reads r.library.
        MotionLibrary.Register(this, preferences);
        library = MotionLibrary.Get();
        m.Register<MotionTests, MotionProviderRequestMessage>(this, (r, msg) => msg.Reply(r.library.MotionProvider));
    }

    public void Dispose()
    {
        // Removes every handler registered for this instance, so the next test's instance can
        // register the same message types without a clash.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Formats with the invariant culture so decimals are written as 0.01 and never as 0,01,
    /// whatever the host culture is.
    /// </summary>
    static string Inv(FormattableString s) => s.ToString(CultureInfo.InvariantCulture);

    /// <summary>
    /// Sample i is amplitude * sin(2 pi i dt / period); for example dt 0.125 and period 0.5 give 0,
    /// amplitude, about 0, -amplitude for i = 0 to 3.
    /// </summary>
    static double[] Sine(int n, double dt, double amplitude, double period) =>
        Enumerable.Range(0, n).Select(i => amplitude * Math.Sin(2 * Math.PI * i * dt / period)).ToArray();

    /// <summary>Writes a motion in the program's motion format in the motion folder and loads it as the provider does.</summary>
    MotionVM Motion(string name, double dt, double[] acc)
    {
        // The record is written as name.txt in the motion folder, one tab-separated time and
        // acceleration row per sample, together with dt.
        var path = Path.Combine(motionDir, name + ".txt");
        InputMotionUCVM.SaveSeismicData(path, acc.Select((a, i) => Inv($"{i * dt}\t{a}")).ToList(), dt);
        // Loads the file just written with the library's units, the same way a listed motion is
        // read.
        return new MotionVM(new Motion { Name = name }, library.Units, path);
    }

    /// <summary>Runs a motion's context-menu entry; the dialog it opens gets the user's action.</summary>
    void Menu(IList<ICommandAction> menu, string entry, Action<DialogViewModelBase> user)
    {
        // Set before the command runs, because the command opens its dialog synchronously through
        // Dialogs.ShowDialog; First throws if no entry has that name.
        dialogs.OnShow = user;
        menu.First(c => c.Name == entry).Command.Execute(null);
    }

    /// <summary>The motion a tool listed under this name, read back from the file the tool wrote.</summary>
    MotionVM Listed(string name) =>
        new(new Motion { Name = name }, library.Units, library.MotionProvider.motionList.Single(m => m.Name == name).FileName);

    [Fact]
    public void ImportedSineIsListedWithPgaAriasAndResonantSpectrumOfHandComputation()
    {
        const double A = 0.3, dt = 0.01;
        const int n = 2000;
        // The period must appear exactly in DSHelper.Periods; otherwise IndexOf returns -1 and the
        // indexing on the next line throws.
        int k = Array.IndexOf(DSHelper.Periods, 0.501593);
        var acc = Sine(n, dt, A, DSHelper.Periods[k]);
        var path = Path.Combine(dir, "sine.csv");
        // A CSV with one header row, which the input dialog must detect below.
        File.WriteAllLines(path, acc.Select((a, i) => Inv($"{i * dt},{a}")).Prepend("Time (s),Acceleration (g)"));
        var view = new MotionViewVM(library.MotionProvider, library.Units, library.ProjectSettings, true);

        // The scripted user picks a comma delimiter, loads the file, confirms the single header
        // line, selects the acceleration-and-time layout with acceleration in column 2, and
        // presses OK.
        dialogs.OnShow = vm =>
        {
            var input = (InputMotionUCVM)vm;
            input.Delimiter = "comma";
            Assert.True(input.LoadFile(path, out _));
            Assert.Equal(1, input.HeaderLines);
            (input.TimeStepOnly, input.AccelTimeOnly, input.AccelerationColumn) = (false, true, "2");
            input.OkayCommand.Execute(null);
        };
        // The command opens the input dialog, which runs the action above before the command
        // returns.
        view.openInputMotionCommand.Execute(null);
        // Drops any handlers held on the shared messenger for the view, so they do not outlive
        // this test.
        WeakReferenceMessenger.Default.UnregisterAll(view);

        // No error box was shown during the import.
        Assert.Empty(dialogs.Messages);
        Assert.Contains(library.MotionProvider.motionList.Single(m => m.Name == "sine"), view.motions);
        var motion = Listed("sine");
        // The import writes a .txt file into the motion folder under the source's stem, even
        // though the source was a .csv.
        Assert.Equal(Path.Combine(motionDir, "sine.txt"), motion.FileName);
        Assert.Equal(dt, motion.timeStep);
        Assert.Equal(n, motion.numPoints);
        // The sampled sine need not hit its crest exactly, so the peak is checked to within 0.002
        // g.
        Assert.Equal(A, motion.PGA, 0.002);
        // Arias intensity pi/(2g) * integral of (a g)^2 dt over whole cycles: pi g A^2 D / 4.
        double arias = Math.PI * library.Units.Gravity * A * A * n * dt / 4;
        Assert.Equal(arias, motion.ariasIntensityData.Last(), arias / 100);
        // 40 cycles at the oscillator's own period: the 5 % damped response builds up to A / (2 * 0.05),
        // in the single-motion view's frequency-domain and time-domain spectra alike.
        SingleMotionViewUCVM? single = null;
        Menu(motion.MenuCommands, "Single motion view", vm => single = (SingleMotionViewUCVM)vm);
        // The spectrum's entries are in DSHelper.Periods order, so index k is the resonant period,
        // as the next line confirms.
        var sa = single!.SpectralData.AccelerationSource[k];
        Assert.Equal(DSHelper.Periods[k], sa.Period);
        // With 5 % damping the expected value is 0.3 / 0.1 = 3.0; the tolerance of 0.03 is 1 % of
        // that.
        foreach (var value in new[] { sa.FrequencyDomain, sa.DuhamelIntergral, sa.DuhamelIntergralTimestepCorrection, sa.NewmarkBeta, sa.NewmarkBetaTimestepCorrection })
            Assert.Equal(A / (2 * DSHelper.defaultDamping), value, 0.03);
    }

    [Fact]
    public void At2FileImportsAndFilesWithoutNumbersOrTheChosenColumnAreRefused()
    {
        // The input view model is built directly here, so LoadFile and Import are called without a
        // dialog.
        var input = new InputMotionUCVM(library.MotionProvider, library.Units, preferences, eInputMotionConfiguration.UniDirectional);
        var at2 = Path.Combine(dir, "RSN1_TEST_090.AT2");
        File.WriteAllLines(at2, new[]
        {
            "PEER NGA STRONG MOTION DATABASE RECORD", "TEST 1/1/2000, STATION, 090", "ACCELERATION TIME SERIES IN UNITS OF G",
            "NPTS=    7, DT=   .0050 SEC", "  .1000000E-01  .2000000E-01 -.3000000E-01  .4000000E-01  .5000000E-01", " -.7000000E-01  .6000000E-01",
        });
        // An AT2 file: four header lines, the last giving NPTS 7 and DT .005, then the seven
        // values five per row.
        Assert.True(input.LoadFile(at2, out _));
        Assert.True(input.Import(out var error), error);
        var motion = Listed("RSN1_TEST_090");
        // The peak is 0.07 because PGA takes the largest absolute value, here the -0.07 sample.
        Assert.Equal((0.005, 7, 0.07), (motion.timeStep, motion.numPoints, motion.PGA));

        var words = Path.Combine(dir, "words.txt");
        File.WriteAllLines(words, new[] { "time acceleration", "none here" });
        // A file with no numeric rows fails at LoadFile and reports it in the error text.
        Assert.False(input.LoadFile(words, out error));
        Assert.Contains("no rows of numbers", error);
        // Importing after a failed load is refused as well.
        Assert.False(input.Import(out _));

        var twoColumns = Path.Combine(dir, "two.txt");
        File.WriteAllLines(twoColumns, new[] { "0 0.1", "0.01 0.2", "0.02 0.3" });
        Assert.True(input.LoadFile(twoColumns, out _));
        (input.TimeStepOnly, input.AccelTimeOnly, input.AccelerationColumn) = (false, true, "3");
        Assert.False(input.Import(out error));
        Assert.Contains("columns", error);
        // Neither refused import wrote a file: only the AT2 motion is in the folder.
        Assert.Equal(new[] { "RSN1_TEST_090.txt" }, Directory.GetFiles(motionDir).Select(Path.GetFileName));
    }

    [Fact]
    public void BaselineCorrectionRemovesAddedLinearDriftAndSavesTheCorrectedMotion()
    {
        const double dt = 0.01, drift = 0.005;
        var sine = Sine(2000, dt, 0.3, 0.5);
        // The drift adds 0.005 * t to every sample, a linear trend on top of the zero-mean sine.
        var motion = Motion("drifting", dt, sine.Select((a, i) => a + drift * i * dt).ToArray());
        // The save dialog returns this path, so the tool writes there and the provider lists it as
        // "corrected".
        dialogs.SavePath = Path.Combine(motionDir, "corrected.txt");
        Menu(motion.MenuCommands, "Baseline correction", vm => ((BaselineCorrectionUCVM)vm).SaveCorrectedMotionCommand.Execute(null));

        var corrected = Listed("corrected");
        Assert.Equal(dt, corrected.timeStep);
        // The drift adds drift * D / 2 to the mean acceleration and a growing velocity; the correction takes both out.
        Assert.Equal(drift * 20 / 2, motion.accelerationData.Average(), 1e-4);
        // The corrected mean must come within 1e-3 of the drifted mean, about 5e-5.
        Assert.True(Math.Abs(corrected.accelerationData.Average()) < 1e-3 * motion.accelerationData.Average());
        Assert.True(Math.Abs(corrected.velocityData.Last()) < 1e-3 * motion.velocityData.Last());

        // A record that never changes sign is corrected as a whole.
        var silent = Motion("silent", dt, new double[500]);
        dialogs.SavePath = Path.Combine(motionDir, "silentCorrected.txt");
        Menu(silent.MenuCommands, "Baseline correction", vm => ((BaselineCorrectionUCVM)vm).SaveCorrectedMotionCommand.Execute(null));
        // Correcting an all-zero record leaves every sample at zero.
        Assert.All(Listed("silentCorrected").accelerationData, a => Assert.Equal(0, a));
    }

    [Fact]
    public void TimestepReductionHalvesTheTimeStepAndInterpolatesBetweenTheSamples()
    {
        const double dt = 0.02;
        const int n = 100;
        // 100 samples at dt 0.02 span 0 to 1.98 s.
        var motion = Motion("coarse", dt, Sine(n, dt, 0.2, 0.4));
        dialogs.SavePath = Path.Combine(motionDir, "fine.txt");
        Menu(motion.MenuCommands, "Timestep reduction", vm => ((TimestepReductionUCVM)vm).SaveCorrectedMotionCommand.Execute(null));

        var fine = Listed("fine");
        // Halving dt adds one sample between each pair of neighbours: 100 samples become 2 * 100 -
        // 1 = 199 at dt 0.01.
        Assert.Equal((dt / 2, 2 * n - 1), (fine.timeStep, fine.numPoints));
        // Every even-indexed sample of the finer record is an original one; the odd ones are
        // interpolated between them.
        for (int i = 0; i < n; i++)
            Assert.Equal(motion.accelerationData[i], fine.accelerationData[2 * i], 1e-6);

        // An odd count keeps every sample on its time, the last one too.
        var odd = Motion("odd", dt, Sine(n + 1, dt, 0.2, 0.4));
        dialogs.SavePath = Path.Combine(motionDir, "oddFine.txt");
        Menu(odd.MenuCommands, "Timestep reduction", vm => ((TimestepReductionUCVM)vm).SaveCorrectedMotionCommand.Execute(null));
        var oddFine = Listed("oddFine");
        // 101 samples give 2 * 101 - 1 = 201 points, and the loop below includes the last original
        // at index 200.
        Assert.Equal(2 * n + 1, oddFine.numPoints);
        for (int i = 0; i <= n; i++)
            Assert.Equal(odd.accelerationData[i], oddFine.accelerationData[2 * i], 1e-6);
    }

    [Fact]
    public void KappaOfALorentzianPulseComesBackFromItsExponentialSpectrum()
    {
        // a(t) = 2k / (k^2 + (2 pi (t - t0))^2) has the Fourier amplitude exp(-k f), k = pi kappa.
        const double kappa = 0.04, dt = 0.01, k = Math.PI * kappa;
        // 4000 samples at 0.01 s span 40 s, with the pulse centred at t0 = 20 s and k = pi * 0.04,
        // about 0.126; the 0.01 factor scales the amplitude only.
        var motion = Motion("pulse", dt, Enumerable.Range(0, 4000).Select(i => 0.01 * 2 * k / (k * k + Math.Pow(2 * Math.PI * (i * dt - 20), 2))).ToArray());
        EstimateKappaUCVM? estimate = null;
        Menu(motion.MenuCommands, "Estimate Kappa", vm => estimate = (EstimateKappaUCVM)vm);
        // The kappa fit runs over the band between these frequencies, entered as text and applied
        // by UpdateCommand.
        estimate!.StartFreqInputStr = "1";
        estimate.EndFreqInputStr = "10";
        estimate.UpdateCommand.Execute(null);
        // The estimate must lie within 0.002 of the kappa that shaped the pulse.
        Assert.Equal(kappa, estimate.KappaInput!.Value, 0.002);

        // Between 1 and 1.03 Hz only five frequencies lie on the straight log spectrum; their
        // least-squares slope is still -pi kappa.
        estimate.EndFreqInputStr = "1.03";
        estimate.UpdateCommand.Execute(null);
        Assert.Equal(kappa, estimate.KappaInput!.Value, 0.002);
    }

    [Fact]
    public void ScalingByAFactorSavesTheScaledMotion()
    {
        var motion = Motion("base", 0.01, Sine(500, 0.01, 0.1, 0.5));
        // Setting the scale method and value alone changes nothing; the apply command on the next
        // line scales the motion.
        var plots = new TimeHistoryPlotsVM(motion, library.Units) { SelectedScaleMethod = eMotionScale.By_Multiply, ScaleValue = 2.5 };
        plots.ApplyScaleFactorCommand.Execute(null);
        dialogs.SavePath = Path.Combine(motionDir, "scaled.txt");
        // Saving uses the save dialog's SavePath, so the scaled motion is listed as "scaled".
        plots.SaveMotionCommand.Execute(null);

        var scaled = Listed("scaled");
        Assert.Equal((0.01, 500), (scaled.timeStep, scaled.numPoints));
        // A peak of about 0.1 g becomes 0.25 g; time step and count stay as they were.
        Assert.Equal(2.5 * motion.PGA, scaled.PGA, 1e-6);
    }

    [Fact]
    public void TimeHistoryViewOfASilentRecordOpens()
    {
        // A record of 500 zeros must open without throwing.
        var plots = new TimeHistoryPlotsVM(Motion("silent", 0.01, new double[500]), library.Units);
        Assert.Equal(0, plots.MaxDuration - plots.MinDuration);
    }

    [Fact]
    public void PairViewOfTwoEqualComponentsGivesGeometricMeanAndRotDOfHandComputation()
    {
        var acc = Sine(500, 0.02, 0.2, 0.6);
        Motion("EQ_000", 0.02, acc);
        Motion("EQ_090", 0.02, acc);
        // The two files were written after the library loaded, so it rereads the folders before
        // pairs are built.
        library.ReloadFromPreferences(preferences);
        ((MotionProvider)library.MotionProvider).UpdateMotionPairs();
        // The _000 and _090 names form exactly one pair, and Single fails otherwise.
        var pair = Assert.Single(library.MotionProvider.MotionPairs);
        MotionPairViewUCVM? view = null;
        Menu(pair.MenuCommands, "Motion pair view", vm => view = (MotionPairViewUCVM)vm);

        // Rotating two equal components gives |cos t + sin t| times one spectrum: its median over
        // the angles is 1 and its largest value sqrt 2, while the geometric mean is the spectrum itself.
        var sa = view!.SpectralPlots.GeoMean;
        Assert.Equal(DSHelper.Periods.Length, sa.Count);
        for (int i = 0; i < sa.Count; i++)
        {
            // Tolerances are relative, 1e-6 of the value, plus 1e-9 so that spectral values near
            // zero still compare.
            Assert.Equal(sa[i].Item2, view.SpectralPlots.RotD50[i].Item2, 1e-9 + 1e-6 * sa[i].Item2);
            Assert.Equal(Math.Sqrt(2) * sa[i].Item2, view.SpectralPlots.RotD100[i].Item2, 1e-9 + 1e-3 * sa[i].Item2);
        }
    }

    [Theory]
    [InlineData("CDMG", 0.02, 12, 1.2, "N90E")]
    [InlineData("DAT", 0.01, 5, 0.5, "h1")]
    [InlineData("COSMOS", 0.005, 10, 1.0, "360")]
    [InlineData("SMC", 0.01, 10, 1.0, "90")]
    [InlineData("CGS", 0.01, 10, 1.0, "90")]
    [InlineData("NIED", 0.1, 10, 0.01, "NS")]
    [InlineData("GNS", 0.01, 10, 0.1, "S00W")]
    [InlineData("ASCII", 0.005, 10, 1.0, "HNE")]
    public void RawRecordParserWritesMotionWithTheRecordsTimeStepAndCount(string format, double dt, int count, double pga, string component)
    {
        // Placeholder header lines "header line i" for each i from from to to - 1, so that
        // fixed-position header lines can be swapped in by index.
        string[] filler(int from, int to) => Enumerable.Range(from, to - from).Select(i => $"header line {i}").ToArray();
        // Each value is written with three decimals, right-aligned in a field of the given width,
        // with no separator between fields.
        string fixedWidth(int width, IEnumerable<double> values) => string.Concat(values.Select(v => v.ToString("0.000", CultureInfo.InvariantCulture).PadLeft(width)));
        // Splits the values into rows of perLine fixed-width fields.
        string[] rows(int width, int perLine, IEnumerable<double> values) => values.Chunk(perLine).Select(c => fixedWidth(width, c)).ToArray();
        // Samples rise linearly to 980.665 * pga cm/s², which is pga in g; for CDMG, 12 samples
        // with pga 1.2 run from 98.0665 to 1176.798.
        var cm = Enumerable.Range(1, count).Select(i => 980.665 * pga * i / count).ToArray();
        (IRawRecordParser parser, string file, string[] lines) = format switch
        {
            "CDMG" => ((IRawRecordParser)new CDMGParser(), "chan1.txt", filler(0, 46).Select((l, i) => i switch
            {
                0 => "RENADIC CORRECTED ACCELEROGRAM",
                7 => "CHAN 1: N90E",
                15 => "    12 POINTS OF INSTRUMENT-CORRECTED DATA",
                16 => "AT EQUALLY-SPACED INTERVALS OF .020 SEC",
                45 => "    12 points of accel data equally spaced at .020 sec, in cm/sec2.",
                _ => l,
            }).Concat(rows(10, 8, cm)).ToArray()),
            "DAT" => (new DATParser(), "record.dat", new[] { "Station: TEST", "Sampling Rate (sps): 100", "Time(s) NS Acceleration(cm/s/s) EW UD" }
                .Concat(cm.Select((a, i) => Inv($"{i * dt} {a} 0 0"))).ToArray()),
            "COSMOS" => (new COSMOSParser(), "record.v2c", new[] { "CORRECTED ACCELERATION", "Sta Chan   1: 360 deg (Rcrdr Chan  1)", "Resampled to 200 samples/sec",
                "   10 acceleration pts, approx 0.05 secs, units=cm/sec2 (04)" }.Concat(cm.Select(a => Inv($"  {a}"))).Append("End of data for channel 1").ToArray()),
            "SMC" => (new SMCParser(), "record.smc", filler(0, 27).Select((l, i) => i switch
            {
                0 => "2 CORRECTED ACCELEROGRAM",
                5 => "station = TEST  component = 90",
                13 => "        10         0",
                17 => "         1.7e38          100.0",
                _ => l,
            }).Append("| processed by test").Concat(rows(10, 8, cm)).ToArray()),
            "CGS" => (new CGSParser(), "record.v2", filler(0, 46).Select((l, i) => i switch
            {
                0 => "Corrected accelerogram  Chan 1: 90 Deg",
                45 => "    10 points of accel data equally spaced at  .010 sec, in cm/sec2.",
                _ => l,
            }).Concat(rows(10, 8, cm)).ToArray()),
            "NIED" => (new NIEDParser(), "record.NS", new[] { "Origin Time       2000/01/01 00:00:00", "Lat.              35.0", "Long.             139.0",
                "Depth. (km)       10", "Mag.              5.0", "Station Code      TEST01", "Station Lat.      35.1", "Station Long.     139.1",
                "Station Height(m) 10", "Record Time       2000/01/01 00:00:10", "Sampling Freq(Hz) 10Hz", "Duration Time(s)  1",
                "Dir.              N-S", "Scale Factor      980665(gal)/1000000", "Max. Acc. (gal)   9.8", "Last Correction   2000/01/01 00:00:10", "Memo." }
                .Concat(Enumerable.Range(1, count).Chunk(8).Select(c => string.Join("  ", c))).ToArray()),
            "GNS" => (new GNSParser(), "record.v2a", filler(0, 26).Select((l, i) => i switch
            {
                0 => "GNS Science processed accelerogram",
                1 => "Component S00W",
                19 => "       0       0       0      10",
                20 => "   100.0",
                _ => l,
            }).Concat(rows(8, 10, cm.Select(a => a * 10))).ToArray()),
            _ => (new ASCIIParser(), "record.asc", filler(0, 64).Select((l, i) => i switch
            {
                3 => "STREAM: HNE",
                5 => "DATA_TYPE: ACCELERATION",
                6 => "SAMPLING_INTERVAL_S: 0.005",
                _ => l,
            }).Concat(cm.Select(a => Inv($"{a}"))).ToArray()),
        };
        var path = Path.Combine(dir, file);
        File.WriteAllLines(path, lines);
        // The database name and Id go into each motion's name, as in CDMG_motion_7_N90E.
        var request = new MotionRequestInfo { Database = format, Id = "7", outputFolder = motionDir };

        // Each parser must accept the file it was built for.
        Assert.True(parser.IsFileSupport(path));
        var motions = GroundMotionDatabaseHelpers.CreateNewMotions(parser.ConvertToMotionFiles(path, request), request, library.Units);
        var motion = motions.First();
        // The DAT file has three acceleration columns, NS, EW and UD, and gives three motions;
        // every other format gives one.
        Assert.Equal(format == "DAT" ? 3 : 1, motions.Count);
        Assert.Equal($"{format}_motion_7_{component}", motion.Name);
        // Each time step comes from the record's own header, such as 100 sps giving 0.01 s for DAT
        // and 200 samples/s giving 0.005 s for COSMOS.
        Assert.Equal((dt, count), (motion.timeStep, motion.numPoints));
        // NIED writes integers 1 to 10 with a scale of 980665/1000000 gal, so its peak is 10 *
        // 0.980665 = 9.80665 gal, or 0.01 g.
        Assert.Equal(pga, motion.PGA, 1e-6);
    }

    [Fact]
    public void RawRecordInMetresPerSecondSquaredIsConvertedToG()
    {
        var path = Path.Combine(dir, "record.dat");
        // Acceleration given in m/s/s: the peak 9.80665 m/s² is 1 g, and 4.903325 is half of that.
        File.WriteAllLines(path, new[] { "Station: TEST", "Sampling Rate (sps): 100", "Time(s) NS Acceleration(m/s/s) EW UD", "0 4.903325 0 0", "0.01 9.80665 0 0", "0.02 0 0 0" });
        var request = new MotionRequestInfo { Database = "DAT", Id = "8", outputFolder = motionDir };
        var motion = GroundMotionDatabaseHelpers.CreateNewMotions(new DATParser().ConvertToMotionFiles(path, request), request, library.Units).First();
        Assert.Equal(1.0, motion.PGA, 1e-6);
    }

    [Fact]
    public void V2AParserWritesEveryValueAfterTheFirstZeroAsAMotion()
    {
        var path = Path.Combine(dir, "record.V2A");
        // Two text header lines and no sample rate, then six values over two rows.
        File.WriteAllLines(path, new[] { "GeoNet strong motion", "Station TEST", "0.0 100.0 -200.0 300.0", "400.0 -500.0" });
        var output = Path.Combine(motionDir, "geonet.txt");
        Assert.True(V2AParser.ConvertToTextFile(path, output));
        var motion = new MotionVM(new Motion { Name = "geonet" }, library.Units, output);
        // Six values with a time step of 0.02; the peak of 0.5 comes from the -500 value.
        Assert.Equal((0.02, 6, 0.5), (motion.timeStep, motion.numPoints, motion.PGA));
    }

    [Fact]
    public void V2AParserTakesTheTimeStepFromTheSampleRateInTheHeader()
    {
        // 26 header lines: 16 of text, 4 of integers, 6 of reals, the first real the sample rate (200 samples/s)
        var path = Path.Combine(dir, "record200.V2A");
        File.WriteAllLines(path, Enumerable.Range(0, 26).Select(i => i == 20 ? "   200.0   1.000" : $"header line {i}")
            .Concat(new[] { "0.0 100.0 -200.0 300.0", "400.0 -500.0" }));
        var output = Path.Combine(motionDir, "geonet200.txt");
        Assert.True(V2AParser.ConvertToTextFile(path, output));
        var motion = new MotionVM(new Motion { Name = "geonet200" }, library.Units, output);
        Assert.Equal((0.005, 6), (motion.timeStep, motion.numPoints));
    }

    [Fact]
    public void V2ABinaryRecordKeepsItsLastValue()
    {
        // A count of 3 and 50 samples/s before three floats; then floats alone (a zero first word is no count)
        byte[] floats(params float[] v) => v.SelectMany(BitConverter.GetBytes).ToArray();
        var path = Path.Combine(dir, "binary.V2A");
        var output = Path.Combine(motionDir, "binary.txt");
        // The first case begins with an Int32 count of 3 and a float rate of 50 before three
        // floats; the second has floats only, with a leading zero. BitConverter writes in the
        // host's byte order.
        foreach (var bytes in new[] { BitConverter.GetBytes(3).Concat(floats(50, 1000, 2000, 3000)).ToArray(), floats(0, 1000, 2000) })
        {
            File.WriteAllBytes(path, bytes);
            Assert.True(V2AParser.ConvertToTextFile(path, output));
            // Both cases must give three samples, so the last value is not lost.
            Assert.Equal(3, new MotionVM(new Motion { Name = "binary" }, library.Units, output).numPoints);
        }
    }

    [Fact]
    public void MiniSEEDSteimRecordsDecodeToTheirSamples()
    {
        var path = Path.Combine(dir, "record.mseed");
        var cases = new (byte[] record, double[] samples)[]
        {
            // STEIM2, one frame: control word, X0 100, Xn 300613; four 8-bit differences 5 (to the previous record), 1, -2, 3;
            // dnib 01 one 30-bit 300000; dnib 10 two 15-bit -1000, 2000; dnib 11 three 10-bit -500, 1, 2;
            // dnib 00 five 6-bit -30, 1, 2, 3, 31; dnib 01 six 5-bit -16, 15, -1, 0, 2, 3; dnib 10 seven 4-bit -8, 7, -1, 1, 0, 2, -3
            (MiniSEEDRecord(11, 28, 0x01ABF000, 100, 300613, 0x0501FE03, 0x400493E0, 0xBE0C07D0, 0xE0C00402, 0x220420DF, 0x60FF8043, 0x887F102D),
                new double[] { 100, 101, 99, 102, 300102, 299102, 301102, 300602, 300603, 300605, 300575, 300576, 300578, 300581,
                    300612, 300596, 300611, 300610, 300610, 300612, 300615, 300607, 300614, 300613, 300614, 300614, 300616, 300613 }),
            // STEIM1, one frame: control word, X0 100, Xn 100802; four 8-bit differences 7 (to the previous record), 1, -2, 3;
            // two 16-bit 1000, -300; one 32-bit 100000
            (MiniSEEDRecord(10, 7, 0x01B00000, 100, 100802, 0x0701FE03, 0x03E8FED4, 100000),
                new double[] { 100, 101, 99, 102, 1102, 802, 100802 }),
        };
        // The same file is overwritten for each case, and the decoded samples must match exactly.
        foreach (var (record, samples) in cases)
        {
            File.WriteAllBytes(path, record);
            Assert.Equal(samples, MiniSEEDParser.ParseMiniSEED(path).accelerationData);
        }
    }

    [Fact]
    public void MiniSEEDRecordsAreSteppedByTheirBlockette1000Length()
    {
        // Nine 512-byte records (4608 bytes) of 32-bit integers counting on from 0: the first record full (112 values,
        // its last ending at the record's end), the other eight of ten each; at 100 samples/s sample i is at i / 100 s
        var path = Path.Combine(dir, "records.mseed");
        // Record 0 fills all 448 data bytes after byte 64 with 112 words holding 0 to 111; record
        // r (1 to 8) holds 102 + 10r to 111 + 10r, from 112 up to 191.
        File.WriteAllBytes(path, Enumerable.Range(0, 9).SelectMany(r => r == 0
            ? MiniSEEDRecord(3, 112, Enumerable.Range(0, 112).Select(v => (uint)v).ToArray())
            : MiniSEEDRecord(3, 10, Enumerable.Range(102 + 10 * r, 10).Select(v => (uint)v).ToArray())).ToArray());
        var (timeSteps, samples, _) = MiniSEEDParser.ParseMiniSEED(path);
        // 112 + 8 * 10 = 192 samples in order means every record started on a 512-byte boundary.
        Assert.Equal(Enumerable.Range(0, 192).Select(v => (double)v), samples);
        // Times are rounded after multiplying by 100 so float error cannot break the comparison
        // with whole numbers.
        Assert.Equal(Enumerable.Range(0, 192).Select(v => (double)v), timeSteps.Select(t => Math.Round(t * 100, 6)));
    }

    [Fact]
    public void MiniSEEDSampleRateBelowOneHertzIsReadFromItsNegativeFactor()
    {
        var path = Path.Combine(dir, "slow.mseed");
        var record = MiniSEEDRecord(3, 1, 7);
        // Overwrites the sample rate factor that MiniSEEDRecord set to 100, leaving the multiplier
        // at 1.
        BinaryPrimitives.WriteInt16BigEndian(record.AsSpan(32), -10); // one sample every 10 s
        File.WriteAllBytes(path, record);
        // A factor of -10 means one sample every 10 s, so the rate is 1 / 10 = 0.1.
        Assert.Equal(0.1, MiniSEEDParser.ParseMiniSEED(path).sampleRate);
    }

    /// <summary>A 512-byte miniSEED record at 100 samples/s: the fixed header, one blockette 1000 (encoding,
    /// big-endian words, record length 2^9), then the data words, big-endian, from byte 64.</summary>
    static byte[] MiniSEEDRecord(int encoding, int samples, params uint[] words)
    {
        // Unset header bytes stay zero.
        var record = new byte[512];
        "000001D TEST 00HNZXX"u8.CopyTo(record);
        // The sample count, a big-endian UInt16 at byte 30, which is separate from how many words
        // are written.
        BinaryPrimitives.WriteUInt16BigEndian(record.AsSpan(30), (ushort)samples);
        BinaryPrimitives.WriteInt16BigEndian(record.AsSpan(32), 100); // sample rate factor
        BinaryPrimitives.WriteInt16BigEndian(record.AsSpan(34), 1); // sample rate multiplier
        record[39] = 1; // number of blockettes
        BinaryPrimitives.WriteUInt16BigEndian(record.AsSpan(44), 64); // beginning of data
        BinaryPrimitives.WriteUInt16BigEndian(record.AsSpan(46), 48); // first blockette
        // Blockette 1000 at byte 48; its exponent 9 gives 2^9 = 512 bytes, the step between
        // records in the multi-record test.
        new byte[] { 0x03, 0xE8, 0, 0, (byte)encoding, 1, 9, 0 }.CopyTo(record, 48);
        // Words go in from byte 64, four bytes each, so 112 words end exactly at byte 512.
        for (int i = 0; i < words.Length; i++)
            BinaryPrimitives.WriteUInt32BigEndian(record.AsSpan(64 + 4 * i), words[i]);
        return record;
    }

    /// <summary>The host's dialog service: a dialog gets the user's action, a save dialog returns SavePath.</summary>
    sealed class Dialogs : IDialogLauncher
    {
        /// <summary>
        /// Invoked synchronously from ShowDialog whatever waitForClose says, so the action finishes
        /// before the command returns.
        /// </summary>
        public Action<DialogViewModelBase>? OnShow;
        /// <summary>
        /// When null, ShowSaveFileDialog returns false, just as if the user had cancelled.
        /// </summary>
        public string? SavePath;
        /// <summary>
        /// Collects the text of every error box; a test that expects none asserts this list is
        /// empty.
        /// </summary>
        public readonly List<string> Messages = new();
        public IHelpPageRetriever helpPageRetriever => null!;
        public void ShowDialog(DialogViewModelBase vm, bool waitForClose = true, bool performValidation = false) => OnShow?.Invoke(vm);
        public void ShowGroupedProperties(IEnumerable<DialogViewModelBase> viewModels, GroupedPropertyWindowVM vm, bool waitForClose = true, bool performValidation = false) { }
        public void ShowErrorMessageBox(string title, string message) => Messages.Add(message);
        /// <summary>
        /// Ok/cancel and yes/no prompts always answer no.
        /// </summary>
        public bool ShowOkCancelErrorMessageBox(string title, string message) => false;
        public bool ShowYesNoMessageBox(string title, string message, out bool wasCanceled, bool includeCancel = false) => wasCanceled = false;
        /// <summary>
        /// Always returns false with an empty list, so no file is ever picked through this dialog.
        /// </summary>
        public bool ShowOpenFileDialog(out IList<string> filenames, string filterString, bool multiSelect = false, string initialDir = "") => (filenames = new List<string>()).Count > 0;
        /// <summary>
        /// Returns true with SavePath as the chosen file name whenever SavePath is set.
        /// </summary>
        public bool ShowSaveFileDialog(string defaultFilename, string filterString, out string fileName, string initialDir = "") => (fileName = SavePath!) != null;
        /// <summary>
        /// Folder picking always returns false with a null path.
        /// </summary>
        public bool ShowPickFolderDialog(out string folderPath, string initialDir = "") => (folderPath = null!) != null;
    }

    [Fact]
    public void PairViewScaledByAFactorScalesItsEasAndRotDByThatFactor()
    {
        var acc = Sine(500, 0.02, 0.2, 0.6);
        Motion("EQ_000", 0.02, acc);
        // The second component is half the first, so the two components differ.
        Motion("EQ_090", 0.02, acc.Select(a => 0.5 * a).ToArray());
        library.ReloadFromPreferences(preferences);
        ((MotionProvider)library.MotionProvider).UpdateMotionPairs();
        var pair = Assert.Single(library.MotionProvider.MotionPairs);
        MotionPairViewUCVM? view = null;
        Menu(pair.MenuCommands, "Motion pair view", vm => view = (MotionPairViewUCVM)vm);
        var spectra = view!.SpectralPlots;
        // Copied to lists now, so the later reads of spectra.EAS and RotD50 see the values after
        // scaling.
        var (eas, rotD50) = (spectra.EAS.ToList(), spectra.RotD50.ToList());
        Assert.NotEmpty(eas);

        (view.TimeHistoryPlots.SelectedScaleMethod, view.TimeHistoryPlots.ScaleValue) = (eMotionScale.By_Multiply, 2.5);
        // Scales the pair's motions through the view's own time-history plots, which updates the
        // spectra.
        view.TimeHistoryPlots.ApplyScaleFactorCommand.Execute(null);

        // Both spectra are linear in the motions, so they scale by the factor, in the plots and in the data table alike.
        Assert.Equal(eas.Select(x => 2.5 * x.Item2), spectra.EAS.Select(x => x.Item2), (a, b) => Math.Abs(a - b) <= 1e-9 + 1e-6 * a);
        Assert.Equal(rotD50.Select(x => 2.5 * x.Item2), spectra.RotD50.Select(x => x.Item2), (a, b) => Math.Abs(a - b) <= 1e-9 + 1e-6 * a);
        // The Fourier amplitudes in the data table must equal the plotted EAS values exactly after
        // the scaling.
        Assert.Equal(spectra.EAS.Select(x => x.Item2), view.DirectionIndependentData.FourierSource.Select(x => x.Amplitude));
    }
}
