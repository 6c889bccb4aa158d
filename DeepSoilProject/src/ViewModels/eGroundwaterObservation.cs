/*
 * When a groundwater level was observed, if at all. None is 0, so an unset value means no
 * observation.
 */
using System.ComponentModel;

namespace DeepSoilProject.ViewModels
{
    public enum eGroundwaterObservation
    {
        [Description("None")]
        None,
        [Description("During drilling")]
        DuringDrilling,
        [Description("Short term after")]
        ShortTermAfter,
        [Description("Long term after")]
        LongTermAfter,
        [Description("From piezometer")]
        Piezometer
    }
}
