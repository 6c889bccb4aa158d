/*
 * Holds displacement snapshots taken at a given time, and draws the soil profile as one bar per
 * layer, stacked along a reversed depth axis. The constructor sets up the chart options, wraps
 * them in a copyable chart, subscribes to unit changes and builds the bars. Every unit change
 * retitles the depth axis and rebuilds all bars from the same layer list, so bar widths and
 * tooltips follow the provider's current length unit.
 */
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using DeepSoilProject.Helpers;
using EngineeringUnits;
using LORRAVIA.Charting;
using System.Drawing;
using Color = System.Drawing.Color;

namespace DeepSoilProject.ViewModels;

public class DisplacementSnapshot
{
    /// <summary>
    /// Time, in s
    /// </summary>
    public double Time { get; set; }

    /// <summary>
    /// Read live from the list, so the count tracks additions without separate bookkeeping.
    /// </summary>
    public int NumPoints => Displacements.Count;

    /// <summary>
    /// Maintain internal as ChartDoubleData as the most recent 
    /// display units may change while the chart is open.
    /// </summary>
    public List<ChartDoubleData> Displacements { get; set; }

    public DisplacementSnapshot(double time)
    {
        Time = time;
        Displacements = new List<ChartDoubleData>();
    }
}

public class LayerDepthsChartVM : DeepSoilChartViewModel
{
    IProvideUnits unitProvider;
    IList<ISoilLayer> soilLayers;

    public LayerDepthsChartVM(IList<ISoilLayer> soilLayers,
        IProvideUnits unitProvider)
    {
        this.soilLayers = soilLayers;
        this.unitProvider = unitProvider;
        ChartOptions = new XYChartOptionsViewModel(new XYChartOptions()
        {
            ShowLegend = false,
            SwapAxes = true,
        })
        { XGridLinesVisible = true };

        var copyableChart = new CopyableChartVM(ChartOptions);
        ChartOptions.XTitle = unitProvider.addUnitString("Depth", unitProvider.length, false);
        ChartOptions.XAxisVM.axisOptions.Interlaced = true;
        ChartOptions.XAxisVM.axisOptions.Reverse = true;
        ChartOptions.YTitle = $"Layers";
        ChartOptions.YAxisVM.axisOptions.IsVisible = true;
        chartViewModel = copyableChart;

        unitProvider.OnUnitsUpdated += OnUnitsUpdated;

        BuildAllSeries();

        if (chartViewModel is CopyableChartVM copyableChartVM) copyableChartVM.ExportChartToExcelCommand = ExportChartToExcelCommand;
    }

    void OnUnitsUpdated()
    {
        ChartOptions.XTitle = unitProvider.addUnitString("Depth", unitProvider.length, false);
        BuildAllSeries();
    }

    public void BuildAllSeries()
    {
        // If a message recipient answers true, the build is skipped and any bars already present
        // stay as they are.
        if (WeakReferenceMessenger.Default.Send<SuppressResultChartsMessage>().Response)
            return;
        Cleanup();

        double depth = 0.0;

        foreach (var layer in soilLayers)
        {
            // depth is the running bottom of the current layer, and each bar is centred half a
            // thickness above it with the thickness as its width. Layers 2 and 3 thick give
            // centres 1 and 3.5 and an axis ending at 5.
            depth += layer.Thickness;
            // The doubled braces come out of string.Format as a literal {S}, which stays in the
            // crosshair pattern.
            var chartTooltip = string.Format("{{S}}: " + "Thickness" + " = {0} {1}", layer.Thickness, unitProvider.length.Unit.ToString());
            var barType = SeriesType.SideBySideBar;
            var seriesOptions = new XYSeriesOptions()
            {
                SeriesName = layer.Name,
                Color = layer.Color,
                ShowLabels = true,
                ShowInLegend = false,
            };

            ChartSeries chartSeries = new StackedChartSeries(barType, new XYSeriesOptionsViewModel(seriesOptions))
            { BarWidth = layer.Thickness, extraData = layer, };

            chartSeries.CrosshairLabelPattern = chartTooltip;
            chartSeries.SetData("arg", "val", new List<StackedLayer> { new StackedLayer(layer, depth - layer.Thickness / 2, SoilLayerChartUCVM.layerBarHeight) });
            chartViewModel.seriesDataSource.Add(chartSeries);
        }

        ChartOptions.XAxisVM.Min = 0;
        ChartOptions.XAxisVM.Max = depth;
    }

    XYChartOptionsViewModel ChartOptions { get; }
}
