using CommunityToolkit.Mvvm.Messaging;
using DeepSoilProject.Calculators;
using EngineeringUnits;
using EngineeringUnits.Units;
using LORRAVIA.Charting;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// Viewmodel for plotting Fourier spectrum
    /// </summary>
    public class FourierPlotsVM : DeepSoilChartViewModel
    {
        /// <summary>
        /// Current list of motions being plotted.
        /// </summary>
        IList<MotionVM> motions;

        public IList<MotionVM> CurrentMotions => motions;


        private IProvideUnits unitProvider;

        /// <summary>
        /// Helper for generating a FourierPlotsVM.
        /// </summary>
        /// <param name="motion">The motion.</param>
        /// <param name="unitProvider">The unit provider.</param>
        public FourierPlotsVM(MotionVM motion, IProvideUnits unitProvider)
            : this(new[] { motion }, unitProvider)
        { }

        public FourierPlotsVM(IReadOnlyList<MotionVM> motions, IProvideUnits unitProvider)
        {
            // Copies the caller's list, so later changes to that list do not alter what is plotted
            // until UpdateMotions is called.
            this.motions = motions.ToList();
            this.unitProvider = unitProvider;

            var options = new XYChartOptions();
            options.ShowLegend = false;
            options.ChartTitle = "";

            MultipaneChartOptionsViewModel multipaneOptions = new MultipaneChartOptionsViewModel(options);
            CopyableMultipaneChartVM view = new CopyableMultipaneChartVM(multipaneOptions);
            multipaneOptions.XAxisVM.axisOptions.Title = unitProvider.addUnitString("Period", unitProvider.TimeString, false);
            multipaneOptions.MinX = 0.01;
            multipaneOptions.MaxX = 100;
            multipaneOptions.XAxisVM.axisOptions.Logarithmic = true;
            multipaneOptions.ShowOnlyInFocusedPane = true;

            // These bounds match MinX/MaxX above, so the frequency axis spans the same numeric
            // range as the period axis. Reverse puts the two scales in opposite directions on the
            // shared plot area.
            double time_min = 0.01;
            double time_max = 100.0;

            xAxisFrequency = new AxisViewModel(new AxisModel() { Min = time_min, Max = time_max, axisOptionsModel = new AxisOptionsModel() { Title = unitProvider.addUnitString("Frequency", unitProvider.frequency, false), Logarithmic = true, Interlaced = false, GridLinesVisible = false, Reverse = true, Alignment = AxisAlignment.Far, TitleFont = new FontOptions() { FontSize = 10 } } });
            view.xAxisSource.Add(xAxisFrequency);

            // build panes
            amplitudePane = new PaneViewModel() { Title = "Fourier Amplitude", ShowYAxis = true };
            anglePane = new PaneViewModel() { Title = "Fourier Phase Angle", ShowYAxis = true, ShowXAxis = true };
            view.panesSource.Add(amplitudePane);
            view.panesSource.Add(anglePane);

            // build yaxes
            yAxisAmplitude = new AxisViewModel(new AxisModel()
            {
                axisOptionsModel = new AxisOptionsModel()
                {
                    Title = unitProvider.addUnitString("Fourier Amplitude", unitProvider.AmplitudeString, false),
                    Logarithmic = true,
                    Interlaced = true,
                    GridLinesVisible = true,
                    TitleFont = new FontOptions() { FontSize = 13 }
                }
            });

            yAxisPhaseAngle = new AxisViewModel(new AxisModel()
            {
                axisOptionsModel = new AxisOptionsModel()
                {
                    Title = unitProvider.addUnitString("Fourier Phase Angle", AngleUnit.Radian, false),
                    Interlaced = true,
                    GridLinesVisible = true,
                    TitleFont = new FontOptions() { FontSize = 13 }
                }
            });
            view.yAxisSource.Add(yAxisAmplitude);
            view.yAxisSource.Add(yAxisPhaseAngle);


            // Runs after all axes are added to the view, so the options list includes every axis.
            // An axis added later would be left out of it.
            multipaneOptions.UpdateAxisOptionsList(view.xAxisSource.Select(x => x.axisOptions).ToList(), view.yAxisSource.Select(x => x.axisOptions).ToList());

            // Must be assigned before BuildAllSeries, which reads chartViewModel to clear and add
            // series.
            this.chartViewModel = view;

            BuildAllSeries();

            // The export command is connected only when the chart is the copyable multipane type,
            // which it always is here.
            if (this.chartViewModel is CopyableMultipaneChartVM copyableMultipaneVM)
                copyableMultipaneVM.ExportChartToExcelCommand = this.ExportChartToExcelCommand;

            // Register for tooltip mode changes
            RegisterChartTooltipMessages();
        }

        /// <summary>
        /// Registers for chart tooltip mode change messages and syncs initial state.
        /// </summary>
        private void RegisterChartTooltipMessages()
        {
            // Register for tooltip mode changes
            WeakReferenceMessenger.Default.Register<ChartTooltipModeChangedMessage>(this, (r, m) =>
            {
                // The handler uses chartViewModel as it is when the message arrives, not as it was
                // at registration.
                ChartTooltipModeChangedMessageResponse(this.chartViewModel, m);
            });

            // Register for chart properties mode changes
            WeakReferenceMessenger.Default.Register<ChartPropertiesModeChangedMessage>(this, (r, m) =>
            {
                ChartPropertiesModeChangedMessageResponse(this.chartViewModel, m);
            });

            // Sync initial state from global preference
            SyncChartTooltipMode(this.chartViewModel);
        }

        /// <summary>
        /// Updates the motions being plotted
        /// </summary>
        /// <param name="motions">The new motions</param>
        public void UpdateMotions(IReadOnlyList<MotionVM> motions)
        {
            // Copies the list as in the constructor, then rebuilds every series from scratch.
            this.motions = motions.ToList();

            BuildAllSeries();
        }
        /// <summary>
        /// Helper method for adding series to fourier plot.
        /// </summary>
        /// <param name="type">The SeriesType (e.g. Line, Bar, etc.)</param>
        /// <param name="seriesName">Name of the series</param>
        /// <param name="xName">Name of the X axis</param>
        /// <param name="yName">Name of the Y axis</param>
        /// <param name="arguments">X data</param>
        /// <param name="values">Y data</param>
        /// <param name="chartPane">The chart pane to plot the series in</param>
        /// <param name="yAxis">The axis to plot the series against</param>
        /// <param name="seriesOptions">Optional series options. If not supplied, new options named after the series are created.</param>
        /// <param name="xAxis">Optional X axis. If not supplied, defaults to default X axis.</param>
        /// <returns>The plotted series</returns>

        public static ChartSeries CreateSeries(SeriesType type, string seriesName, string xName, string yName, double[] arguments, double[] values, IChartPane chartPane, IAxis yAxis, XYSeriesOptionsViewModel? seriesOptions = null, IAxis? xAxis = null)
        {
            var options = seriesOptions ?? new XYSeriesOptionsViewModel(new XYSeriesOptions()) { SeriesName = seriesName };
            // The crosshair label shows the Y name only. xName is accepted but never used here.
            var series = new ChartSeries(type, options) { Pane = chartPane, secondaryYAxis = yAxis, secondaryXAxis = xAxis, CrosshairLabelPattern = $"{SERIES_STR} {yName}: {VAL_STR}" };
            series.SetXyData(arguments, values);
            return series;
        }

        /// <summary>
        /// Helper method for adding a series to a chart and setting its color.
        /// </summary>
        /// <param name="series">The plotted series.</param>
        /// <param name="chartViewModel">The chart viewmodel.</param>
        /// <param name="color">The series color.</param>
        public static void AddSeries(ChartSeries series, ChartViewModel chartViewModel, Color color)
        {
            chartViewModel.seriesDataSource.Add(series);
            // The color is applied only when the options are XY options. Otherwise the series is
            // added with its default color.
            if (series.displayOptions is XYSeriesOptionsViewModel xyOptions)
            {
                xyOptions.Color = color;
            }
        }

        /// <summary>
        /// Builds the Fourier amplitude and phase angle series for all motions.
        /// </summary>
        public void BuildAllSeries()
        {
            // Series and their options are cleared together so that repeated rebuilds do not pile
            // up stale entries.
            this.chartViewModel.seriesDataSource.Clear();
            this.chartViewModel.Options.clearSeriesOptions();

            // These start at the reverse extremes so the first data point sets both bounds. With
            // no motions they stay as they are and become the axis limits.
            double ampMin = double.MaxValue, ampMax = double.MinValue;
            double phaseMin = double.MaxValue, phaseMax = double.MinValue;

            var allSeries = new List<IChartSeries>();

            foreach (var motion in motions)
            {
                var ampOptions = new XYSeriesOptionsViewModel(new XYSeriesOptions())
                {
                    SeriesName = motion.Name,
                    ShowInLegend = true,
                };
                var phaseOptions = new XYSeriesOptionsViewModel(new XYSeriesOptions())
                {
                    SeriesName = motion.Name,
                    ShowInLegend = true,
                };

                // Amplitude is plotted against frequency on the reversed top axis, so it gets
                // xAxisFrequency.
                var (ampX, ampY) = ToXyArrays(motion.fourierAmplitudeFrequencyData);
                var amplitudeSeries = CreateSeries(SeriesType.Line, motion.Name, "Frequency", "Fourier Amplitude", ampX, ampY, amplitudePane, yAxisAmplitude, ampOptions, xAxisFrequency);

                ChangeSeriesColor(amplitudeSeries, motion.Color);
                allSeries.Add(amplitudeSeries);


                // Phase data is stored by period. Taking 1/period turns it into frequency, and
                // sorting puts X in ascending order for the line series. A zero period gives
                // infinity.
                var (angleX, angleY) = ToXyArrays(motion.fourierPhaseAnglePeriodData.Select(x => (1.0 / x.period, x.phaseAngle)).OrderBy(dp => dp.Item1).ToList());
                // The variable named for amplitude is reused here for the phase series. No
                // secondary X axis is passed, so this series uses the default period axis.
                amplitudeSeries = CreateSeries(SeriesType.Line, motion.Name, "Period", "Fourier Phase Angle", angleX, angleY, anglePane, yAxisPhaseAngle, phaseOptions);
                ChangeSeriesColor(amplitudeSeries, motion.Color);

                allSeries.Add(amplitudeSeries);

                this.chartViewModel.Options.addSeriesOptions(ampOptions);
                this.chartViewModel.Options.addSeriesOptions(phaseOptions);

                (ampMin, ampMax) = UpdateMinMaxRange(ampY, ampMin, ampMax);
                (phaseMin, phaseMax) = UpdateMinMaxRange(angleY, phaseMin, phaseMax);
            }

            // All series are added in one batch when the collection supports it, which avoids one
            // change notification per series.
            if (this.chartViewModel.seriesDataSource is BatchObservableCollection<IChartSeries> batchSeriesSource)
                batchSeriesSource.AddRange(allSeries);
            else
            {
                foreach (var series in allSeries)
                    this.chartViewModel.seriesDataSource.Add(series);
            }

            // The limits are set after the series are added, and they span every motion. A log
            // amplitude axis with a minimum of zero or below comes from the data as it is.
            yAxisAmplitude.Min = ampMin;
            yAxisAmplitude.Max = ampMax;
            yAxisPhaseAngle.Min = phaseMin;
            yAxisPhaseAngle.Max = phaseMax;
            RefreshCrosshairSeriesIfEnabled(this.chartViewModel);

        }
        private IAxis yAxisAmplitude { get; }
        private IAxis yAxisPhaseAngle { get; }
        private IAxis xAxisFrequency { get; }

        private IChartPane amplitudePane { get; }
        private IChartPane anglePane { get; }

        public override bool isMultipane => true;
    }
}
