/*
 * Drives a single-pane chart of a soil column. Each layer becomes a bar centred at its mid-depth
 * with a width equal to its thickness, and a constant line marks its bottom depth. The view model
 * rebuilds all series, constant lines and the hidden value axis when the layer retriever reports a
 * layer change or when a project-settings message arrives. Selection is kept in step both ways
 * between the retriever's selected layer and the series whose extraData is that layer.
 */
#nullable enable

using CommunityToolkit.Mvvm.Messaging;
using DeepSoilLegacyFileReader;
using DeepSoilProject.ViewModels;
using LORRAVIA.Charting;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using XYChartOptions = LORRAVIA.Charting.XYChartOptions;
using XYSeriesOptions = LORRAVIA.Charting.XYSeriesOptions;

namespace DeepSoilProject;

public class SoilLayerChartUCVM : DeepSoilChartViewModel
{
    /// <summary>
    /// Every bar is this tall on the hidden value axis. RebuildAllCharts pads that axis by 10% of
    /// this height at each end, so a height of 1 gives an axis from -0.1 to 1.1.
    /// </summary>
    public static double layerBarHeight = 1;
    private PaneViewModel layersPane;
    private ILayer selectedSoilLayer;

    public bool CanSelectSeries { get; set; } = true;

    /// <summary>
    /// One instance is reused across rebuilds. It starts hidden and is added back after each
    /// rebuild clears the constant lines.
    /// </summary>
    public ConstantLineVM waterTableLineVM { get; set; } = new ConstantLineVM() { Color = Color.Blue, Label = "Water table", IsVisible = false };

    public SoilLayerChartUCVM(ISoilLayersRetriever soilLayersRetriever, IProvideUnits units)
    {

        this.soilLayersChartOptions = new MultipaneChartOptionsViewModel(new XYChartOptions
        {
            ShowLegend = false,
            SwapAxes = true,
        })
        {
            XTitle = $"Depth ({units.length.Unit.ToString()})"
        };

        this.soilLayersChartOptions.XGridLinesVisible = true;
        this.soilLayersChartOptions.XAxisVM.axisOptions.Reverse = true;
        this.soilLayersChartOptions.XAxisVM.axisOptions.Interlaced = false;
        this.soilLayerMultipaneChartVM = new SoilLayerMultipaneChartVM(this.soilLayersChartOptions);

        this.units = units;
        this.soilLayersRetriever = soilLayersRetriever;
        // First() throws when the retriever holds no layers, so building this view model needs at
        // least one layer.
        this.selectedSoilLayer = soilLayersRetriever.soilLayers.First();

        soilLayersRetriever.layersChanged += OnLayersChanged;
        soilLayersRetriever.SelectedSoilLayerChanged += OnSelectedSoilLayerChanged;

        this.layersPane = new PaneViewModel
        {
            Title = "Layers",
            ShowXAxis = true,
            ShowYAxis = true
        };
        this.soilLayerMultipaneChartVM.panesSource.Add(this.layersPane);

        if (!this.soilLayerMultipaneChartVM.constantLinesSource.Contains(this.waterTableLineVM))
        {
            this.soilLayerMultipaneChartVM.constantLinesSource.Add(this.waterTableLineVM);
        }

        // This must run after the pane is added, because the rebuild assigns every series to
        // layersPane and creates the axis that the options list is then built from.
        RebuildAllCharts();
        (this.soilLayersChartOptions as MultipaneChartOptionsViewModel)?.UpdateAxisOptionsList(
            this.soilLayerMultipaneChartVM.xAxisSource.Select(x => x.axisOptions).ToList(),
            this.soilLayerMultipaneChartVM.yAxisSource.Select(x => x.axisOptions).ToList());

        chartViewModel = soilLayerMultipaneChartVM;
        soilLayerMultipaneChartVM.ExportChartToExcelCommand = ExportChartToExcelCommand;

        // The weak-reference messenger keeps no strong reference to this view model. Each settings
        // change refreshes the depth unit in the axis title and rebuilds the chart.
        CommunityToolkit.Mvvm.Messaging.IMessengerExtensions.Register<ProjectSettingsChangedMessage>(
            CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default, this,
            (r, m) =>
            {
                OnProjectSettingsChangedMessage();
            }
            );
    }

    private void OnProjectSettingsChangedMessage()
    {
        this.soilLayersChartOptions.XTitle = $"Depth ({units.length.Unit.ToString()})";
        RebuildAllCharts();
    }

    private IProvideUnits units { get; }

    public XYChartOptionsViewModel soilLayersChartOptions { get; }
    private ISoilLayersRetriever soilLayersRetriever { get; }
    public SoilLayerMultipaneChartVM soilLayerMultipaneChartVM { get; set; }

