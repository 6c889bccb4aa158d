/*
 * Labels bars from per-point metadata: the constructor centres each label on its bar, and
 * GetLabelText returns the label stored in the matching ColumnPointLabelMetadata entry.
 */
using SciChart.Charting.Visuals.Annotations;
using SciChart.Charting.Visuals.RenderableSeries.DataLabelProviders;

namespace ChartingMultipane.WPF;

/// <summary>
/// Shows <see cref="ColumnPointLabelMetadata.Label"/> for each bar.
/// </summary>
internal sealed class SeriesNameBarDataLabelProvider : BarDataLabelProvider
{
    public SeriesNameBarDataLabelProvider()
    {
        BarAnchorPoint = BarAnchorPoint.Center;
        LabelHorizontalAnchorPoint = HorizontalAnchorPoint.Center;
        LabelVerticalAnchorPoint = VerticalAnchorPoint.Center;
    }

    protected override string GetLabelText(int index, double yValue)
    {
        var metadata = RenderableSeries?.DataSeries?.Metadata;
        // The bounds check covers metadata shorter than the data, so index 5 with three entries
        // gives an empty label.
        if (metadata != null && index >= 0 && index < metadata.Count &&
            metadata[index] is ColumnPointLabelMetadata m &&
            !string.IsNullOrEmpty(m.Label))
        {
            return m.Label;
        }

        return string.Empty;
    }
}
