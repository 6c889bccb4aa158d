using DevExpress.Xpf.Charts;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows;

namespace LORRAVIA.Charting.Wpf
{
    public class SeriesTemplateSelector : DataTemplateSelector
    {
        #region Types
        /// <summary>
        /// Maps each series type to the name of the template property below. The names come from
        /// nameof, so renaming a property keeps the table in step, but a new series type needs both
        /// an entry here and a matching property.
        /// </summary>
        private static Dictionary<ISeriesType, string> keyValuePairs = new Dictionary<ISeriesType, string>
            {
                {(ISeriesType) SeriesType.Line, nameof(LineTemplate)},
                {(ISeriesType) SeriesType.SideBySideBar, nameof(SideBySideBarTemplate)},
                {(ISeriesType) SeriesType.Area, nameof(AreaTemplate)},
                {(ISeriesType) SeriesType.StackedArea, nameof(StackedAreaTemplate) },
                {(ISeriesType) SeriesType.FullStackedArea, nameof(FullStackedAreaTemplate) },
                {(ISeriesType) SeriesType.FullStackedSplineArea, nameof(FullStackedSplineAreaTemplate) },
                {(ISeriesType) SeriesType.SplineArea, nameof(SplineAreaTemplate) },
                {(ISeriesType) SeriesType.StackedSplineArea, nameof(StackedSplineAreaTemplate) },
                {(ISeriesType) SeriesType.StepArea, nameof(StepAreaTemplate) },
                {(ISeriesType) SeriesType.RangeArea, nameof(RangeAreaTemplate) },
                {(ISeriesType) SeriesType.SideBySideStackedBar, nameof(SideBySideStackedBarTemplate) },
                {(ISeriesType) SeriesType.SideBySideFullStackedBar, nameof(SideBySideFullStackedBarTemplate) },
                {(ISeriesType) SeriesType.StackedBar, nameof(StackedBarTemplate) },
                {(ISeriesType) SeriesType.FullStackedBar, nameof(FullStackedBarTemplate) },
                {(ISeriesType) SeriesType.SideBySideRangeBar, nameof(SideBySideRangeBarTemplate) },
                {(ISeriesType) SeriesType.OverlappedRangeBar, nameof(OverlappedRangeBarTemplate) },
                {(ISeriesType) SeriesType.Bubble, nameof(BubbleTemplate) },
                {(ISeriesType) SeriesType.Spline, nameof(SplineTemplate) },
                {(ISeriesType) SeriesType.StackedLine, nameof(StackedLineTemplate) },
                {(ISeriesType) SeriesType.FullStackedLine, nameof(FullStackedLineTemplate) },
                {(ISeriesType) SeriesType.StepLine, nameof(StepLineTemplate) },
                {(ISeriesType) SeriesType.ScatterLine, nameof(ScatterLineTemplate) },
                {(ISeriesType) SeriesType.Point, nameof(PointTemplate) },
                {(ISeriesType) SeriesType.Stock, nameof(StockTemplate) },
                {(ISeriesType) SeriesType.CandleStick, nameof(CandleStickTemplate) },
                {(ISeriesType) SeriesType.StackedStepArea, nameof(StackedStepAreaTemplate) },
                {(ISeriesType) SeriesType.FullStackedStepArea, nameof(FullStackedStepAreaTemplate) },
                {(ISeriesType) SeriesType.BoxPlot, nameof(BoxPlotTemplate) },
                {(ISeriesType) SeriesType.Waterfall, nameof(WaterfallTemplate) },
                {(ISeriesType) SeriesType.RadarArea, nameof(RadarAreaTemplate) },
                {(ISeriesType) SeriesType.RadarLine, nameof(RadarLineTemplate) },
                {(ISeriesType) SeriesType.ScatterRadarLine, nameof(ScatterRadarLineTemplate) },
                {(ISeriesType) SeriesType.RadarPoint, nameof(RadarPointTemplate) },
                {(ISeriesType) SeriesType.RangeRadarArea, nameof(RangeRadarAreaTemplate) },
                {(ISeriesType) SeriesType.PolarArea, nameof(PolarAreaTemplate) },
                {(ISeriesType) SeriesType.PolarLine, nameof(PolarLineTemplate) },
                {(ISeriesType) SeriesType.ScatterPolarLine, nameof(ScatterPolarLineTemplate) },
                {(ISeriesType) SeriesType.PolarPoint, nameof(PolarPointTemplate) },
                {(ISeriesType) SeriesType.RangePolarArea, nameof(RangePolarAreaTemplate) },
                {(ISeriesType) SeriesType.Pie, nameof(PieTemplate) },
                {(ISeriesType) SeriesType.NestedDonut, nameof(NestedDonutTemplate) },
                {(ISeriesType) SeriesType.Funnel, nameof(FunnelTemplate) }
           
            };

