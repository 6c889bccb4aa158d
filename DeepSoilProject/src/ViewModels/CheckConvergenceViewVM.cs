using CommunityToolkit.Mvvm.ComponentModel;
using LORRAVIA.Charting;
using System.Threading;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using CommunityToolkit.Mvvm.Messaging;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// ViewModel for the convergence check chart that displays strain profiles vs depth.
    /// Shows how shear strain profiles converge over iterations.
    /// </summary>
    public partial class CheckConvergenceViewVM : DeepSoilChartViewModel, IHasResultsProvider
    {
        [ObservableProperty]
        bool showLayers;

        [ObservableProperty]
        IMotion selectedMotion;

        IProvideUnits unitProvider;

        public CheckConvergenceViewVM(
            IList<IMotion> motions,
            IProvideUnits unitProvider,
            IList<ISoilLayer> soilLayers,
            IProjectSettings projectSettings,
            IIndividualProfileResultsProvider results = null
        )
        {
            this.results = results;
            this.unitProvider = unitProvider;
            this.projectSettings = projectSettings;
            this.motions = motions;
            // This sets the backing field, not the property, so OnSelectedMotionChanged does not
            // run before the chart is built.
            selectedMotion = this.motions.FirstOrDefault();
            this.soilLayers = soilLayers;

            // Same assignment as above; repeating it has no effect.
            this.unitProvider = unitProvider;
            ChartOptions = new XYChartOptionsViewModel(new XYChartOptions
            {
                ShowLegend = true,
                SwapAxes = true
            });

            var multipaneModel = new SoilLayerMultipaneChartVM(ChartOptions);
            ChartOptions.XAxisVM.axisOptions.Title = unitProvider.addUnitString("Depth", unitProvider.length);
            ChartOptions.YAxisVM.axisOptions.Title = "Shear Strain (%)";
            ChartOptions.XAxisVM.axisOptions.Reverse = true;
            strainPane = new PaneViewModel
            {
                Title = "Shear Strain (%)",
                ShowYAxis = true,
                ShowXAxis = true
            };
            multipaneModel.panesSource.Add(strainPane);
            yAxisStrain = new AxisViewModel(new AxisModel
            {
                axisOptionsModel = new AxisOptionsModel { Title = "Shear Strain (%)", GridLinesVisible = false }
            });
            multipaneModel.yAxisSource.Add(yAxisStrain);
            // This must be set before BuildAllSeries, which reads chartViewModel and
            // constantLinesSource.
            chartViewModel = multipaneModel;

            BuildAllSeries();
            if (chartViewModel is SoilLayerMultipaneChartVM m)
            {
                m.ExportChartToExcelCommand = ExportChartToExcelCommand;
            }
        }

        /// <summary>
        /// Updates the chart with new motion and soil layer data.
        /// Resets selection to first motion and rebuilds chart visualization.
        /// </summary>
        /// <param name="motions">New motion list</param>
        /// <param name="soilLayers">New soil layer list</param>
        public void UpdateMotions(IList<IMotion> motions, IList<ISoilLayer> soilLayers)
        {
            this.motions = motions;
            // An empty or null layer list keeps the previous layers, so the layer lines and
            // midpoint depths stay valid.
            if (soilLayers != null && soilLayers.Any())
            {
                this.soilLayers = soilLayers.ToList();
            }
            // Assigning through the property raises OnSelectedMotionChanged, which clears and
            // rebuilds the chart. If the first motion equals the current one, the chart is
            // rebuilt here instead.
            var firstMotion = this.motions.FirstOrDefault();
            if (EqualityComparer<IMotion>.Default.Equals(SelectedMotion, firstMotion))
            {
                Cleanup();
                BuildAllSeries();
            }
            SelectedMotion = firstMotion;
            OnPropertyChanged("motions");
        }

        /// <summary>
        /// Creates a chart series with depth vs shear strain data for convergence visualization.
        /// </summary>
        /// <param name="type">Series chart type</param>
        /// <param name="xName">X-axis name</param>
        /// <param name="yName">Y-axis name</param>
        /// <param name="data">Depth vs shear strain data points</param>
        /// <param name="argName">Argument field name</param>
        /// <param name="valName">Value field name</param>
        /// <param name="chartPane">Chart pane to place series in</param>
        /// <param name="yAxis">Y-axis for this series</param>
        /// <param name="seriesOptions">Display options for the series</param>
        /// <returns>Configured chart series</returns>
        public static ChartSeries CreateSeries(SeriesType type, string xName, string yName, IList<ChartDoubleData> data, string argName, string valName, IChartPane chartPane, IAxis yAxis, XYSeriesOptionsViewModel seriesOptions)
        {
            var ser = new ChartSeries(type, seriesOptions)
            {
                Pane = chartPane,
                secondaryYAxis = yAxis,
                CrosshairLabelPattern = $@"{xName} {yName}: {VAL_STR}",
            };
            // SetData receives argument and value field names; the caller passes depth as the
            // argument and strain as the value.
            ser.SetData(argumentMemberName: argName, valueMemberName: valName, data);
            ser.NumData = data.Count;
            return ser;
        }

        /// <summary>
        /// Constructs all chart series (shear strain profiles and layer markers) for the convergence check.
        /// </summary>
        /// <param name="token">Cancellation token for async building</param>
        public void BuildAllSeries(CancellationToken? token = default)
        {
            // Any recipient can veto building the chart, and then no series or layer lines are
            // created.
            bool suppressCharts = WeakReferenceMessenger.Default.Send<SuppressResultChartsMessage>().Response;
            if (suppressCharts)
            {
                return; // Skip chart generation
            }
            // Skips the build if series already exist, so a rebuild must call Cleanup first, as
            // OnSelectedMotionChanged does.
            if (chartViewModel.seriesDataSource.Any())
                return;

            // The iteration count is used only for generated data; with a results provider the
            // count comes from the results.
            int numIterations = this.projectSettings.numIterations;

            BuildStrainProfileSeries(numIterations, token);

            // Build soil layer constant lines ViewModels
            List<ConstantLineVM> layerLines = new(soilLayers.Count);
            // Cleared before adding because the layer lines are rebuilt each time. If
            // chartViewModel is not a SoilLayerMultipaneChartVM, this clears a new, temporary
            // collection.
            this.constantLinesSource.Clear();
            double total = 0.0;
            foreach (var layer in soilLayers)
            {
                // Each line sits at the cumulative bottom of its layer; layers 2 and 3 thick give
                // lines at 2 and 5.
                total += layer.Thickness;
                layerLines.Add(new ConstantLineVM
                {
                    Color = ChartLabels.layerLineColor,
                    LineStyle = LineStyle.DashThick,
                    Value = total,
                    Label = layer.Name,
                    IsVisible = ShowLayers
                });
            }
            (this.constantLinesSource as BatchObservableCollection<ConstantLineVM>)?.AddRange(layerLines);
        }

        /// <summary>
        /// Builds the strain profile series, using actual results if available, otherwise generating temporary data.
        /// </summary>
        /// <param name="numIterations">Number of iterations to display</param>
        /// <param name="token">Cancellation token for async building</param>
        private void BuildStrainProfileSeries(int numIterations, CancellationToken? token = default)
        {
            // Maxima start at double.MinValue. If every profile is skipped, the axis maximum stays
            // below its minimum of 0.
            double xMax = double.MinValue;
            double yMax = double.MinValue;

            if (SelectedMotion is not null)
            {
                List<IChartSeries> list = new();

                IStrainProfileProvider spp = null;
                if (results is not null)
                {
                    // Generate IList<double> depths from soilLayers
                    var depths = new List<double>();
                    double total = 0.0;
                    foreach (var layer in soilLayers)
                    {
                        // Strains are placed at layer mid-depths; layers 2 and 3 thick give depths
                        // 1 and 3.5.
                        double depth = total + layer.Thickness / 2;
                        depths.Add(depth);
                        total += layer.Thickness;
                    }

                    var depthStrainsPerIteration = results.GetStrainConvergenceData(SelectedMotion);
                    spp = new StrainProfilesGenerator(SelectedMotion, depths, depthStrainsPerIteration);

                }
                else
                {
                    spp = new TempStrainProfilesGenerator(SelectedMotion, numIterations);
                }

                // Build chart series
                foreach (IStrainProfile profile in spp.strainProfiles)
                {
                    // On cancellation nothing is added and the axis ranges stay as they were,
                    // because series are collected in a local list first.
                    if (token?.IsCancellationRequested == true)
                        return;

                    if (profile.Strain is null || !profile.Strain.Any() || profile.Depth is null || !profile.Depth.Any())
                        continue;

                    // Uses the shorter list, so a length mismatch does not index past the end.
                    int len = Math.Min(profile.Strain.Count, profile.Depth.Count);

                    var data = Enumerable.Range(0, len)
                        .Select(i => new ChartDoubleData(profile.Depth[i], profile.Strain[i]))
                        .ToList();

                    ChartSeries ser = CreateSeries(
                        SeriesType.Line,
                        profile.Name,
                        "Depth",
                        data,
                        "Argument",
                        "Value",
                        strainPane,
                        yAxisStrain,
                        new XYSeriesOptionsViewModel(new XYSeriesOptions())
                        {
                            SeriesName = profile.Name,
                            ShowInLegend = true
                        });

                    ChangeSeriesColor(ser, profile.Color);
                    list.Add(ser);

                    // The maxima are taken over the full lists, not just the len points that are
                    // plotted.
                    xMax = Math.Max(xMax, profile.Depth.Max());
                    yMax = Math.Max(yMax, profile.Strain.Max());
                }

                // Update chart options
                yAxisStrain.Min = 0;
                yAxisStrain.Max = yMax;
                ChartOptions.MinX = 0;
                ChartOptions.MaxX = xMax;

                // Add to data source
                if (chartViewModel.seriesDataSource is BatchObservableCollection<IChartSeries> seriesSource)
                {
                    // All series are added in one batch, not one at a time.
                    seriesSource.AddRange(list);
                }
            }
        }

        #region IHasResultsProvider
        IIndividualProfileResultsProvider results { get; set; }
        public void UpdateResultsProvider(IIndividualProfileResultsProvider results)
        {
            this.results = results;
        }
        #endregion // IHasResultsProvider
        IProjectSettings projectSettings { get; set; }
        public IList<IMotion> motions { get; set; }
        public IList<ISoilLayer> soilLayers { get; set; }
        IAxis yAxisStrain { get; }
        IChartPane strainPane { get; }
        XYChartOptionsViewModel ChartOptions { get; }


        /// <summary>
        /// Gets the list of constant lines for layer boundaries.
        /// </summary>
        public IList<ConstantLineVM> constantLinesSource
        {
            get
            {
                if (this.chartViewModel is SoilLayerMultipaneChartVM m)
                    return m.constantLinesSource;
                // Without the multipane chart this returns a fresh empty collection each time, so
                // anything added to it is lost.
                return new BatchObservableCollection<ConstantLineVM>();
            }
        }


        /// <summary>
        /// Handles changes to the ShowLayers property.
        /// Updates visibility of soil layer boundary lines in the chart.
        /// </summary>
        /// <param name="value">New value for ShowLayers</param>
        partial void OnShowLayersChanged(bool value)
        {
            // Changes the visibility of the existing lines in place; the lines are not rebuilt.
            SoilLayerChartUCVM.updateConstantLinesVisible(ShowLayers, this.constantLinesSource);
        }

        /// <summary>
        /// Handles changes to the SelectedMotion property.
        /// Cleans up existing series and rebuilds chart with the newly selected motion's data.
        /// </summary>
        /// <param name="value">New value for SelectedMotion</param>
        partial void OnSelectedMotionChanged(IMotion value)
        {
            // Clean up the existing chart series before rebuilding with the new motion data
            Cleanup();
            
            // Regenerate chart series for the newly selected motion
            BuildAllSeries();
        }
    }

    public class StrainProfile : IStrainProfile
    {
        public StrainProfile(string name, Color color, IList<double> strain, IList<double> depth)
        {
            Name = name;
            Color = color;
            Strain = strain;
            Depth = depth;
        }

        public string Name { get; set; }
        public Color Color { get; set; }
        public IList<double> Depth { get; set; }
        /// <summary>
        /// Strain in percentage, but is still double type
        /// </summary>
        public IList<double> Strain { get; set; }
    }
}
