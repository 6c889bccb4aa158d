/*
 * Four limit states, each with a Description that pairs the code with a percentage held only as
 * display text.
 */
using System.ComponentModel;

namespace DeepSoilProject.REXEL
{
    public enum eLimitState
    {
        [Description("SLO (81%)")]
        SLO,
        [Description("SLD (63%)")]
        SLD,
        [Description("SLV (10%)")]
        SLV,
        [Description("SLC (5%)")]
        SLC
    }
}
