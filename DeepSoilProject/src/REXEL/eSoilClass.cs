/*
 * Soil classes A to E, each displayed as its own letter, with values 0 to 4.
 */
using System.ComponentModel;

namespace DeepSoilProject.REXEL
{
    public enum eSoilClass
    {
        [Description("A")]
        A,
        [Description("B")]
        B,
        [Description("C")]
        C,
        [Description("D")]
        D,
        [Description("E")]
        E
    }
}
