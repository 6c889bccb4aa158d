/*
 * Nonlinear soil models numbered 0 to 2, unlike the explicit numbering in eElementTestSoilModel.
 */
using System.ComponentModel;

namespace DeepSoilProject.ViewModels
{
    public enum eNonLinearModel
    {
        [Description("GQ/H")]
        GQ_H,
        [Description("MKZ")]
        MKZ,
        [Description("Yee et al.")]
        Yee,
    }
}
