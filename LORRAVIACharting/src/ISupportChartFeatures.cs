/*
 * Declares settable delegates for chart image export and zoom-to-all.
 */
using System;
using System.IO;

namespace LORRAVIA.Charting
{
  public interface ISupportChartFeatures
  {
    Func<MemoryStream> ChartToImageMemoryStream { get; set; }
    Action ZoomAll { get; set; }
  }
}
