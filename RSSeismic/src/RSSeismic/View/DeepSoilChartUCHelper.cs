/*
 * Resets a chart's zoom. When the diagram is a 2D XY diagram, the visual range of the primary X
 * and Y axes and of each secondary axis goes back to automatic. Any other diagram type is left
 * unchanged.
 */
using DevExpress.Xpf.Charts;

namespace RSSeismic.View
{
    public static class DeepSoilChartUCHelper
    {
        public static void ZoomChartAll(ChartControl chartControl)
        {
            var diagram = chartControl.Diagram as XYDiagram2D;
            if (diagram != null)
            {
                diagram.AxisX.ActualVisualRange?.SetAuto();
                diagram.AxisY.ActualVisualRange?.SetAuto();
                // The null-conditional count test skips both a missing and an empty secondary axis
                // collection.
                if (diagram.SecondaryAxesY?.Count > 0)
                {
                    foreach (var axis in diagram.SecondaryAxesY)
                    {
                        axis.ActualVisualRange?.SetAuto();
                    }
                }
                if (diagram.SecondaryAxesX?.Count > 0)
                {
                    foreach (var axis in diagram.SecondaryAxesX)
                    {
                        axis.ActualVisualRange?.SetAuto();
                    }
                }

            }
        }
    }
}
