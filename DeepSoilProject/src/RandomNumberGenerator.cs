using System;

using System;

namespace DeepSoilProject
{
    /// <summary>
    /// Wraps System.Random behind IRandomNumberGenerator so callers can fix the seed for repeatable
    /// runs.
    /// </summary>
    public class RandomNumberGenerator: IRandomNumberGenerator

    {
        private Random random;
 
        /// <summary>
        /// A random number source, seeded when a seed is given
        /// </summary>
        /// <param name="seed">Seed; int.MaxValue means no fixed seed</param>
        public RandomNumberGenerator(int seed= int.MaxValue) 
        {

            if (int.MaxValue != seed)
            {
                random = new Random(seed);
            }
            else
            {
                random = new Random();
            }
        }

        /// <summary>
        /// Box-Muller transform; u1 comes straight from NextDouble, which can return exactly 0, so
        /// Math.Log(u1) can be negative infinity.
        /// </summary>
        public double GetNormalRandomNumber(double mean, double stdv)
        {
            double u1 = random.NextDouble();   //these are uniform(0,1) random doubles
            double u2 = random.NextDouble();
            double randStdNormal = Math.Sqrt(-2.0 * Math.Log(u1)) * Math.Cos(2.0 * Math.PI * u2); //random normal(0,1)
            return mean + randStdNormal * stdv; //random normal(mean,stdDev^2)
        }

        /// <summary>
        /// Passes through the underlying uniform draw in [0, 1).
        /// </summary>
        public double NextDouble()
        {
            return random.NextDouble();
        }
    }

}
