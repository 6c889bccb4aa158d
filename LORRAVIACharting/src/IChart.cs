using System.Collections;
using System.Collections.Generic;

namespace LORRAVIA.Charting
{
  public interface IChart
	{
    IList<IChartSeries> seriesDataSource { get; }
    IChartOptions Options { get; set; }
  }

  public interface IChartOptions
  {
    bool ShowLegend { get; set; }
    string ChartTitle { get; set; }
    string ChartFooter { get; set; }
    bool ChartTitleVisible { get; set; }
    bool ChartFooterVisible { get; set; }

    /// <summary>
    /// The series options are managed only through these methods, so callers never touch a list
    /// directly.
    /// </summary>
    void addSeriesOptions(ISeriesDisplayOptions options);
    void removeSeriesOptions(ISeriesDisplayOptions options);
    void clearSeriesOptions();

  }



  /// <summary>
  /// A pane's Weight sets its share of the layout relative to other panes, not as an absolute size.
  /// </summary>
  public interface IChartPane
  {
    // be sure to set this
    string Title { get; set; }

    bool ShowXAxis { get; set; }
    bool ShowYAxis { get; set; }

    bool TitleVisible { get; set; }

    // weights to use in arranging the item in the form. Heavier will
    // be bigger; lesser will be smaller.
    int Weight { get; set; }
  }
}
