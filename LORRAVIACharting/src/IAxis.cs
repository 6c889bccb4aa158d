/*
 * Declares the axis contract: optional numeric Min and Max bounds, plus a shared options object.
 * The options cover grid lines, tick marks, scale, visibility, alignment and a title with its
 * font. AxisAlignment values are fixed at 0 through 3.
 */
namespace LORRAVIA.Charting
{
  public enum AxisAlignment
  {
    Near = 0,
    Far = 1,
    Zero = 2,
    Center = 3
  }


  public interface IAxis
  {
    double? Min { get; set; }
    double? Max { get; set; }
    IAxisOptions axisOptions { get; set; }

  }

  public interface IAxisOptions
  {
    bool GridLinesVisible { get; set; }
    bool GridLinesMinorVisible { get; set; }
    bool TickmarksVisible { get; set; }
    bool TickmarksMinorVisible { get; set; }
    bool Logarithmic { get; set; }
    bool Interlaced { get; set; }
    bool IsVisible { get; set; }
    bool Reverse { get; set; }
    bool IsLabelVisible { get; set; }
    AxisAlignment Alignment { get; set; }
    string Title { get; set; }
    bool TitleVisible { get; set; }
    IFontOptions TitleFont { get; set; }
  }
}
