/*
 * Builds and keeps up to date a stacked multi-pane chart that compares frequency-domain (blue) and
 * time-domain (pink) damping results for a motion, plus a normalized damping ratio pane that
 * appears only for Rayleigh damping. The constructor wires the panes, y axes and options, then
 * calls BuildAllSeries. BuildAllSeries first rebuilds the pane layout through UpdateChartPane,
 * clears every series and adds empty placeholder series with fixed axis ranges. It then calls
 * BuildNormalizedSeries, BuildFreqSeries and BuildTimeSeries as the flags ask, each of which gets
 * its points from the shared DampingCalculator and fits its y axes to the data. The Hide and Show
 * methods later recolor existing series to Transparent and back instead of removing them, and a
 * unit change rebuilds with every flag off.
 */
using System;
using System.Linq;
using DeepSoilFile;
using CommunityToolkit.Mvvm.Messaging;
using System.Drawing;
using EngineeringUnits;
using LORRAVIA.Charting;
using System.Collections.Generic;
using DeepSoilProject.Calculators;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// Holds each pane and axis object once and re-adds the same instances to chartVM's collections
    /// whenever the layout changes, so series created later point at panes and axes that are
    /// actually on the chart.
    /// </summary>
    public class DampingDefinitionVM : DeepSoilChartViewModel
    {
        /// <summary>
        /// Names every series and is passed to the calculator for domain solutions; when it is
        /// null, the domain series stay empty.
        /// </summary>
        public IMotion motion { get; set; }

        public IProvideUnits unitProvider { get; set; }

        /// <summary>
        /// Same object as the inherited chartViewModel after construction: panes and y axes are
        /// edited through this typed reference, series through chartViewModel.
        /// </summary>
        public CopyableMultipaneChartVM chartVM { get; set; }
        public XYChartOptionsViewModel chartOptionVM { get; set; }
        /// <summary>
        /// Its dampingMatrixType selects the two- or three-pane layout, and its
        /// showFreqDomainSolution and showTimeDomainSolution switches are checked before each
        /// calculation.
        /// </summary>
        public Damping damping { get; set; }
        private DampingCalculator dampingCalculator { get; }
        /// <summary>
        /// Its soilLayers feed PlotDampingCurve for the normalized damping ratio pane.
        /// </summary>
        internal IProfile profile { get; set; }

        /// <summary>
        /// These names are used when the series options are created and again when the Hide and
        /// Show methods pick which series to recolor, so changing a value affects both.
        /// </summary>
        public const string FrequencyDomain = "Frequency Domain";
        public const string TimeDomain = "Time Domain";

        /// <summary>
        /// Fourier pane y maximum used by BuildAllSeries while only empty placeholders are shown
        /// (range 0..60).
        /// </summary>
        public const double FourierTransferMaxVal = 60;
        public const double SpectralAccelerationMaxVal = 1;
        /// <summary>
        /// 100 serves as the x-axis maximum, as the default spectral acceleration y maximum in
        /// BuildAllSeries, and as the floor of the ratio axis maximum; with 0.01 below it, the log
        /// ratio axis starts out spanning four decades.
        /// </summary>
        public const double NormalizedDampingRatioMaxVal = 100;
        public const double NormalizedDampingRatioMinVal = 0.01;
        /// <summary>
        /// Kept as fields so each build can set Min and Max, and so UpdateChartPane can re-add the
        /// same axes after clearing.
        /// </summary>
        private IAxis yAxisFourierTransferFunction { get; set; }
        private IAxis yAxisSpectralAcceleration { get; set; }
        private IAxis yAxisNormalizedDampingRatio { get; set; }
        /// <summary>
        /// Created once; the normalized pane is attached only while Rayleigh damping is selected.
        /// </summary>
        private IChartPane FourierTransferFunctionPane { get; set; }
        private IChartPane SpectralAccelerationPane { get; set; }
        private IChartPane NormalizedDampingRatioPane { get; set; }
        private const double MinFreq = 0.1; // Minimum frequency for the chart
        public override bool isMultipane => true;

        /// <summary>
        /// chartViewModel must be set before BuildAllSeries because every build method adds series
        /// through it; the two-pane layout set up here is redone at once by BuildAllSeries through
        /// UpdateChartPane.
        /// </summary>
        public DampingDefinitionVM(IMotion motion, IProvideUnits unitProvider, Damping damping, DampingCalculator dampingCalculator, IProfile profile)
        {
            this.damping = damping;
            this.motion = motion;
            this.unitProvider = unitProvider;
            this.dampingCalculator = dampingCalculator;
            this.profile = profile;

            var chartOptions = new XYChartOptions();
            chartOptions.ShowLegend = true;
            chartOptions.ChartTitleVisible = false;
            this.chartOptionVM = new MultipaneChartOptionsViewModel(chartOptions);

            this.chartVM = new CopyableMultipaneChartVM(chartOptionVM);

            // The x axis is shared by all panes: frequency on a log scale from MinFreq (0.1) to
            // 100, which is three decades.
            chartOptionVM.XAxisVM.axisOptions.Title = unitProvider.addUnitString("Frequency", unitProvider.frequency);
            chartOptionVM.XAxisVM.axisOptions.Logarithmic = true;
            chartOptionVM.MaxX = NormalizedDampingRatioMaxVal;
            chartOptionVM.MinX = MinFreq;

            FourierTransferFunctionPane = new PaneViewModel()
            {
                Title = "Fourier Transfer Function",
                ShowYAxis = true
            };
            SpectralAccelerationPane = new PaneViewModel()
            {
                Title = $"{unitProvider.addUnitString("Spectral Acceleration", unitProvider.acceleration)}",
                ShowYAxis = true
            };
            NormalizedDampingRatioPane = new PaneViewModel()
            {
                Title = "Normalized Damping Ratio (%)",
                ShowYAxis = true,
                ShowXAxis = true
            };

            this.chartVM.panesSource.Add(FourierTransferFunctionPane);
            this.chartVM.panesSource.Add(SpectralAccelerationPane);

            // Secondary y axes; createSeries attaches each series to one of these and to the pane
            // for the same quantity.
            yAxisFourierTransferFunction = new AxisViewModel(new AxisModel
            {
                axisOptionsModel = new AxisOptionsModel
                {
                    Title = "Fourier Transfer Function",
                    Interlaced = true,
                    GridLinesVisible = true,
                }

            });
            yAxisSpectralAcceleration = new AxisViewModel(new AxisModel
            {
                axisOptionsModel = new AxisOptionsModel
                {
                    Title = $"{unitProvider.addUnitString("Spectral Acceleration", unitProvider.acceleration)}",
                    Interlaced = true,
                    GridLinesVisible = true,
                }

            });
            // Logarithmic like the x axis, which is why BuildNormalizedSeries starts its range at
            // 0.01 rather than 0.
            yAxisNormalizedDampingRatio = new AxisViewModel(new AxisModel
            {
                axisOptionsModel = new AxisOptionsModel
                {
                    Title = "Normalized Damping Ratio (%)",
                    Interlaced = true,
                    GridLinesVisible = true,
                    Logarithmic = true
                }

            });

            this.chartVM.yAxisSource.Add(yAxisFourierTransferFunction);
            this.chartVM.yAxisSource.Add(yAxisSpectralAcceleration);

            (chartOptionVM as MultipaneChartOptionsViewModel)?.UpdateAxisOptionsList(
                this.chartVM.xAxisSource.Select(x => x.axisOptions).ToList(),
                this.chartVM.yAxisSource.Select(x => x.axisOptions).ToList());

            this.chartViewModel = chartVM;

            // Pass the command down if you want the mini-button to copy EVERY pane
            if (this.chartViewModel is CopyableMultipaneChartVM typedVM)
            {
                typedVM.ExportChartToExcelCommand = this.ExportChartToExcelCommand;
            }

            // Subscribed before the first build; see OnUnitsUpdated for what a unit change
            // redraws.
            unitProvider.OnUnitsUpdated += OnUnitsUpdated;

            // Initial build with every flag false: it lays out panes for the current damping type
            // and adds empty series without calling the calculator.
            BuildAllSeries();

            // Runs after the chart is built, so the tooltip sync at its end acts on the finished
            // chart.
            ResigterMessages();
        }
        /// <summary>
        /// Forwards the app-wide tooltip and chart-properties messages to the shared base-class
        /// handlers for this chart. The weak-reference messenger does not keep this view model
        /// alive, and it accepts one handler per message type per recipient, so this runs once,
        /// from the constructor.
        /// </summary>
        void ResigterMessages()
        {
            WeakReferenceMessenger.Default.Register<ChartTooltipModeChangedMessage>(this, (r, m) =>
            {
                DeepSoilChartViewModel.ChartTooltipModeChangedMessageResponse(this.chartViewModel, m);
            });
            WeakReferenceMessenger.Default.Register<ChartPropertiesModeChangedMessage>(this, (r, m) =>
            {
                DeepSoilChartViewModel.ChartPropertiesModeChangedMessageResponse(this.chartViewModel, m);
            });

            // Initialize CrosshairMode based on current property
            DeepSoilChartViewModel.SyncChartTooltipMode(this.chartViewModel);
        }

        /// <summary>
        /// A null motion keeps the previous one, while damping is always replaced. The flags go
        /// straight to BuildAllSeries, whose result is that of the last calculation it ran. For
        /// example, UpdateChart(null, d, isReBuildTime: true) keeps the old motion and, for
        /// non-Rayleigh damping, draws only the time-domain curves.
        /// </summary>
        public bool UpdateChart(IMotion motion, Damping damping, bool isReBuildTime = false, bool isReBuildFreq = false, bool isDrawNormalizedSeries = false)
        {
            if(motion != null)
                this.motion = motion;
            this.damping = damping;
            return BuildAllSeries(isReBuildTime, isReBuildFreq, isDrawNormalizedSeries);
        }
        /// <summary>
        /// Rebuilds the pane and y-axis lists from the stored instances. Rayleigh damping stacks
        /// three panes, with the x axis shown only under the bottom normalized pane; other types
        /// use two panes, with the x axis under spectral acceleration. The Rayleigh branch also
        /// adds an empty normalized series, which BuildAllSeries clears right after.
        /// </summary>
        public void UpdateChartPane(Damping.eDampingMatrixType DampingMatrixType)
        {
            if(DampingMatrixType == Damping.eDampingMatrixType.RayleighDamping)
            {
                chartVM.panesSource.Clear();
                chartVM.yAxisSource.Clear();

                // The normalized pane below carries the shared x axis, so the middle pane hides
                // its own.
                SpectralAccelerationPane.ShowXAxis = false;

                this.chartVM.panesSource.Add(FourierTransferFunctionPane);
                this.chartVM.panesSource.Add(SpectralAccelerationPane);
                this.chartVM.panesSource.Add(NormalizedDampingRatioPane);

                this.chartVM.yAxisSource.Add(yAxisFourierTransferFunction);
                this.chartVM.yAxisSource.Add(yAxisSpectralAcceleration);
                this.chartVM.yAxisSource.Add(yAxisNormalizedDampingRatio);

                BuildNormalizedSeries(false);
            }
            else
            {
                chartVM.panesSource.Clear();
                chartVM.yAxisSource.Clear();

                SpectralAccelerationPane.ShowXAxis = true;

                this.chartVM.panesSource.Add(FourierTransferFunctionPane);
                this.chartVM.panesSource.Add(SpectralAccelerationPane);

                this.chartVM.yAxisSource.Add(yAxisFourierTransferFunction);
                this.chartVM.yAxisSource.Add(yAxisSpectralAcceleration);

            }


            (chartOptionVM as MultipaneChartOptionsViewModel)?.UpdateAxisOptionsList(
              this.chartVM.xAxisSource.Select(x => x.axisOptions).ToList(),
              this.chartVM.yAxisSource.Select(x => x.axisOptions).ToList());

            this.chartViewModel = chartVM;
        }
        /// <summary>
        /// Adds the series to the given chart and sets its color when its options are XY options.
        /// The Hide and Show methods compare against these exact colors, so a series added with
        /// another color is never toggled.
        /// </summary>
        public static void AddSeries(ChartSeries series, ChartViewModel chartViewModel, Color color)
        {
            chartViewModel.seriesDataSource.Add(series);
            if (series.displayOptions is XYSeriesOptionsViewModel xYSeriesOptions)
            {
                xYSeriesOptions.Color = color;
            }
        }
        /// <summary>
        /// Builds a line series bound to a pane and a secondary y axis; SetData binds the named
        /// argument and value members of the data. NumData records the count at creation, so
        /// callers that fill a fresh list must create a new series rather than reuse one made from
        /// an empty list.
        /// </summary>
        public static ChartSeries createSeries(SeriesType type, string seriesName, string xName, string yName, IList<ChartDoubleData> data, string argName, string valName, IChartPane chartPane, IAxis yAxis, XYSeriesOptionsViewModel seriesOptions)
        {
            ChartSeries newseries = new ChartSeries(type, seriesOptions);
            newseries.Pane = chartPane;
            newseries.secondaryYAxis = yAxis;
            // SERIES_STR and VAL_STR come from the base class; with yName "Fourier Transfer
            // Function" the label reads series placeholder, that name, a colon, then the value
            // placeholder.
            newseries.CrosshairLabelPattern = string.Format("{0} {1}: {2}", SERIES_STR, yName, VAL_STR);
            newseries.SetData(argName, valName, data);
            newseries.NumData = data.Count;

            return newseries;
        }
        /// <summary>
        /// Rebuilds with default flags: titles pick up the new units, but only empty placeholder
        /// series remain (plus an empty normalized series for Rayleigh damping) until a later
        /// UpdateChart asks for curves.
        /// </summary>
        void OnUnitsUpdated()
        {
            BuildAllSeries();
        }

        /// <summary>
        /// Adds the two blue frequency-domain series. If drawing is off, motion is null or the
        /// damping hides this solution, both series are added empty and the y axes are left as they
        /// were. If the calculator returns an empty list for either quantity, an
        /// AnalysisFailedMessage is sent and the method returns false without adding anything.
        /// </summary>
        public bool BuildFreqSeries(bool isDrawFreqSeries = true)
        {
            string timeName = unitProvider.addUnitString("Time", unitProvider.TimeString);

            double minFourier, maxFourier, minSpectralAcceleration, maxSpectralAcceleration;
            // Seeded with the extremes so the first Min or Max against real data yields the data's
            // own bounds; values from 0.2 to 14.5 give an axis of 0.2..14.5.
            minFourier = minSpectralAcceleration = double.MaxValue;
            maxFourier = maxSpectralAcceleration = double.MinValue;

            XYSeriesOptionsViewModel seriesOptions_Fourier = new XYSeriesOptionsViewModel(new XYSeriesOptions())
            {
                SeriesName = FrequencyDomain,
                ShowInLegend = true
            };

            XYSeriesOptionsViewModel seriesOptions_SpectralAcc = new XYSeriesOptionsViewModel(new XYSeriesOptions())
            {
                SeriesName = FrequencyDomain,
                ShowInLegend = false
            };

            List<ChartDoubleData> fouriertransferfunction = new List<ChartDoubleData>();
            List<ChartDoubleData> spectralAcceleration = new List<ChartDoubleData>();

            // Empty placeholders, added as they are when nothing is calculated.
            ChartSeries FreqSeries_Fourier = createSeries(SeriesType.Line, motion?.Name, timeName, "Fourier Transfer Function", fouriertransferfunction, "Argument", "Value", FourierTransferFunctionPane, yAxisFourierTransferFunction, seriesOptions_Fourier);
            ChartSeries FreqSeries_Acceleration = createSeries(SeriesType.Line, motion?.Name, timeName, $"{unitProvider.addUnitString("Spectral Acceleration", unitProvider.acceleration)}", spectralAcceleration, "Argument", "Value", SpectralAccelerationPane, yAxisSpectralAcceleration, seriesOptions_SpectralAcc);

            if (isDrawFreqSeries && motion != null && damping.showFreqDomainSolution)
            {
                // The two booleans pick the solution: (false, true) here for the frequency domain,
                // (true, false) in BuildTimeSeries. Each out list holds (x, y) tuples.
                dampingCalculator.PlotDomainSolution(false, true, motion, out var fourierTransferFunction, out var SpectralAcceleration);
                fouriertransferfunction = new List<ChartDoubleData>();
                spectralAcceleration = new List<ChartDoubleData>();

                // Both lists must be non-empty, because the Min and Max calls below need at least
                // one point.
                if (fourierTransferFunction.Any() && SpectralAcceleration.Any())
                {
                    fouriertransferfunction = fourierTransferFunction.Select(x => new ChartDoubleData(x.Item1, x.Item2)).ToList();
                    spectralAcceleration = SpectralAcceleration.Select(x => new ChartDoubleData(x.Item1, x.Item2)).ToList();

                }
                else
                {
                    string errorMessage = "No data available for frequency domain solution. Please check the damping settings or motion data.";

                    // Send the failure message
                    WeakReferenceMessenger.Default.Send(new AnalysisFailedMessage(errorMessage));
                    return false;
                }

                // Recreated because the lists above are new objects, while the placeholder series
                // still points at the old empty list with NumData 0.
                FreqSeries_Fourier = createSeries(SeriesType.Line, motion?.Name, timeName, "Fourier Transfer Function", fouriertransferfunction, "Argument", "Value", FourierTransferFunctionPane, yAxisFourierTransferFunction, seriesOptions_Fourier);
                FreqSeries_Acceleration = createSeries(SeriesType.Line, motion?.Name, timeName, $"{unitProvider.addUnitString("Spectral Acceleration", unitProvider.acceleration)}", spectralAcceleration, "Argument", "Value", SpectralAccelerationPane, yAxisSpectralAcceleration, seriesOptions_SpectralAcc);

                minFourier = Math.Min(minFourier, fouriertransferfunction.Min(x => x.Value));
                // minFourier already holds the data minimum, which never exceeds the data maximum,
                // so this evaluates to the data maximum.
                maxFourier = Math.Max(minFourier, fouriertransferfunction.Max(x => x.Value));

                minSpectralAcceleration = Math.Min(minSpectralAcceleration, spectralAcceleration.Min(x => x.Value));
                maxSpectralAcceleration = Math.Max(maxSpectralAcceleration, spectralAcceleration.Max(x => x.Value));

                // Replaces the fixed 0..60 and 0..100 ranges set by BuildAllSeries; when both
                // domains are built, the time build runs second and its ranges replace these.
                yAxisFourierTransferFunction.Min = minFourier;
                yAxisFourierTransferFunction.Max = maxFourier;
                yAxisSpectralAcceleration.Min = minSpectralAcceleration;
                yAxisSpectralAcceleration.Max = maxSpectralAcceleration;

            }

            AddSeries(FreqSeries_Fourier, chartViewModel, Color.Blue);
            AddSeries(FreqSeries_Acceleration, chartViewModel, Color.Blue);
            return true;
        }
        /// <summary>
        /// Follows the same steps as BuildFreqSeries for the time-domain solution, colored pink and
        /// gated by showTimeDomainSolution.
        /// </summary>
        public bool BuildTimeSeries(bool isDrawTimeSeries = true)
        {
            string timeName = unitProvider.addUnitString("Time", unitProvider.TimeString);

            double minFourier, maxFourier, minSpectralAcceleration, maxSpectralAcceleration;
            minFourier = minSpectralAcceleration = double.MaxValue;
            maxFourier = maxSpectralAcceleration = double.MinValue;

            XYSeriesOptionsViewModel seriesOptions_Fourier = new XYSeriesOptionsViewModel(new XYSeriesOptions())
            {
                SeriesName = TimeDomain,
                ShowInLegend = true
            };

            XYSeriesOptionsViewModel seriesOptions_SpectralAcc = new XYSeriesOptionsViewModel(new XYSeriesOptions())
            {
                SeriesName = TimeDomain,
                ShowInLegend = false
            };

            List<ChartDoubleData> fouriertransferfunction = new List<ChartDoubleData>();
            List<ChartDoubleData> spectralAcceleration = new List<ChartDoubleData>();

            ChartSeries timeSeries_Fourier = createSeries(SeriesType.Line, motion?.Name, timeName, "Fourier Transfer Function", fouriertransferfunction, "Argument", "Value", FourierTransferFunctionPane, yAxisFourierTransferFunction, seriesOptions_Fourier);
            ChartSeries timeSeries_Acceleration = createSeries(SeriesType.Line, motion?.Name, timeName, $"{unitProvider.addUnitString("Spectral Acceleration", unitProvider.acceleration)}", spectralAcceleration, "Argument", "Value", SpectralAccelerationPane, yAxisSpectralAcceleration, seriesOptions_SpectralAcc);


            if (isDrawTimeSeries && motion != null && damping.showTimeDomainSolution)
            {
                // (true, false) asks the calculator for the time-domain solution.
                dampingCalculator.PlotDomainSolution(true, false, motion, out var fourierTransferFunction, out var SpectralAcceleration);
                fouriertransferfunction = new List<ChartDoubleData>();
                spectralAcceleration = new List<ChartDoubleData>();

                if (fourierTransferFunction.Any() && SpectralAcceleration.Any())
                {
                    fouriertransferfunction = fourierTransferFunction.Select(x => new ChartDoubleData(x.Item1, x.Item2)).ToList();
                    spectralAcceleration = SpectralAcceleration.Select(x => new ChartDoubleData(x.Item1, x.Item2)).ToList();

                }
                else
                {
                    string errorMessage = "No data available for time domain solution. Please check the damping settings or motion data.";

                    // Send the failure message
                    WeakReferenceMessenger.Default.Send(new AnalysisFailedMessage(errorMessage));
                    return false;
                }

                // Recreated for the same reason as in BuildFreqSeries: the placeholders still hold
                // the discarded empty lists.
                timeSeries_Fourier = createSeries(SeriesType.Line, motion?.Name, timeName, "Fourier Transfer Function", fouriertransferfunction, "Argument", "Value", FourierTransferFunctionPane, yAxisFourierTransferFunction, seriesOptions_Fourier);
                timeSeries_Acceleration = createSeries(SeriesType.Line, motion?.Name, timeName, $"{unitProvider.addUnitString("Spectral Acceleration", unitProvider.acceleration)}", spectralAcceleration, "Argument", "Value", SpectralAccelerationPane, yAxisSpectralAcceleration, seriesOptions_SpectralAcc);

                minFourier = Math.Min(minFourier, fouriertransferfunction.Min(x => x.Value));
                maxFourier = Math.Max(maxFourier, fouriertransferfunction.Max(x => x.Value));

                minSpectralAcceleration = Math.Min(minSpectralAcceleration, spectralAcceleration.Min(x => x.Value));
                maxSpectralAcceleration = Math.Max(maxSpectralAcceleration, spectralAcceleration.Max(x => x.Value));

                yAxisFourierTransferFunction.Min = minFourier;
                yAxisFourierTransferFunction.Max = maxFourier;
                yAxisSpectralAcceleration.Min = minSpectralAcceleration;
                yAxisSpectralAcceleration.Max = maxSpectralAcceleration;

            }

            AddSeries(timeSeries_Fourier, chartViewModel, Color.Pink);
            AddSeries(timeSeries_Acceleration, chartViewModel, Color.Pink);
            return true;
        }
        public bool BuildNormalizedSeries(bool isDrawNormalizedSeries = true)
        {
            string timeName = unitProvider.addUnitString("Time", unitProvider.TimeString);

            // Unlike the other panes, this range starts at 0.01..100 and data can only widen it:
            // points from 0.5 to 250 give an axis of 0.01..250.
            double minNormalizeDampingRatio = NormalizedDampingRatioMinVal, maxNormalizeDampingRatio = NormalizedDampingRatioMaxVal;

            XYSeriesOptionsViewModel seriesOptions_NormalizeDampingRatio = new XYSeriesOptionsViewModel(new XYSeriesOptions())
            {
                SeriesName = TimeDomain,
                ShowInLegend = false
            };

            List<ChartDoubleData> normalizedDampingRatio = new List<ChartDoubleData>();
            ChartSeries timeSeries_NormalizeDampingRatio = createSeries(SeriesType.Line, motion?.Name, timeName, $"Normalized Damping Ratio (%)", normalizedDampingRatio, "Argument", "Value", NormalizedDampingRatioPane, yAxisNormalizedDampingRatio, seriesOptions_NormalizeDampingRatio);

            yAxisNormalizedDampingRatio.Min = minNormalizeDampingRatio;
            yAxisNormalizedDampingRatio.Max = maxNormalizeDampingRatio;


            if (isDrawNormalizedSeries)
            {
                // The local damping holds (frequency, ratio) curve points and hides the damping
                // field inside this block.
                var damping = dampingCalculator.PlotDampingCurve(profile.soilLayers);
                normalizedDampingRatio = new List<ChartDoubleData>();
                // Points below MinFreq (0.1) are dropped to match the x-axis minimum. At least one
                // point must remain, since Min and Max on an empty list throw.
                normalizedDampingRatio = damping.Where(x => (x.Item1 >= MinFreq)).Select(x => new ChartDoubleData(x.Item1, x.Item2)).ToList();
                timeSeries_NormalizeDampingRatio = createSeries(SeriesType.Line, motion?.Name, timeName, $"Normalized Damping Ratio (%)", normalizedDampingRatio, "Argument", "Value", NormalizedDampingRatioPane, yAxisNormalizedDampingRatio, seriesOptions_NormalizeDampingRatio);

                minNormalizeDampingRatio = Math.Min(minNormalizeDampingRatio, normalizedDampingRatio.Min(x => x.Value));
                maxNormalizeDampingRatio = Math.Max(maxNormalizeDampingRatio, normalizedDampingRatio.Max(x => x.Value));

                yAxisNormalizedDampingRatio.Min = minNormalizeDampingRatio;
                yAxisNormalizedDampingRatio.Max = maxNormalizeDampingRatio;
            }

            // Added in pink even when empty, so it shares the time-domain color; this is why
            // HideTimeSeries and ShowTimeSeries skip its pane by title.
            AddSeries(timeSeries_NormalizeDampingRatio, chartViewModel, Color.Pink);
            return true;
        }

        /// <summary>
        /// Does a full rebuild in a fixed order: layout, clear, empty placeholders with fixed
        /// ranges, then the optional normalized, frequency and time builds. Only the last build
        /// that runs sets the return value, so a failed frequency build followed by a successful
        /// time build returns true.
        /// </summary>
        public bool BuildAllSeries(bool isPlotTime = false, bool isPlotFreq = false, bool isDrawNormalizedSeries = false)
        {
            UpdateChartPane(damping.dampingMatrixType);
            string timeName = unitProvider.addUnitString("Time", unitProvider.TimeString);

            double minFourier, maxFourier, minSpectralAcceleration, maxSpectralAcceleration;
            minFourier = minSpectralAcceleration = double.MaxValue;
            maxFourier = maxSpectralAcceleration = double.MinValue;

            XYSeriesOptionsViewModel seriesOptions_Fourier_Freq = new XYSeriesOptionsViewModel(new XYSeriesOptions())
            {
                SeriesName = FrequencyDomain,
                ShowInLegend = true
            };

            XYSeriesOptionsViewModel seriesOptions_Fourier_Time = new XYSeriesOptionsViewModel(new XYSeriesOptions())
            {
                SeriesName = TimeDomain,
                ShowInLegend = true
            };


            XYSeriesOptionsViewModel seriesOptions_SpectralAcc_Freq = new XYSeriesOptionsViewModel(new XYSeriesOptions())
            {
                SeriesName = FrequencyDomain,
                ShowInLegend = false
            };
            XYSeriesOptionsViewModel seriesOptions_SpectralAcc_Time = new XYSeriesOptionsViewModel(new XYSeriesOptions())
            {
                SeriesName = TimeDomain,
                ShowInLegend = false
            };

            // Series and their options are cleared together so no options from the previous build
            // remain.
            chartViewModel.seriesDataSource.Clear();
            chartViewModel.Options.clearSeriesOptions();


            List<ChartDoubleData> fouriertransferfunction_Freq = new List<ChartDoubleData>();
            ChartSeries FreqSeries_Fourier = createSeries(SeriesType.Line, motion?.Name, timeName, "Fourier Transfer Function", fouriertransferfunction_Freq, "Argument", "Value", FourierTransferFunctionPane, yAxisFourierTransferFunction, seriesOptions_Fourier_Freq);
           
            List<ChartDoubleData> spectralAcceleration_Freq = new List<ChartDoubleData>();
            ChartSeries FreqSeries_Acceleration = createSeries(SeriesType.Line, motion?.Name, timeName, $"{unitProvider.addUnitString("Spectral Acceleration", unitProvider.acceleration)}", spectralAcceleration_Freq, "Argument", "Value", SpectralAccelerationPane, yAxisSpectralAcceleration, seriesOptions_SpectralAcc_Freq);


            List<ChartDoubleData> fouriertransferfunction_Time = new List<ChartDoubleData>();
            ChartSeries timeSeries_Fourier = createSeries(SeriesType.Line, motion?.Name, timeName, "Fourier Transfer Function", fouriertransferfunction_Time, "Argument", "Value", FourierTransferFunctionPane, yAxisFourierTransferFunction, seriesOptions_Fourier_Time);
            
            List<ChartDoubleData> spectralAcceleration_Time = new List<ChartDoubleData>();
            ChartSeries timeSeries_Acceleration = createSeries(SeriesType.Line, motion?.Name, timeName, $"{unitProvider.addUnitString("Spectral Acceleration", unitProvider.acceleration)}", spectralAcceleration_Time, "Argument", "Value", SpectralAccelerationPane, yAxisSpectralAcceleration, seriesOptions_SpectralAcc_Time);


            // Default ranges while only placeholders are shown: Fourier 0..60 and spectral
            // acceleration 0..100, taken from NormalizedDampingRatioMaxVal.
            minFourier = 0;
            maxFourier = FourierTransferMaxVal;

            minSpectralAcceleration = 0;
            maxSpectralAcceleration = NormalizedDampingRatioMaxVal;

            yAxisFourierTransferFunction.Min = minFourier;
            yAxisFourierTransferFunction.Max = maxFourier;
            yAxisSpectralAcceleration.Min = minSpectralAcceleration;
            yAxisSpectralAcceleration.Max = maxSpectralAcceleration;

            // Four empty placeholders, time first, then frequency; they remain only in the cases
            // the clears below don't reach.
            AddSeries(timeSeries_Fourier, chartViewModel, Color.Pink);
            AddSeries(timeSeries_Acceleration, chartViewModel, Color.Pink);
            AddSeries(FreqSeries_Fourier, chartViewModel, Color.Blue);
            AddSeries(FreqSeries_Acceleration, chartViewModel, Color.Blue);

            bool returnVal = true;

            // With both domains requested, the placeholders are dropped here, and the normalized
            // series and the two real builds that follow form the full set. & on bools evaluates
            // both sides and gives the same result as &&.
            if (isPlotFreq & isPlotTime)
            {
                chartViewModel.seriesDataSource.Clear();
                chartViewModel.Options.clearSeriesOptions();
            }

            // Set on every build so a unit change appears in the axis title.
            yAxisSpectralAcceleration.axisOptions.Title = unitProvider.addUnitString("Spectral Acceleration", unitProvider.acceleration);

            // Runs before the domain builds; the clears below are skipped for Rayleigh damping, so
            // this series survives.
            if (damping.dampingMatrixType == Damping.eDampingMatrixType.RayleighDamping)
            {
                returnVal = BuildNormalizedSeries(isDrawNormalizedSeries);
            }

            if (isPlotFreq)
            {
                // With only one domain requested and no normalized pane, the placeholders are
                // cleared so the other domain's empty series don't linger. For Rayleigh damping
                // they stay, since clearing would also drop the normalized series.
                if (!isPlotTime && damping.dampingMatrixType != Damping.eDampingMatrixType.RayleighDamping)
                {
                    chartViewModel.seriesDataSource.Clear();
                    chartViewModel.Options.clearSeriesOptions();
                }
                // Passes showFreqDomainSolution as the draw flag; BuildFreqSeries checks the same
                // setting again, along with motion.
                returnVal = BuildFreqSeries(damping.showFreqDomainSolution);
            }
            if (isPlotTime)
            {
                // Mirrors the frequency case: the placeholders are cleared only for a time-only,
                // non-Rayleigh build.
                if (!isPlotFreq && damping.dampingMatrixType != Damping.eDampingMatrixType.RayleighDamping)
                {
                    chartViewModel.seriesDataSource.Clear();
                    chartViewModel.Options.clearSeriesOptions();
                }
                returnVal = BuildTimeSeries(damping.showTimeDomainSolution);
            }
            return returnVal;

        }


        /// <summary>
        /// Hides series by recoloring them Transparent instead of removing them, so ShowTimeSeries
        /// can restore them without recalculating. Only pink series are touched, so a second call
        /// changes nothing. The normalized series is also named TimeDomain and is pink, so it is
        /// skipped by its pane title, which must match the title set in the constructor.
        /// </summary>
        public void HideTimeSeries()
        {
            //Hide only the "Time Domain" curves (series) 
            foreach (var series in chartVM.seriesDataSource)
            {

                if (series.displayOptions is XYSeriesOptionsViewModel seriesOptions && series.SeriesName == TimeDomain && series.Pane != null && series.Pane.Title != "Normalized Damping Ratio (%)" && seriesOptions.Color == Color.Pink)
                {
                    seriesOptions.Color = Color.Transparent;
                }
            }
        }

        /// <summary>
        /// Reverses HideTimeSeries: only Transparent time-domain series outside the normalized pane
        /// turn pink again, and series that were never hidden stay as they are.
        /// </summary>
        public void ShowTimeSeries()
        {
            //Show only the "Time Domain" curves (series) 
            foreach (var series in chartVM.seriesDataSource)
            {

                if (series.displayOptions is XYSeriesOptionsViewModel seriesOptions && series.SeriesName == TimeDomain && series.Pane != null && series.Pane.Title != "Normalized Damping Ratio (%)" && seriesOptions.Color == Color.Transparent)
                {
                    seriesOptions.Color = Color.Pink;
                }
            }
        }

        /// <summary>
        /// No pane test is needed here, because the normalized series is named TimeDomain; only the
        /// blue Fourier and spectral acceleration frequency series match.
        /// </summary>
        public void HideFreqSeries()
        {
            //Hide only the "Frequency Domain" curves (series)
            foreach (var series in chartVM.seriesDataSource)
            {
                if (series.displayOptions is XYSeriesOptionsViewModel seriesOptions && series.SeriesName == FrequencyDomain && seriesOptions.Color == Color.Blue)
                {
                    seriesOptions.Color = Color.Transparent;
                }
            }
        }

        /// <summary>
        /// Restores blue only on Transparent frequency series; BuildAllSeries recreates every
        /// series with its color, so a rebuild also undoes any hiding.
        /// </summary>
        public void ShowFreqSeries()
        {
            //Show only the "Frequency Domain" curves (series)
            foreach (var series in chartVM.seriesDataSource)
            {
                if (series.displayOptions is XYSeriesOptionsViewModel seriesOptions && series.SeriesName == FrequencyDomain && seriesOptions.Color == Color.Transparent)
                {
                    seriesOptions.Color = Color.Blue;
                }
            }
        }

    }
}
