/*
 * Lists the analysis types by tag. Each pairs a frequency-domain or time-domain solution with
 * linear, equivalent linear or nonlinear soil behavior, and each carries a Description label
 * naming its tag and soil model.
 */
using System.ComponentModel;

namespace DeepSoilProject
{
    public enum AnalysisTagType
    {
        [Description("RS-FL0 Frequency Domain Linear")]
        RsFl0 = 0,
        [Description("RS-EL0 Frequency Domain Equivalent Linear - Discrete Points")]
        RsEl0 = 1,
        [Description("RS-EL1 Frequency Domain Equivalent Linear - MKZ with Masing Rules")]
        RsEl1 = 2,
        [Description("RS-EL2 Frequency Domain Equivalent Linear - MKZ with Non-Masing Behavior")]
        RsEl2 = 3,
        [Description("RS-EL3 Frequency Domain Equivalent Linear - GQ/H with Masing Rules")]
        RsEl3 = 4,
        [Description("RS-EL4 Frequency Domain Equivalent Linear - GQ/H with Non-Masing Behavior")]
        RsEl4 = 5,
        [Description("RS-TL0 Time Domain Linear")]
        RsTl0 = 6,
        [Description("RS-NL1 Time Domain Nonlinear - MKZ with Masing Rules")]
        RsNl1 = 7,
        [Description("RS-NL2 Time Domain Nonlinear - MKZ with Non-Masing Behavior")]
        RsNl2 = 8,
        [Description("RS-NL3 Time Domain Nonlinear - GQ/H with Masing Rules")]
        RsNl3 = 9,
        [Description("RS-NL4 Time Domain Nonlinear - GQ/H with Non-Masing Behavior")]
        RsNl4 = 10,
        /// <summary>
        /// Values are set explicitly and run 0 to 15 with no gaps, but numeric order does not
        /// follow tag order: RsEl5 to RsEl7 take 11 to 13, after RsNl4 at 10. Code that stores or
        /// compares the integers must use these numbers, not member position.
        /// </summary>
        [Description("RS-EL5 Frequency Domain Equivalent Linear - Yee et al. with Masing Rules")]
        RsEl5 = 11,
        [Description("RS-EL6 Frequency Domain Equivalent Linear - Yee et al. with Non-Masing Behavior")]
        RsEl6 = 12,
        [Description("RS-EL7 Frequency Domain Equivalent Linear - Discrete Points")]
        RsEl7 = 13,
        [Description("RS-NL5 Time Domain Nonlinear - Yee et al. with Masing Rules")]
        RsNl5 = 14,
        [Description("RS-NL6 Time Domain Nonlinear - Yee et al. with Non-Masing Behavior")]
        RsNl6 = 15,
    }
}
