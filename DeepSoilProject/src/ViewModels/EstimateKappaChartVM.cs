/*
 * Draws a motion's Fourier amplitude spectrum and a fitted kappa line in one copyable XY chart.
 * The constructor titles the frequency and amplitude axes, makes the amplitude axis logarithmic,
 * attaches the Excel export command and builds the series once. UpdateData swaps in a new
 * EstimateKappaVM and rebuilds everything. BuildAllSeries always draws the raw spectrum, adds the
 * smoothed spectrum on request and adds the kappa line when it has points, then sets the Y range
 * from the raw and kappa amplitudes. The static createSeries and AddSeries helpers bind each point
 * list to a line series and register it on the chart.
 */
using CommunityToolkit.Mvvm.Input;
using DeepSoilProject.Calculators;
using EngineeringUnits;
using LORRAVIA.Charting;
using System.Drawing;

namespace DeepSoilProject.ViewModels
{
    public class EstimateKappaChartVM : DeepSoilChartViewModel
    {
        private IMotion motion;
        private IProvideUnits unitProvider;
        private EstimateKappaVM kappa;
        public EstimateKappaChartVM(IMotion motion, IProvideUnits unitProvider, EstimateKappaVM kappa)
        {
            this.motion = motion;
            this.unitProvider = unitProvider;
            this.kappa = kappa;
            // The legend is shown because up to three series (raw, smoothed and kappa) can share
            // this chart.
            XYChartOptions options = new XYChartOptions()
            {
                ShowLegend = true,
                ChartTitle = "Kappa Estimator",
            };
            var optionsVM = new XYChartOptionsViewModel(options);
            CopyableChartVM vm = new CopyableChartVM(optionsVM);
                // Axis titles are built once here from the unit provider's frequency and amplitude
                // strings; nothing in this class retitles the axes later.
                optionsVM.XAxisVM.axisOptions.Title = unitProvider.addUnitString
                (
                    "Frequency",
                    unitProvider.frequency,
                    false
                );
                optionsVM.YAxisVM.axisOptions.Title = unitProvider.addUnitString
                (
                    "Fourier Amplitude",
                    unitProvider.AmplitudeString,
                    false
                );
                // On a logarithmic amplitude axis, a curve of the form A·exp(−π·κ·f), as produced
                // by GenerateKappaLine, plots as a straight line against frequency.
                optionsVM.YAxisVM.axisOptions.Logarithmic = true;
                this.chartViewModel = vm;

            // chartViewModel was assigned a CopyableChartVM just above, so this test holds here
            // and the view model's ExportChartToExcelCommand is attached to it.
            if (chartViewModel is CopyableChartVM xyChartVM)
                xyChartVM.ExportChartToExcelCommand = ExportChartToExcelCommand;

            // Series can only be built after chartViewModel is assigned, because BuildAllSeries
            // clears and fills its data source.
            BuildAllSeries();
        }

        // Update VM without rebuilding the soil profile chart
        public void UpdateData(EstimateKappaVM kappa, bool isDrawSmoothedSpectrum = false)
        {
            this.kappa = kappa;
            // The smoothed spectrum is drawn only when isDrawSmoothedSpectrum is true, so a caller
            // must pass true on every update to keep it on the chart.
            BuildAllSeries(isDrawSmoothedSpectrum);
        }

        /// <summary>
        /// Builds a series over the given points, using argName and valName as the point members
        /// for X and Y. Callers pass "Frequency" and "Amplitude" to match FourierAmplitudePoint.
        /// NumData records how many points were bound.
        /// </summary>
        public static ChartSeries createSeries(SeriesType type, string seriesName, string xName, string yName,
            System.Collections.Generic.IList<IFourierAmplitudeFrequencyData> data, string argName, string valName,
            XYSeriesOptionsViewModel seriesOptions)
        {
            var series = new ChartSeries(type, seriesOptions)
            {
                CrosshairLabelPattern = $"{SERIES_STR} {yName}: {VAL_STR}"
            };
            series.SetData(argName, valName, data);
            series.NumData = data.Count;
            return series;
        }
        /// <summary>
        /// Adds the series to the chart's data source and, when its display options are XY options,
        /// gives them colorVM's color. Callers pass the same options object the series was built
        /// with.
        /// </summary>
        public static void AddSeries(ChartSeries series, ChartViewModel chartViewModel,
            XYSeriesOptionsViewModel colorVM)
        {
            chartViewModel.seriesDataSource.Add(series);
            if (series.displayOptions is XYSeriesOptionsViewModel options)
                options.Color = colorVM.Color;
        }

