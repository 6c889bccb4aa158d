/*
 * Nominal life choices with values 0 to 2. The years and structure category appear only in
 * Description.
 */
using System.ComponentModel;

namespace DeepSoilProject.REXEL
{
    public enum eNominalLife
    {
        [Description("10 years - Temporary structures")]
        Ten,
        [Description("50 years - ordinary structures")]
        Fifty,
        [Description("100 years - Important structures")]
        Hundred
    }
}
