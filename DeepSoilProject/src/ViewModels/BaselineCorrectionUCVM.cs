/*
 * Builds a dialog view model that shows a motion next to a baseline-corrected or timestep-reduced
 * copy of it, and saves that copy as a text motion file. The constructor clones the input twice
 * and runs CalculateCorrectionMotion on one clone. It shifts the other clone's times by the
 * returned offset so the two line up, then hands both to the plot view models. Saving gets a
 * dialog launcher and preferences through messenger requests, formats a header and data lines, and
 * passes them to WriteMotionData. WriteMotionData writes on a background worker when a long-action
 * handler answers, otherwise inline, and afterwards CheckUpdateMotionList notifies a motion
 * provider if one resolves.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using LORRAVIA.CommonCode;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Input;

using DeepSoilProject.Helpers;
using DeepSoilProject.Calculators;
using DevExpress.Mvvm.Native;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// View model that is responsible for correcting the baseline
    /// </summary>
    public partial class BaselineCorrectionUCVM : DialogViewModelBase, IResizableDialogViewModel
    {
        /// <summary>
        /// Multiplies the integrated velocity together with gravity; for example an integrated
        /// value of 1.0 with gravity 9.81 becomes 0.5 * 9.81 = 4.905.
        /// </summary>
        private const double SCALE_FACTOR = 0.5;
        private MotionVM normalMotion;
        private MotionVM correctedMotion;
        private IProvideUnits unitProvider;

        /// <summary>
        /// The command for save the corrected motion
        /// </summary>
        public ICommand SaveCorrectedMotionCommand { get; set; }

        /// <summary>
        /// The command for close the dialog.
        /// </summary>
        public ICommand CloseCommand { get; set; }

        /// <summary>
        /// The constructor appends the motion name to this prefix to form the dialog title.
        /// </summary>
        public override string DefaultTitle => "Baseline Correction - ";
        /// <summary>
        /// Member of the VectorQuantityPlotsVM to plot the normal motion.
        /// </summary>
        public VectorQuantityPlotsVM NormalPlots { get; set; }
        /// <summary>
        /// Member of the VectorQuantityPlotsVM to plot the corrected motion.
        /// </summary>
        public VectorQuantityPlotsVM CorrectedPlots { get; set; }
        /// <summary>
        /// Member of the FrequencyDomainPolotsVM to plot the corrected motion.
        /// </summary>
        public FrequencyDomainPlotsVM FrequencyDomainPlots { get; set; }
        /// <summary>
        /// Property to set/get if user wants to see the original data
        /// </summary>
        [ObservableProperty]
        private bool showOriginalData;

        /// <summary>
        /// Output offset from the baseline correction function
        /// </summary>
        public double OutputOffset { get; set; }

        /// <summary>
        /// Reduce timestep value
        /// </summary>
        public int ReduceFactor { get; set; } = 1;

        /// <summary>
        /// Offset text when user turn show original data on
        /// </summary>
        public string OffsetText { get; set; } = string.Empty;

        /// <summary>
        /// Indicate if the dialog is resizable
        /// </summary>
        public bool isResizable => true;

        /// <summary>
        /// Max width of the dialog
        /// </summary>
        public double DialogWidth => 1200;

        /// <summary>
        /// Max height of the dialog
        /// </summary>
        public double DialogHeight => 1000;

        /// <summary>
        /// The color of the corrected motion
        /// </summary>
        static Color CORRECTED_COLOR = Color.DeepPink;
        /// <summary>
        /// Filter passed to the save-file dialog; it offers .txt first and then all files.
        /// </summary>
        static string MOTION_FILTER_STR = "Text files (*.txt)|*.txt|All files (*.*)|*.*";

        /// <summary>
        /// Saved message
        /// </summary>
        static string SAVE_TEXT = "Created the new motion {0} at:\n{1}";
        /// <summary>
        /// Filled with the target path; when saving fails before the dialog returns a path, that
        /// path is still empty.
        /// </summary>
        static string FAIL_SAVE_TEXT = "Error: Failed to save the motion file to the specified path:\n{0}";
        /// <summary>
        /// Shows the timestep with at most five decimals, for example 0.005 becomes " (Timestep =
        /// 0.005)".
        /// </summary>
        static string TIMESTEP_TEXT = " (Timestep = {0:0.#####})";
        /// <summary>
        /// Takes the offset once in time and once in points; an offset of 200 points at timestep
        /// 0.005 gives "Offset: 1 (200 data points)".
        /// </summary>
        static string OFFSET_TEXT = "Offset: {0} ({1} data points)";

        /// <summary>
        /// Constructor of the BaselineCorrectionUCVM class
        /// </summary>
        /// <param name="motion"></param>
        public BaselineCorrectionUCVM(MotionVM motion, IProvideUnits unitProvider, int reduceFactor = 1, bool displayTimestepOnTitle = false)
        {
            Title = DefaultTitle + motion.Name;
            ReduceFactor = reduceFactor;

            // Init and reset isSelected value
            normalMotion = (MotionVM)motion.Clone();
            // The shifted original starts unselected, matching the default false of
            // ShowOriginalData; OnShowOriginalDataChanged keeps the two in step afterwards.
            normalMotion.isSelected = false;

            this.unitProvider = unitProvider;
            // A second clone receives the correction; CalculateCorrectionMotion replaces its data
            // through SetData, and the name and colour set here distinguish it in the plots.
            correctedMotion = (MotionVM)motion.Clone();
            correctedMotion.Name = motion.Name + " Corrected";
            correctedMotion.Color = CORRECTED_COLOR;
            correctedMotion.isSelected = true;

            // Uses the unit provider's gravity for the integrations and intensities; the offset
            // comes back as 0 whenever ReduceFactor is not 1.
            CalculateCorrectionMotion(correctedMotion, out var outputOffset, ReduceFactor, unitProvider.Gravity);
            OutputOffset = outputOffset;
            // Offset is counted in points, so multiplying by the timestep turns it into time.
            OffsetText = string.Format(OFFSET_TEXT, OutputOffset * normalMotion.timeStep, OutputOffset);

            // Calculate offset original motion
            var currentSeismicList = normalMotion.seismicData;
            // Shifts every record's Time in place; an offset of 200 points at timestep 0.01 adds 2
            // to each time. currentSeismicList refers to this same list, so SetData below receives
            // the shifted records.
            normalMotion.seismicData.ForEach(x => x.Time += OutputOffset * normalMotion.timeStep);
            normalMotion.SetData(currentSeismicList, normalMotion.timeStep);

            // The left-hand plots use the caller's motion, not the shifted clone.
            NormalPlots = new VectorQuantityPlotsVM(new List<IMotion>() { motion }, unitProvider, motion.Name + (displayTimestepOnTitle ? string.Format(TIMESTEP_TEXT, normalMotion.timeStep) : string.Empty));
            CorrectedPlots = new VectorQuantityPlotsVM(new List<IMotion>() { correctedMotion, normalMotion }, unitProvider, motion.Name + (displayTimestepOnTitle ? string.Format(TIMESTEP_TEXT, correctedMotion.timeStep) : " (Corrected)"));
            // Both the corrected copy and the shifted original are plotted in the frequency
            // domain.
            FrequencyDomainPlots = new FrequencyDomainPlotsVM(new List<IMotion>() { correctedMotion, normalMotion }, unitProvider, "", false, false);
            FrequencyDomainPlots.UnregisterMessages();
            SaveCorrectedMotionCommand = new RelayCommand(SaveCorrectedMotion);
            CloseCommand = new RelayCommand(OnClose);
        }

        /// <summary>
        /// Perform the correction baseline for a provided motion
        /// </summary>
        /// <param name="motion">The motion instance</param>
        public static void CalculateCorrectionMotion(MotionVM motion, out double outputOffset, int reduceFactor = 1, double gravity = 9.81)
        {
            double[] acceleration;
            // A reduce factor of 2 on timestep 0.01 gives 0.005; with factor 1 the timestep is
            // unchanged.
            var newTimeStep = motion.timeStep / reduceFactor;

            // Only factor 1 runs the baseline correction; any other factor only resamples and
            // applies no correction.
            if (reduceFactor == 1)
            {
                // Buffer sized as numPoints + 2 * ceil(15 / dt) - 1, for example 1000 + 2 * 1500 -
                // 1 = 3999 at dt 0.01, so the correction has room to extend the signal at both
                // ends.
                acceleration = new double[motion.numPoints + 2 * (int)Math.Ceiling(15d / newTimeStep) - 1];
                var points = DSHelper.BaselineCorrection(motion.accelerationData.ToArray(), motion.numPoints, newTimeStep, acceleration, out var offset, 15d, 0.1);
                // Trims the buffer to the count that BaselineCorrection reports as written.
                Array.Resize(ref acceleration, points);

                //Set output offset
                outputOffset = offset;
            }
            else
            {
                // Resampled acceleration; outputOffset is 0 so the original plot is not shifted.
                acceleration = DSHelper.ReduceTimestep(motion.accelerationData.ToArray(), reduceFactor);
                outputOffset = 0;
            }

            // The acceleration must be non-empty, since element 0 is read for the first record.
            var num = acceleration.Count();
            var seismicDataList = new List<ISeismicData>(acceleration.Count());
            // First record sits at time dt rather than 0, with zero velocity and displacement and
            // intensities left at their defaults; later record i gets time (i + 1) * dt.
            seismicDataList.Add(new SeismicRecord()
            {
                Time = newTimeStep,
                Acceleration = acceleration[0],
                Velocity = 0,
                Displacement = 0
            });

            // Velocity is integrated from acceleration and scaled by SCALE_FACTOR * gravity;
            // displacement is integrated from that velocity and then halved.
            var velocity = EarthquakeDataGenerator.IntegrateSignal(acceleration, newTimeStep).Select(v => v * SCALE_FACTOR * gravity).ToArray();
            var displacement = EarthquakeDataGenerator.IntegrateSignal(velocity, newTimeStep).Select(d => d / 2).ToArray();
            var ariasIntensitySignal = new double[num];
            DSHelper.Calculate_AriasIntensity(acceleration, num, newTimeStep, gravity, ariasIntensitySignal);
            // Housner output gets one more slot than the signal, and the damping list is 1 through
            // num, one entry per point.
            var housnerIntensitySignal = new double[num + 1];
            var dampings = Enumerable.Range(1, num).ToArray();
            DSHelper.Calculate_HousnerIntensity(acceleration, num, newTimeStep, DSHelper.defaultDamping, gravity, dampings.Length, dampings, housnerIntensitySignal, 1);

            // Fills indices 1 to Length - 1 from the computed arrays, so the result has one record
            // per acceleration sample.
            seismicDataList.AddRange(Enumerable.Range(1, acceleration.Length - 1).Select(i => new SeismicRecord()
            {
                Time = (i + 1) * newTimeStep,
                Acceleration = acceleration[i],
                Velocity = velocity[i],
                Displacement = displacement[i],
                AriasIntensity = ariasIntensitySignal[i],
                HousnerIntensity = housnerIntensitySignal[i]
            }));
            // Stores the records with the new timestep, which differs from the old one when the
            // reduce factor is above 1.
            motion.SetData(seismicDataList, newTimeStep);

            // Clear calculated data for the corrected motion
            motion.spectralAccelerationPeriodData.Clear();
            // Spectral and Fourier data are cleared so they do not keep values computed from the
            // replaced signal.
            motion.fourierAmplitudeFrequencyData.Clear();
        }

        private void SaveCorrectedMotion()
        {
            // Both services come from messenger requests, so a recipient must be registered to
            // answer them.
            IDialogLauncher dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
            var deepSoilPreferences = WeakReferenceMessenger.Default.Send<PreferencesRequestMessage<DeepSoilPreferences>>().Response;

            var defaultFileName = "motion.txt";
            var defaultFilePath = string.Empty;

            try
            {
                // The first motion directory becomes the dialog's start folder; if the list is
                // empty, First throws and the catch below reports failure.
                var optionProvider = new OptionDirectoryProvider(deepSoilPreferences);

                //ShowSaveFileDialog
                if (dialogLauncher.ShowSaveFileDialog(defaultFileName, MOTION_FILTER_STR, out defaultFilePath, optionProvider.motionDirectoryList.First()))
                {
                    // A false return from the dialog skips saving entirely.
                    if (File.Exists(defaultFilePath))
                        File.Delete(defaultFilePath);

                    // Change attributes for the corrected motion
                    correctedMotion.FileName = defaultFilePath;
                    // The corrected motion takes its name and folder from the chosen path, and
                    // Folder falls back to empty when the path has no directory.
                    correctedMotion.Name = Path.GetFileNameWithoutExtension(defaultFilePath);
                    correctedMotion.Folder = Path.GetDirectoryName(defaultFilePath) ?? string.Empty;

                    // Prepare data to write
                    var headerLine = string.Format(CultureInfo.InvariantCulture, "{0} {1}", correctedMotion.numPoints, correctedMotion.timeStep);
                    // With the header line, writes "numPoints timeStep" followed by one "time
                    // acceleration" line per point, all in invariant culture. For example "1000
                    // 0.01" is followed by "0.01 0.123", with time rounded to five decimals.
                    var dataLines = Enumerable.Range(0, correctedMotion.numPoints).Select(index =>
                        string.Format(CultureInfo.InvariantCulture, "{0:0.#####} {1}", correctedMotion.timeList[index], correctedMotion.accelerationData[index]));

                    WriteMotionData(defaultFilePath, headerLine, dataLines, dialogLauncher, optionProvider);
                }
            }
            catch
            {
                // Catches any exception from the dialog, the formatting, or a synchronous write in
                // WriteMotionData.
                dialogLauncher.ShowErrorMessageBox(string.Empty, string.Format(FAIL_SAVE_TEXT, defaultFilePath));
            }
        }

        /// <summary>
        /// Write motion data to file. If LongActionHandler is available, the writing will be done in a background thread.
        /// </summary>
        /// <param name="filePath">The file path to write.</param>
        /// <param name="headerLine">Header line of the motion file.</param>
        /// <param name="dataLines">Data lines of the motion file.</param>
        /// <param name="dialogLauncher">Interface of the dialog launcher to show message box</param>
        private void WriteMotionData(string filePath, string headerLine, IEnumerable<string> dataLines, IDialogLauncher dialogLauncher, IOptionDirectoryProvider optionProvider)
        {
            // A failed handler request is swallowed and leaves the handler null, which selects the
            // synchronous branch.
            ILongActionHandler longActionHandler = null;
            try
            {
                longActionHandler = WeakReferenceMessenger.Default.Send<LongActionHandlerRequestMessage>().Response;
            }
            catch (Exception)
            {
                // ignored
            }

            if (longActionHandler != null)
            {
                longActionHandler.SetupLongAction("Saving motion...", true, false);

                DoWorkEventHandler dowork = (sender, workArgs) => {
                    try
                    {
                        // Progress is reported only when the sender is an IBackgroundWorker.
                        var sendObj = sender as IBackgroundWorker;
                        using (var writer = new StreamWriter(filePath, false))
                        {
                            writer.WriteLine(headerLine);
                            var index = 1;
                            var totalLine = int.Parse(headerLine.Split(' ').First());
                            foreach (var line in dataLines)
                            {
                                writer.WriteLine(line);
                                if (sendObj != null)
                                    sendObj.ReportProgress((int)(100d * index / totalLine));
                                index++;
                            }
                        }

                        // The boolean result is the only signal finishedTask reads; exceptions
                        // inside the worker become false rather than propagating.
                        workArgs.Result = true;
                    }
                    catch
                    {
                        workArgs.Result = false;
                    }
                };

                EventHandler<RunWorkerCompletedEventArgs> finishedTask = (sender, e) => {
                    // A missing result counts as failure.
                    if (e.Result != null && (bool)e.Result)
                    {
                        var fileName = Path.GetFileName(filePath);
                        // The motion list update runs through ExecOnGUI, while the completion
                        // message is shown directly from the completion handler.
                        longActionHandler.ExecOnGUI((Action)(() =>
                        {
                            CheckUpdateMotionList(optionProvider);

                        }));
                        dialogLauncher?.ShowErrorMessageBox(string.Empty, string.Format(SAVE_TEXT, fileName, filePath));
                    }
                    else
                    {
                        dialogLauncher?.ShowErrorMessageBox(string.Empty, string.Format(FAIL_SAVE_TEXT, filePath));
                    }
                };

                // Starts the write without blocking; the success or failure message appears only
                // after finishedTask runs.
                longActionHandler.DoLongActionModeless(dowork, null, finishedTask);
            }
            else
            {
                // Exceptions in this branch propagate to SaveCorrectedMotion, which shows the
                // failure message.
                using (var writer = new StreamWriter(filePath, false))
                {
                    writer.WriteLine(headerLine);
                    foreach (var line in dataLines)
                    {
                        writer.WriteLine(line);
                    }
                }

                var fileName = Path.GetFileName(filePath);
                CheckUpdateMotionList(optionProvider);
                dialogLauncher?.ShowErrorMessageBox(string.Empty, string.Format(SAVE_TEXT, fileName, filePath));
            }
        }

        private void CheckUpdateMotionList(IOptionDirectoryProvider optionProvider)
        {
            // When no provider resolves, the saved file is written but no list is notified.
            var motionProvider = MotionSaveSyncHelper.ResolveMotionProviderForSync();
            if (motionProvider == null)
            {
                return;
            }

            // Passes the saved motion, its path, the motion directories, and the corrected colour
            // blended with black at 0.5.
            MotionSaveSyncHelper.NotifyFromSavedMotionData(
                correctedMotion,
                correctedMotion.FileName,
                motionProvider,
                unitProvider,
                optionProvider.motionDirectoryList,
                correctedMotion.Color.Blend(Color.Black, 0.5));
        }

        /// <summary>
        /// Bound to CloseCommand.
        /// </summary>
        private void OnClose()
        {
            Close();
        }

        /// <summary>
        /// Called by the generated ShowOriginalData setter whenever the value changes.
        /// </summary>
        partial void OnShowOriginalDataChanged(bool value)
        {
            normalMotion.isSelected = value;
        }
    }
}
