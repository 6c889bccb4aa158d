/*
 * Plain data models for one chart axis. An AxisModel holds optional Min and Max bounds and owns an
 * AxisOptionsModel with display flags, alignment and title settings. AxisViewModel and
 * AxisOptionsViewModel wrap these objects and write each edit straight into them.
 */
namespace LORRAVIA.Charting
{
	public class AxisModel
    {
        /// <summary>
        /// Null until a bound is assigned; the model gives no other default.
        /// </summary>
        public double? Min { get; set; }
        public double? Max { get; set; }
        public AxisOptionsModel axisOptionsModel { get; set; } = new AxisOptionsModel();
    }

    public class AxisOptionsModel
    {
        public bool GridLinesVisible { get; set; } = true;
        public bool GridLinesMinorVisible { get; set; }
        public bool TickmarksVisible { get; set; } = true;
        public bool TickmarksMinorVisible { get; set; } = true;
        public bool Interlaced { get; set; }
        public bool Logarithmic { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool IsLabelVisible { get; set; } = true;
        public bool Reverse { get; set; }
        public AxisAlignment Alignment { get; set; }
        public string Title { get; set; } = string.Empty;
        public bool TitleVisible { get; set; } = true;
        public FontOptions TitleFont { get; set; }

        public AxisOptionsModel()
        {
            // Each instance gets its own FontOptions of size 14, so two axes never share a title
            // font object, and FontName falls back to "Arial".
            TitleFont = new FontOptions() { FontSize = 14.0f };
        }
    }
}
