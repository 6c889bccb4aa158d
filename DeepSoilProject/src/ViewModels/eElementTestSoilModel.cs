/*
 * Values are explicit: GQ_H is 0 and the default, MKZ is 1 and Yee is 4. No member has 2 or 3.
 */
using System.ComponentModel;

namespace DeepSoilProject.ViewModels
{
    public enum eElementTestSoilModel
    {
        [Description("Pressure-Dependent Hyperbolic (MKZ)")]
        MKZ = 1,
        [Description("General Quadratic/Hyperbolic (GQ/H)")]
        GQ_H = 0,
        [Description("Yee et al. (2013)")]
        Yee = 4
    }
}
