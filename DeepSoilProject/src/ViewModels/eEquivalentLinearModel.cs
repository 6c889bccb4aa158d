/*
 * Equivalent-linear curve models with values 0 to 3. Points is the discrete-points option.
 */
using System.ComponentModel;

namespace DeepSoilProject.ViewModels
{
    public enum eEquivalentLinearModel
    {
        [Description("GQ/H")]
        GQ_H,
        [Description("MKZ")]
        MKZ,
        [Description("Discrete points")]
        Points,
        [Description("Yee et al.")]
        Yee,
    }
}
