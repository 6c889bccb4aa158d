/*
 * Supplies chart view models, whether they use multiple panes, and actions to zoom all charts and
 * copy chart images.
 */
using LORRAVIA.Charting;
using System.Collections.Generic;

namespace DeepSoilProject
{
    public interface IHaveChartViewModels
    {
        bool isMultipane { get; }
        IList<ChartViewModel> getChartViewModels();
        void ZoomAllCharts();
        void CopyChartImages();
    }
}
