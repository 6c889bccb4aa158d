// Stands in for SciChart.Charting.Visuals.TradeChart.SciChartGroup: the vertical chart group a surface joins.
using System.Windows;
using System.Windows.Controls;

namespace SciChart.Charting.Visuals.TradeChart;

public class SciChartGroup : ItemsControl
{
    public static readonly DependencyProperty VerticalChartGroupProperty =
        DependencyProperty.RegisterAttached("VerticalChartGroup", typeof(string), typeof(SciChartGroup));

    public static void SetVerticalChartGroup(DependencyObject element, string value) => element.SetValue(VerticalChartGroupProperty, value);
}
