/*
 * Extends the chart view model with a fixed menu of actions for copying the chart image or data,
 * exporting to Excel, zooming and opening a properties dialog. None of the clipboard or dialog
 * work happens here. Each action either sends a message through the default weak-reference
 * messenger for some recipient to handle, or calls a delegate or command that outside code
 * assigns.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CsvHelper;
using LORRAVIA.Charting;
using LORRAVIA.CommonCode;
using System.Collections.Generic;

namespace DeepSoilProject;
public partial class CopyableChartVM : ChartViewModel
{
    /// <summary>
    /// Outside code assigns this command, and ExportToExcel passes this view model to it as the
    /// parameter. While it is null, the export menu entry does nothing.
    /// </summary>
    public IRelayCommand ExportChartToExcelCommand { get; set; }
    public CopyableChartVM(IChartOptions options) : base(options)
    {
        ChartSeriesOptionsSync.Wire(this);
        // The list order is the display order, and the separator sets the properties entry apart
        // from the data actions. Entries call the private methods directly rather than the
        // commands generated from the RelayCommand attributes.
        MenuCommands = new List<ICommandAction>
        {
            new MenuCommandAction("Copy chart image", CopyImageToClipboard, iconFile: "CopyChartImage"),
            new MenuCommandAction("Copy data to clipboard", CopyDataToClipboard, iconFile: "ChartCopy"),
            new MenuCommandAction("Export chart to Excel", ExportToExcel, iconFile: "Excel"),
            new MenuCommandAction("Zoom all", ZoomAllCharts, iconFile: "EditZoomToFit"),
            new MenuSeparatorAction(),
            new MenuCommandAction("Chart properties...", ShowChartPropertiesDialog, iconFile: "ChartProperties"),
        };
    }

    [RelayCommand]
    private void CopyImageToClipboard()
    {
        // If no image delegate is attached, the message still goes out carrying a null stream, so
        // the receiver has to handle null.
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
    public void ShowChartPropertiesDialog()
    {
        // A launcher is requested from whichever recipient answers the request message. A null
        // reply skips the dialog without any notice.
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
    /// The property is virtual with a protected setter, so derived view models can replace the list
    /// the constructor builds.
    /// </summary>
    public virtual IList<ICommandAction> MenuCommands { get; protected set; }
}
