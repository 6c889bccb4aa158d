/*
 * Six exceedance probabilities over 50 years, named after the fraction (PointZeroOne is 0.01, or
 * 1%). Values run 0 to 5.
 */
using System.ComponentModel;

namespace DeepSoilProject.REXEL
{
    public enum eProbabilityOfExceedance
    {
        [Description("1% in 50 years")]
        PointZeroOne,
        [Description("2% in 50 years")]
        PointZeroTwo,
        [Description("5% in 50 years")]
        PointZeroFive,
        [Description("10% in 50 years")]
        PointOne,
        [Description("39% in 50 years")]
        PointThirtyNine,
        [Description("0.5 = 50% in 50 years, return period 73 years")]
        PointFive
    }
}
