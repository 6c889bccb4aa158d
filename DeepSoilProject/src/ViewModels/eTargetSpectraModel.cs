/*
 * Source of the target spectrum: REXEL, NSHMP hazard curves, or user-defined values. REXEL is 0
 * and therefore the default.
 */
using System.ComponentModel;

namespace DeepSoilProject.ViewModels
{
    public enum eTargetSpectraModel
    {
        [Description("ESM Rexel Target Spectra")]
        REXEL,
        [Description("NSHMP Dynamic Hazard Curves")]
        NSHMP,
        [Description("User Defined")]
        UserDefined,
    }
}
