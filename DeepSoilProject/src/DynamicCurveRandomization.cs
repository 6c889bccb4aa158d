/*
 * Draws one random realisation of a modulus-reduction and damping curve pair, and also holds the
 * FIT_* procedure codes used by DSCurveMKZ. RandomizeDynamicCurve updates the caller's epsilon
 * values through ref, so repeated calls form correlated sequences controlled by rhoMod and
 * rhoDamp, with damping tied to modulus through modDampRho. Each epsilon is clamped to plus or
 * minus maxMultipleSigma and scaled by a per-point standard deviation that depends on the input
 * value.
 */
using System;
using System.Linq;

namespace DeepSoilProject
{
    public static class DynamicCurveRandomization
    {
        private static readonly Random _random = new Random();

        /// <summary>
        /// DSCurveMKZ compares these codes with &lt; and &gt;=, so their numeric order decides
        /// which search runs.
        /// </summary>
        public static short FIT_NONE = 0;
        public static short FIT_YEE_DARENDELI = 1;
        public static short FIT_YEE_MRDF = 2;
        public static short FIT_MRDF = 3;
        public static short FIT_DARENDELI = 4;

        public static int RandomizeDynamicCurve(int numPoints, double[] modulusIn, double[] dampingIn, 
            double modDampRho, double maxMultipleSigma, 
            ref double epsilonMod, double rhoMod, ref double epsilonDamp, double rhoDamp,
            out double[] modulusOut, out double[] sigmaModOut, out double[] dampingOut, out double[] sigmaDampOut)
        {
            modulusOut = new double[numPoints];
            sigmaModOut = new double[numPoints];
            dampingOut = new double[numPoints];
            sigmaDampOut = new double[numPoints];


            double v1 = GetNormalDistributionRandom(0, 1);
            double v2 = GetNormalDistributionRandom(0, 1);
            // A negative limit is treated as its magnitude.
            maxMultipleSigma = Math.Abs(maxMultipleSigma);



            // Keeps unit variance when the previous epsilon is standard normal: rho 0 gives a
            // fresh draw, and rho 1 repeats the previous value.
            epsilonMod = rhoMod * epsilonMod + Math.Sqrt(1 - Math.Pow(rhoMod, 2)) * v1;
            epsilonMod = Math.Max(-maxMultipleSigma, Math.Min(maxMultipleSigma, epsilonMod));

            // The new term mixes the updated modulus epsilon with v2, weighted by modDampRho, so
            // damping moves with modulus.
            epsilonDamp = rhoDamp * epsilonDamp + Math.Sqrt(1 - Math.Pow(rhoDamp, 2)) * ((modDampRho * epsilonMod) + Math.Sqrt(1 - Math.Pow(modDampRho, 2)) * v2);
            epsilonDamp = Math.Max(-maxMultipleSigma, Math.Min(maxMultipleSigma, epsilonDamp));
            //we need to clamp them in the range

            for (int i = 0; i < numPoints; i++)
            {
                // Calculate sigma_mod[i] first
                sigmaModOut[i] = Math.Exp(-4.23) + Math.Sqrt(0.25 / Math.Exp(3.62) - Math.Pow(modulusIn[i] - 0.5, 2) / Math.Exp(3.62));

                // Calculate mod_out[i] with range and clamping
                double variationMod = modulusIn[i] + epsilonMod * sigmaModOut[i];
             
                double lowerBoundMod = modulusIn[i] - maxMultipleSigma * sigmaModOut[i];
                double upperBoundMod = modulusIn[i] + maxMultipleSigma * sigmaModOut[i];


                double clampedMod = Math.Max(lowerBoundMod, Math.Min(upperBoundMod, variationMod));
                // Kept within maxMultipleSigma standard deviations of the input and within 0 to 1.
                modulusOut[i] = Math.Max(0, Math.Min(1, clampedMod)); // Clamp between 0 and 1

                // Calculate sigma_damp[i] first
                sigmaDampOut[i] = Math.Exp(-5) + Math.Exp(-0.25) * Math.Sqrt(dampingIn[i]);

                // Calculate damp_out[i] with range and clamping
                double variationDamp = dampingIn[i] + epsilonDamp * sigmaDampOut[i];

                // Same band around the input, and damping is not allowed below 0.
                dampingOut[i] = Math.Max(0, Math.Max(Math.Min(variationDamp, dampingIn[i] + maxMultipleSigma * sigmaDampOut[i]),
                                                     dampingIn[i] - maxMultipleSigma * sigmaDampOut[i]));
            }

            return 0;
        }

        /// <summary>
        /// Box-Muller transform; 1 - NextDouble lies in (0, 1], so Log(u1) stays finite.
        /// </summary>
        private static double GetNormalDistributionRandom(double mean, double stdDev)
        {
            // Generate two uniform random variables in the range (0, 1)
            double u1 = 1.0 - _random.NextDouble();
            double u2 = 1.0 - _random.NextDouble();

            // Apply the Box-Muller transformation to get a normal distribution
            double normalRandom = Math.Sqrt(-2.0 * Math.Log(u1)) * Math.Sin(2.0 * Math.PI * u2);

            // Shift and scale to the desired mean and standard deviation
            return mean + stdDev * normalRandom;
        }
    }
}
