/*
 * Topographic classes T1 to T4 with values 0 to 3, so each value is one below its digit.
 */
using System.ComponentModel;

namespace DeepSoilProject.REXEL
{
    public enum eTopographicClass
    {
        [Description("T1")]
        T1,
        [Description("T2")]
        T2,
        [Description("T3")]
        T3,
        [Description("T4")]
        T4
    }
}
