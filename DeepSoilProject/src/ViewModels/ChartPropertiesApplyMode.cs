/*
 * Chooses whether chart property changes go to all panes or only to the focused one.
 */
using System.ComponentModel;

namespace DeepSoilProject.ViewModels
{
    public enum ChartPropertiesApplyMode
    {
        [Description("All panes")]
        AllPanes,
        [Description("Focused pane only")]
        FocusedPane
    }
}
