using System.ComponentModel;

namespace DeepSoilProject
{
    /// <summary>
    /// Suffix for wherther the result database file name is associated with porewater pressure generation only
    /// or also to dissipation in a permeable/impermeable halfspace infinite layer.
    /// </summary>
    public enum PwpSuffix
    {
        [Description("-PWP0 Porewater pressure generation without dissipation")]
        PWP0 = 0,

        [Description("-PWP1 Porewater pressure generation and dissipation - permeable halfspace")]
        PWP1 = 1,

        [Description("-PWP2 Porewater pressure generation and dissipation - impermeable halfspace")]
        PWP2 = 2,
    }
}
