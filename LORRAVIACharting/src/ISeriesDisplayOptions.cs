/*
 * Declares per-series display settings: name, label visibility and legend inclusion.
 */
namespace LORRAVIA.Charting
{
  public interface ISeriesDisplayOptions
  {
    string SeriesName { get; set; }
    bool ShowLabels { get; set; }
    bool ShowInLegend { get; set; }
  }
}