    /// <summary>
    /// With only the layers pane the count is 1, so this is false.
    /// </summary>
    public override bool isMultipane => soilLayerMultipaneChartVM.panesSource.Count > 1;

    private void OnLayersChanged(object? sender)
    {
        // A change whose sender is this instance causes no rebuild.
        if (sender == this)
        {
            return;
        }

        RebuildAllCharts();
    }

    /// <summary>
    /// Sets the same visibility on every line in the list, including the water table line.
    /// </summary>
    public static void updateConstantLinesVisible(bool visible, IList<ConstantLineVM> constantLinesSource)
    {
        foreach (var constant in constantLinesSource)
        {
            constant.IsVisible = visible;
        }
    }

    // bool to show layers
    public bool ShowLayers { get; set; }

    public IList<ConstantLineVM> constantLinesSource
    {
        get
        {
            return soilLayerMultipaneChartVM.constantLinesSource;
        }
    }
    /// <summary>
    /// Walks the layers from the top, adding each thickness to z, so each constant line sits at a
    /// layer's bottom depth and each bar is centred at z minus half the thickness. For example,
    /// layers 2 and 3 thick give lines at 2 and 5, and bars centred at 1 and 3.5 with widths 2 and
    /// 3.
    /// </summary>
    public static void RebuildSoilLayersChart(ChartViewModel chartViewModel, IList<ILayer> soilLayers, IProvideUnits units, IList<ConstantLineVM> constantLines)
    {
        chartViewModel.seriesDataSource.Clear();

        var chartSeriessToAdd = new List<IChartSeries>();

        // Clearing the list also removes lines that were not added here, such as the water table
        // line, so callers must add those back afterwards.
        constantLines.Clear();
        var z = 0.0;

        foreach (var layer in soilLayers)
        {
            z += layer.Thickness;

            constantLines.Add(
                new ConstantLineVM
                {
                    Color = layer.Color,
                    Value = z
                }
            );

            // Bedrock layers show only the {S} placeholder in the crosshair; other layers also
            // show their thickness and the length unit.
            var tooltipLabelPattern = layer is IBedrockLayer ? "{S}" : $"{{S}}: Thickness = {layer.Thickness} {units.length.Unit.ToString()}";
            var layerSeries = new StackedChartSeries(SeriesType.SideBySideBar, new XYSeriesOptionsViewModel(new XYSeriesOptions
            {
                SeriesName = layer.Name,
                Color = layer.Color,
                ShowLabels = true,
            }))
            {
                BarWidth = layer.Thickness,
                extraData = layer,
                CrosshairLabelPattern = tooltipLabelPattern
            };

            layerSeries.SetData("arg", "val", new List<StackedLayer>() { new StackedLayer(layer, z - layer.Thickness / 2, layerBarHeight) });

            chartSeriessToAdd.Add(layerSeries);
        }

        if (chartSeriessToAdd.Any())
        {
            // All new series are added in one AddRange call when the source is a
            // BatchObservableCollection.
            if (chartViewModel.seriesDataSource is BatchObservableCollection<IChartSeries> collection)
            {
                collection.AddRange(chartSeriessToAdd);
            }
        }
    }

    private void RebuildAllCharts()
    {
        var soilLayers = soilLayersRetriever.soilLayers;

        this.soilLayerMultipaneChartVM.yAxisSource.Clear();
        this.soilLayerMultipaneChartVM.seriesDataSource.Clear();

        // The depth axis runs from 0 to the soil thickness plus the bedrock thickness.
        this.soilLayersChartOptions.MaxX = soilLayersRetriever.TotalSoilThickness + soilLayersRetriever.BedrockThickness;
        this.soilLayersChartOptions.MinX = 0;

        RebuildSoilLayersChart(soilLayerMultipaneChartVM, soilLayers, units, this.constantLinesSource);

        if (!this.constantLinesSource.Contains(this.waterTableLineVM))
        {
            this.constantLinesSource.Add(this.waterTableLineVM);
        }
        // ShowLayers sets the visibility of every constant line, so the water table line is hidden
        // whenever ShowLayers is false.
        updateConstantLinesVisible(ShowLayers, this.constantLinesSource);


        var layersAxis
            = new AxisViewModel(
            new AxisModel
            {
                axisOptionsModel = new AxisOptionsModel
                {
                    Title = ChartLabels.LAYERS,
                    IsVisible = false,
                    GridLinesVisible = false,
                    IsLabelVisible = false,
                    TickmarksVisible = false,
                    TickmarksMinorVisible = false,
                },
            });

        layersAxis.axisOptions.TitleFont.FontSize = 10;
        // Adds 10% of the bar height below and above the bar, so the bars do not touch the axis
        // ends.
        layersAxis.Min = -layerBarHeight * 0.1;
        layersAxis.Max = layerBarHeight + layerBarHeight * 0.1;
        this.soilLayerMultipaneChartVM.yAxisSource.Add(layersAxis);

        // Assign every series to the layers pane and axis
        foreach (ChartSeries chartSeries in this.soilLayerMultipaneChartVM.seriesDataSource)
        {
            chartSeries.Pane = layersPane;
            chartSeries.secondaryYAxis = layersAxis;
        }
    }

