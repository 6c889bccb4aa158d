using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using LORRAVIA.Charting;

namespace DeepSoilProject;

/// <summary>
/// Wires a chart whose <see cref="LORRAVIA.Charting.ChartOptionsViewModel"/> is an
/// <see cref="LORRAVIA.Charting.XYChartOptionsViewModel"/> to its <c>seriesDataSource</c> such that
/// any <see cref="LORRAVIA.Charting.IChartSeries"/> removed from the series data source has its owned
/// <see cref="LORRAVIA.Charting.ISeriesDisplayOptions"/> entry removed from <c>chart.Options.SeriesOptions</c>. This is necessary
/// to prevent a later consumer of the chart from retrieving a dangling reference and calling
/// <see cref="LORRAVIA.Charting.ISeriesDisplayOptions.Apply"/> on it, which would throw a
/// <c>NullReferenceException</c> - something that may happen when we try to delete result sets in DeepSoil (recalling that each plot's data is shared from the data sources, and kept alive at least until SaveChanges and the associated charts no longer list it)
/// </summary>
/// <remarks>
/// When a result set is removed from the plot's data source,
/// this rule removes display options along with the series.
/// </remarks>
internal static class ChartSeriesOptionsSync
    {
    /// <summary>
    /// Charts without XY options, or whose series source raises no change notifications, are left
    /// unwired.
    /// </summary>
    public static void Wire(IChart chart)
        {

        if (!(chart.Options is XYChartOptionsViewModel) || (!(chart.seriesDataSource is INotifyCollectionChanged collection)))
            return;

        // The handler holds the chart for as long as the collection lives, and it is never
        // removed. Calling Wire twice adds a second handler.
        collection.CollectionChanged += (_, _) => RemoveStaleSeriesOptions(chart);
        }

    private static void RemoveStaleSeriesOptions(IChart chart)
    {
        if (chart.Options is not XYChartOptionsViewModel xyOptions)
            return;

        // Reference equality because display options are matched by identity, not by any
        // overridden Equals.
        var liveOptions = new HashSet<ISeriesDisplayOptions>(ReferenceEqualityComparer.Instance);
        foreach (IChartSeries ser in chart.seriesDataSource)
        {
            var opts = ser.displayOptions;
            if (opts != null)
                liveOptions.Add(opts);
        }

        var soppy = xyOptions.SeriesOptions;
        // Removes from the end so RemoveAt does not shift entries still to be checked.
        for (var i = soppy.Count - 1; i >= 0; i--)
        {
            if (!liveOptions.Contains(soppy[i]))
                soppy.RemoveAt(i);
        }
    }
}
