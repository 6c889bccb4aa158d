/*
 * Draws the acceleration, velocity and displacement time histories of a list of motions on three
 * stacked panes, one pane and one y axis per quantity in the order of the quantities array. The
 * constructor builds the panes, axes and chart options, subscribes to each motion's
 * PropertyChanged and then calls BuildAllSeries. BuildAllSeries clears every series and series
 * option and rebuilds them from the motions to draw, then sets each y axis to the combined range
 * of its quantity. A change to any motion's isSelected runs a full rebuild, and Unsubscribe
 * detaches those handlers before the base cleanup.
 */
using LORRAVIA.Charting;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// Acceleration, velocity and displacement time histories of a motion on three stacked panes.
    /// The first motion is always drawn; the others are overlays drawn while they are selected.
    /// </summary>
    public partial class VectorQuantityPlotsVM : DeepSoilChartViewModel
    {
        readonly IList<IMotion> motions;
        readonly IProvideUnits unitProvider;
        readonly IChartPane[] panes;
        readonly IAxis[] yAxes;
        /// <summary>
        /// The index fixes the pane: 0 is acceleration, 1 velocity and 2 displacement, matching the
        /// axis titles, the value selectors and the pane that shows the time axis.
        /// </summary>
        static readonly string[] quantities = { "Acceleration", "Velocity", "Displacement" };

        public override bool isMultipane => true;

        public VectorQuantityPlotsVM(IList<IMotion> motions, IProvideUnits unitProvider, string chartTitle)
        {
            this.motions = motions;
            this.unitProvider = unitProvider;

            var options = new MultipaneChartOptionsViewModel(new XYChartOptions() { ShowLegend = true, ChartTitle = chartTitle });
            var chart = new CopyableMultipaneChartVM(options);
            chart.ExportChartToExcelCommand = ExportChartToExcelCommand;
            options.XAxisVM.axisOptions.Title = unitProvider.addUnitString("Time", unitProvider.TimeString, false);
            options.ShowOnlyInFocusedPane = true;

            var titles = new[] { unitProvider.addUnitString(quantities[0], unitProvider.acceleration, false), unitProvider.addUnitString(quantities[1], unitProvider.VelocityString, false), unitProvider.addUnitString(quantities[2], unitProvider.length, false) };
            // Only the last pane (index 2, displacement) shows the x axis, so the time labels
            // appear once, under the bottom pane.
            panes = quantities.Select((q, i) => (IChartPane)new PaneViewModel() { Title = q, ShowYAxis = true, ShowXAxis = i == quantities.Length - 1 }).ToArray();
            yAxes = quantities.Select((q, i) => (IAxis)new AxisViewModel(new AxisModel() { axisOptionsModel = new AxisOptionsModel() { Title = titles[i], Interlaced = true, GridLinesVisible = true, TitleFont = new FontOptions() { FontSize = 13 } } })).ToArray();
            foreach (var pane in panes)
                chart.panesSource.Add(pane);
            foreach (var axis in yAxes)
                chart.yAxisSource.Add(axis);
            // Runs after the panes and y axes are added, so the options list holds the options of
            // every axis.
            options.UpdateAxisOptionsList(chart.xAxisSource.Select(x => x.axisOptions).ToList(), chart.yAxisSource.Select(x => x.axisOptions).ToList());
            chartViewModel = chart;

            // Handlers are attached before the first build; Unsubscribe removes the same handler
            // from each motion.
            foreach (var motion in motions)
                motion.PropertyChanged += Motion_PropertyChanged;
            BuildAllSeries();
        }

        public void BuildAllSeries()
        {
            chartViewModel.seriesDataSource.Clear();
            chartViewModel.Options.clearSeriesOptions();
            var timeAxisStr = unitProvider.addUnitString("Time", unitProvider.TimeString, false);
            // Each minimum starts at MaxValue and each maximum at MinValue, so the first values
            // seen replace them and the final range spans every drawn motion.
            var yMin = new[] { double.MaxValue, double.MaxValue, double.MaxValue };
            var yMax = new[] { double.MinValue, double.MinValue, double.MinValue };
            // Motion 0 is drawn whatever its selection; with three motions where only the third is
            // selected, the first and third are drawn.
            foreach (var motion in motions.Where((m, i) => i == 0 || m.isSelected))
            {
                // Only the acceleration series of each motion appears in the legend.
                var legendOptions = new XYSeriesOptionsViewModel(new XYSeriesOptions()) { SeriesName = motion.Name, ShowInLegend = true };
                // Velocity and displacement series share this hidden entry, so each motion appears
                // once in the legend.
                var invisibleLegendOptions = new XYSeriesOptionsViewModel(new XYSeriesOptions()) { SeriesName = motion.Name, ShowInLegend = false };
                var selectors = new System.Func<ISeismicData, double>[] { d => d.Acceleration, d => d.Velocity, d => d.Displacement };
                for (int i = 0; i < quantities.Length; i++)
                {
                    var (time, values) = CreateXyFromSeismic(motion.seismicData, selectors[i]);
                    var series = TimeHistoryPlotsVM.CreateSeries(SeriesType.Line, motion.Name, timeAxisStr, quantities[i], time, values, panes[i], yAxes[i], i == 0 ? legendOptions : invisibleLegendOptions);
                    ChangeSeriesColor(series, motion.Color);
                    chartViewModel.seriesDataSource.Add(series);
                    (yMin[i], yMax[i]) = UpdateMinMaxRange(values, yMin[i], yMax[i]);
                }
                chartViewModel.Options.addSeriesOptions(legendOptions);
                chartViewModel.Options.addSeriesOptions(invisibleLegendOptions);
            }

            // Set only after all motions are drawn, so every axis covers the widest range of its
            // quantity across them.
            for (int i = 0; i < quantities.Length; i++)
            {
                yAxes[i].Min = yMin[i];
                yAxes[i].Max = yMax[i];
            }
        }

        private void Motion_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only selection changes rebuild; any other property change leaves the drawn series as
            // they are.
            if (e.PropertyName == nameof(IMotion.isSelected))
                BuildAllSeries();
        }

        public override void Unsubscribe()
        {
            foreach (var motion in motions)
                motion.PropertyChanged -= Motion_PropertyChanged;
            base.Unsubscribe();
        }
    }
}
