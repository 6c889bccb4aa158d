using System;
using System.Collections.Generic;

namespace DeepSoilProject
{
    /// <summary>
    /// Toro-style random layer thickness and velocity profiles.
    /// </summary>
    public static class DSRand
    {

        /// <summary>
        /// Cap on rejection sampling; after this many tries the last draw is clamped into range
        /// instead.
        /// </summary>
        const int MAX_LOOP = 100000;

        /// <summary>
        /// Standard normal variate by the Box-Muller transform.
        /// </summary>
        private static double NextStandardNormal(Random r)
        {
            return Math.Sqrt(-2.0 * Math.Log(1.0 - r.NextDouble())) * Math.Cos(2.0 * Math.PI * r.NextDouble());
        }

        /// <summary>
        /// Take a depth and the parameters for the Toro (1995) exponential thickness model, and create a
        /// sequence of randomized thicknesses to fill that depth.
        ///
        /// The user can use whatever units these depths and thicknesses are in - a common one is feet
        /// </summary>
        /// <param name="ht"> the total depth to fill</param>
        /// <param name="C1"> Exponential model parameter </param>
        /// <param name="C2"> Exponential model parameter </param>
        /// <param name="C3"> Exponential model parameter </param>
        /// <param name="min_thickness"> Minimum thickness allowed for a generated layer </param>
        /// <param name="max_thickness"> Maximum thickness allowed for a generated layer </param>
        /// <param name="randomized_layer_thickness"> OUTPUT randomized thicknesses </param>
        /// <param name="rng"> Random number generator interface </param>
        /// <returns> Number of layers </returns>
        /// <exception cref="ArgumentException"> Thrown when parameters are out of expected ranges </exception>
        public static int Toro_Thickness_Randomization(double ht, double C1, double C2, double C3, double min_thickness, double max_thickness, out IList<double> randomized_layer_thickness, IRandomNumberGenerator rng)
        {
            // Validate input parameters
            if (ht <= 0)
                throw new ArgumentException("Height must be greater than 0", nameof(ht));
           

            // Equal limits are allowed, which always gives layers of exactly that thickness.
            if (min_thickness > max_thickness)
                throw new ArgumentException("Minimum thickness must be less than or equal to maximum thickness", nameof(min_thickness));

            double cdf, new_cdf, thickness, sum_of_all_thicknesses;
           
            var layerThicknesses = new List<double>();
            var loop_counter = 0;
            do
            {
                // Unit exponential variate; 1 - NextDouble lies in (0, 1], so the log is finite.
                cdf = -Math.Log(1.0 - rng.NextDouble());
                // Inverts the cumulative depth-dependent rate for the depth of the first boundary,
                // measured from the surface, when C2 + 1 is nonzero.
                thickness = Math.Pow((C2 * cdf) / C3 + cdf / C3 + Math.Pow(C1, (C2 + 1.0)), 1.0 / (C2 + 1.0)) - C1;
                loop_counter++;

            } while (loop_counter < MAX_LOOP && (thickness > max_thickness || thickness < min_thickness));

            layerThicknesses.Add(Math.Min(max_thickness, Math.Max(min_thickness,thickness)));

            var num_layers = 1;

            // A first layer deeper than ht is cut to ht, giving a single layer.
            if (layerThicknesses[0] > ht)
            {                
                layerThicknesses[0] = ht;

            }
            else
            {
                sum_of_all_thicknesses = layerThicknesses[num_layers - 1];
                while (sum_of_all_thicknesses < ht)
                {
                    loop_counter = 0;
                    do
                    {
                        new_cdf = -Math.Log(1.0 - rng.NextDouble());
                        // The draw uses the accumulated cdf, so each boundary depth comes from the
                        // running total; the thickness is the increment from the previous boundary.
                        thickness = Math.Pow((C2 * (new_cdf + cdf)) / C3 + (new_cdf + cdf) / C3 + Math.Pow(C1, (C2 + 1.0)), 1.0 / (C2 + 1.0)) - Math.Pow((C2 * cdf) / C3 + cdf / C3 + Math.Pow(C1, (C2 + 1.0)), 1.0 / (C2 + 1.0));

                        loop_counter++;

                    } while (loop_counter < MAX_LOOP && (thickness < min_thickness || thickness > max_thickness));

                    // Accumulated only after a draw is accepted, so rejected draws do not shift
                    // later boundaries.
                    cdf += new_cdf;

                    var lay_thick = Math.Min(max_thickness, Math.Max(min_thickness, thickness));

                    // The last layer is trimmed so the thicknesses always add up to ht exactly.
                    if (sum_of_all_thicknesses + lay_thick > ht)
                    {
                        layerThicknesses.Add(ht - sum_of_all_thicknesses);
                        num_layers++;
                        break;
                    }
                    else
                    {
                        layerThicknesses.Add(lay_thick);
                        sum_of_all_thicknesses += lay_thick;
                        num_layers++;
                    }

                }
            }

            

            randomized_layer_thickness = layerThicknesses;

            return num_layers;
        }

