/*
 * Draws a two-pane chart of an element test against Step. The upper pane shows shear strain from
 * the strain path input, and the lower pane shows the excess pore-pressure ratio from calculated
 * results. The constructor builds the panes, y-axes and chart options, then calls BuildAllSeries.
 * BuildAllSeries clears the chart, recreates both line series from the two strain lists and sizes
 * each y-axis to its data. SetStrainData and PlotFullStrainData each replace one list and rebuild
 * both series, so the strain curve can change while the last calculated pore-pressure curve is
 * kept.
 */
using System.Collections.Generic;
using System.Drawing;
using LORRAVIA.Charting;

namespace DeepSoilProject.ViewModels
{
    public class PorePressureChartVM : DeepSoilChartViewModel
    {
        /// <summary>
        /// Strain path input, plotted as Strain against Step on the upper pane.
        /// </summary>
        private IList<ISoilStrain> soilStrainData;
        /// <summary>
        /// Calculated results whose PWP_Ratio feeds the lower pane. It starts as one all-zero
        /// record, which BuildAllSeries turns into an empty series until PlotFullStrainData
        /// supplies results.
        /// </summary>
        private IList<ISoilStrain> plottedSoilStrainData;

        private IAxis yAxisPWPRatio { get; }
        private IAxis yAxisStrain { get; }

        private IChartPane pwpRatioPane { get; }
        private IChartPane strainPane { get; }
        private IProvideUnits unitProvider { get; }

        public PorePressureChartVM(IList<ISoilStrain> soilStrainData, IProvideUnits unitProvider)
            : base()
        {
            this.soilStrainData = soilStrainData;
            this.plottedSoilStrainData = new List<ISoilStrain> { new SoilStrainRecord(0, 0) };
            this.unitProvider = unitProvider;

            XYChartOptions chartOptions = new XYChartOptions()
            {
                ShowLegend = false,
                ChartTitle = ""
            };

            MultipaneChartOptionsViewModel options = new MultipaneChartOptionsViewModel(chartOptions);
            options.ShowCrosshair = true;
            options.ShowOnlyInFocusedPane = true;

            CopyableMultipaneChartVM chartViewModel = new CopyableMultipaneChartVM(options);

            options.XAxisVM.axisOptions.Title = "Step";


            // Only the lower pane shows its x-axis, so the shared Step axis appears once beneath
            // both panes.
            strainPane = new PaneViewModel()
            {
                Title = "Shear Strain (%)",
                ShowYAxis = true,
                ShowXAxis = false
            };

            pwpRatioPane = new PaneViewModel()
            {
                Title = "Excess PWP Ratio, Ru",
                ShowYAxis = true,
                ShowXAxis = true
            };

            chartViewModel.panesSource.Add(strainPane);
            chartViewModel.panesSource.Add(pwpRatioPane);

            yAxisStrain = new AxisViewModel(new AxisModel()
            {
                axisOptionsModel = new AxisOptionsModel()
                {
                    Title = "Shear Strain (%)",
                    GridLinesVisible = true
                }
            });

            yAxisPWPRatio = new AxisViewModel(new AxisModel()
            {
                axisOptionsModel = new AxisOptionsModel()
                {
                    Title = "Excess PWP Ratio, Ru",
                    GridLinesVisible = true
                }
            });

            chartViewModel.yAxisSource.Add(yAxisStrain);
            chartViewModel.yAxisSource.Add(yAxisPWPRatio);

            // Runs after both y-axes are added so the options list includes every axis.
            options.UpdateAxisOptionsList(
                chartViewModel.xAxisSource.Select(x => x.axisOptions).ToList(),
                chartViewModel.yAxisSource.Select(x => x.axisOptions).ToList()
            );

            base.chartViewModel = chartViewModel;
            chartViewModel.ExportChartToExcelCommand = ExportChartToExcelCommand;
            // Series building comes last because it needs the panes, the axes and the base
            // chartViewModel set above.
            this.BuildAllSeries();
        }

        public static ChartSeries CreateSeries(SeriesType type,
            string xName,
            string yName,
            IList<ChartDoubleData> data,
            string argName,
            string valName,
            IChartPane chartPane,
            IAxis yAxis,
            XYSeriesOptionsViewModel seriesOptions)
        {
            // The crosshair label joins the series name, yName and the value placeholder VAL_STR.
            // The series is bound to the given pane and y-axis.
            ChartSeries series = new ChartSeries(type, seriesOptions)
            {
                Pane = chartPane,
                secondaryYAxis = yAxis,
                CrosshairLabelPattern = $"{seriesOptions.SeriesName}-{yName}: {VAL_STR}"
            };

            series.SetData(argName, valName, data);

            series.NumData = data.Count;

            return series;
        }

