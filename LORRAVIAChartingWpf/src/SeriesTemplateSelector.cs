/*
 * Picks the DataTemplate for a chart series item according to the series type it reports. A static
 * table maps each known series type to the name of one of this selector's template properties.
 * SelectTemplate then reads that property by reflection on this instance, so the templates
 * themselves are per instance and are typically assigned in XAML. An item that is not an
 * IChartSeries, an unmapped series type, or a template left unset all lead to a null result.
 */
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
        /// Keys are ISeriesType values, so a series matches only if its seriesType equals one of
        /// these SeriesType members under that type's equality. Using nameof makes the compiler
        /// check that each name is a property of this class. Adding a series type needs both an
        /// entry here and a property below with the matching name.
        /// </summary>
        private static Dictionary<ISeriesType, string> templatePropertyBySeriesType = new Dictionary<ISeriesType, string>
            {
                {SeriesType.Line, nameof(LineTemplate)},
                {SeriesType.SideBySideBar, nameof(SideBySideBarTemplate)},
                {SeriesType.Area, nameof(AreaTemplate)},
                {SeriesType.StackedArea, nameof(StackedAreaTemplate) },
                {SeriesType.FullStackedArea, nameof(FullStackedAreaTemplate) },
                {SeriesType.FullStackedSplineArea, nameof(FullStackedSplineAreaTemplate) },
                {SeriesType.SplineArea, nameof(SplineAreaTemplate) },
                {SeriesType.StackedSplineArea, nameof(StackedSplineAreaTemplate) },
                {SeriesType.StepArea, nameof(StepAreaTemplate) },
                {SeriesType.RangeArea, nameof(RangeAreaTemplate) },
                {SeriesType.SideBySideStackedBar, nameof(SideBySideStackedBarTemplate) },
                {SeriesType.SideBySideFullStackedBar, nameof(SideBySideFullStackedBarTemplate) },
                {SeriesType.StackedBar, nameof(StackedBarTemplate) },
                {SeriesType.FullStackedBar, nameof(FullStackedBarTemplate) },
                {SeriesType.SideBySideRangeBar, nameof(SideBySideRangeBarTemplate) },
                {SeriesType.OverlappedRangeBar, nameof(OverlappedRangeBarTemplate) },
                {SeriesType.Bubble, nameof(BubbleTemplate) },
                {SeriesType.Spline, nameof(SplineTemplate) },
                {SeriesType.StackedLine, nameof(StackedLineTemplate) },
                {SeriesType.FullStackedLine, nameof(FullStackedLineTemplate) },
                {SeriesType.StepLine, nameof(StepLineTemplate) },
                {SeriesType.ScatterLine, nameof(ScatterLineTemplate) },
                {SeriesType.Point, nameof(PointTemplate) },
                {SeriesType.Stock, nameof(StockTemplate) },
                {SeriesType.CandleStick, nameof(CandleStickTemplate) },
                {SeriesType.StackedStepArea, nameof(StackedStepAreaTemplate) },
                {SeriesType.FullStackedStepArea, nameof(FullStackedStepAreaTemplate) },
                {SeriesType.BoxPlot, nameof(BoxPlotTemplate) },
                {SeriesType.Waterfall, nameof(WaterfallTemplate) },
                {SeriesType.RadarArea, nameof(RadarAreaTemplate) },
                {SeriesType.RadarLine, nameof(RadarLineTemplate) },
                {SeriesType.ScatterRadarLine, nameof(ScatterRadarLineTemplate) },
                {SeriesType.RadarPoint, nameof(RadarPointTemplate) },
                {SeriesType.RangeRadarArea, nameof(RangeRadarAreaTemplate) },
                {SeriesType.PolarArea, nameof(PolarAreaTemplate) },
                {SeriesType.PolarLine, nameof(PolarLineTemplate) },
                {SeriesType.ScatterPolarLine, nameof(ScatterPolarLineTemplate) },
                {SeriesType.PolarPoint, nameof(PolarPointTemplate) },
                {SeriesType.RangePolarArea, nameof(RangePolarAreaTemplate) },
                {SeriesType.Pie, nameof(PieTemplate) },
                {SeriesType.NestedDonut, nameof(NestedDonutTemplate) },
                {SeriesType.Funnel, nameof(FunnelTemplate) }
           
            };

        /// <summary>
        /// Each property is read only through reflection, by the exact name stored in the table.
        /// One that is never assigned stays null, so a mapped series type with no template set
        /// still yields null from SelectTemplate.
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

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The container is only checked for being a FrameworkElement and is otherwise unused.
            // A non-element container, or a null item, returns null.
            var fe = container as FrameworkElement;
            if (fe != null && item != null)
            {
                // Items that are not IChartSeries, or whose seriesType has no table entry, skip
                // straight to the null result.
                if (item is IChartSeries chartSeries && templatePropertyBySeriesType.TryGetValue(chartSeries.seriesType, out var key))
                {
                    // For example, an item whose seriesType is SeriesType.Pie gives the key
                    // "PieTemplate". GetProperty finds the public PieTemplate property, and its
                    // current value is returned. GetType uses the runtime type, so the lookup runs
                    // against whatever subclass this selector actually is.
                    var property = this.GetType().GetProperty(key);
                    if (property != null)
                    {
                        // The properties are typed DataTemplate, so the as-cast only matters if a
                        // property of the same name on a subclass holds something else. In that
                        // case it yields null.
                        return property.GetValue(this) as DataTemplate;
                    }
                }
            }
            // Null means this selector chose no template for the item.
            return null;
        }
    }
}
