/*
 * Aggregation levels for REXEL spectra, with labels in Description. Values run 0 to 5, one below
 * RexelAggregationLevel's matching members.
 */
using System.ComponentModel;

namespace DeepSoilProject.REXEL
{
    public enum eAggregationLevel
    {
        [Description("0.05")]
        PointZeroFive,
        [Description("0.15")]
        PointFifteen,
        [Description("Mean")]
        Mean,
        [Description("Median")]
        Median,
        [Description("0.85")]
        pointEightyFive,
        [Description("0.95")]
        PointNinetyFive
    }
}