        public static void AddSeries(ChartSeries series, ChartViewModel chartViewModel)
        {
            chartViewModel.seriesDataSource.Add(series);

            // Colour is applied after the series is added and only when its options are XY
            // options. Every series built here ends up blue.
            if (series.displayOptions is XYSeriesOptionsViewModel xySeriesOptions)
            {
                xySeriesOptions.Color = Color.Blue;
            }
        }

        public void BuildAllSeries()
        {
            // Clearing the series and series options first makes each call replace the plotted
            // curves instead of appending to them.
            chartViewModel.seriesDataSource.Clear();
            chartViewModel.Options.clearSeriesOptions();

            const string argName = "Step";
            // Limits start at the opposite extremes, so the first Math.Min/Math.Max simply takes
            // the data's own minimum and maximum.
            double min = double.MaxValue, max = double.MinValue, yMin = double.MaxValue, yMax = double.MinValue;

            // With no strain data the chart stays empty after the clear above, and the crosshair
            // is not refreshed.
            if (soilStrainData is null)
            {
                return;
            }

            SoilStrainChartDoubleDataGenerator generator = new SoilStrainChartDoubleDataGenerator(soilStrainData, "Step", "Strain");
            IList<ChartDoubleData> data = generator.GetData();
            // An all-zero series, such as the single (0,0) placeholder record, is replaced by an
            // empty list so that nothing is drawn.
            if (data.Where(x => x.Value == 0).Count() == data.Count)
            {
                data = new List<ChartDoubleData>();
            }

            AddSeries(
                CreateSeries(SeriesType.Line, argName, "Shear Strength",
                    data, "Argument", "Value", strainPane, yAxisStrain,
                    new XYSeriesOptionsViewModel(new XYSeriesOptions()
                    {
                        SeriesName = "Shear Strain (%)",
                        ShowInLegend = false
                    })),
                chartViewModel
            );

            // Limits come from the raw Strain values and change only when points are plotted.
            // Otherwise the axis keeps its previous range.
            if (data.Any())
            {
                yMin = Math.Min(yMin, soilStrainData.Min(x => x.Strain));
                yMax = Math.Max(yMax, soilStrainData.Max(x => x.Strain));
                yAxisStrain.Min = yMin;
                yAxisStrain.Max = yMax;
            }
            yAxisStrain.axisOptions.TitleFont.FontSize = 14;

            if (plottedSoilStrainData is null)
            {
                return;
            }
            SoilStrainChartDoubleDataGenerator pwpRatioGenerator = new SoilStrainChartDoubleDataGenerator(plottedSoilStrainData, "Step", "PWP_Ratio");
            IList<ChartDoubleData> pwpRatioData = pwpRatioGenerator.GetData();
            // The same all-zero rule applies here. Before any analysis, the placeholder record has
            // PWP_Ratio 0, which leaves this pane empty.
            if (pwpRatioData.Where(x => x.Value == 0).Count() == pwpRatioData.Count)
            {
                pwpRatioData = new List<ChartDoubleData>();
            }

            AddSeries(
                CreateSeries(SeriesType.Line, argName, "Damping Ratio (%)",
                    pwpRatioData, "Argument", "Value", pwpRatioPane, yAxisPWPRatio,
                    new XYSeriesOptionsViewModel(new XYSeriesOptions()
                    {
                        SeriesName = "Excess PWP Ratio, Ru",
                        ShowInLegend = false
                    })),
                chartViewModel
            );

            // Example: ratios 0, 0.3 and 0.85 give a lower-pane range from 0 to 0.85.
            if (pwpRatioData.Any())
            {
                min = Math.Min(min, plottedSoilStrainData.Min(x => x.PWP_Ratio));
                max = Math.Max(max, plottedSoilStrainData.Max(x => x.PWP_Ratio));
                yAxisPWPRatio.Min = min;
                yAxisPWPRatio.Max = max;
            }
            yAxisPWPRatio.axisOptions.TitleFont.FontSize = 14;

            // Reached only when both lists are non-null, because a null plotted list returns early
            // above.
            RefreshCrosshairSeriesIfEnabled(chartViewModel);
        }

        /// <summary>
        /// Used when the strain path changes. The last plotted pore-pressure results stay as they
        /// are.
        /// </summary>
        public void SetStrainData(IList<ISoilStrain> data)
        {
            this.soilStrainData = data;
            this.BuildAllSeries();
        }

        /// <summary>
        /// Used with calculated results after an analysis. Both panes are rebuilt.
        /// </summary>
        public void PlotFullStrainData(IList<ISoilStrain> data)
        {
            this.plottedSoilStrainData = data;
            this.BuildAllSeries();
        }
    }
}
