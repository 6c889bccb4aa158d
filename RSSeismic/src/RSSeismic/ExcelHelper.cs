using System.Linq;
using Microsoft.Office.Interop.Excel;
using Point = Microsoft.Office.Interop.Excel.Point;
using XlChartType = Microsoft.Office.Interop.Excel.XlChartType;
using LORRAVIA.Charting;

namespace RSSeismic
{
    public static class ExcelHelper
    {
        /// <summary>
        /// Chooses the Excel chart type from the series type of the first series only. Unknown
        /// types and an empty series list fall back to a line chart.
        /// </summary>
        public static XlChartType DetermineChartType(ChartViewModel chartVM)
        {
            var seriesType = chartVM.seriesDataSource.FirstOrDefault()?.seriesType;

            if (seriesType == SeriesType.SideBySideBar)
                return XlChartType.xlColumnClustered; // Clustered (Side-by-Side) Column

            if (seriesType == SeriesType.StackedBar)
                return XlChartType.xlColumnStacked; // Stacked Column

            if (seriesType == SeriesType.Point)
                return XlChartType.xlXYScatter; // Scatter Plot (Point)

            if (seriesType == SeriesType.Line)
                return XlChartType.xlLine; // Line Chart

            if (seriesType == SeriesType.Pie)
                return XlChartType.xlPie;  // Pie chart, only do pie charts if single series

            // Default fallback
            return XlChartType.xlLine;
        }
    }
}
