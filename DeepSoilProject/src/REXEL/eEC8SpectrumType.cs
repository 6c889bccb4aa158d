/*
 * Two EC8 seismic action levels, with HigherLevel as 0 and LowerLevel as 1.
 */
using System.ComponentModel;

namespace DeepSoilProject.REXEL
{
    public enum eEC8SpectrumType
    {
        [Description("Higher level of seismic action")]
        HigherLevel,
        [Description("Lower level of seismic action")]
        LowerLevel
    }
}
