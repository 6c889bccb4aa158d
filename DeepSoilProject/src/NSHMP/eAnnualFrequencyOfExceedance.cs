/*
 * Each member's number is a return period in years, and the annual frequency is its reciprocal;
 * for example, AFE475 is 1/475, about 0.0021 per year. The described probability follows from
 * this: 1 - (1 - 1/475)^50 is about 0.10, the 10% in 50 years shown. Values 0 to 8 rise with the
 * return period.
 */
using System.ComponentModel;

namespace DeepSoilProject.NSHMP

{
    /// <summary>
    /// Annual frequency of exceedance levels, given as return periods
    /// </summary>
    public enum eAnnualFrequencyOfExceedance
    {
        [Description("50 (40% in 25 years)")]
        AFE50 = 0,

        [Description("100 (40% in 50 years)")]
        AFE100 = 1,

        [Description("200 (40% in 100 years)")]
        AFE200 = 2,

        [Description("225 (20% in 50 years)")]
        AFE225 = 3,

        [Description("475 (10% in 50 years)")]
        AFE475 = 4,

        [Description("975 (5% in 50 years)")]
        AFE975 = 5,

        [Description("1033 (7% in 75 years)")]
        AFE1033 = 6,

        [Description("2475 (2% in 50 years)")]
        AFE2475 = 7,

        [Description("10000 (1% in 100 years)")]
        AFE10000 = 8
    }
}
