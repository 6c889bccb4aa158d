/*
 * Plain settings models for a chart. FontOptions describes one text style. ChartOptions holds
 * title, footer, legend, crosshair and per-series display settings, and XYChartOptions and
 * CircularChartOptions add axis or rotation settings. The view models in ChartOptionsViewModel
 * wrap these objects and write every edit straight into them, so the model objects always hold the
 * current values.
 */
using System.Collections.Generic;

namespace LORRAVIA.Charting
{
    public class FontOptions
    {
        public string FontName { get; set; } = "Arial";
        public bool Italic { get; set; }
        public bool Bold { get; set; }
        public bool Underlined { get; set; }
        /// <summary>
        /// Zero unless the owner sets it; the owners shown set 14 or 18.
        /// </summary>
        public double FontSize { get; set; }
    }

	public class ChartOptions
    {
        public enum eCrosshairLabelMode
        {
            ShowForEachSeries,
            ShowForNearestSeries,
            ShowCommonForAllSeries
        }

        public string ChartTitle { get; set; } = string.Empty;
        public bool ChartTitleVisible { get; set; } = true;
        public FontOptions TitleFont { get; set; }
        public string ChartFooter { get; set; } = string.Empty;
        public FontOptions FooterFont { get; set; }
        /// <summary>
        /// ChartOptionsViewModel keeps its own SeriesOptions collection and never reads or updates
        /// this list.
        /// </summary>
        public List<ISeriesDisplayOptions> SeriesOptions { get; set; } = new List<ISeriesDisplayOptions>();
        public bool showOnlyInFocusedPane { get; set; }
        public bool ShowLegend { get; set; }
        public bool ShowCrosshair { get; set; }
        public eCrosshairLabelMode crosshairLabelMode { get; set; } = eCrosshairLabelMode.ShowCommonForAllSeries;
        public bool HighlightPoints { get; set; }
        public bool ChartFooterVisible { get; set; }

        public ChartOptions()
        {
            // Each instance gets its own font objects, with a bold size-18 title and a size-14
            // footer, which the view model wraps on construction.
            TitleFont = new FontOptions() { Bold = true, FontSize = 18.0f };
            FooterFont = new FontOptions() { FontSize = 14.0f };
        }
    }

    public class XYChartOptions : ChartOptions
    {
        public bool SwapAxes { get; set; }
        /// <summary>
        /// Each XY options object gets its own pair of axis models, which XYChartOptionsViewModel
        /// wraps in AxisViewModel instances.
        /// </summary>
        public AxisModel xAxis { get; set; } = new AxisModel();
        public AxisModel yAxis { get; set; } = new AxisModel();
        public double SideMargins { get; set; }
    }

    public class CircularChartOptions : ChartOptions
    {
        public enum eRotationDirection
        {
            CounterClockwise,
            Clockwise
        }

        public eRotationDirection RotationDirection { get; set; } = eRotationDirection.Clockwise;
        public double StartAngle { get; set; }
    }
}
