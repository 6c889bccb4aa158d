/*
 * Motion scaling approach: plain amplitude scaling, or the spectral matching method named in its
 * Description.
 */
using System.ComponentModel;

namespace DeepSoilProject.ViewModels
{
    public enum eScalingModel
    {
        [Description("Amplitude scaling")]
        Amplitude,
        [Description("Spectral matching (Al Atik & Abrahamson 2010)")]
        SpectralMatching
    }
}
