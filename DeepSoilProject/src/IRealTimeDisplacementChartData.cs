/*
 * One live-chart snapshot: a time and the displacements at it.
 */
using System.Collections.Generic;

namespace DeepSoilProject
{
    public interface IRealTimeDisplacementChartData
    {
        double Time { get; }

        List<double> Displacements { get; }
    }
}