        /// <summary>
        /// Take the velocity data and parameters for the Toro (1995) velocity randomization, and generate a randomized
        /// velocity profile
        /// </summary>
        /// <param name="sigma"> Standard deviation of in situ soil shear wave velocity (fraction) </param>
        /// <param name="rho0">  Correlation at zero depth between measured layer Vs values of adjacent sampling depths </param>
        /// <param name="Delta"> Thickness over which adjacent layers are correlated </param>
        /// <param name="rho200"> Correlation value at a depth of 200 </param>
        /// <param name="h0"> Intercept of the correlation </param>
        /// <param name="b"> Slope of the correlation </param>
        /// <param name="depth_in"> An array of the original velocity profile depths </param>
        /// <param name="velocity_in"> An array of the original velocity profile velocities </param>
        /// <param name="num_in"> The number of elements in depth_in and velocity_in </param>
        /// <param name="depth_for_output"> An array of depths to generate the randomized velocity profile at, must have size num_points_for_output </param>
        /// <param name="num_points_for_output"> size of depth_for_output and randomized_velocity_out </param>
        /// <param name="randomized_velocity_out"> OUTPUT randomized velocities, of size num_points_for_output </param>
        /// <returns> 0 </returns>
        /// <exception cref="ArgumentNullException"> Thrown when input arrays are null </exception>
        /// <exception cref="ArgumentException"> Thrown when array dimensions don't match counts </exception>
        public static int Toro_Velocity_Randomization(double sigma, double rho0, double Delta, double rho200, double h0, double b,IList<double> depth_in, IList<double> velocity_in,int num_in, IList<double> depth_for_output, int num_points_for_output,out IList<double> randomized_velocity_out)
        {
            if (depth_in == null || velocity_in == null || depth_for_output == null)
                throw new ArgumentNullException("Input arrays cannot be null");

            if (depth_in.Count != num_in || velocity_in.Count != num_in)
                throw new ArgumentException("Input array sizes must match num_in");

            if (depth_for_output.Count != num_points_for_output)
                throw new ArgumentException("depth_for_output size must match num_points_for_output");

            var res = new List<double>(num_points_for_output);           

            // Unseeded, so every call gives a different profile and cannot be reproduced.
            var rx_ = new Random();

            double x;
            // The standard variate is standard normal, so sigma is its spread in log velocity.
            x = NextStandardNormal(rx_);                 
            var velocity = velocity_in[0];

            var k1 = 0;
            // Linear interpolation of the input profile at the first output depth; depth_in must
            // be ascending. If that depth is past every input depth, velocity stays
            // velocity_in[0].
            for (var i = 0; i < num_in; i++)
            {
                if (depth_for_output[0] < depth_in[i])
                {
                    if (i == 0)
                        velocity = velocity_in[0];
                    else
                    {
                        velocity = (depth_for_output[0] - depth_in[i - 1]) / (depth_in[i] - depth_in[i - 1]) * (velocity_in[i] - velocity_in[i - 1]) + velocity_in[i - 1];
                    }

                    k1 = i;
                    break;
                }

            }

            // Lognormal perturbation: ln V = ln Vmedian + x*sigma. Velocity must be positive for
            // Math.Log.
            res.Add(Math.Exp(x * sigma + Math.Log(velocity)));

            for (var j = 1; j < num_points_for_output; j++)
            {
                // When an input velocity repeats and the next output depth repeats, the previous
                // value is copied and no new random draw is made.
                if (j < num_in && velocity_in[j] == velocity_in[j - 1] && j < num_points_for_output - 1 &&
                    depth_for_output[j] == depth_for_output[j + 1])
                {
                    res.Add(res[j-1]);
                    k1++;
                }
                else
                {
                    var rho_depth = rho200;
                    // Depth correlation grows as a power of depth up to 200 and stays at rho200
                    // beyond it.
                    if (0.5 * (depth_for_output[j - 1] + depth_for_output[j]) < 200.0)
                    {
                        rho_depth = rho_depth * Math.Pow((0.5 * (depth_for_output[j - 1] + depth_for_output[j]) + h0) / (200 + h0), b);
                    }

                    // Thickness correlation decays with spacing: a spacing equal to Delta gives
                    // rho0/e.
                    var rho = rho0 * Math.Exp(-(depth_for_output[j] - depth_for_output[j - 1]) / Delta);
                    // Blend of depth and thickness correlations; it must lie in [-1, 1] or the
                    // square root is NaN.
                    var unibnd = (1.0 - rho_depth) * rho + rho_depth;

                    // AR(1) step that keeps unit variance while carrying the correlation
                    // from the point above.
                    x = unibnd * x + Math.Sqrt(1.0 - Math.Pow(unibnd, 2.0)) * NextStandardNormal(rx_);

                    // k1 only moves forward, so output depths must be non-decreasing for the
                    // search to find the right interval.
                    velocity = velocity_in[Math.Min(k1, num_in - 1)];
                    for (var i = k1; i < num_in; i++)
                    {

                        if (depth_for_output[j] < depth_in[i])
                        {
                            if (i == 0)
                                velocity = velocity_in[0];
                            else
                            {
                                velocity = (depth_for_output[j] - depth_in[i - 1]) / (depth_in[i] - depth_in[i - 1]) * (velocity_in[i] - velocity_in[i - 1]) + velocity_in[i - 1];
                            }

                            break;
                        }
                        else
                        {
                            k1++;
                        }

                    }

                    res.Add( Math.Exp(x * sigma + Math.Log(velocity)));
                }
            }

            randomized_velocity_out = res;

            return 0;

           
        }
    }
}
