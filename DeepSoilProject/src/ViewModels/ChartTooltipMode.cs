/*
 * Tooltip scope for charts: none, the focused pane, or all panes. None is 0 and therefore the
 * default value.
 */
using System.ComponentModel;

namespace DeepSoilProject.ViewModels
{
    public enum ChartTooltipMode
    {
        [Description("No tooltips")]
        None,
        [Description("Show focused pane")]
        FocusedPane,
        [Description("Show all panes")]
        AllPanes
    }
}
