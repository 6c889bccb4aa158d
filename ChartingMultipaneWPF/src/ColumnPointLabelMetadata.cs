/*
 * Holds a text label and a selection flag that can be attached to a chart data point as SciChart
 * point metadata.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using SciChart.Charting.Model.DataSeries;

namespace ChartingMultipane.WPF
{
    internal sealed partial class ColumnPointLabelMetadata : ObservableObject, IPointMetadata
    {
        public string Label { get; init; }

        public bool IsSelected { get; set; }
    }
}
