/*
 * Supplies chart data as a list of ChartDoubleData values.
 */
using System.Collections.Generic;

namespace DeepSoilProject
{
    public interface IRetrieveChartData
    {
        IList<ChartDoubleData> GetData();
    }
}
