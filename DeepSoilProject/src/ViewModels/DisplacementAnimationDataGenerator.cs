using LORRAVIA.Charting;
using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// Generates animation data for dynamic strain analysis from real-time displacement snapshots.
    /// </summary>
    public class DisplacementAnimationDataGenerator
    {
        public double TimeStep { get => timeStep; }
        public List<double> Depths { get => depths; }


        readonly double timeStep;
        readonly List<double> depths;

        public DisplacementAnimationDataGenerator(double timeStep, List<double> depths)
        {
            this.timeStep = timeStep;
            this.depths = depths;
        }

        /// <summary>
        /// Converts real-time displacement data into DisplacementSnapshot objects, pairing each displacement with its depth.
        /// Each snapshot ends with a zero displacement at the deepest depth.
        /// </summary>
        /// <param name="realTimeDisplacement">Series of displacement snapshots</param>
        /// <returns>DisplacementAnimationData ready for animation visualization</returns>
        public DisplacementAnimationData Generate(IList<IRealTimeDisplacementChartData> realTimeDisplacement)
        {
            DisplacementAnimationData data = new(timeStep, depths);

            if (depths is null || !depths.Any() || realTimeDisplacement is null || !realTimeDisplacement.Any())
                return data;

            // The bottom point goes at the last entry in depths, so depths must be in increasing
            // order for it to be the deepest.
            double maxDepth = depths.Count > 0 ? depths.Last() : 1.0;

            foreach (var realTimeDispSet in realTimeDisplacement)
            {
                // Time is rounded to ROUND_NUMBER decimals, by default 4, so 0.123456 becomes
                // 0.1235.
                DisplacementSnapshot ss = new DisplacementSnapshot(Math.Round(realTimeDispSet.Time, ROUND_NUMBER));

                // Extra displacements, or extra depths, beyond the shorter list are dropped.
                int len = Math.Min(realTimeDispSet.Displacements.Count, depths.Count);
                ss.Displacements = Enumerable.Range(0, len)
                        .Select(index => new ChartDoubleData(depths[index], realTimeDispSet.Displacements[index]))
                        .ToList();

                // Add a point at the bottom for better plotting
                ss.Displacements.Add(new ChartDoubleData(maxDepth, 0.0));

                data.AddSnapshot(ss);
            }
            return data;
        }

        /// <summary>
        /// This field is static and writable, so changing it affects every generator from then on.
        /// </summary>
        public static int ROUND_NUMBER = 4;
    }
}
