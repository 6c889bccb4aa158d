/*
 * Lets a view hand out its DevExpress chart controls and accept a new context list.
 */
using System.Collections.Generic;
using DevExpress.Xpf.Charts;

namespace RSSeismic.View
{
    public interface IHaveChartControls
    {
        IList<ChartControl> GetChartControls();
        void UpdateChartContext(IList<object> context);
    }
}
