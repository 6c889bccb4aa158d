/*
 * Gives a multipane chart view model the same action menu as the single-pane chart, routing
 * clipboard and dialog requests through the default weak-reference messenger. It also watches the
 * series collection, but only when that collection is a BatchObservableCollection. When removals
 * leave no series, every x and y axis gets an inverted range, with Min above Max, so that axes can
 * be set up again when new series arrive.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CsvHelper;
using LORRAVIA.Charting;
using LORRAVIA.CommonCode;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace DeepSoilProject;
public partial class CopyableMultipaneChartVM : ChartMultipaneViewModel
{
    /// <summary>
    /// Only this externally assigned command does the export. ExportToExcel just forwards this view
    /// model to it and does nothing while it is null.
    /// </summary>
    public IRelayCommand ExportChartToExcelCommand { get; set; }
    public CopyableMultipaneChartVM(IChartOptions options) : base(options)
    {
        ChartSeriesOptionsSync.Wire(this);
        MenuCommands = new List<ICommandAction>
        {
            new MenuCommandAction("Copy chart image", CopyImageToClipboard, iconFile: "CopyChartImage"),
            new MenuCommandAction("Copy data to clipboard", CopyDataToClipboard, iconFile: "ChartCopy"),
            new MenuCommandAction("Export chart to Excel", ExportToExcel, iconFile: "Excel"),
            new MenuCommandAction("Zoom all", ZoomAllCharts, iconFile: "EditZoomToFit"),
            new MenuSeparatorAction(),
            new MenuCommandAction("Chart properties...", ShowChartPropertiesDialog, iconFile: "ChartProperties"),
        };
        // To prevent the chart from zooming into to "Empty" when all series are removed
        if (seriesDataSource is BatchObservableCollection<IChartSeries> batchCollection)
            batchCollection.CollectionChanged += OnEmptySeriesResetAxesMinMax;
    }
    /// <summary>
    /// This runs on every change to the series collection but acts only when items were removed and
    /// the collection ended up empty. A Reset notification carries null OldItems, so clearing that
    /// way leaves the axes alone.
    /// </summary>
    private void OnEmptySeriesResetAxesMinMax(object sender, NotifyCollectionChangedEventArgs e)
    {
        if (!seriesDataSource.Any() && e.OldItems is not null && e.OldItems.Count > 0)
        {
            // When all series are removed we want to reset axes, otherwise the AutoSetAxesToDefault on new series will not occur
            foreach (var yAxis in yAxisSource)
            {
                // Min becomes the largest finite double and Max the most negative one. No real
                // data produces such a range, so it marks the axis as holding no extent.
                yAxis.Min = double.MaxValue;
                yAxis.Max = double.MinValue;
            }
            // The x axes get the same inverted range, so both directions start over together.
            foreach (var xAxis in xAxisSource)
            {
                xAxis.Min = double.MaxValue;
                xAxis.Max = double.MinValue;
            }
        }
    }
    [RelayCommand]
    private void CopyImageToClipboard()
    {
        // When no image delegate is attached, a null stream is still sent.
        var msStream = ChartToImageMemoryStream?.Invoke();
        WeakReferenceMessenger.Default.Send(new ImageStreamToClipboardMessage(msStream));
    }
    [RelayCommand]
    private void CopyDataToClipboard()
    {
        WeakReferenceMessenger.Default.Send(new CopyChartDataToClipboardMessage(this));
    }
    [RelayCommand]
    public void ZoomAllCharts() => ZoomAll?.Invoke();
    [RelayCommand]
    private void ShowChartPropertiesDialog()
    {
        // The dialog opens only if a recipient replies with a launcher that is not null.
        var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
        if (dialogLauncher is not null)
        {
            var vm = new global::DeepSoil.ViewModels.ChartPropertiesDialogUCVM(this);
            dialogLauncher.ShowDialog(vm, true, false);
        }
    }
    [RelayCommand]
    private void ExportToExcel()
    {
        ExportChartToExcelCommand?.Execute(this);
    }

    /// <summary>
    /// Derived classes can swap out this menu list through the protected setter.
    /// </summary>
    public virtual IList<ICommandAction> MenuCommands { get; protected set; }
}
