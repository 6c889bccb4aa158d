/*
 * Runs an external analysis engine to get frequency-domain plot data, and separately computes a
 * Rayleigh damping curve from soil layer properties. TryPlotDomainSolution checks its inputs,
 * updates the profile's layers, writes an input file into a temp folder, runs the engine, reads
 * fas.txt and rs.txt into (x, y) point lists, and then deletes the folder's files.
 * PlotDomainSolution wraps it and reports failures through the messenger and an error dialog.
 * PlotDampingCurve does not use the engine: it passes layer velocities, thicknesses and the chosen
 * mode frequencies to DSHelper.CalculateRayleigh and pairs the filled arrays into points.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using DeepSoilProject.ComputeFileWriter;
using DeepSoilProject.Helpers;
using DeepSoilProject.Results;
using LORRAVIA.CommonCode;

namespace DeepSoilProject.Calculators;

public class DampingCalculator
{
    private const NumberStyles EngineFloatParseStyles = NumberStyles.Float;
    private const int fasFileColumn = 4;
    private const int rsFileColumn = 3;
    private const string fasFileName = "fas.txt";
    private const string rsFileName = "rs.txt";
    /// <summary>
    /// Every run uses this one folder under the system temp path, so each run's input and output
    /// files overwrite those of the run before.
    /// </summary>
    private const string tempFolderName = "RSSeismic";
    private const string engineRunFailedMessage = "Engine run failed. Please check the input values.";

    public IDeepSoilEngine DeepSoilEngine { get; }
    public Damping dampingSettings { get; set; }
    private ProjectSettings projectSettings { get; set; }
    private ViewModels.IProvideUnits unitProvider { get; }
    private IMotion motion { get; set; }
    public IProfile profile { get; set; }
    public ProfileResultDirectoryProvider ProfileResultDirectoryProvider { get; set; }

    public DampingCalculator(
        IDeepSoilEngine deepSoilEngine,
        Damping dampingSettings,
        ProjectSettings projectSettings,
        ViewModels.IProvideUnits unitProvider,
        IMotion motion,
        IProfile profile)
    {
        DeepSoilEngine = deepSoilEngine;
        this.dampingSettings = dampingSettings;
        this.projectSettings = projectSettings;
        this.unitProvider = unitProvider;
        this.motion = motion;
        this.profile = profile;
        ProfileResultDirectoryProvider = new ProfileResultDirectoryProvider(eInputMotionConfiguration.UniDirectional);
    }
    public void PlotDomainSolution(
        bool isPlotTimeDomain,
        bool isPlotFrequencyDomain,
        IMotion selectedMotion,
        out IList<(double x, double y)> fasData,
        out IList<(double x, double y)> rsData)
    {
        // On failure the out lists are still the lists TryPlotDomainSolution assigned, so callers
        // get data or empty lists, never null.
        if (!TryPlotDomainSolution(isPlotTimeDomain, isPlotFrequencyDomain, selectedMotion, out fasData, out rsData, out var errorMessage))
        {
            HandleError(errorMessage ?? engineRunFailedMessage);
        }
    }

    public bool TryPlotDomainSolution(
        bool isPlotTimeDomain,
        bool isPlotFrequencyDomain,
        IMotion selectedMotion,
        out IList<(double x, double y)> fasData,
        out IList<(double x, double y)> rsData,
        out string? errorMessage)
    {
        // The outputs are set first so each early return leaves empty lists. If reading rs.txt
        // throws, fasData already holds the parsed FAS points.
        fasData = new List<(double x, double y)>();
        rsData = new List<(double x, double y)>();
        errorMessage = null;

        if (selectedMotion == null)
        {
            errorMessage = "Motion is required.";
            return false;
        }
        if (!isPlotTimeDomain && !isPlotFrequencyDomain)
        {
            errorMessage = "Unsupported damping plot solution.";
            return false;
        }

        try
        {
            // Both helpers change the profile's layers in place, so the new indices and output
            // flags stay after this call, even when it fails.
            SoilLayerHelpers.UpdateLayerIndices(profile.soilLayers);
            SoilLayerHelpers.UpdateLayerWantResultOutput(projectSettings.layerOutputSetting, profile.outputDepths, profile.soilLayers);
            var workingDir = PrepareWorkingDirectory();
            var inputPath = System.IO.Path.Combine(workingDir, MotionResultDirectory.InputFileName);
            // The engine executable is looked up in the same folder as this assembly.
            var engineDir = Directory.GetParent(Assembly.GetExecutingAssembly().Location)?.FullName;
            if (engineDir == null)
            {
                errorMessage = "Engine executable path could not be resolved.";
                return false;
            }
            var enginePath = Path.Combine(engineDir, Project._engineExecutableName);
            var args = new DeepSoilEngineArgumentsBuilder().UseBatchSurfaceMode().UseThreads(Environment.ProcessorCount).UseMetricUnits(unitProvider.isMetric).Build();
            // If both flags are true, the time-domain control wins.
            IAnalysisControl ctrl = isPlotTimeDomain
                ? new DampingPlotTimeAnalysisControl(projectSettings, dampingSettings, profile, selectedMotion, unitProvider)
                : new DampingPlotFrequencyAnalysisControl(projectSettings, dampingSettings, profile, selectedMotion, unitProvider);
            WriteInputFile(ctrl, inputPath);
            IDeepSoilEngineResult engineResult = RunEngine(enginePath, inputPath, workingDir, args);
            if (!engineResult.Success())
            {
                errorMessage = engineRunFailedMessage;
                return false;
            }
            fasData = ReadFasFile(workingDir);
            rsData = ReadRsFile(workingDir);
            // Cleanup runs only on success. Every failure path leaves the input and output files
            // in the temp folder until a later run succeeds.
            CleanupWorkingDirectory(workingDir);
            return true;
        }
        catch (Exception exception)
        {
            // Any exception, including a missing output file or a value that cannot be parsed,
            // turns into a false return carrying its message.
            errorMessage = exception.Message;
            return false;
        }
    }



    private string PrepareWorkingDirectory()
    {
        var dir = Path.Combine(Path.GetTempPath(), tempFolderName);
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        return dir;
    }

    private void WriteInputFile(IAnalysisControl ctrl, string path)
    {
        // File.Create returns an open stream, and disposing it right away releases the handle
        // before the writer opens the path.
        if (!File.Exists(path))
        {
            File.Create(path).Dispose();
        }
        ComputeFileWriter.ComputeFileWriter.WriteComputeFile(ctrl, path);
    }

    private IDeepSoilEngineResult RunEngine(string engineDir, string inputFile, string workingDir, string args)
    {
        return DeepSoilEngine.RunCompute(engineDir, inputFile, workingDir, args, null, default, false);
    }

    private IList<(double x, double y)> ReadFasFile(string workingDir)
    {
        // A FAS row is kept only if it has at least four columns and its first value parses to
        // more than 0.1. For example, "0.05 …" is skipped and "1.0 …" is kept. X is column 0 and y
        // is column 3. A kept row whose fourth value cannot be parsed throws.
        return ReadTwoColumnFile(Path.Combine(workingDir, fasFileName),
            parts => parts.Length >= 4
                && double.TryParse(parts[0], EngineFloatParseStyles, CultureInfo.InvariantCulture, out var frequency)
                && frequency > 0.1,
            parts => double.Parse(parts[0], CultureInfo.InvariantCulture),
            parts => double.Parse(parts[3], CultureInfo.InvariantCulture));
    }

    private IList<(double x, double y)> ReadRsFile(string workingDir)
    {
        // RS rows need at least three columns and a nonzero first value, which is skipped to avoid
        // dividing by zero. X is its reciprocal: a first value of 0.5 gives x = 2.0. Y is column
        // 2.
        return ReadTwoColumnFile(Path.Combine(workingDir, rsFileName),
            parts => parts.Length >= 3
                && double.TryParse(parts[0], EngineFloatParseStyles, CultureInfo.InvariantCulture, out var period)
                && period != 0,
            parts => 1 / double.Parse(parts[0], CultureInfo.InvariantCulture),
            parts => double.Parse(parts[2], CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Turns each kept line into one point, in file order, and throws FileNotFoundException when
    /// the file is absent.
    /// </summary>
    private IList<(double x, double y)> ReadTwoColumnFile(
        string path,
        Func<string[], bool> keepLine,
        Func<string[], double> getX,
        Func<string[], double> getY)
    {
        if (!File.Exists(path))
        {
            throw new FileNotFoundException(path);
        }

        var result = new List<(double x, double y)>();
        foreach (var line in File.ReadLines(path))
        {
            if (string.IsNullOrWhiteSpace(line))
            {
                continue;
            }

            // Passing null splits on any whitespace, and RemoveEmptyEntries merges runs of spaces
            // or tabs, so column positions do not depend on how the engine aligns its output.
            var parts = line.Split(default(char[]?), StringSplitOptions.RemoveEmptyEntries);
            if (!keepLine(parts))
            {
                continue;
            }

            result.Add((getX(parts), getY(parts)));
        }

        return result;
    }

    private void CleanupWorkingDirectory(string dir)
    {
        if (!Directory.Exists(dir))
        {
            return;
        }
        // Only files at the top level are deleted. The folder itself and any subfolders remain.
        foreach (var entry in Directory.EnumerateFiles(dir))
        {
            File.Delete(entry);
        }
    }

    private void HandleError(string ex)
    {
        var message = "Compute could not complete: " + ex;
        // First broadcasts the failure to any listeners, then asks a recipient for a dialog
        // launcher to show the error. The toolkit's Response throws if no recipient has replied to
        // the request.
        WeakReferenceMessenger.Default.Send(new AnalysisFailedMessage(message));
        WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response.ShowErrorMessageBox("Failed to compute results", message);
    }

    /// <summary>
    /// Builds a fixed 1000-point curve. Its values come only from what DSHelper.CalculateRayleigh
    /// writes into the periods and dampingRatios arrays, and any entry left unset stays 0.
    /// </summary>
    public List<(double, double)> PlotDampingCurve(IList<ISoilLayer> layerList)
    {
        var layerVelocities = new double[layerList.Count];
        var layerThicknesses = new double[layerList.Count];
        int dataPoints = 1000;
        var dampingRatios = new double[dataPoints];
        var periods = new double[dataPoints];
        List<double> modeFrequencies = new List<double>();
        var rayleighCurvePoints = new List<(double, double)>();

        // Copies velocity and thickness into parallel arrays indexed like layerList, which is the
        // form the helper takes.
        for (int i = 0; i < layerList.Count; i++)
        {
            layerVelocities[i] = layerList[i].ShearWaveVelocity;
            layerThicknesses[i] = layerList[i].Thickness;
        }

        // One uses modeFreq1, Two uses modeFreq1–2 and Four uses modeFreq1–4. Any other option
        // leaves the list empty, so a count of 0 is passed.
        if (dampingSettings.modeFrequencyOption == DeepSoilFile.Damping.eModeFrequencyOption.One)
        {
            modeFrequencies.Add(dampingSettings.modeFreq1);
        }
        if (dampingSettings.modeFrequencyOption == DeepSoilFile.Damping.eModeFrequencyOption.Two)
        {
            modeFrequencies.Add(dampingSettings.modeFreq1);
            modeFrequencies.Add(dampingSettings.modeFreq2);
        }
        if (dampingSettings.modeFrequencyOption == DeepSoilFile.Damping.eModeFrequencyOption.Four)
        {
            modeFrequencies.Add(dampingSettings.modeFreq1);
            modeFrequencies.Add(dampingSettings.modeFreq2);
            modeFrequencies.Add(dampingSettings.modeFreq3);
            modeFrequencies.Add(dampingSettings.modeFreq4);
        }

        DSHelper.CalculateRayleigh(layerList.Count, layerVelocities, layerThicknesses, modeFrequencies.Count, dampingSettings.rayleighDampingType,
            modeFrequencies.ToArray(), periods, dampingRatios);
        for (int i = 0; i < dampingRatios.Length; i++)
        {
            // Each point takes its first value from periods and its second from dampingRatios at
            // the same index.
            rayleighCurvePoints.Add(new(periods[i], dampingRatios[i]));
        }
        return rayleighCurvePoints;
    }
}
