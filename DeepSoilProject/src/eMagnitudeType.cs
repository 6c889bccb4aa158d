/*
 * Magnitude scales whose descriptions give the symbol and name. U marks an unknown scale, and the
 * values are fixed at 0 to 4.
 */
using System.ComponentModel;

namespace DeepSoilProject
{
    public enum eMagnitudeType
    {
        [Description("Mw (Moment)")]
        Mw = 0,

        [Description("ML (Local)")]
        ML = 1,

        [Description("MS (Surface-wave)")]
        MS = 2,

        [Description("Mb (Body wave magnitude)")]
        Mb = 3,

        [Description("U (Unknown)")]
        U = 4,
    }
}
