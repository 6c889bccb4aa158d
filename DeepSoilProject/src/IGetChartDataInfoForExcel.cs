/*
 * Returns chart data as rows of strings for Excel export.
 */
using System.Collections.Generic;

namespace DeepSoilProject
{
    public interface IGetChartDataInfoForExcel
    {
        IList<IList<string>> GetChartDataInfoForExcel();
    }
}
