using System.Drawing;

namespace LORRAVIA.Charting
{
	/// <summary>
	/// Plain display settings for one series, with marker settings added for XY series;
	/// SeriesOptionsViewModel and XYSeriesOptionsViewModel wrap them and write every edit back.
	/// </summary>
	public class SeriesOptions
    {
        public string SeriesName { get; set; } = string.Empty;
        /// <summary>
        /// A System.Drawing color, black unless set.
        /// </summary>
        public Color Color { get; set; } = Color.Black;
        public bool ShowLabels { get; set; } = false;
        public bool ShowInLegend { get; set; } = true;
        public bool CrosshairEnabled { get; set; } = true;
    }

    public class XYSeriesOptions : SeriesOptions
    {
        public bool ShowMarkers { get; set; }
        public MarkerType MarkerType { get; set; } = MarkerType.Simple;
        public double MarkerSize { get; set; } = 10.0;
    }
}
