/*
 * Spectral computation methods offered for plotting, with display text. Values do not line up with
 * GeometricMeanSpectralType: Duhamel is 1 here but 2 there.
 */
using System.ComponentModel;

namespace DeepSoilProject.ViewModels
{
    public enum SpectralPlotOptions
    {
        [Description("Smoothed FAS")]
        SmoothedFAS,
        [Description("Duhamel Integral")]
        Duhamel,
        [Description("Duhamel Integral with Timestep Correction (zero-padded in frequency domain)")]
        DuhamelCorr,
        [Description("Newmark Beta Method")]
        Newmark,
        [Description("Newmark Beta Method with Timestep Correction (zero-padded in frequency domain)")]
        NewmarkCorr,
        [Description("Frequency Domain")]
        FrequencyDomain
    }
}
