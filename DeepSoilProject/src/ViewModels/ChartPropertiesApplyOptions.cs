/*
 * Holds the chart properties apply mode and whether the active chart has several panes. The
 * constructor subscribes to document-view and chart-tab change messages to keep that flag current,
 * and each new mode is broadcast to other listeners.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using LORRAVIA.CommonCode;

namespace DeepSoilProject.ViewModels;

public partial class ChartPropertiesApplyOptions : ObservableObject
{
    public ChartPropertiesApplyOptions()
    {
        WeakReferenceMessenger.Default.Register<ActiveDocumentViewChangedMessage>(this, (r, m) =>
        {
            // The cast throws if the message value is neither null nor an IPaneViewViewModel; a
            // null value gives a null view model and the flag becomes false.
            var viewModel = ((IPaneViewViewModel)m.Value)?.ContentViewModel;
            this.IsMultiPaneChartActive = viewModel is IHaveChartViewModels multipaneViewModel && multipaneViewModel.isMultipane;
        });

        WeakReferenceMessenger.Default.Register<ChartTabItemChangedMessage>(this, (r, m) =>
        {
            this.IsMultiPaneChartActive = m.Value != null && m.Value.isMultipane;
        });
    }

    [ObservableProperty]
    private bool isMultiPaneChartActive;

    [ObservableProperty]
    private ChartPropertiesApplyMode selectedPropertiesMode;

    /// <summary>
    /// Called by the generated setter only when the value actually changes, so the initial default
    /// mode is never broadcast.
    /// </summary>
    partial void OnSelectedPropertiesModeChanged(ChartPropertiesApplyMode value)
    {
        WeakReferenceMessenger.Default.Send(new ChartPropertiesModeChangedMessage(value));
    }
}