        public void BuildAllSeries(bool isDrawSmoothedSpectrum = false)
        {
            // Clearing both the series and their option entries first lets UpdateData call this
            // repeatedly without stacking duplicate series or options.
            chartViewModel.seriesDataSource.Clear();
            chartViewModel.Options.clearSeriesOptions();
            // The starting values are the extremes of double, so the first Min and Max calls
            // always replace them.
            double minAmplitude = double.MaxValue;
            double maxAmplitude = double.MinValue;

            string AmpLabel = unitProvider.addUnitString(
                                "Fourier Amplitude",
                                unitProvider.AmplitudeString,
                                false
                                );

            // ---------------------------------------------------------
            // Raw series
            // ---------------------------------------------------------
            XYSeriesOptions rawSeriesOptions1 = new XYSeriesOptions();
            XYSeriesOptionsViewModel rawSeriesOptions = new XYSeriesOptionsViewModel(rawSeriesOptions1)
            {
                SeriesName = "Raw",
                Color = Color.Blue
            };
            ChartSeries rawSeries = createSeries(
                SeriesType.Line,
                "Raw",
                AmpLabel,
                "Fourier Amplitude",
                kappa.RawSpectrum,
                "Frequency",
                "Amplitude",
                rawSeriesOptions);
            chartViewModel.Options.addSeriesOptions(rawSeriesOptions);
            AddSeries(rawSeries, chartViewModel, rawSeriesOptions);

            // ---------------------------------------------------------
            // Smoothed series
            // ---------------------------------------------------------
            if (isDrawSmoothedSpectrum)
            {
                XYSeriesOptions smoothedSeriesOptions1 = new XYSeriesOptions();
                XYSeriesOptionsViewModel smoothedSeriesOptions = new XYSeriesOptionsViewModel(smoothedSeriesOptions1)
                {
                    SeriesName = "Smoothed",
                    Color = Color.Red
                };
                ChartSeries smoothedSeries = createSeries(
                    SeriesType.Line,
                    "Smoothed",
                    AmpLabel,
                    "Fourier Amplitude",
                    kappa.SmoothedSpectrum,
                    "Frequency",
                    "Amplitude",
                    smoothedSeriesOptions);
                chartViewModel.Options.addSeriesOptions(smoothedSeriesOptions);
                AddSeries(smoothedSeries, chartViewModel, smoothedSeriesOptions);
            }

            // Only raw and kappa amplitudes feed the Y range; the smoothed series does not widen
            // it. An empty RawSpectrum makes LINQ Min throw InvalidOperationException.
            minAmplitude = Math.Min(minAmplitude,
                            kappa.RawSpectrum.Min(x =>
                                x.Amplitude));
            maxAmplitude = Math.Max(maxAmplitude,
                            kappa.RawSpectrum.Max(x =>
                                x.Amplitude));

            // ---------------------------------------------------------
            // Kappa series (only if there are points / valid)
            // ---------------------------------------------------------
            if (kappa.KappaLine != null && kappa.KappaLine.Count > 0)
            {
                XYSeriesOptions kappaSeriesOptions1 = new XYSeriesOptions();
                XYSeriesOptionsViewModel kappaSeriesOptions = new XYSeriesOptionsViewModel(kappaSeriesOptions1)
                {
                    SeriesName = "Kappa",
                    Color = Color.Green
                };
                ChartSeries kappaSeries = createSeries(
                    SeriesType.Line,
                    "Kappa",
                     AmpLabel,
                    "Fourier Amplitude",
                    kappa.KappaLine,
                    "Frequency",
                    "Amplitude",
                    kappaSeriesOptions);
                AddSeries(kappaSeries, chartViewModel, kappaSeriesOptions);
                chartViewModel.Options.addSeriesOptions(kappaSeriesOptions);

                // Example: raw amplitudes from 0.01 to 2 and kappa amplitudes from 0.005 to 1 give
                // MinY 0.005 and MaxY 2.
                minAmplitude = Math.Min(minAmplitude,
                                kappa.KappaLine.Min(x =>
                                    x.Amplitude));
                maxAmplitude = Math.Max(maxAmplitude,
                                kappa.KappaLine.Max(x =>
                                    x.Amplitude));
            }

            // The computed range is written only when the chart's options are XY options.
            if (chartViewModel.Options is XYChartOptionsViewModel xyOptions)
            {
                xyOptions.MinY = minAmplitude;
                xyOptions.MaxY = maxAmplitude;
            }
        }
    }

}
