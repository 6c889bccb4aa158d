/*
 * Draws a single-pane chart of shear stress ratio against shear strain, plus a backbone-ratio
 * curve that can be shown or hidden. The constructor sets up the chart options, the pane and the y
 * axis, then calls BuildAllSeries. SetStrainData replaces the points and rebuilds the chart.
 * BuildAllSeries clears the old series, adds the ratio series and then the backbone series, and
 * fits the y-axis range to both. ShowBackbone hides the backbone by making it transparent rather
 * than removing it.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using LORRAVIA.Charting;
using System.Collections.Concurrent;
using System.Drawing;

namespace DeepSoilProject.ViewModels
{
    public partial class StressStrainChartVM : DeepSoilChartViewModel
    {
        public StressStrainChartVM(IList<ISoilStrain> soilStrainData, IProvideUnits unitProvider)
        {
            this.soilStrainData = soilStrainData;
            this.unitProvider = unitProvider;

            // Chart options
            XYChartOptions xYChartOptions = new()
            {
                ShowLegend = false,
                ChartTitle = ""
            };

            // Options view model
            MultipaneChartOptionsViewModel XYOptions = new(xYChartOptions)
            {
                ShowCrosshair = true
            };
            CopyableMultipaneChartVM viewModel = new(XYOptions);

            XYOptions.XAxisVM.axisOptions.Title = "Shear Strain (%)";
            XYOptions.ShowOnlyInFocusedPane = true;

            // Shear Stress Ratio (Shear/Eff. Vert.)
            shearStressRatioPane = new PaneViewModel()
            {
                Title = "Shear Stress Ratio (Shear/Eff. Vert.)",
                ShowYAxis = true,
                ShowXAxis = true
            };
            viewModel.panesSource.Add(shearStressRatioPane);

            yAxiStressRatio = new AxisViewModel(new AxisModel()
            {
                axisOptionsModel = new AxisOptionsModel()
                {
                    Title = "Shear Stress Ratio (Shear/Eff. Vert.)",
                    GridLinesVisible = true
                }
            });
            viewModel.yAxisSource.Add(yAxiStressRatio);

            // Runs after the y axis is added, so the options view model's axis list includes it.
            XYOptions.UpdateAxisOptionsList([.. viewModel.xAxisSource.Select(x => x.axisOptions)], [.. viewModel.yAxisSource.Select(x => x.axisOptions)]);

            chartViewModel = viewModel;
            // Routes the chart's Excel export to this view model's ExportChartToExcelCommand.
            viewModel.ExportChartToExcelCommand = ExportChartToExcelCommand;
            BuildAllSeries();
        }

        /// <summary>
        /// Binds the series to the given pane and y axis. argName and valName name the data
        /// properties used for x and y, the crosshair label combines the series name and yName, and
        /// NumData stores the point count.
        /// </summary>
        public static ChartSeries CreateSeries(SeriesType type
                                             , string xName
                                             , string yName
                                             , IList<ChartDoubleData> data
                                             , string argName
                                             , string valName
                                             , IChartPane chartPane
                                             , IAxis yAxis
                                             , XYSeriesOptionsViewModel seriesOptions)
        {
            ChartSeries series = new(type, seriesOptions)
            {
                Pane = chartPane,
                secondaryYAxis = yAxis,
                CrosshairLabelPattern = $"{seriesOptions.SeriesName}-{yName}: {VAL_STR}"
            };
            series.SetData(argName, valName, data);
            series.NumData = data.Count;
            return series;
        }

        /// <summary>
        /// The colour is applied only when the series' display options are XY options.
        /// </summary>
        public static void AddSeries(ChartSeries series, ChartViewModel chartViewModel, Color color)
        {
            chartViewModel.seriesDataSource.Add(series);
            if (series.displayOptions is XYSeriesOptionsViewModel xYSeriesOption)
            {
                xYSeriesOption.Color = color;
            }
        }

        public void BuildAllSeries()
        {
            // Clearing happens before the empty-data check, so null or empty data leaves the chart
            // with no series and the y-axis range unchanged.
            chartViewModel.seriesDataSource.Clear();
            chartViewModel.Options.clearSeriesOptions();

            // stress ratio series
            string xLabel = "Shear Strain (%)";
            double min = double.MaxValue;
            double max = double.MinValue;

            if (soilStrainData == null || soilStrainData.Count == 0)
            {
                return;
            }

            IList<ChartDoubleData> data = new SoilStrainChartDoubleDataGenerator(soilStrainData, nameof(ISoilStrain.Strain), nameof(ISoilStrain.Ratio)).GetData();

            // When every point's value is 0, including an empty list, the series gets no points at
            // all.
            if (data.Where(x => x.Value == 0).Count() == data.Count)
            {
                data = [];
            }

            AddSeries(CreateSeries(SeriesType.ScatterLine, xLabel, "Shear Strength", data, "Argument", "Value"
                                            , shearStressRatioPane
                                            , yAxiStressRatio
                                            , new XYSeriesOptionsViewModel(new XYSeriesOptions()) { SeriesName = "Shear Stress Ratio (Shear/Eff. Vert.)", ShowInLegend = false })
                                            , chartViewModel, Color.Blue);

            // backbone series
            IList<ChartDoubleData> backboneData = new SoilStrainChartDoubleDataGenerator(soilStrainData, nameof(ISoilStrain.Strain), nameof(ISoilStrain.BackboneRatio)).GetData();

            if (backboneData.Where(x => x.Value == 0).Count() == backboneData.Count)
            {
                backboneData = [];
            }

            backboneSeries = CreateSeries(SeriesType.ScatterLine, xLabel, "Shear Strength", backboneData, "Argument", "Value"
                                                                                , shearStressRatioPane
                                                                                , yAxiStressRatio
                                                                                , new XYSeriesOptionsViewModel(new XYSeriesOptions()) { SeriesName = "Shear Stress Ratio (Shear/Eff. Vert.)", ShowInLegend = false });
            // Kept in a field so OnShowBackboneChanged can recolour it later. It is added even
            // while hidden and is simply drawn transparent.
            AddSeries(backboneSeries, chartViewModel, ShowBackbone ? Color.SkyBlue : Color.Transparent);

            // The range uses the raw Ratio and BackboneRatio values, even for a series that was
            // emptied. For example, ratios from -0.2 to 0.3 with backbone values from 0 to 0.25
            // give an axis from -0.2 to 0.3, and all-zero data gives 0 to 0.
            min = Math.Min(min, Math.Min(soilStrainData.Min(x => x.Ratio), soilStrainData.Min(x => x.BackboneRatio)));
            max = Math.Max(max, Math.Max(soilStrainData.Max(x => x.Ratio), soilStrainData.Max(x => x.BackboneRatio)));

            yAxiStressRatio.Min = min;
            yAxiStressRatio.Max = max;
            RefreshCrosshairSeriesIfEnabled(chartViewModel);
        }

        public void SetStrainData(IList<ISoilStrain> data)
        {
            soilStrainData = data;
            BuildAllSeries();
        }

        private IAxis yAxiStressRatio { get; }
        private IChartPane shearStressRatioPane { get; }
        private IProvideUnits unitProvider { get; }

        [ObservableProperty]
        private bool showBackbone;

        private ChartSeries backboneSeries;

        /// <summary>
        /// backboneSeries stays null when the data was empty at build time, so the toggle is
        /// ignored until a build with data.
        /// </summary>
        partial void OnShowBackboneChanged(bool value)
        {
            if (backboneSeries == null)
            {
                return;
            }

            if (backboneSeries.displayOptions is XYSeriesOptionsViewModel xYSeriesOption)
            {
                xYSeriesOption.Color = value ? Color.SkyBlue : Color.Transparent;
            }
            OnPropertyChanged(nameof(OnShowBackboneChanged));
        }
        private IList<ISoilStrain> soilStrainData;
    }
}
