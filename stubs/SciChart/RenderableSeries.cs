// Stands in for SciChart.Charting.Visuals.RenderableSeries, its DataLabelProviders and the annotation anchor enums:
// bar width modes and the bar data-label provider whose label text a subclass may replace.
using System.Globalization;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.Annotations;

namespace SciChart.Charting.Visuals.RenderableSeries
{
    public enum DataPointWidthMode
    {
        Standard,
        Ratio,
    }

    public interface IRenderableSeries
    {
        IDataSeries DataSeries { get; }
    }
}

namespace SciChart.Charting.Visuals.Annotations
{
    public enum HorizontalAnchorPoint
    {
        Center,
    }

    public enum VerticalAnchorPoint
    {
        Center,
    }
}

namespace SciChart.Charting.Visuals.RenderableSeries.DataLabelProviders
{
    public enum BarAnchorPoint
    {
        Center,
    }

    public class BarDataLabelProvider
    {
        public BarAnchorPoint BarAnchorPoint { get; set; }
        public HorizontalAnchorPoint LabelHorizontalAnchorPoint { get; set; }
        public VerticalAnchorPoint LabelVerticalAnchorPoint { get; set; }

        /// <summary>The series whose bars are labelled; set by whoever draws it.</summary>
        public IRenderableSeries RenderableSeries { get; set; }

        protected virtual string GetLabelText(int index, double yValue) => yValue.ToString(CultureInfo.CurrentCulture);
    }
}
