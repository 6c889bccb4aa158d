/*
 * Plots the time histories of one or more ground motions in five stacked panes: acceleration,
 * velocity, displacement, Arias intensity and Housner intensity. It also lets the user rescale and
 * save those motions. The constructor copies the motion list, keeps clones as the unscaled
 * baseline, builds the panes and y-axes, then computes the first motion's significant duration and
 * builds every series. Applying a scale replaces entries in the working list with regenerated
 * motions, then recomputes the duration, rebuilds the series, refreshes the info labels and raises
 * OnScaleApplied. Saving writes each working motion to a tab-separated text file chosen through a
 * dialog obtained from the messenger.
 */
using System;
using System.Collections.Generic;
using LORRAVIA.Charting;
using DeepSoilProject.Calculators;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using LORRAVIA.CommonCode;
using EngineeringUnits;
using CommunityToolkit.Mvvm.Input;
using System.IO;
using System.Globalization;
using DeepSoilProject.Helpers;
using PaneViewModel = LORRAVIA.Charting.PaneViewModel;



namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// Used to display time history motions in the motion editor
    /// </summary>
    public partial class TimeHistoryPlotsVM: DeepSoilChartViewModel
    {
        #region Private Variables


        private const string INVALID_SCALE_ERROR = "Please provide a valid scale factor";
        /// <summary>
        /// These are clones taken once at construction and never replaced. To_G scaling always
        /// starts from them, so repeated applies do not compound.
        /// </summary>
        readonly IList<MotionVM> initialMotions;

        /// <summary>
        /// This is the working list shown in the chart. ApplyScaleFactorForMotion replaces its
        /// entries with scaled motions.
        /// </summary>
        readonly IList<MotionVM> motions;
        readonly IProvideUnits unitProvider;

        #endregion

        /// <summary>
        /// Raised at the end of each ApplyScaleFactor run, even when every motion was skipped
        /// because its factor was 1 or was rejected.
        /// </summary>
        public event EventHandler OnScaleApplied;

        public IList<MotionVM> CurrentMotions => motions;

        #region Public Variables

        /// <summary>
        /// The chained constructor sets ShowSignificantDurationEnabled to false. This body then
        /// sets it to true, so only the single-motion view enables the option.
        /// </summary>
        public TimeHistoryPlotsVM(MotionVM motion, IProvideUnits unitProvider)
            : this(new List<MotionVM>() { motion }, unitProvider)
        {
            ShowSignificantDurationEnabled = true;
        }
        /// <summary>
        /// With By_Multiply the default of 1 leaves the motions unchanged. With To_G the value is
        /// the target peak acceleration.
        /// </summary>
        public double ScaleValue { get; set; } = 1.0;

        public IList<eMotionScale> MotionScaleMethods { get; } = new List<eMotionScale>() { eMotionScale.To_G, eMotionScale.By_Multiply };

        #endregion

        /// <summary>
        /// consructor for time history plot
        /// </summary>
        /// <param name="motions">motions being displayed</param>
        /// <param name="unitProvider">The unit settings for the current project</param>
        public TimeHistoryPlotsVM(IReadOnlyList<MotionVM> motions, IProvideUnits unitProvider)
        {
            // ToList copies the list, so replacing entries after scaling does not alter the
            // caller's list.
            this.motions = motions.ToList();
            this.initialMotions = motions.Select(x => (MotionVM)x.Clone()).ToList();
            this.unitProvider = unitProvider;

            //set up axis
            var xyOptions = new XYChartOptions() { ShowLegend = false, ChartTitle = "" };
            var options = new MultipaneChartOptionsViewModel(xyOptions);
            var chart = new CopyableMultipaneChartVM(options);

            options.XAxisVM.axisOptions.Title = unitProvider.addUnitString("Time", unitProvider.TimeString, false);
            options.ShowOnlyInFocusedPane = true;
            
            ShowSignificantDurationEnabled = false;

            accelerationPane = new PaneViewModel() { Title = "Acceleration", ShowYAxis = true };
            velocityPane = new PaneViewModel() { Title = "Velocity", ShowYAxis = true };
            displacementPane = new PaneViewModel() { Title = "Displacement", ShowYAxis = true };
            ariasIntensityPane = new PaneViewModel() { Title = "Arias Intensity", ShowYAxis = true };
            // Only the bottom pane draws the shared time axis.
            housnerIntensityPane = new PaneViewModel() { Title = "Housner Intensity", ShowYAxis = true, ShowXAxis = true };

            chart.panesSource.Add(accelerationPane);
            chart.panesSource.Add(velocityPane);
            chart.panesSource.Add(displacementPane);
            chart.panesSource.Add(ariasIntensityPane);
            chart.panesSource.Add(housnerIntensityPane);

            yAxisAcceleration = new AxisViewModel(new AxisModel() { axisOptionsModel = new AxisOptionsModel() { Title = unitProvider.addUnitString("Acceleration", unitProvider.acceleration, false), Interlaced = true, GridLinesVisible = true, TitleFont = new FontOptions() { FontSize = 13 } } });
            yAxisDisplacement = new AxisViewModel(new AxisModel() { axisOptionsModel = new AxisOptionsModel() { Title = unitProvider.addUnitString("Displacement", unitProvider.length, false), Interlaced = true, GridLinesVisible = true, TitleFont = new FontOptions() { FontSize = 13 } } });
            yAxisVelocity = new AxisViewModel(new AxisModel() { axisOptionsModel = new AxisOptionsModel() { Title = unitProvider.addUnitString("Velocity", unitProvider.VelocityString, false), Interlaced = true, GridLinesVisible = true, TitleFont = new FontOptions() { FontSize = 13 } } });
            yAxisAriasIntensity = new AxisViewModel(new AxisModel() { axisOptionsModel = new AxisOptionsModel() { Title = unitProvider.addUnitString("Arias Intensity", unitProvider.VelocityString, false), Interlaced = true, GridLinesVisible = true, TitleFont = new FontOptions() { FontSize = 13 } } });
            yAxisHousnerIntensity = new AxisViewModel(new AxisModel() { axisOptionsModel = new AxisOptionsModel() { Title = unitProvider.addUnitString("Housner Intensity", unitProvider.VelocityString, false), Interlaced = true, GridLinesVisible = true, TitleFont = new FontOptions() { FontSize = 13 } } });
           
            chart.yAxisSource.Add(yAxisAcceleration);
            chart.yAxisSource.Add(yAxisDisplacement);
            chart.yAxisSource.Add(yAxisVelocity);
            chart.yAxisSource.Add(yAxisAriasIntensity);
            chart.yAxisSource.Add(yAxisHousnerIntensity);
            // The option lists are built from the axes added just above, so this call must follow
            // the Add calls.
            options.UpdateAxisOptionsList(chart.xAxisSource.Select(x => x.axisOptions).ToList(), chart.yAxisSource.Select(x => x.axisOptions).ToList());
            // chartViewModel must be assigned before BuildAllSeries, which clears and fills it.
            chartViewModel = chart;
            DetermineSignificantDuration();
            BuildAllSeries();

            if (chartViewModel is CopyableMultipaneChartVM copyableChart)
            {
                copyableChart.ExportChartToExcelCommand = ExportChartToExcelCommand;
            }
        }


        public static ChartSeries CreateSeries(SeriesType type, string seriesName, string xName, string yName, double[] arguments, double[] values, IChartPane chartPane, IAxis yAxis, XYSeriesOptionsViewModel? seriesOptions = null)
        {
            // When no options are passed, both branches of the conditional build the same default
            // options carrying only the series name.
            var series = new ChartSeries(
                    type,
                    seriesOptions ??
                    (type == SeriesType.Line ? new XYSeriesOptionsViewModel(new XYSeriesOptions())
                    { SeriesName = seriesName} : new XYSeriesOptionsViewModel(new XYSeriesOptions())
                    { SeriesName = seriesName}))
            {
                // The crosshair shows the series name, the y quantity name and the value, for
                // example "Motion1 Velocity: 0.2".
                Pane = chartPane,
                secondaryYAxis = yAxis,
                CrosshairLabelPattern = $"{SERIES_STR} {yName}: {VAL_STR}",
            };


            series.SetXyData(arguments, values);
            return series;
        }


        public static void AddSeries(ChartSeries series, ChartViewModel chartViewModel, IMotion motionVM)
        {
            chartViewModel.seriesDataSource.Add(series);
            // Color is applied only when the display options are XY options. Other option types
            // keep their own color.
            if (series.displayOptions is XYSeriesOptionsViewModel xyView)
            {
                xyView.Color = motionVM.Color;
            }
        }

        public void BuildAllSeries()
        {
            // Clearing the series and the series options first lets BuildAllSeries rerun after
            // scaling without duplicating anything.
            chartViewModel.seriesDataSource.Clear();
            chartViewModel.Options.clearSeriesOptions();
            var timeAxisStr = unitProvider.addUnitString("Time", unitProvider.TimeString, false);
            // Each minimum starts at the largest double and each maximum at the smallest, so
            // values from the data passed to UpdateMinMaxRange can take over on the first motion.
            var yMin_acc = double.MaxValue;
            var yMax_acc = double.MinValue;
            var yMin_vel = double.MaxValue;
            var yMax_vel = double.MinValue;
            var yMin_disp = double.MaxValue;
            var yMax_disp = double.MinValue;
            var yMin_arias = double.MaxValue;
            var yMax_arias = double.MinValue;
            var yMin_housner = double.MaxValue;
            var yMax_housner = double.MinValue;
            List<IChartSeries> batchSeries = new List<IChartSeries>();
            foreach (var motion in motions)
            {
                // Only the acceleration series uses legendOptions. The other four quantities share
                // invisibleLegendOptions, so each motion appears once in the legend. Both option
                // objects are registered with the chart at the end of the loop.
                var legendOptions = new XYSeriesOptionsViewModel(new XYSeriesOptions()) { SeriesName = motion.Name, ShowInLegend = true };
                var invisibleLegendOptions = new XYSeriesOptionsViewModel(new XYSeriesOptions()) { SeriesName = motion.Name, ShowInLegend = false };

                // Time and value arrays come from the motion's seismic records. The time array is
                // rebuilt for each quantity.
                var (time, accel) = CreateXyFromSeismic(motion.seismicData, d => d.Acceleration);
                var series = CreateSeries(SeriesType.Line, motion.Name, timeAxisStr, "Acceleration", time, accel, accelerationPane, yAxisAcceleration, legendOptions);
                DeepSoilChartViewModel.ChangeSeriesColor(series, motion.Color);
                batchSeries.Add(series);


                (time, var velocity) = CreateXyFromSeismic(motion.seismicData, d => d.Velocity);
                series = CreateSeries(SeriesType.Line, motion.Name, timeAxisStr, "Velocity", time, velocity, velocityPane, yAxisVelocity, invisibleLegendOptions);
                DeepSoilChartViewModel.ChangeSeriesColor(series, motion.Color);
                batchSeries.Add(series);


                (time, var displace) = CreateXyFromSeismic(motion.seismicData, d => d.Displacement);
                series = CreateSeries(SeriesType.Line, motion.Name, timeAxisStr, "Displacement", time, displace, displacementPane, yAxisDisplacement, invisibleLegendOptions);
                DeepSoilChartViewModel.ChangeSeriesColor(series, motion.Color);
                batchSeries.Add(series);


                (time, var arias) = CreateXyFromSeismic(motion.seismicData, d => d.AriasIntensity);
                series = CreateSeries(SeriesType.Line, motion.Name, timeAxisStr, "Arias Intensity", time, arias, ariasIntensityPane, yAxisAriasIntensity, invisibleLegendOptions);
                DeepSoilChartViewModel.ChangeSeriesColor(series, motion.Color);
                batchSeries.Add(series);


                (time, var housner) = CreateXyFromSeismic(motion.seismicData, d => d.HousnerIntensity);
                series = CreateSeries(SeriesType.Line, motion.Name, timeAxisStr, "Housner Intensity", time, housner, housnerIntensityPane, yAxisHousnerIntensity, invisibleLegendOptions);
                DeepSoilChartViewModel.ChangeSeriesColor(series, motion.Color);
                batchSeries.Add(series);

                
                chartViewModel.Options.addSeriesOptions(legendOptions);
                chartViewModel.Options.addSeriesOptions(invisibleLegendOptions);

                
                (yMin_acc, yMax_acc) = DeepSoilChartViewModel.UpdateMinMaxRange(accel, yMin_acc, yMax_acc);
                (yMin_vel, yMax_vel) = DeepSoilChartViewModel.UpdateMinMaxRange(velocity, yMin_vel, yMax_vel);
                (yMin_disp, yMax_disp) = DeepSoilChartViewModel.UpdateMinMaxRange(displace, yMin_disp, yMax_disp);
                (yMin_arias, yMax_arias) = DeepSoilChartViewModel.UpdateMinMaxRange(arias, yMin_arias, yMax_arias);
                (yMin_housner, yMax_housner) = DeepSoilChartViewModel.UpdateMinMaxRange(housner, yMin_housner, yMax_housner);
            }

            // Series are collected first and added together through AddRange when the collection
            // supports batching. Otherwise they are added one by one.
            if (chartViewModel.seriesDataSource is BatchObservableCollection<IChartSeries> batchDataSource)
                batchDataSource.AddRange(batchSeries);
            else
            {
                foreach (var series in batchSeries)
                    chartViewModel.seriesDataSource.Add(series);
            }

            // Each y-axis range spans the smallest and largest values of its quantity across all
            // motions.
            yAxisAcceleration.Min = yMin_acc;
            yAxisAcceleration.Max = yMax_acc;
            yAxisDisplacement.Min = yMin_disp;
            yAxisDisplacement.Max = yMax_disp;
            yAxisVelocity.Min = yMin_vel;
            yAxisVelocity.Max = yMax_vel;
            yAxisAriasIntensity.Min = yMin_arias;
            yAxisAriasIntensity.Max = yMax_arias;
            yAxisHousnerIntensity.Min = yMin_housner;
            yAxisHousnerIntensity.Max = yMax_housner;
        }

        #region Properties

        public bool ShowSignificantDurationEnabled { get; }
        /// <summary>
        /// The generated ShowSignificantDuration property also raises a change notification for
        /// SignificantDurationLabel.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(SignificantDurationLabel))]
        bool showSignificantDuration;
        /// <summary>
        /// For example, MinDuration 2.5 and MaxDuration 17.25 give "Show significant duration:
        /// 14.75s (2.5 - 17.25s)".
        /// </summary>
        public string SignificantDurationLabel => "Show significant duration" + (this.ShowSignificantDuration ? $": {MaxDuration - MinDuration:0.###}s ({MinDuration:0.###} - {MaxDuration:0.###}s)" : string.Empty);
        public double MinDuration { get; set; }
        public double MaxDuration { get; set; }

        /// <summary>
        /// Determines the significant duration of the accelration plot.
        /// </summary>
        void DetermineSignificantDuration()
        {
            //only use significant duration calculations for the first motion
            var motion = motions[0];

            // When there is no Arias data or the final value is not positive, MinDuration and
            // MaxDuration keep their previous values.
            if (motion.ariasIntensityData.Any() && motion.ariasIntensityData.Last() > 0)
            {
                var totalArias = motion.ariasIntensityData.Last();
                // With a final Arias value of 2.0 the thresholds are 0.1 and 1.9. MinDuration is
                // the time of the first sample above 0.1, and MaxDuration is the time of the last
                // sample below 1.9. Both indexes are applied to timeList, so it must line up with
                // the Arias data.
                MinDuration = motion.timeList[Array.FindIndex(motion.ariasIntensityData.ToArray(), x => x > (0.05 * totalArias))];
                MaxDuration = motion.timeList[Array.FindLastIndex(motion.ariasIntensityData.ToArray(), x => x < (0.95 * totalArias))];
            }

        }

        /// <summary>
        /// Selected Scale Method
        /// </summary>
        public eMotionScale SelectedScaleMethod { get; set; }

        #endregion

        #region Commands

        /// <summary>
        /// RelayCommand generates ApplyScaleFactorCommand for binding to this method.
        /// </summary>
        [RelayCommand]
        void ApplyScaleFactor()
        {
            for (int i = 0; i < motions.Count; i++)
            {
                ApplyScaleFactorForMotion(i);
            }
            DetermineSignificantDuration();
            BuildAllSeries();
            // MotionInfoLabels is rebuilt on each read, so this notification makes the view read
            // the new values.
            OnPropertyChanged(nameof(MotionInfoLabels));
            OnScaleApplied?.Invoke(this, EventArgs.Empty);
        }


        void ApplyScaleFactorForMotion(int index)
        {
            double scale = this.ScaleValue;

            MotionVM pga;

            var initialMotion = this.initialMotions[index];
            var motion = this.motions[index];

            if (this.SelectedScaleMethod == eMotionScale.To_G)
            {
                // This is the peak absolute acceleration of the unscaled baseline. With ScaleValue
                // 0.3 and a peak of 0.15, scale becomes 2.0, which doubles the baseline so its
                // peak reaches 0.3.
                double max = Math.Max(Math.Abs(initialMotion.accelerationData.Max()), Math.Abs(initialMotion.accelerationData.Min()));
                scale /= max;
                //scale at PGA
                pga = initialMotion;
            }
            //scale at the motions current PGA
            else
            {
                // By_Multiply scales the current working motion, so applies compound: factor 2
                // applied twice gives four times the baseline.
                pga = motion;
            }

            // A factor of exactly 1 leaves the working entry as it is.
            if (scale == 1) return;
            // To_G on a baseline whose peak is 0 divides by zero before this check. A rejected
            // factor shows an error and leaves this motion unchanged, and the loop moves on to the
            // next motion.
            if (scale == 0 || SoilLayerHelpers.InvalidDouble(scale))
            {
                WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response.ShowErrorMessageBox(string.Empty, INVALID_SCALE_ERROR);
                return;
            }
            // Only the working list changes. initialMotions keeps the baseline.
            motions[index] = GenerateNewMotionData(pga, scale, unitProvider); ;
        }

        public static MotionVM GenerateNewMotionData(IMotion oldMotion, double scaleFactor, IProvideUnits unitProvider)
        {
            MotionVM newMotion;
            // A MotionVM input is cloned so the original stays untouched. Any other IMotion is
            // replaced by a new blank motion, so its own data is not used.
            if (oldMotion is MotionVM motion2)
            {
                newMotion = (MotionVM)motion2.Clone();
            }
            else
            {
                newMotion = new MotionVM(new DeepSoilFile.Motion(), unitProvider);
            }

            double[] scaledData = newMotion.accelerationData.ToArray();

            scaledData = DSHelper.Scale(scaledData, scaledData.Length, scaleFactor);

            //create a new MotionVM with the scaled motions
            var times = Enumerable.Range(0, scaledData.Length).Select(i => i * newMotion.timeStep).ToArray();

            var seismicData = EarthquakeDataGenerator.GenerateSeismicTimeSeries(scaledData, times, scaledData.Length, newMotion.timeStep, unitProvider.Gravity);
            // The clone's seismicData list is cleared and refilled in place rather than
            // reassigned, so the list object stays the same.
            newMotion.seismicData.Clear();
            seismicData.ForEach(x => newMotion.seismicData.Add(x));
            return newMotion;
        }

        /// <summary>
        /// This is the save dialog filter: text files first, then all files.
        /// </summary>
        static string MOTION_FILTER_STR = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
        static string SAVE_TEXT = "Created the new motion {0} at:\n{1}";
        static string LABEL_FORMAT = "{0} {1} ";

        [RelayCommand]
        void SaveMotion()
        {
            foreach (var motion in motions)
            {
                // For example, a motion named "Quake" scaled To_G by 0.5 is offered as
                // "Quake_scaled_To_G_0.5".
                var defaultName = motion.Name + $"_scaled_{SelectedScaleMethod}_{ScaleValue}";
                SaveSingleMotion(motion, defaultName);
            }
        }

        void SaveSingleMotion(MotionVM motion, string defaultName)
        {

            // The dialog service and user preferences are obtained through messenger request
            // messages.
            var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
            var preferences = WeakReferenceMessenger.Default.Send<PreferencesRequestMessage<DeepSoilPreferences>>().Response;
            var motionDefaultDirectoryProvider = new OptionDirectoryProvider(preferences);

            try
            {
                // The dialog opens in the first motion directory from preferences, or with an
                // empty directory when none is set.
                if (dialogLauncher.ShowSaveFileDialog(defaultName, MOTION_FILTER_STR, out var filePath, motionDefaultDirectoryProvider.motionDirectoryList.FirstOrDefault() ?? string.Empty))
                {
                    if (File.Exists(filePath)) File.Delete(filePath);
                    // The header is the point count and the time step, written with the invariant
                    // culture so decimals use a dot. For example, 3 points at 0.01 give "3\t0.01".
                    string headerString = string.Format(CultureInfo.InvariantCulture, "{0}\t{1}\n", motion.numPoints, motion.timeStep);
                    // Each written time is shifted by one step and rounded to five decimals.
                    // Stored times 0, 0.01 and 0.02 are written as 0.01, 0.02 and 0.03. timeList
                    // and accelerationData must each hold numPoints values.
                    var datastrings = Enumerable.Range(0, motion.numPoints).Select(index => string.Format(CultureInfo.InvariantCulture, "{0:0.#####}\t{1}\n", motion.timeList[index] + motion.timeStep, motion.accelerationData[index]));
                    File.WriteAllText(filePath, headerString + string.Join("", datastrings));
                    // Sync runs only when a provider is found. Otherwise the file is just written.
                    var provider = MotionSaveSyncHelper.ResolveMotionProviderForSync();
                    if (provider != null)
                    {
                        MotionSaveSyncHelper.NotifyFromSavedMotionData(motion, filePath, provider, unitProvider, motionDefaultDirectoryProvider.motionDirectoryList);
                    }
                    var filename = Path.GetFileName(filePath);
                    // The success notice goes through the error message box with an empty title.
                    dialogLauncher.ShowErrorMessageBox("", string.Format(SAVE_TEXT, filename, filePath));
                }
            }
            catch (Exception ex)
            {
                // A failure in the dialog, delete, write or sync is shown as a message. SaveMotion
                // then continues with the next motion.
                dialogLauncher.ShowErrorMessageBox(string.Empty, ex.Message);
            }
        }

        //motion info labels to display
        public class MotionInfo
        {
            public string TimeStep { get; set; } = string.Empty;
            public string NyquistFreq { get; set; } = string.Empty;
            public string PGA { get; set; } = string.Empty;
            public string PGV { get; set; } = string.Empty;
            public string PGD { get; set; } = string.Empty;
        }

        /// <summary>
        /// The labels are rebuilt from the working motions on every read. Each uses LABEL_FORMAT:
        /// the unit-labelled name, a space, the value in default formatting, and a trailing space.
        /// </summary>
        public List<MotionInfo> MotionInfoLabels => motions.Select(motion =>
            new MotionInfo()
            {
                TimeStep = string.Format(LABEL_FORMAT, unitProvider.addUnitString("Timestep", unitProvider.TimeString, true), motion.timeStep),
                NyquistFreq = string.Format(LABEL_FORMAT, unitProvider.addUnitString("Nyquist freq.", unitProvider.frequency, true), motion.NyquistFrequency),
                PGA = string.Format(LABEL_FORMAT, unitProvider.addUnitString("PGA.", unitProvider.acceleration, true), motion.PGA),
                PGV = string.Format(LABEL_FORMAT, unitProvider.addUnitString("PGV", unitProvider.velocity, true), motion.PGV),
                PGD = string.Format(LABEL_FORMAT, unitProvider.addUnitString("PGD", unitProvider.length, true), motion.PGD)
            }).ToList();

        #endregion

        #region Private Properties

        /// <summary>
        /// The axes and panes are assigned only in the constructor, and BuildAllSeries reuses them
        /// on every rebuild.
        /// </summary>
        IAxis yAxisAcceleration { get; }
        IAxis yAxisDisplacement { get; }
        IAxis yAxisVelocity { get; }
        IAxis yAxisAriasIntensity { get; }
        IAxis yAxisHousnerIntensity { get; }
        IChartPane displacementPane { get; }
        IChartPane velocityPane { get; }
        IChartPane accelerationPane { get; }
        IChartPane ariasIntensityPane { get; }
        IChartPane housnerIntensityPane { get; }
        public override bool isMultipane => true;

        #endregion
    }
}
