using System.Collections.Generic;

namespace LORRAVIA.Charting
{
  public interface IMultiPaneChart:IChart
  {
    /// <summary>
    /// The charting app supplies every pane and axis, so series refer to objects held in these
    /// lists.
    /// </summary>
    IList<IChartPane> panesSource { get; }

    //  Because each series can potentially have its own axes, we have to let the app create all the axis objects.
    IList<IAxis> yAxisSource { get; }
    IList<IAxis> xAxisSource { get; }
  }
}
