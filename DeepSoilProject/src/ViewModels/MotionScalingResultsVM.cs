/*
 * Backs the last wizard page of ground-motion scaling: it scales or auto-selects motions against a
 * target spectrum, plots the results, and saves the chosen ones when the wizard finishes.
 * ValidateAndCompute reads the caller-set inputs (motion pairs, selection options, target
 * spectrum, scaling approach) and optionally runs record selection. It then computes the scaled
 * motions, on a background worker when a long-action handler answers the messenger request and
 * inline otherwise. Results go into the plot's motion list, which is also ScaledMotions, and
 * per-motion PropertyChanged handlers track whether any motion is selected. On finish, OnFinish
 * writes optional spectrum TXT files and a metadata CSV from the record-selection state, then
 * copies motions with time-history data into the output folder.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using CsvHelper;
using CsvHelper.Configuration;
using DeepSoilProject.Calculators;
using DeepSoilProject.Helpers;
using DevExpress.Mvvm;
using LORRAVIA.Charting;
using LORRAVIA.CommonCode;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;

namespace DeepSoilProject.ViewModels
{
    public partial class MotionScalingResultsVM : ObservableObject, IWizardPageBase, ISupportWizardFinishCommand
    {
        #region User interface

        public string Description => "Select motion(s) to save";
        public string Header => "Results";
        public bool CanBack => true;
        public bool CanCancel => true;
        public bool CanFinish => true;
        public bool CanNext => false;
        public bool ShowBack => true;
        public bool ShowCancel => true;
        public bool ShowFinish => true;
        public bool ShowNext => false;
        /// <summary>
        /// Forward navigation is allowed exactly when Finish is, since this page has no Next step.
        /// </summary>
        public bool CanGoForward => CanFinish;
        public object GoToPage { get; }

        #endregion

        #region Private fields

        private const string ERROR_TITLE = "Error";
        private const string ERROR_NO_INPUT_MOTIONS_MSG = "No motions selected. Please choose at least one motion for the scaling process.";
        private const string ERROR_NO_TARGET_SPECTRA_MSG = "No target spectra defined. Please choose a target spectra for the scaling process.";
        private const string ERROR_NO_SCALING_APPROACH_MSG = "No scaling approach selected. Please choose a scaling approach to use for the process.";
        private const string ERROR_COMPUTE_MSG = "Failed to scale input motions. Details: ";

        private const string METADATA_FILTER_STR = "CSV files (*.csv)|*.csv|All files (*.*)|*.*";

        /// <summary>
        /// Scratch folder under the system temp path, shared by record selection, scaling and
        /// saving; Cleanup empties it but keeps the folder itself.
        /// </summary>
        private readonly string tempFolder;

        private IMotionProvider motionProvider;

        [ObservableProperty]
        private bool anyMotionsSelected;

        private IProvideUnits unitProvider;

        /// <summary>
        /// Set only by GenerateRecordSelection; its ScaleFac list is paired index by index with
        /// _motionInfos when the metadata CSV is written.
        /// </summary>
        private RecordSelection.SelectionState? _selectionState;
        /// <summary>
        /// Metadata for auto-selected records; it stays empty when motions were supplied directly,
        /// and then no CSV is offered.
        /// </summary>
        private IList<MotionRequestInfo> _motionInfos = new List<MotionRequestInfo>();

        /// <summary>
        /// Progress bookkeeping for Compute: total steps = 1 + newMotions.Count - 2, so 6 new
        /// motions give a total of 5.
        /// </summary>
        private const int preScalingProgressModifier = 1;
        private const int sufScalingProgressModifier = -2;

        /// <summary>
        /// Colors already on screen, used so each newly generated motion gets a color not in this
        /// list.
        /// </summary>
        private List<System.Drawing.Color> usedColors = new();

        #endregion

        #region Constructors

        /// <summary>
        /// Builds an empty frequency-domain plot for the results and prepares the temp folder; the
        /// motion list stays empty until ValidateAndCompute runs.
        /// </summary>
        public MotionScalingResultsVM(IMotionProvider motionProvider, IProvideUnits unitProvider)
        {
            this.motionProvider = motionProvider;
            this.unitProvider = unitProvider;

            OnPropertyChanged(nameof(CanNext));

            FrequencyDomainPlots = new FrequencyDomainPlotsVM(new List<IMotion>(), unitProvider);
            // On a multi-pane chart the default first pane and its y-axis are removed before any
            // series are built.
            if (FrequencyDomainPlots.chartViewModel is IMultiPaneChart multiPaneChart)
            {
                multiPaneChart.panesSource.Remove(multiPaneChart.panesSource.First()); // remove first empty pane
                multiPaneChart.yAxisSource.Remove(multiPaneChart.yAxisSource.First()); // and first empty axis
            }
            // Detaches the plots view model from the messenger, so it shows only what this page
            // puts into it.
            FrequencyDomainPlots.UnregisterMessages();

            if (motionProvider.motionList.Any())
            {
                // Seeds the used-color list with the colors of motions already held by the
                // provider, so new result colors differ from them.
                usedColors = motionProvider.motionList.Select(m => m.Color).ToList();
            }

            tempFolder = Path.Combine(Path.GetTempPath(), "RSSeismic/Scaling");
            if (!Directory.Exists(tempFolder))
            {
                Directory.CreateDirectory(tempFolder);
            }
        }

        #endregion

        #region Public and internal fields

        public FrequencyDomainPlotsVM FrequencyDomainPlots { get; }

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(CanFinish))]
        private string outputFolderPath = string.Empty;

        /// <summary>
        /// The same list the plots draw from, so adding or clearing here changes the chart
        /// directly.
        /// </summary>
        public IList<IMotion> ScaledMotions {  get { return FrequencyDomainPlots.motions; } }

        #endregion

        #region For DoDialog start button

        /// <summary>
        /// Empties the plot and clears the selection flag, for the case where the page is started
        /// again.
        /// </summary>
        public void ResetChart()
        {
            FrequencyDomainPlots.Cleanup();
            AnyMotionsSelected = false;
        }

        /// <summary>
        /// Register wizard page change events.
        /// </summary>
        private void RegisterBuildEvent()
        {
            // Each handler added here must be removed by UnregisterBuildEvent before the list is
            // cleared, or old motions would keep updating the plot and the selection flag.
            foreach (var motion in ScaledMotions)
            {
                motion.PropertyChanged += FrequencyDomainPlots.Motion_PropertyChanged;
                motion.PropertyChanged += AnyMotionSelected_PropertyChanged; 
            }
        }

        /// <summary>
        /// Unregister wizard page change events.
        /// </summary>
        private void UnregisterBuildEvent()
        {
            foreach (var motion in ScaledMotions)
            {
                motion.PropertyChanged -= FrequencyDomainPlots.Motion_PropertyChanged;
                motion.PropertyChanged -= AnyMotionSelected_PropertyChanged;
            }
        }

        /// <summary>
        /// Keeps AnyMotionsSelected current: when a motion becomes selected the flag is set at
        /// once; when one is deselected the whole list is rescanned.
        /// </summary>
        private void AnyMotionSelected_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IMotion.isSelected))
            {
                if (sender is IMotion motion)
                {
                    if (motion.isSelected == true)
                    {
                        AnyMotionsSelected = true;
                        return;
                    }
                }

                AnyMotionsSelected = ScaledMotions.Any(x => x.isSelected);
            }
        }

        #endregion

        #region For ValidateAndCompute

        public IList<HorizontalMotionPair>? InputMotionPairs { get; set; }
        public RecordSelectionOptions? SelectionOptions { get; set; }
        public IMotion? TargetSpectraMotion { get; set; }
        public IScalingApproach? ScalingApproach { get; set; }

        /// <summary>
        /// Clears earlier results, checks the inputs, then scales with a progress dialog if one is
        /// available; each failed check shows an error and leaves the page empty.
        /// </summary>
        public void ValidateAndCompute()
        {
            // Unregister events.
            UnregisterBuildEvent();
            // Events are unhooked before the clear so removed motions no longer call back into
            // this page.
            ScaledMotions.Clear();
            FrequencyDomainPlots.BuildAllSeries();

            IDialogLauncher? dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;

            // Validate input motion(s).
            if (InputMotionPairs == null || !InputMotionPairs.Any())
            {
                if (SelectionOptions == null)
                {
                    dialogLauncher!.ShowErrorMessageBox(ERROR_TITLE, ERROR_NO_INPUT_MOTIONS_MSG);
                    return;
                }
            }

            // Validate target spectra.
            if (TargetSpectraMotion == null || !TargetSpectraMotion.spectralAccelerationPeriodData.Any())
            {
                dialogLauncher!.ShowErrorMessageBox(ERROR_TITLE, ERROR_NO_TARGET_SPECTRA_MSG);
                return;
            }

            // Validate scaling approach.
            if (ScalingApproach == null)
            {
                dialogLauncher!.ShowErrorMessageBox(ERROR_TITLE, ERROR_NO_SCALING_APPROACH_MSG);
                return;
            }

            // Metadata from an earlier run is dropped so a manual-scaling run cannot export stale
            // record-selection data.
            _motionInfos = new List<MotionRequestInfo>();
            _selectionState = null;

            // Try to get the ILongActionHandler instance to show progress.
            ILongActionHandler? longActionHandler = null;
            try
            {
                longActionHandler = WeakReferenceMessenger.Default.Send<LongActionHandlerRequestMessage>().Response;
            }
            catch { }

            // If we have an ILongActionHandler instance, use it to show progress and perform the computation on a background thread.
            if (longActionHandler is not null)
            {
                // Record selection and scaling share one progress bar: selection maps its 0-100 to
                // 0-50, and scaling maps its 0-100 to 50-100.
                longActionHandler.SetupLongAction("Scaling ground motions", true, true);
                DoWorkEventHandler doWork = (sender, e) =>
                {
                    var bw = sender as IBackgroundWorker;
                    try
                    {
                        var fromRecordSelection = false;

                        // Auto record selection.
                        if (SelectionOptions != null)
                        {
                            fromRecordSelection = true;
                            // Example: selection reporting 40 shows as 40 * 50 / 100 = 20 on the
                            // shared bar.
                            InputMotionPairs = GenerateRecordSelection(reportProgress: (progress, userState) => bw?.ReportProgress(progress * 50 / 100, userState));
                        }

                        // Input motion validation.
                        if (InputMotionPairs == null || !InputMotionPairs.Any())
                        {
                            dialogLauncher!.ShowErrorMessageBox(ERROR_TITLE, ERROR_NO_INPUT_MOTIONS_MSG);
                            return;
                        }

                        // With record selection a scaling report of 40 shows as 50 + 20 = 70;
                        // without it, progress is passed through unchanged.
                        e.Result = Compute(InputMotionPairs, TargetSpectraMotion!, ScalingApproach!,
                            fromRecordSelection, fromRecordSelection ? (progress, userState) => bw?.ReportProgress(50 + progress * 50 / 100, userState)
                            : (progress, userState) => bw?.ReportProgress(progress, userState));
                    }
                    catch (Exception exc)
                    {
                        // An exception becomes a string result so the completion handler can tell
                        // failure from a motion list.
                        e.Result = exc.Message;
                    }
                };
                EventHandler<RunWorkerCompletedEventArgs> onComplete = (sender, e) =>
                {
                    // Runs once the worker finishes; results are added in one batch and only then
                    // are the handlers hooked up and the series built.
                    if (e.Result is IList<IMotion> motions)
                    {
                        (ScaledMotions as BatchObservableCollection<IMotion>)?.AddRange(motions);

                        RegisterBuildEvent();
                        AnyMotionsSelected = true;
                        FrequencyDomainPlots.BuildAllSeries();
                    }
                    else if (e.Result is string errorString)
                    {
                        dialogLauncher.ShowErrorMessageBox(ERROR_TITLE, ERROR_COMPUTE_MSG + errorString);
                    }
                };
                // Modeless: this method returns before the work ends, so results appear only
                // through onComplete.
                longActionHandler.DoLongActionModeless(doWork, null, onComplete);
            }

            // Otherwise, perform the computation directly.
            else
            {
                // Fallback path: the same steps as the worker, run on the calling thread with no
                // progress reporting.
                try
                {
                    var fromRecordSelection = false;

                    // Auto record selection.
                    if (SelectionOptions != null)
                    {
                        fromRecordSelection = true;
                        InputMotionPairs = GenerateRecordSelection(reportProgress: null);
                    }

                    // Input motion validation.
                    if (InputMotionPairs == null || !InputMotionPairs.Any())
                    {
                        dialogLauncher!.ShowErrorMessageBox(ERROR_TITLE, ERROR_NO_INPUT_MOTIONS_MSG);
                        return;
                    }

                    (ScaledMotions as BatchObservableCollection<IMotion>)?.AddRange(
                        Compute(InputMotionPairs, TargetSpectraMotion!, ScalingApproach!, fromRecordSelection, reportProgress: null));

                    RegisterBuildEvent();
                    AnyMotionsSelected = true;
                    FrequencyDomainPlots.BuildAllSeries();
                }
                catch (Exception exc)
                {
                    dialogLauncher.ShowErrorMessageBox(ERROR_TITLE, ERROR_COMPUTE_MSG + exc.Message);
                }
            }
        }

        #endregion

        #region Record selection

        /// <summary>
        /// Runs the record-selection calculator for the target spectrum and turns its triplets into
        /// horizontal pairs; an empty list means nothing usable was found.
        /// </summary>
        private IList<HorizontalMotionPair> GenerateRecordSelection(Action<int, object>? reportProgress = null)
        {
            if(SelectionOptions == null || TargetSpectraMotion == null) { return []; }

            // The scaling approach's period range and, for amplitude scaling, its scale bounds are
            // written into the shared SelectionOptions, so the caller's options object changes
            // too.
            if(ScalingApproach is AmplitudeScalingApproachVM ampScaling)
            {
                //The amplitude scaling should override the selection options parameters.
                SelectionOptions.PeriodMin = ampScaling.T1;
                SelectionOptions.PeriodMax = ampScaling.T2;

                SelectionOptions.SelectionParams.MaxScale = ampScaling.UpperScaleFactor;
                SelectionOptions.SelectionParams.MinScale = ampScaling.LowerScaleFactor;
            }
            else if(ScalingApproach is SpectralMatchingApproachVM specMatch)
            {
                //The spectral matching should override the selection options parameters.
                SelectionOptions.PeriodMin = specMatch.MatchPeriodMin;
                SelectionOptions.PeriodMax = specMatch.MatchPeriodMax;
            }

            //Get the target response spectrum.
            var calculator = new RecordSelectionCalculator(SelectionOptions, unitProvider);
            var targetPeriods = TargetSpectraMotion.spectralAccelerationPeriodData.Select(x => x.Item1).ToList();
            var targetSpectra = TargetSpectraMotion.spectralAccelerationPeriodData.Select(x => x.Item2).ToList();
            // Task.Run(...).Result blocks the current thread until the calculation completes.
            var (motionTriplets, motionInfos, selectionState) = Task.Run(() => calculator.Calculate(
                TargetSpectraMotion,
                this.tempFolder,
                null,
                reportProgress)
            ).Result;

            // Stored for SaveMotionInfosCSV, which writes one row per record with the matching
            // scale factor.
            _motionInfos = motionInfos;
            _selectionState = selectionState;

            //Return the input motion pairs.
            if(motionTriplets == null || !motionTriplets.Any())
            {
                return [];
            }

            // Only MotionTriplet entries are kept; each supplies an id and its two horizontal
            // components.
            return motionTriplets.OfType<MotionTriplet>().Select(x => new HorizontalMotionPair(x.id, x.h1, x.h2)).ToList();
        }

        #endregion

        #region Compute scaling results

        /// <summary>
        /// Produces the plot list: generated motions, then the mean spectrum motion if there is
        /// one, then the target spectrum drawn selected and thick.
        /// </summary>
        private IList<IMotion> Compute(
            IList<HorizontalMotionPair> InputMotionPairs,
            IMotion TargetSpectraMotion,
            IScalingApproach ScalingApproach,
            bool fromRecordSelection = false,
            Action<int, object>? reportProgress = null)
        {
            IList<IMotion> resultsList = new List<IMotion>();

            var targetPeriods = TargetSpectraMotion.spectralAccelerationPeriodData.Select(x => x.Item1).ToList();
            var targetSpectra = TargetSpectraMotion.spectralAccelerationPeriodData.Select(x => x.Item2).ToList();

            IList<IMotion> newMotions;
            IMotion meanSpectrumMotion;
            // Record selection skips the scaling calculator: the selected records are summarized
            // by their geometric mean and spread instead.
            if (fromRecordSelection)
            {
                reportProgress?.Invoke(1, "Computing response spectra");
                (newMotions, meanSpectrumMotion) = ComputeRecordSelectionResults(
                    InputMotionPairs,
                    targetPeriods,
                    targetSpectra,
                    reportProgress);
            }
            else
            {
                reportProgress?.Invoke(1, "Compute scale factors");
                var calculator = new GroundMotionScalingCalculator(ScalingApproach, unitProvider);
                (newMotions, meanSpectrumMotion) = calculator.Scale(
                    InputMotionPairs,
                    targetPeriods,
                    targetSpectra,
                    tempFolder);
            }

            int total = preScalingProgressModifier //pre-scaling
                        + newMotions.Count + sufScalingProgressModifier
                        ;/* + 0 post-scaling*/
            // Example: with 6 new motions and total 5, the first report is 2 * 100 / 5 = 40%
            // labelled 1/4, the next 60% labelled 2/4.
            int progress = 2; // already at 1% by the end of the previous function
            foreach (var motion in newMotions)
            {
                // If the generated motion is not the scaled mean spectrum, compute its properties.
                if (!motion.Name.Contains(GroundMotionScalingCalculator.ScalingResultsMeanSpectrumName))
                {
                    reportProgress?.Invoke((int)((progress * 100.0) / total),
                        $"Compute response spectrum {progress - 1}/{newMotions.Count + sufScalingProgressModifier}");
                    // Fourier amplitude and response spectra are computed at the default damping
                    // before the motion is plotted.
                    MotionHelpers.CalculateFASAndRS(motion, DSHelper.defaultDamping);
                    var lineColor = DeepSoilProject.Helpers.ColorExtensions.GenerateUniqueRandomColor(usedColors);
                    // For the graph, show it in high transparency as a fill color.
                    motion.Color = DeepSoilProject.Helpers.ColorExtensions.Blend(lineColor, System.Drawing.Color.Transparent, 0.35);
                    usedColors.Add(motion.Color);
                    motion.LineStyle = LineStyle.Solid;
                    progress++;
                }
                resultsList.Add(motion);
            }

            // Add the mean spectrum motion to the results list if it is not null.
            if (meanSpectrumMotion != null)
            {
                resultsList.Add(meanSpectrumMotion);
            }

            // Give the target spectra additional attributes and add it to the results list.
            TargetSpectraMotion.isSelected = true;
            TargetSpectraMotion.LineStyle = LineStyle.SolidThick;
            resultsList.Add(TargetSpectraMotion);

            reportProgress?.Invoke(100, "Finalize");

            return resultsList;
        }

        /// <summary>
        /// Returns every horizontal component of the pairs plus the log standard-deviation motions
        /// around a mean spectrum; the mean itself is returned separately so Compute adds it after
        /// the others.
        /// </summary>
        private (IList<IMotion> newMotions, IMotion meanSpectrumMotion) ComputeRecordSelectionResults(
            IList<HorizontalMotionPair> pairs,
            IList<double> targetPeriods, // Temporarily not used, but might. We'll just scale the averages to match the spectral shape.
            IList<double> targetSpectra, // Also not used.
            Action<int, object>? reportProgress)
        {
            IList<IMotion> resultsList = new List<IMotion>();

            // Each pair adds two motions, h1 then h2, so 3 pairs give 6 entries before the spread
            // motions are appended.
            var newMotions = pairs.SelectMany(x => new[] { x.h1!, x.h2! }).ToList();
            foreach (var mot in newMotions)
            {
                resultsList.Add(mot);
            }

            // We want to return a geometric mean of the spectra.
            var periods = DSHelper.Periods;
            var damping = DSHelper.defaultDamping;

            //Compute geomean and st dev at each period.
            var gM = GroundMotionScalingCalculator.ComputeGeometricMeanMatrix(pairs, damping, periods);
            var (meanLn, stdevLn) = GroundMotionScalingCalculator.ComputeGeometricMeanAndStDev(gM);

            var calculator = new GroundMotionScalingCalculator(ScalingApproach, unitProvider);
            // The scaling approach turns the log mean into a mean spectrum motion, and the up and
            // down motions are then derived from that motion and the log statistics.
            IMotion meanSpectrumMotion = calculator.GetScaledMeanMotion(periods, meanLn);
            var scaledUpAndDownMotions = GroundMotionScalingCalculator.GetLogStdDevMotions(meanSpectrumMotion, meanLn, stdevLn);
            foreach(var m in scaledUpAndDownMotions)
            {
                resultsList.Add(m);
            }
            return (resultsList, meanSpectrumMotion);
        }
        #endregion

        #region Export respones spectra as csv
        /// <summary>
        /// The optional TXT/CSV export comes first, then the motions are saved; if saving fails the
        /// finish is cancelled so the wizard stays open.
        /// </summary>
        public void OnFinish(CancelEventArgs e)
        {
            string csvPath = SaveMotionInfosCSV();
            SaveSelectedMotionsToDirectory(out string errorMsg);

            ShowDownloadResultMsg(errorMsg, csvPath);

            if (!DidFinish)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Set by the save call; ShowDownloadResultMsg and OnFinish both read it, so the save must
        /// run before either check.
        /// </summary>
        public bool DidFinish = false;
        private const string fileExtension = "txt";
        private const string metadataFile = "Selected motions.csv";

        private void SaveSelectedMotionsToDirectory(out string errorMsg)
        {
            // Only motions with time-history samples are saved.
            List<IMotion> motionList = ScaledMotions.Where(x => x.seismicData.Any()).ToList();

            // Existing files in the output folder are overwritten; the returned flag becomes
            // DidFinish and the error text goes to the result message.
            DidFinish = DatabaseMotionSelectionVM.SaveMotionsToLibrary(motionList, tempFolder, OutputFolderPath, motionProvider, overwrite: true, 
                out errorMsg, out List<string> summary);
        }

        /// <summary>
        /// Returns the folder chosen for the export, or an empty string when there is nothing to
        /// export, the user declines or cancels, or a write fails.
        /// </summary>
        private string SaveMotionInfosCSV()
        {
            if(!_motionInfos.Any() || _selectionState is null) { return string.Empty; }
            // Row i pairs _motionInfos[i] with ScaleFac[i], so the export is skipped unless both
            // lists have the same length.
            if(_motionInfos.Count != _selectionState.ScaleFac.Count) { return string.Empty; }

            string path = string.Empty; // the csv file path
            IDialogLauncher? dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
            // The folder picker opens only when the yes/no dialog call returns true, starting from
            // the output folder.
            if (dialogLauncher.ShowYesNoMessageBox("Export", "Would you like to export target spectra and geometric mean data as TXT files, " +
                "and metadata for all selected motions as a CSV file?", out bool dlgResult))
            {
                dialogLauncher.ShowPickFolderDialog(out path, OutputFolderPath);
            }

            if (string.IsNullOrWhiteSpace(path))
            {
                return string.Empty;
            }

            // Save response spectrum data in separate txt files
            try
            {
                // Mean scaled RS and RS for target spectra
                foreach (var motion in ScaledMotions
                    .Where(x => x.Name.Contains(GroundMotionScalingCalculator.ScalingResultsMeanSpectrumName) ||
                    x.Name.Contains(TargetSpectraCalculatorVM.TARGET_SPECTRA_NAME)))
                {
                    List<string> lines = motion.spectralAccelerationPeriodData.Select(x => $"{x.Item1}\t{x.Item2}").ToList();
                    File.WriteAllLines(Path.Combine(path, $"{motion.Name}.{fileExtension}"), lines);
                }
            }
            catch
            {
                return string.Empty;
            }

            // Save motions metadata in a CSV
            try
            {
                // The CSV is written with invariant culture, so decimals always use a dot;
                // disposing the CsvWriter also closes the StreamWriter.
                using (var writer = new StreamWriter(Path.Combine(path, MotionScalingResultsVM.metadataFile)))
                using (var csv = new CsvWriter(writer, CultureInfo.InvariantCulture, false))
                {
                    csv.Context.RegisterClassMap<MotionRequestInfoMap>();
                    // The header row is the mapped column names followed by an extra Scale factor
                    // column, matching the extra field written on each record row.
                    csv.WriteHeader<MotionRequestInfo>();
                    csv.WriteField("Scale factor");
                    csv.NextRecord();

                    for (int i = 0; i < _motionInfos.Count; i++)
                    {
                        csv.WriteRecord(_motionInfos[i]);
                        csv.WriteField(_selectionState.ScaleFac[i]);
                        csv.NextRecord();
                    }
                }

                return path;
            }
            catch
            {
                return string.Empty;
            }
        }

        #endregion

        #region Cleanup

        /// <summary>
        /// Removes every file and subfolder in the temp folder but leaves the folder itself in
        /// place.
        /// </summary>
        public void Cleanup()
        {
            if (Directory.Exists(tempFolder) == false)
            {
                return;
            }

            foreach (string file in Directory.EnumerateFiles(tempFolder))
            {
                File.Delete(file);
            }

            foreach (string dir in Directory.EnumerateDirectories(tempFolder))
            {
                Directory.Delete(dir, true);
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Reports the outcome of saving; when an export path was returned, the user may open it
        /// with the system's default handler.
        /// </summary>
        private void ShowDownloadResultMsg(string errorMsg, string csvPath)
        {
            IDialogLauncher? dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;

            if (DidFinish)
            {
                string msg = $"The motions data was saved successfully to: " + OutputFolderPath;

                // With no export path, the message names only the motion output folder.
                if (string.IsNullOrWhiteSpace(csvPath))
                {
                    dialogLauncher.ShowErrorMessageBox("Succeeded", msg);
                    return;
                }

                if (dialogLauncher.ShowYesNoMessageBox("Succeeded", msg + $"\nThe CSV file for the motions metadata was saved successfully to {csvPath}. Would you like to open it now?", out bool openCsv))
                {
                    try
                    {
                        Process.Start(new ProcessStartInfo(csvPath) { UseShellExecute = true });
                    }
                    catch (Exception ex)
                    {
                        dialogLauncher.ShowErrorMessageBox(string.Empty, $"Failed to open the file:\n{ex.Message}");
                    }
                }
            }
            else
            {
                dialogLauncher.ShowErrorMessageBox("Failed", $"An error occurred while saving the motions data. Details: {errorMsg}");
            }
        }

        /// <summary>
        /// Gives each metadata CSV column the property's display name, falling back to an empty
        /// header when no display name is found.
        /// </summary>
        private class MotionRequestInfoMap : ClassMap<MotionRequestInfo>
        {
            public MotionRequestInfoMap()
            {
                // Use MotionRequestInfo object to get the properties' display names
                var dummy = new MotionRequestInfo();

                Map(m => m.Id).Name(PropertyHelper.GetDisplayPropertyString(dummy, nameof(MotionRequestInfo.Id)) ?? string.Empty);
                Map(m => m.NetworkCode).Name(PropertyHelper.GetDisplayPropertyString(dummy, nameof(MotionRequestInfo.NetworkCode)) ?? string.Empty);
                Map(m => m.Station).Name(PropertyHelper.GetDisplayPropertyString(dummy, nameof(MotionRequestInfo.Station)) ?? string.Empty);
                Map(m => m.Country).Name(PropertyHelper.GetDisplayPropertyString(dummy, nameof(MotionRequestInfo.Country)) ?? string.Empty);
                Map(m => m.Location).Name(PropertyHelper.GetDisplayPropertyString(dummy, nameof(MotionRequestInfo.Location)) ?? string.Empty);
                Map(m => m.Longitude).Name(PropertyHelper.GetDisplayPropertyString(dummy, nameof(MotionRequestInfo.Longitude)) ?? string.Empty);
                Map(m => m.Latitude).Name(PropertyHelper.GetDisplayPropertyString(dummy, nameof(MotionRequestInfo.Latitude)) ?? string.Empty);
                Map(m => m.StartTime).Name(PropertyHelper.GetDisplayPropertyString(dummy, nameof(MotionRequestInfo.StartTime)) ?? string.Empty);
                Map(m => m.EventName).Name(PropertyHelper.GetDisplayPropertyString(dummy, nameof(MotionRequestInfo.EventName)) ?? string.Empty);
                Map(m => m.EventType).Name(PropertyHelper.GetDisplayPropertyString(dummy, nameof(MotionRequestInfo.EventType)) ?? string.Empty);
                Map(m => m.SamplingRate).Name(PropertyHelper.GetDisplayPropertyString(dummy, nameof(MotionRequestInfo.SamplingRate)) ?? string.Empty);
                Map(m => m.EpicentralDis).Name(PropertyHelper.GetDisplayPropertyString(dummy, nameof(MotionRequestInfo.EpicentralDis)) ?? string.Empty);
                Map(m => m.HypocentralDis).Name(PropertyHelper.GetDisplayPropertyString(dummy, nameof(MotionRequestInfo.HypocentralDis)) ?? string.Empty);
                Map(m => m.Rrup).Name(PropertyHelper.GetDisplayPropertyString(dummy, nameof(MotionRequestInfo.Rrup)) ?? string.Empty);
                Map(m => m.MagnitudeType).Name(PropertyHelper.GetDisplayPropertyString(dummy, nameof(MotionRequestInfo.MagnitudeType)) ?? string.Empty);
                Map(m => m.Magnitude).Name(PropertyHelper.GetDisplayPropertyString(dummy, nameof(MotionRequestInfo.Magnitude)) ?? string.Empty);
                Map(m => m.Vs30).Name(PropertyHelper.GetDisplayPropertyString(dummy, nameof(MotionRequestInfo.Vs30)) ?? string.Empty);
            }
        }
        #endregion
    }
}
