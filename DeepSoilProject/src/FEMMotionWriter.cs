/*
 * Writes one motion record as text lines for the solver. A rigid base gets raw time and
 * acceleration pairs; an elastic half-space gets a velocity history integrated from acceleration
 * times gravity. Either way, the lines and the time step are handed to
 * InputMotionUCVM.SaveSeismicData.
 */
using System.Globalization;
using System.Runtime.CompilerServices;
using DeepSoilProject.ViewModels;

namespace DeepSoilProject
{
    internal static class FEMMotionWriter
    {
        public static void WriteMotionFile(
            string filePath,
            IMotion motion,
            IProvideUnits units,
            bool elasticHalfSpace)
        {
            List<string> seismicDataItems = elasticHalfSpace
                ? BuildElasticVelocityLines(motion, units.Gravity)
                : BuildRigidAccelerationLines(motion);

            InputMotionUCVM.SaveSeismicData(filePath, seismicDataItems, motion.timeStep);
        }

        private static List<string> BuildRigidAccelerationLines(IMotion motion)
        {
            return motion.seismicData
                .Select(x => FormattableString.Invariant($"{x.Time} {x.Acceleration}"))
                .ToList();
        }

        private static List<string> BuildElasticVelocityLines(IMotion motion, double gravity)
        {
            var lines = new List<string>(motion.seismicData.Count);
            double dt = motion.timeStep;
            double velocity = 0.0;
            double previousAcceleration = motion.seismicData.Count > 0
                ? motion.seismicData[0].Acceleration
                : 0.0;

            for (int i = 0; i < motion.seismicData.Count; i++)
            {
                double time = motion.seismicData[i].Time;
                double acceleration = motion.seismicData[i].Acceleration;

                if (i > 0)
                {
                    // Velocity starts at zero and grows by trapezoids using the fixed timeStep,
                    // not the time column. Accelerations 0.1 and 0.3, dt 0.01 and gravity 9.81 add
                    // 0.5 × 0.4 × 0.01 × 9.81 ≈ 0.0196.
                    velocity += 0.5 * (previousAcceleration + acceleration) * dt * gravity;
                }

                lines.Add(string.Create(CultureInfo.InvariantCulture, $"{time} {velocity}"));
                previousAcceleration = acceleration;
            }

            return lines;
        }
    }
}
