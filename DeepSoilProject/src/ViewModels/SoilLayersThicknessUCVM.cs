/*
 * Keeps an ordered, editable list of soil layers above one bedrock layer and draws them as a
 * stacked-bar depth chart with a water table line. Every edit (insert, remove, append, or a
 * thickness, name or color change) goes through RebuildSoilLayersChart, which redraws the bars,
 * recomputes the water table depth and notifies listeners through layersChanged or
 * layerThicknessUpdated. The shared state is the soil list, the selected layer and the water table
 * flags stored on the layers themselves. Each read of soilLayers adds the bedrock at the end and
 * first resizes it to 10% of the soil depth. Selecting a layer rebuilds the property grid for it
 * and moves the change subscription to that layer.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

using LORRAVIA;
using LORRAVIA.CommonCode;
using LORRAVIA.Charting;
using QuasaLia;
using System.IO;
using EngineeringUnits;
using System.Threading.Tasks;
using System;


namespace DeepSoilProject.ViewModels;

public partial class SoilLayersThicknessUCVM : DeepSoilChartViewModel , ISoilLayersRetriever
{

    #region Constructor

    /// <summary>
    /// Passed to the layer creator whenever a new layer is made.
    /// </summary>
    IProfile profile;

    /// <summary>
    /// Horizontal line at the water table depth; DetermineWaterTableHeight sets its Value and the
    /// apply-water-table setting controls its visibility.
    /// </summary>
    public ConstantLineVM waterTableLineVM { get; set; } = new ConstantLineVM() { Color = Color.Blue, Label = "Water table" };

    /// <summary>
    /// The list passed in is kept by reference and edited in place, so the caller's list sees every
    /// insert and removal.
    /// </summary>
    public SoilLayersThicknessUCVM(
        IProfile profile,
        IList<ISoilLayer> soilLayers,
        IBedrockLayer bedrockLayer,
        IProvideUnits units,
        IProjectSettings projectSettings,
        ISoilLayerCreator soilLayerCreator)
    {
        this.units = units;
        this.bedrockLayer = bedrockLayer;

        // subscribe to bedrock layer changes
        if (bedrockLayer is ObservableObject observableBedrock)
        {
            // Removing the handler before adding it keeps it from being attached twice to the same
            // bedrock object.
            observableBedrock.PropertyChanged -= soilLayer_PropertyChanged;
            observableBedrock.PropertyChanged += soilLayer_PropertyChanged;
        }

        this.projectSettings = projectSettings;
        this.soilLayerCreator = soilLayerCreator;
        this.profile = profile;
        this.internalSoilLayers = soilLayers;

        // start with one new layer if no layers provided
        if (this.internalSoilLayers.Count == 0)
        {
            // An empty list gets one starting layer that also holds the water table top, so
            // First() below has a layer and the water table line has a position.
            ISoilLayer layer = soilLayerCreator.CreateNewSoilLayer(this.internalSoilLayers, profile);
            layer.waterTableAtTop = true;
            this.internalSoilLayers.Add(layer);
        }

        // Only observable lists raise these notifications; a plain IList gets them only from the
        // explicit calls in the rebuild paths.
        if (this.internalSoilLayers is INotifyCollectionChanged incc)
            incc.CollectionChanged += (_, _) => { OnPropertyChanged(nameof(this.soilLayers)); OnPropertyChanged(nameof(this.waterTableLayers)); };
        // Update soil layer indices to be 1-based
        UpdateSoilIndices(this.internalSoilLayers);

        // select First layer
        selectedSoilLayer = this.internalSoilLayers.First<ISoilLayer>();

        layersChartOptionsVM = new XYChartOptionsViewModel(new XYChartOptions()) { ChartTitleVisible = false };
        this.layersChartOptionsVM.CrosshairLabelMode = ChartOptions.eCrosshairLabelMode.ShowForNearestSeries;
        // The reversed Y axis puts depth zero at the top, so the stacked layers read downward with
        // depth.
        this.layersChartOptionsVM.YAxisVM.axisOptions.Reverse = true;
        this.layersChartOptionsVM.XAxisVM.axisOptions.TickmarksVisible = false;
        this.layersChartOptionsVM.XAxisVM.axisOptions.TickmarksMinorVisible = false;
        this.layersChartOptionsVM.XAxisVM.axisOptions.GridLinesVisible = false;
        this.layersChartOptionsVM.XAxisVM.axisOptions.GridLinesMinorVisible = false;
        this.layersChartOptionsVM.YTitle = units.addUnitString("Depth", units.length);
        layersChartViewModel = new CopyableChartVM(this.layersChartOptionsVM);

        waterTableLineVM.IsVisible = projectSettings.applyWaterTable;

        // The view model listens to its own event, but OnLayerThicknessUpdated ignores raises
        // where it is the sender, so only raises from other senders cause a redraw.
        this.layerThicknessUpdated += OnLayerThicknessUpdated;

        // Must run after selectedSoilLayer is set, because the grid is built for the selected
        // layer; with no selection no grid would be made.
        RebuildDataGrids();

        // Object initializers run only after the constructor, so layersChanged has no receivers
        // yet. The call still applies the water table flags, or makes the first layer the water
        // table layer if none is flagged.
        RebuildSoilLayersChart();

        // The base chartViewModel is the same chart, and soilLayer_PropertyChanged passes it to
        // the in-place series update.
        chartViewModel = this.layersChartViewModel;
        if (this.layersChartViewModel is CopyableChartVM cCVM)
        {
            cCVM.ExportChartToExcelCommand = this.ExportChartToExcelCommand;
        }

        // The weak registration means the messenger does not keep this view model alive.
        WeakReferenceMessenger.Default.Register<ProjectSettingsChangedMessage>(this, (r, m) =>
        {
            OnProjectSettingsChangedMessage();
        });
    }

    #endregion



    #region Public methods

    /// <summary>
    /// Sets the selected row handle from the grid.
    /// rowHandle is a zero-based index into soilLayers (actual count, not 1-based).
    /// </summary>
    /// <param name="rowHandle">The zero-based index of the selected row</param>
    public void SetSelectedRowHandle(int rowHandle)
    {
        // soilLayers holds the bedrock as its last entry, so a handle equal to the soil layer
        // count selects the bedrock. Out-of-range handles are ignored. Each read of soilLayers
        // also rewrites the bedrock thickness.
        if (rowHandle >= 0 && rowHandle < soilLayers.Count)
        {
            SelectedSoilLayer = soilLayers[rowHandle];
        }
    }

    #endregion

    #region Private helper methods

    void OnProjectSettingsChangedMessage()
    {
        // The length unit may have changed, so the depth title is rebuilt before the redraw.
        this.layersChartOptionsVM.YTitle = units.addUnitString("Depth", units.length);
        RebuildSoilLayersChart();
        // this only effects yaxis (soil depths) title but doesn't change soil depths.
        OnPropertyChanged(string.Empty);
    }
    #endregion

    #region Private Helper Methods

    void OnLayerThicknessUpdated(object? sender)
    {
        // The redraw below raises layerThicknessUpdated with this as the sender, which lands here
        // again; returning at this point stops that loop.
        if (sender == this)
            return;

        // The redraw and its notifications run on a thread-pool thread, not on the thread that
        // raised the event.
        Task.Run(() =>
        {
            RebuildSoilLayersChart(false);
            OnPropertyChanged(nameof(soilLayers));
            OnPropertyChanged(nameof(waterTableLayers));
        });
    }

    /// <summary>
    /// Updates the index of each soil layer in the list to be 1-based
    /// </summary>
    /// <param name="soilLayers">The list of soil layers to update</param>
    public static void UpdateSoilIndices(IList<ISoilLayer> soilLayers)
    {
        // For example, three layers get indices 1, 2 and 3. It is called after every insert and
        // removal so that the numbers follow the list order.
        for (int i = 0; i < soilLayers.Count; i++)
        {
            soilLayers[i].Index1Based = i + 1;
        }
    }



    /// <summary>
    /// Pass true for inserts and removals, which raises layersChanged and reapplies the water
    /// flags. Pass false for a changed thickness, name or color, which raises layerThicknessUpdated
    /// instead.
    /// </summary>
    void RebuildSoilLayersChart(bool numLayersChanged = true)
    {
        // Reading soilLayers here also resets the bedrock thickness to 10% of the current soil
        // depth before it is drawn.
        RebuildSoilLayersChart(layersChartViewModel, soilLayers, units);
        OnPropertyChanged(nameof(TotalSoilThickness));
        OnPropertyChanged(nameof(waterTableLayer));
        // The line is recomputed before listeners are told, so handlers read the new water table
        // depth.
        DetermineWaterTableHeight(waterTableLineVM, internalSoilLayers);
            
        // this controls whether we should update/reconstruct to reflect layers were added/removed or if it is just layer thickness
        if (numLayersChanged)
        {
            // update everyone
            layersChanged?.Invoke(this);

            // Reapplying the flags spreads isBelowGroundwater to every layer below the water table
            // layer, including newly inserted ones.
            if (waterTableLayer != null)
                UpdateWaterStates(waterTableLayer, true);
            else
            {
                // Reached when no layer is flagged, for example after the water table layer was
                // removed; the setter marks the first layer and recomputes the line.
                waterTableLayer = internalSoilLayers.First();
                OnPropertyChanged(nameof(waterTableLayer));
            }

            return;
        }

        // otherwise, only update layers that thickness changed
        layerThicknessUpdated?.Invoke(this);
    }

    private ISoilLayerCreator soilLayerCreator { get; }
    public Action<object?>? layerThicknessUpdated { get; set; }
    /// <summary>
    /// Raised after a redraw where the number of layers may have changed.
    /// </summary>
    public Action<object?>? layersChanged { get; set; }

    /// <summary>
    /// Rebuilds the provided chart view with the given layers, adding a series for each layer
    /// </summary>
    /// <param name="chartViewModel">The provided chart</param>
    /// <param name="soilLayers">soil layer container to display</param>
    /// <param name="units">The units provider</param>
    public static void RebuildSoilLayersChart(
        ChartViewModel chartViewModel,
        IList<ILayer> soilLayers,
        IProvideUnits units)
    {
        // Each layer becomes its own stacked-bar series with a single point, so stacking the
        // series in list order draws the layers from top to bottom. extraData keeps the layer so
        // that selection and in-place updates can find its series.
        chartViewModel.seriesDataSource.Clear();

        var soilLayerSeries = new List<IChartSeries>();

        // The soil crosshair shows the name plus the thickness in the current length unit; the
        // bedrock shows only its name.
        var SoilCrosshairPattern = "{S}: Thickness = {V} " + units.length.Unit.ToString();
        ISoilLayer? water = null;
        foreach (var layer in soilLayers)
        {
            var pattern = layer is IBedrockLayer ? "{S}" : SoilCrosshairPattern;
            ChartSeries series = new ChartSeries(SeriesType.StackedBar, new XYSeriesOptionsViewModel(new XYSeriesOptions { SeriesName = layer.Name, Color = layer.Color, ShowLabels = true }))
            {
                extraData = layer,
                CrosshairLabelPattern = pattern,
            };
            var data = new ChartData(layer.Title, layer.Thickness);
            series.SetData("Argument", "Value", new List<ChartData> { data });

            soilLayerSeries.Add(series);
            // If several layers carry the flag, the last one found wins.
            if (layer is ISoilLayer layerSL && layerSL.waterTableAtTop)
            {
                water = layerSL;
            }
        }

        if (water != null)
        {
            // This line series is bound to the water layer's Title and Thickness fields. It is
            // added before the bars, so it comes first in the series collection.
            ChartSeries series = new ChartSeries(SeriesType.Line, new XYSeriesOptionsViewModel(new XYSeriesOptions { SeriesName = "Water table", Color = Color.Blue }));
            series.SetData("Title", "Thickness", new List<ILayer> { water });
            chartViewModel.seriesDataSource.Add(series);
        }

        if (soilLayerSeries.Any())
        {
            // add new series
            if (chartViewModel.seriesDataSource is BatchObservableCollection<IChartSeries> bsCollection)
            {
                bsCollection.AddRange(soilLayerSeries);
            }
        }

    }

    #endregion

    #region Public properties and fields
    IProjectSettings projectSettings { get; }
    public ILayer bedrockLayer { get; }
    public IList<ISoilLayer> internalSoilLayers { get; }
    /// <summary>
    /// Computed on every read: a new list is built and the bedrock thickness is rewritten, so
    /// reading this property has side effects.
    /// </summary>
    public IList<ILayer> soilLayers => GetLayers();

    /// <summary>
    /// Returns the soil layers in order followed by the bedrock. The bedrock thickness is set
    /// first: for example, layers 5 and 15 thick give a total of 20 and a bedrock of 2.
    /// </summary>
    IList<ILayer> GetLayers()
    {
        // set bedrock thickness as a percentage of soil depth. THIS KEEPS BEDROCK THICKNESS REACTIVE TO SOIL DEPTH
        bedrockLayer.Thickness = TotalSoilThickness * 0.10;

        IList<ISoilLayer> internalSoilLayers1 = internalSoilLayers; //snapshot of internalSoilLayers list


        // The extra slot is for the bedrock.
        var count = 1 + internalSoilLayers1.Count;
        List<ILayer> list = new List<ILayer>(count);
        // SetCount sizes the list so the span can fill it directly without Add calls. Every slot
        // is written, the last one by the bedrock.
        System.Runtime.InteropServices.CollectionsMarshal.SetCount(list, count);
        Span<ILayer> destination = System.Runtime.InteropServices.CollectionsMarshal.AsSpan(list);
        int i = 0;
        foreach (ILayer layer in internalSoilLayers1)
        {
            destination[i] = layer;
            i++;
        }

        destination[i] = bedrockLayer;
        return list;
    }

    /// <summary>
    /// Returns a new list on each read, holding the soil layers only, without the bedrock.
    /// </summary>
    public IList<ILayer> waterTableLayers => this.internalSoilLayers.ToList<ILayer>();
    /// <summary>
    /// Returns the same list instance, so edits made through it change this view model's layers.
    /// </summary>
    public IList<ISoilLayer> soilLayersNoBedrock => this.internalSoilLayers;


    /// <summary>
    /// The bedrock is excluded, and an empty list gives 0.
    /// </summary>
    public double TotalSoilThickness => internalSoilLayers.Sum<ISoilLayer>(layer => layer.Thickness);

    /// <summary>
    /// Holds whatever value the last read of soilLayers wrote.
    /// </summary>
    public double BedrockThickness => bedrockLayer.Thickness;

    public string totalProfileDepthLabel
    {
        get { return $"Total profile depth ({(units.length)}):"; }
    }

    /// <summary>
    /// It is called from tableviews, which navigates from clicking on a chart to the given table
    /// </summary>
    public IChartSeries? selectedSoilLayerSeries
    {
        get
        {
            // Matches the series by reference on extraData, and gives null when no series holds
            // the selected layer.
            return layersChartViewModel.seriesDataSource.Cast<IChartSeries>().Where(x => x.extraData == selectedSoilLayer).FirstOrDefault();
        }
        set
        {
            if (value != null)
            {
                // Only a series whose extraData is one of the current layers changes the
                // selection; null and any other series are ignored.
                var layer = soilLayers.Where(x => x == value.extraData).FirstOrDefault();
                if (layer != null)
                {
                    SelectedSoilLayer = layer;
                }
            }
        }
    }

    /// <summary>
    /// Set in the constructor to the first layer, so it is not null when the setter below
    /// dereferences it.
    /// </summary>
    ILayer selectedSoilLayer;
    /// <summary>
    /// The user's selected row
    /// </summary>
    public ILayer SelectedSoilLayer
    {
        get => selectedSoilLayer;
        set
        {
            // Null and the already selected layer are ignored, so a no-op raises no notifications
            // and rebuilds no grid.
            if (value != null && value != selectedSoilLayer)
            {
                // The old layer is cleared before the swap and the new one marked after it, so
                // only the current layer carries IsSelected.
                selectedSoilLayer.IsSelected = false;
                selectedSoilLayer = value;
                OnPropertyChanged(nameof(SelectedSoilLayer));
                OnPropertyChanged(nameof(SelectedLayerName));
                OnPropertyChanged(nameof(selectedSoilLayerSeries));
                OnPropertyChanged(nameof(isBedrock));
                selectedSoilLayer.IsSelected = true;

                SelectedSoilLayerChanged?.Invoke();

                // This reads soilLayerBasicPropVM, which moves the change subscription to the new
                // selection.
                RebuildDataGrids();
            }
        }
    }

    public Action? SelectedSoilLayerChanged
    {
        get; set;
    }

    /// <summary>
    /// Updates the name of the currently selected soil layer.
    /// </summary>
    public string SelectedLayerName
    {
        get => selectedSoilLayer.Name;
        // Writes go straight to the layer; if the layer raises a Name change, the chart and label
        // refresh through soilLayer_PropertyChanged.
        set => selectedSoilLayer.Name = value;
    }
    XYChartOptionsViewModel layersChartOptionsVM { get; }
    public ChartViewModel layersChartViewModel { get; }

    /// <summary>
    /// The units provider
    /// </summary>
    protected IProvideUnits units { get; }


    /// <summary>
    /// default name of new soil layer added to soil table
    /// </summary>
    /// <returns></returns>
    static String GetName(IList<ISoilLayer> soilLayers)
    {
        // For example, three layers give "Layer 4".
        return $"Layer {soilLayers.Count + 1}";
    }

    /// <summary>
    /// Creates a standard new soil layer to add to the soil layers table
    /// </summary>
    /// <returns></returns>
    public ISoilLayer GetNewSoilLayer(IList<ISoilLayer> soilLayers)
    {
        // The creator builds the layer with this view model's profile; the layer is not added to
        // the list here.
        return soilLayerCreator.CreateNewSoilLayer(soilLayers, profile);
    }
    [RelayCommand]
    void addLayerAfter()
    {
        // If the selection is not an ISoilLayer, the cast gives null and nothing is added.
        InsertLayerAfter(selectedSoilLayer as ISoilLayer);
    }
    public ISoilLayer? InsertLayerAfter(ISoilLayer? soilLayer)
    {
        if (soilLayer is not null)
        {
            // get index of provided layer and place new layer right after it
            int index = this.internalSoilLayers.IndexOf(soilLayer) + 1;

            if (index > 0)
            {
                if (index <= this.internalSoilLayers.Count)
                {
                    var layer = GetNewSoilLayer(this.internalSoilLayers);

                    this.internalSoilLayers.Insert(index, layer);

                    UpdateSoilIndices(this.internalSoilLayers);

                    // A full redraw lets listeners rebuild and carries the water table flags to
                    // the new layer.
                    RebuildSoilLayersChart();

                    // Selecting the new layer also rebuilds the property grid for it.
                    this.SelectedSoilLayer = layer;

                    return layer;
                }
            }
        }
        return null;
    }
    [RelayCommand]
    void addLayerBefore()
    {
        InsertLayerBefore(selectedSoilLayer);
    }
    public ISoilLayer? InsertLayerBefore(ILayer? layer)
    {
        // if we are inserting before bedrock layer then insert at the end of the internal soil layers
        if(layer is IBedrockLayer)
        {
            // Inserting before the bedrock means appending after the last soil layer.
            var newLayer = GetNewSoilLayer(this.internalSoilLayers);
            this.internalSoilLayers.Add(newLayer);
            UpdateSoilIndices(this.internalSoilLayers);
            RebuildSoilLayersChart();
            this.SelectedSoilLayer = newLayer;
            return newLayer;
        }

        // get index of provided (not bedrock layer) and place new layer right before it
        if (layer is ISoilLayer soilLayer)
        {
            int index = this.internalSoilLayers.IndexOf(soilLayer);
            // A soil layer that is not in the list is appended at the end rather than rejected.
            if(index < 0)
                index = this.internalSoilLayers.Count;

            if (index != -1)
            {
                if (index <= this.internalSoilLayers.Count)
                {
                    var newLayer = GetNewSoilLayer(this.internalSoilLayers);

                    this.internalSoilLayers.Insert(index, newLayer);

                    UpdateSoilIndices(this.internalSoilLayers);

                    RebuildSoilLayersChart();

                    this.SelectedSoilLayer = newLayer;

                    return newLayer;
                }
            }
        }
        // Null or any other layer type adds nothing.
        return null;
    }
    [RelayCommand]
    void removeLayer()
    {
        RemoveLayer(selectedSoilLayer as ISoilLayer);
    }
    public ISoilLayer? RemoveLayer(ISoilLayer? soilLayer)
    {
        // Don't remove the last remaining row.
        if ( this.internalSoilLayers.Count == 1)
            return null;

        // A layer whose canRemove is false is kept.
        if (soilLayer is null || !soilLayer.canRemove)
        {
            return null;
        }

        // The selection moves to the layer above the removed one. Removing C from A, B, C gives
        // index 1, which selects B. Removing A gives -1, which is clamped to 0, so B, now first,
        // is selected.
        int index = this.internalSoilLayers.IndexOf(soilLayer) - 1;

        this.internalSoilLayers.Remove(soilLayer);

        // Clamps the index into the shortened list.
        index = Math.Min(index, this.internalSoilLayers.Count - 1);
        index = Math.Max(index, 0);

        UpdateSoilIndices(this.internalSoilLayers);

        // If the removed layer held the water table flag, no layer has it now, and the redraw
        // makes the first layer the water table layer.
        RebuildSoilLayersChart();

        this.SelectedSoilLayer = this.internalSoilLayers[index];
        return this.internalSoilLayers[index];
    }

    [RelayCommand]
    void appendLayers()
    {
        AppendLayers();
    }
    public bool AppendLayers()
    {
        RowsToAppendUCVM vm = new RowsToAppendUCVM();
        // The dialog service comes from the messenger's response; vm.DialogResult afterward tells
        // whether the dialog was accepted.
        WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response.ShowDialog(vm);
        if (vm.DialogResult)
        {
            for (int i = 0; i < vm.NumberOfRows; i++)
            {
                // Each layer is created against the list as it grows, so the creator sees the
                // current count.
                var layer = GetNewSoilLayer(internalSoilLayers);
                internalSoilLayers.Add(layer);
            }
            UpdateSoilIndices(internalSoilLayers);
            RebuildSoilLayersChart();
            SelectedSoilLayer = SelectedSoilLayer;
            // Returns true whenever the dialog was accepted, even if zero rows were requested.
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// These expose the methods to ISoilLayersRetriever callers as delegates bound to this
    /// instance.
    /// </summary>
    Func<ILayer, ISoilLayer?> ISoilLayersRetriever.InsertLayerBefore => InsertLayerBefore;
    Func<ISoilLayer?, ISoilLayer?> ISoilLayersRetriever.InsertLayerAfter => InsertLayerAfter;
    Func<ISoilLayer?, ISoilLayer?> ISoilLayersRetriever.RemoveLayer => RemoveLayer;
    Func<bool> ISoilLayersRetriever.AppendLayers => AppendLayers;

    [RelayCommand]
    void copySoilLayersImage()
    {
        // A chart without an image delegate yields a null stream, and that null stream is still
        // sent.
        MemoryStream? ms = layersChartViewModel.ChartToImageMemoryStream is not null ? layersChartViewModel.ChartToImageMemoryStream() : null;
        WeakReferenceMessenger.Default.Send(new ImageStreamToClipboardMessage(ms));
    }



    public Boolean isBedrock => selectedSoilLayer is IBedrockLayer;


    protected IQuasaLia? soilLayerBasicPropVM
    {
        get
        {
            // Each read detaches the handler from the previous object and attaches it to the new
            // one, so only the current selection's property object forwards changes here.
            Unsubscribe(this.soilLayerBasicPropVM_ as ObservableObject);

            if (selectedSoilLayer is IBedrockLayer bedrock)
            {
                // Every read wraps the bedrock in a new BedrockPropVM.
                soilLayerBasicPropVM_ = new BedrockPropVM(bedrock, this);
            }
            else if (selectedSoilLayer is IQuasaLia ISoilLayerVM)
            {
                // A soil layer that implements IQuasaLia serves as its own property object.
                soilLayerBasicPropVM_ = ISoilLayerVM;
            }
            else
            {
                soilLayerBasicPropVM_ = null;
            }
            Subscribe(this.soilLayerBasicPropVM_ as ObservableObject);
            return soilLayerBasicPropVM_;
        }
    }
    IQuasaLia? soilLayerBasicPropVM_;

    [ObservableProperty]
    GeneratingDataGridUCVM soilThicknessDataGridVM;

    public virtual void RebuildDataGrids()
    {

        // Reading the property here performs the subscription swap. When it gives null, the
        // previous grid stays in place.
        if (soilLayerBasicPropVM is IQuasaLia quasaLia)
        {
            // The messenger's response supplies the grid generator for this object.
            var generator = WeakReferenceMessenger.Default.Send(new IQuasaLiaGeneratorRequestMessage(quasaLia)).Response;
            this.SoilThicknessDataGridVM = new GeneratingDataGridUCVM(quasaLia,generator);
        }
    }
    private void Subscribe(ObservableObject? observableObject)
    {
        if (observableObject != null)
        {
            observableObject.PropertyChanged += soilLayer_PropertyChanged;
        }
    }

    private void Unsubscribe(ObservableObject? observableObject)
    {
        if (observableObject != null)
        {
            observableObject.PropertyChanged -= soilLayer_PropertyChanged;
        }
    }
    /// <summary>
    /// Receives changes from the bedrock (attached in the constructor) and from the current
    /// property object.
    /// </summary>
    void soilLayer_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        // Only thickness, name and color affect what the chart shows.
        if (e.PropertyName == nameof(ISoilLayer.Thickness) 
            || e.PropertyName == nameof(ISoilLayer.Name) 
            || e.PropertyName == nameof(ISoilLayer.Color)
            || e.PropertyName == nameof(BedrockLayerVM.Name) 
            || e.PropertyName == nameof(BedrockLayerVM.Color))
        {
            // try updating layer in place, if not rebuild chart
            if (!SoilLayerUCVM.TryUpdateSoilLayerSeries(this.chartViewModel, sender, TotalSoilThickness))
            {
                // The fallback redraw uses numLayersChanged false, so it raises
                // layerThicknessUpdated rather than layersChanged.
                RebuildSoilLayersChart(numLayersChanged: false);
            }
            else
            {
                // The in-place path skips the redraw, so the dependent total and water layer are
                // announced here.
                OnPropertyChanged(nameof(TotalSoilThickness));
                OnPropertyChanged(nameof(waterTableLayer));
            }
            OnPropertyChanged(nameof(selectedSoilLayerSeries));

        }
        if (e.PropertyName == nameof(ISoilLayer.Name))
        {
            OnPropertyChanged(nameof(SelectedLayerName));
            OnPropertyChanged(nameof(selectedSoilLayerSeries));
        }

    }

    public bool applyWaterTable
    {
        get
        {
            // The value is stored in the project settings, not in this view model.
            return this.projectSettings.applyWaterTable;
        }
        set
        {
            // Written first, because UpdateWaterStates below reads applyWaterTable to set
            // isBelowGroundwater.
            this.projectSettings.applyWaterTable = value;
            OnPropertyChanged();
            waterTableLineVM.IsVisible = value;

            if (this.waterTableLayer == null)
            {
                // Turning the water table on with no flagged layer defaults it to the top layer.
                waterTableLayer = internalSoilLayers.First();
                OnPropertyChanged(nameof(waterTableLayer));
            }
            // Reapplying the flags sets or clears isBelowGroundwater on the water layer and on
            // those below it to match the new setting.
            UpdateWaterStates(this.waterTableLayer, true);
        }
    }

    public ISoilLayer? waterTableLayer
    {
        get
        {
            // Derived from the layer flags; the first flagged layer wins.
            var result = this.internalSoilLayers.FirstOrDefault(x => x is  ISoilLayer y && y.waterTableAtTop);
            return result;
        }
        set
        {
            // A null value leaves the flags untouched and sets the line to 0.
            // DetermineWaterTableHeight then moves the line to any layer still flagged, or clears
            // its value if none is.
            if (value != null)
            {
                // update layers layer
                UpdateWaterStates(value, isBelowGroundwater: true);
            }
            else
            {
                // handle absence of water layers
                this.waterTableLineVM.Value = 0;
            }
            // update watertable line position relative to water layers
            DetermineWaterTableHeight(this.waterTableLineVM, this.internalSoilLayers);
        }
    }


    /// <summary>
    /// flags all layers as False to aren't marked as watertable or are below watertable. 
    /// Resets to false all layers minus the one provided
    /// </summary>
    /// <param name="value"></param>
    /// <param name="isBelowGroundwater"></param>
    private void UpdateWaterStates(ISoilLayer? value, bool isBelowGroundwater)
    {
        if(value is null)
            return;
       
        // A layer not in the list gives -1, so every other layer counts as below it.
        var index = internalSoilLayers.IndexOf(value);

        for(int i = 0;i<internalSoilLayers.Count;i++)
        {
            var layer = internalSoilLayers[i];
            if(layer != value && layer is ISoilLayer soilLayer)
            {
                soilLayer.waterTableAtTop = false;
                soilLayer.isBelowGroundwater = false;
            
                if(i > index)
                {
                    layer.isBelowGroundwater = isBelowGroundwater && this.applyWaterTable;
                }
                
            }
        }

        // Example with layers A, B, C, D, B given and applyWaterTable on: A has both flags false,
        // B is the top and below groundwater, and C and D are below groundwater. With the setting
        // off, only B keeps waterTableAtTop.
        value.waterTableAtTop = isBelowGroundwater;
        value.isBelowGroundwater = isBelowGroundwater && this.applyWaterTable;

    }

    /// <summary>
    /// debug flagged layers to find correct lineVM height for watertable
    /// </summary>
    public static void DetermineWaterTableHeight(ConstantLineVM waterTableLineVM, IList<ISoilLayer> soilLayers)
    {
        // The line depth is the summed thickness of the layers above the first flagged layer. For
        // example, thicknesses 3, 5 and 4 with the second layer flagged give 3.
        double accumulatedThickness = 0;
        bool waterTableLayerFound = false;

        // calculate the sum
        foreach (var layer in soilLayers)
        {
            if (layer.waterTableAtTop)
            {
                waterTableLineVM.Value = accumulatedThickness;
                waterTableLayerFound = true;
                break;
            }

            accumulatedThickness += layer.Thickness;
        }

        // account for listener missing water table layer or time it takes to update
        if (!waterTableLayerFound)
        {
            // With no flagged layer, the line is left without a value.
            waterTableLineVM.Value = null;
        }

    }
    #endregion
    public string thicknessColumnHeader
    {
        // Reads the current length unit on each access, so the header follows unit changes when it
        // is read again.
        get { return $"Thickness ({units.length.Unit})"; }
    }








}