        /// <summary>
        /// Templates are set from XAML; any left unset make SelectTemplate return null for their
        /// series type.
        /// </summary>
        public DataTemplate AreaTemplate { get; set; }
        public DataTemplate StackedAreaTemplate { get; set; }
        public DataTemplate FullStackedAreaTemplate { get; set; }
        public DataTemplate FullStackedSplineAreaTemplate { get; set; }
        public DataTemplate SplineAreaTemplate { get; set; }
        public DataTemplate StackedSplineAreaTemplate { get; set; }
        public DataTemplate StepAreaTemplate { get; set; }
        public DataTemplate RangeAreaTemplate { get; set; }
        public DataTemplate SideBySideBarTemplate { get; set; }
        public DataTemplate SideBySideStackedBarTemplate { get; set; }
        public DataTemplate SideBySideFullStackedBarTemplate { get; set; }
        public DataTemplate StackedBarTemplate { get; set; }
        public DataTemplate FullStackedBarTemplate { get; set; }
        public DataTemplate SideBySideRangeBarTemplate { get; set; }
        public DataTemplate OverlappedRangeBarTemplate { get; set; }
        public DataTemplate BubbleTemplate { get; set; }
        public DataTemplate LineTemplate { get; set; }
        public DataTemplate SplineTemplate { get; set; }
        public DataTemplate StackedLineTemplate { get; set; }
        public DataTemplate FullStackedLineTemplate { get; set; }
        public DataTemplate StepLineTemplate { get; set; }
        public DataTemplate ScatterLineTemplate { get; set; }
        public DataTemplate PointTemplate { get; set; }
        public DataTemplate StockTemplate { get; set; }
        public DataTemplate CandleStickTemplate { get; set; }
        public DataTemplate StackedStepAreaTemplate { get; set; }
        public DataTemplate FullStackedStepAreaTemplate { get; set; }
        public DataTemplate BoxPlotTemplate { get; set; }
        public DataTemplate WaterfallTemplate { get; set; }
        public DataTemplate RadarAreaTemplate { get; set; }
        public DataTemplate RadarLineTemplate { get; set; }
        public DataTemplate ScatterRadarLineTemplate { get; set; }
        public DataTemplate RadarPointTemplate { get; set; }
        public DataTemplate RangeRadarAreaTemplate { get; set; }
        public DataTemplate PolarAreaTemplate { get; set; }
        public DataTemplate PolarLineTemplate { get; set; }
        public DataTemplate ScatterPolarLineTemplate { get; set; }
        public DataTemplate PolarPointTemplate { get; set; }
        public DataTemplate RangePolarAreaTemplate { get; set; }
        public DataTemplate PieTemplate { get; set; }
        public DataTemplate NestedDonutTemplate { get; set; }
        public DataTemplate FunnelTemplate { get; set; }
        #endregion

        /// <summary>
        /// Returns null when the container is not a FrameworkElement, when the item is null or not
        /// an IChartSeries, or when its series type has no entry, so WPF uses its default template.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var fe = container as FrameworkElement;
            if (fe != null && item != null)
            {
                if (item is IChartSeries chartSeries && keyValuePairs.TryGetValue(chartSeries.seriesType, out var key))
                {
                    // Finds the template by looking up the property name through reflection; a
                    // name with no public property of that name returns null.
                    var property = this.GetType().GetProperty(key);
                    if (property != null)
                    {
                        return property.GetValue(this) as DataTemplate;
                    }
                }
            }
            return null;
        }
    }
}
