/*
 * Values follow declaration order from 0; each Description attribute gives its member a readable
 * label.
 */
using System.ComponentModel;

namespace DeepSoilFile
{
    public enum eComplexShearModulusFormulation
    {
        [Description("Frequency independent")]
        FREQUENCY_INDEPENDENT,
        [Description("Frequency dependent")]
        FREQUENCY_DEPENDENT,
        [Description("Simplified")]
        SIMPLIFIED
    }
}