     /// <summary>
     /// Gets the series whose extraData is the selected layer, or null when selection is off or no
     /// series matches. Setting it maps the series back to its layer and updates both this view
     /// model and the retriever.
     /// </summary>
     public IChartSeries? selectedSoilLayerSeries
    {
        get
        {
            if (this.CanSelectSeries)
            {
                return this.soilLayerMultipaneChartVM.seriesDataSource.Where(x => x.extraData == SelectedSoilLayer).FirstOrDefault();
            }

            return null;
        }

        set
        {
            if (value != null)
            {
                var soilLayer = soilLayersRetriever.soilLayers.Where(x => x == value.extraData).FirstOrDefault();
                if (soilLayer != null)
                {
                    SelectedSoilLayer = soilLayer;
                    this.soilLayersRetriever.SelectedSoilLayer = soilLayer;
                }
            }
        }
    }
    /// <summary>
    /// A null value is ignored, so this setter never clears the selection. A non-null value raises
    /// change notices for the layer, its name and the matching series, so the chart selection
    /// follows.
    /// </summary>
    public ILayer SelectedSoilLayer
    {
        set
        {
            if (value != null)
            {
                this.selectedSoilLayer = value;
                this.OnPropertyChanged(nameof(this.SelectedSoilLayer));
                this.OnPropertyChanged(nameof(this.SelectedLayerName));

                // Update Charts Selections
                this.OnPropertyChanged(nameof(this.selectedSoilLayerSeries));
            }
        }

        get
        {
            return this.selectedSoilLayer;
        }
    }

    private void OnSelectedSoilLayerChanged()
    {
        this.SelectedSoilLayer = this.soilLayersRetriever.SelectedSoilLayer;
    }

    /// <summary>
    /// Reads and writes the name on the selected layer object itself, so a rename changes that same
    /// layer object in the retriever's list.
    /// </summary>
    public string SelectedLayerName
    {
        set
        {
            this.selectedSoilLayer.Name = value;
        }
        get
        {
            return selectedSoilLayer.Name;
        }
    }
}

/// <summary>
/// Holds a bar's argument (its centre depth) and its value (the bar height) for the chart; the
/// layer passed in is not stored.
/// </summary>
public class StackedLayer: IHaveArgumentValue
{
    public StackedLayer(ILayer layer, double arg, double val)
    {
        this.arg = arg;
        this.val = val;
    }

    public double arg { get; set; }
    public double val { get; set; }

    public object GetArgument()
    {
        return arg;
    }

    public object GetValue()
    {
        return val;
    }
}

/// <summary>
/// A chart series with a bar width, which RebuildSoilLayersChart sets to the layer thickness.
/// </summary>
public class StackedChartSeries : ChartSeries
{
    public StackedChartSeries(ISeriesType seriesType, ISeriesDisplayOptions seriesDisplayOptions) : base(seriesType, seriesDisplayOptions)
    {
    }

    public double BarWidth { get; set; }
}

/// <summary>
/// A multipane chart model with its own batch collection of constant lines. IsShowLayers reads
/// through ShowLayersFunc, giving false when that is unset, and writes through SetShowLayers, doing
/// nothing when that is unset.
/// </summary>
public class SoilLayerMultipaneChartVM : CopyableMultipaneChartVM
{
    public SoilLayerMultipaneChartVM(IChartOptions options) : base(options)
    {
    }

    public IList<ConstantLineVM> constantLinesSource { get; } = new BatchObservableCollection<ConstantLineVM>();

    public bool IsShowLayers
    {
        get
        {
            return ShowLayersFunc?.Invoke() ?? false;
        }
        set
        {
            if (SetShowLayers != null)
            {
                SetShowLayers.Invoke(value);
            }
        }
    }

    public Action? ShowLayersAction { get; set; }

    public Func<bool>? ShowLayersFunc { get; set; }

    public Action<bool>? SetShowLayers { get; set; }
}


/// <summary>
/// Shared chart labels; LAYERS is the title of the hidden layers axis.
/// </summary>
public static class ChartLabels
{
    public const string LAYERS = "Layers";
    public const string MOTIONS = "Motions";
    public const string FOURIER_AMP_RATIO = "Fourier Amp. Ratio (surface/input)";
    public static Color layerLineColor = Color.Gray;

}
