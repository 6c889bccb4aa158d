/*
 * Fits a four-parameter curve (theta1, theta2, theta3, theta5) to measured modulus-reduction
 * points. When reduction_factor_type is positive it also fits damping parameters p1, p2 and p3,
 * and it writes the fitted curves, sampled at fixed strains, together with the parameters into a
 * 51-entry output list. fit_GQ runs in stages: a coarse parallel grid over the thetas, a fine grid
 * around the coarse best, then a coarse and a fine grid over the p values, and finally an
 * evaluation at 66 export strains. All search stages share one ThreadLocal<gq_fit_data>; each
 * worker thread keeps its own best candidate there, and the method merges them after each
 * Parallel.For returns, so the stores need no locks. Strain_in is expected in ascending order,
 * because the range filters stop at the first point beyond their upper limit.
 */
#nullable enable

using DeepSoilProject.Helpers;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data.SqlTypes;
using System.Linq;
using System.Threading;

namespace DeepSoilProject
{
    /// <summary>
    /// Holds only the fitting routine and its fixed search grids; no state survives between calls.
    /// </summary>
    public static class DSCurveGQ
    {
        /// <summary>
        /// Output layout: 0-12 are export strains, 13-25 modulus, 26-38 damping, 39-49 scalars and
        /// fitted parameters, and 50 is a status entry that holds 0 or the first export strain
        /// where the curve value exceeded 1.
        /// </summary>
        public const int GQ_OUTPUT_SIZE = 51;
        /// <summary>
        /// Used in three roles: it scales ref_strain, it turns progress into a 0-100 value, and it
        /// turns damping fractions into the units of Damping_in.
        /// </summary>
        private const double SCALE_FACTOR = 100;

        /// <summary>
        /// Fixed bounds and step sizes for the coarse grids; the fine grids reuse each step,
        /// searching plus or minus one step at a tenth of it.
        /// </summary>
        private class parameters
        {
            /// <summary>
            /// theta1 is swept from -9.9 in inc() steps, with the count derived from this span.
            /// </summary>
            public static double min_theta1() { return -9.9; }
            public static double max_theta1() { return 0.9; }
            /// <summary>
            /// theta2 has no fixed upper bound here; each candidate caps it at 1 - theta1 inside
            /// the coarse loop.
            /// </summary>
            public static double min_theta2() { return -29.9; }

            public static double min_theta3() { return 0.1; }
            public static double max_theta3() { return 9.9; }

            /// <summary>
            /// theta5 is swept from 0.1 to 0.9; accumulated floating steps decide whether the last
            /// value is reached.
            /// </summary>
            public static double min_theta5() { return 0.1; }
            public static double max_theta5() { return 0.9; }

            /// <summary>
            /// Coarse step shared by theta1, theta2 and theta5; the fine search uses a tenth of it
            /// (0.01).
            /// </summary>
            public static double inc() { return 0.1; }

            /// <summary>
            /// p1 is swept from 0.1 in 0.045 steps; the fine search uses plus or minus 0.045 in
            /// 0.0045 steps.
            /// </summary>
            public static double min_p1() { return 0.1; }
            public static double max_p1() { return 1.0; }
            public static double p1_inc() { return 0.045; }

            /// <summary>
            /// p2 is swept from 0.05 to 1.0 in 0.05 steps; the fine search uses 0.005 steps.
            /// </summary>
            public static double min_p2() { return 0.05; }
            public static double max_p2() { return 1.0; }
            public static double p2_inc() { return 0.05; }

            /// <summary>
            /// p3 is used only when reduction_factor_type is not 1; coarse steps are 0.5 and fine
            /// steps 0.05.
            /// </summary>
            public static double min_p3() { return 0.5; }
            public static double max_p3() { return 50.0; }
            public static double p3_inc() { return 0.5; }

        }

        /// <summary>
        /// Best candidate found by one worker thread. The theta fields are written in the modulus
        /// stages and the p fields in the damping stages, and total_error is the ranking key in
        /// both.
        /// </summary>
        private class gq_fit_data
        {
            public double theta1;
            public double theta2;
            public double theta3;
            public double theta5;

            public double p1;
            public double p2;
            public double p3;

            /// <summary>
            /// False until the thread stores its first accepted candidate; the merge loops skip
            /// objects that are still unset, so threads that rejected everything add nothing.
            /// </summary>
            public bool has_been_set;

            /// <summary>
            /// Root of the summed squared residuals of the stored candidate; it starts at infinity
            /// so any finite error replaces it.
            /// </summary>
            public double total_error = double.PositiveInfinity;
        }

        /// <summary>
        /// Returns 0 on success and -1 when no coarse theta candidate passes the checks or when an
        /// export strain makes the curve value exceed 1. enable_parallel caps the worker count, and
        /// isCancelled is polled at the start of each theta iteration.
        /// </summary>
        public static int fit_GQ(int num_points,
            double[] Strain_in, double[] G_in, double[] Damping_in,
            short reduction_factor_type,
            double Gmax, double Tmax,
            double const_theta3,
            double modulus_fit_min, double modulus_fit_max,
            double min_strength_fit,
            double damping_fit_min, double damping_fit_max,
            out IList<double> output,
            int enable_parallel = 10,
            Action<int>? reportProgress = null, 
            Func<bool>? isCancelled = null)
        {
            // Prefilled with 51 zeros so indexed writes work, including the early-failure write to
            // output[50].
            output = new List<double>(new double[GQ_OUTPUT_SIZE]);

            // Capacity covers the later five-per-point dense grid, and is at least 66, the number
            // of export strains.
            List<double> strain = new List<double>(Math.Max(66, num_points * 5));
            
            // Maps each kept strain back to its index in G_in, so the residuals compare against
            // the right measurement after points outside the fit range are dropped.
            List<int> G_in_indicies = new List<int>();

            // Normalising divisor: with Tmax = 100 and Gmax = 100000 it is 0.001 * 100 = 0.1, so a
            // Strain_in of 0.05 becomes x = 0.5 in the curve.
            double ref_strain = (Tmax / Gmax) * SCALE_FACTOR;

            //Compute modulus reduction curve using nested for statements that iterate through theta1, theta2, and theta3 (also does theta5 if constant theta3 isnt given)

            //Treat missing strain limits as unbounded
            if (double.IsNaN(modulus_fit_min))
            {
                // Infinite limits let every point pass the comparisons below, so a NaN limit never
                // filters anything out.
                modulus_fit_min = double.NegativeInfinity;
            }
            if (double.IsNaN(modulus_fit_max))
            {
                modulus_fit_max = double.PositiveInfinity;
            }

            // The fit limits are compared against raw Strain_in values; the break assumes
            // ascending strains, so the first point above the maximum ends the scan.
            for (int i = 0; i < num_points; i++)
            {
                if (Strain_in[i] >= modulus_fit_min)
                {
                    if (Strain_in[i] <= modulus_fit_max)
                    {
                        strain.Add(Strain_in[i] / ref_strain);
                        G_in_indicies.Add(i);
                    } else
                    {
                        break;
                    }
                }
            }

            //Coarse Grid Search
            double fit_1_theta1 = 0.0;
            double theta1 = 0.0;

            double fit_1_theta2 = 0.0;
            double theta2 = 0.0;

            double fit_1_theta3 = 0.0;
            double theta3 = 0.0;

            double fit_1_theta5 = 0.0;
            double theta5 = 0.0;

            
            // Replaced by the coarse best before the fine search reads it; in both stages the NaN
            // test on const_theta3 decides whether theta3 is searched.
            fit_1_theta3 = const_theta3;

            // trackAllValues lets the merge loops read every thread's candidate through Values
            // after the parallel loop has finished.
            var fitting_values = new ThreadLocal<gq_fit_data>(() => new gq_fit_data(), trackAllValues: true);

            // The 10.8-wide theta1 span divided by the 0.1 step, less one and truncated, gives
            // about 107 iterations, so theta1 reaches roughly 0.7 rather than max_theta1.
            int numIterations = (int)((parameters.max_theta1() - parameters.min_theta1()) / parameters.inc() - 1);

            int totalMainSteps = numIterations;
            int mainCompleted = 0;

            // Each iteration fixes one theta1 and runs the theta2, theta3 and theta5 sweeps
            // serially, so the parallel work is split only along theta1.
            System.Threading.Tasks.Parallel.For(0, numIterations, new System.Threading.Tasks.ParallelOptions { MaxDegreeOfParallelism = enable_parallel }, (i, state) =>
            {
                if (isCancelled?.Invoke() == true)
                {
                    // Stop prevents further iterations from starting, but the method then
                    // continues and merges whatever candidates were already stored.
                    state.Stop();
                    return; 
                }
                // Completion counter shared across threads: with 107 steps, the 54th finished one
                // reports (int)(5400 / 107) = 50.
                int stepDone = Interlocked.Increment(ref mainCompleted);
                int total = (int)((stepDone * SCALE_FACTOR) / totalMainSteps);

                reportProgress?.Invoke(total);

                // Computed from the index instead of accumulated, so each parallel iteration gets
                // its theta1 independently.
                double theta1 = parameters.min_theta1() + i * parameters.inc();

                //modulus never dips below min value
                double max_theta2 = 1.0 - theta1;

                // As x grows, the curve value tends to theta1 + theta2, so capping theta2 at 1 -
                // theta1 keeps that limit at or below 1.
                for (double theta2 = parameters.min_theta2(); theta2 <= max_theta2; theta2 += parameters.inc())
                {
                    if (double.IsNaN(const_theta3))
                    {
                        // theta3 is searched on a log scale from 10^-3 to about 10^1 in 0.2 steps
                        // of the exponent, about 21 values.
                        for (double theta3_pow = -3.0; theta3_pow < 1.1; theta3_pow += 0.2)
                        {
                            double theta3 = Math.Pow(10, theta3_pow);

                            for (double theta5 = parameters.min_theta5(); theta5 <= parameters.max_theta5(); theta5 += parameters.inc())
                            {
                               
                                //reset has_modulus_hit_zero boolean and sum_of_squares
                                bool has_modulus_hit_zero = false;
                                //fit = Sum[ (G_in(i) - Gred(i)) ^ 2, {i, 1, num_points}]
                                double sum_of_squares = 0.0;

                                //compute modulus at every strain value
                                for (int j = 0; j < strain.Count; j++)
                                {
                                    // Curve value at normalised strain x: it equals theta1 at x =
                                    // 0 and theta1 + theta2 / 2 at x = theta3; theta5 sets how
                                    // sharply it moves between them.
                                    double modulus = theta1 + theta2 * Math.Pow(strain[j], theta5) / (Math.Pow(theta3, theta5) + Math.Pow(strain[j], theta5));

                                    // Any value above 1 rejects the whole candidate: (1 + x)^2 -
                                    // 4mx can go negative when m > 1 (for x = 1 and m = 1.1 it is
                                    // -0.4), which would make the square root NaN.
                                    if (modulus > 1.0)
                                    {
                                        has_modulus_hit_zero = true;
                                        break;
                                    } else
                                    {
                                        double G_norm_calc;

                                        if (modulus != 0)
                                        {
                                            // Smaller root of a quadratic in the normalised
                                            // modulus: with x = 1 and m = 0.5 it gives (2 -
                                            // sqrt(2)) ≈ 0.586.
                                            G_norm_calc = (1.0 / strain[j]) * (0.5 / modulus) * (1 + strain[j] - Math.Sqrt(Math.Pow(1 + strain[j], 2) - 4 * modulus * strain[j]));
                                        } else
                                        {
                                            // Limit of the formula above as m tends to 0; the
                                            // formula itself would give 0/0. At x = 1 it gives
                                            // 0.5.
                                            G_norm_calc = 1.0 / (1.0 + strain[j]);
                                        }

                                        // The residual uses the original index, because strain
                                        // holds only the points kept by the range filter.
                                        sum_of_squares += Math.Pow(G_in[G_in_indicies[j]] - G_norm_calc, 2);
                                    }
                                }

                                // A candidate rejected on any strain contributes no error at all,
                                // instead of a partial sum.
                                if (has_modulus_hit_zero)
                                    continue;

                                //Test if strength changes more than 10% at 0.01% strain, if it does, discard the value of Theta2
                                double small_strain = 10.0 / ref_strain;
                                // Raw strain 10 normalised. After this division the 0.1 factor
                                // below equals 10 / SCALE_FACTOR, so modulus times Gmax times 0.1
                                // is compared with a fraction of Tmax.
                                double modulusSmallStrain = theta1 + theta2 * Math.Pow(small_strain, theta5) / (Math.Pow(theta3, theta5) + Math.Pow(small_strain, theta5));

                                double G_norm_calc_small_strain;

                                if (modulusSmallStrain != 0)
                                {
                                    G_norm_calc_small_strain = (1.0 / small_strain) * (0.5 / modulusSmallStrain) * (1 + small_strain - Math.Sqrt(Math.Pow(1 + small_strain, 2) - 4 * modulusSmallStrain * small_strain));
                                }
                                else
                                {
                                    G_norm_calc_small_strain = 1.0 / (1.0 + small_strain);
                                }

                                // The candidate is dropped when that product falls below
                                // min_strength_fit * Tmax; a min_strength_fit of 0 or less lets
                                // every non-negative value pass.
                                if (G_norm_calc_small_strain * Gmax * 0.1 < min_strength_fit * Tmax)
                                    continue;

                                // The ranking uses the root of the sum, not a mean, so the same
                                // count of kept points makes errors comparable across candidates.
                                sum_of_squares = Math.Sqrt(sum_of_squares);

                                // Value is this thread's own object, so the compare-and-replace
                                // needs no lock. Ties keep the earlier candidate because the test
                                // is strictly less-than.
                                var obj = fitting_values.Value;
                                if (obj != null)
                                {
                                    if (!obj.has_been_set || sum_of_squares < obj.total_error)
                                    {
                                        obj.total_error = sum_of_squares;
                                        obj.theta1 = theta1;
                                        obj.theta2 = theta2;
                                        obj.theta3 = theta3;
                                        obj.theta5 = theta5;
                                        obj.has_been_set = true;
                                    }
                                }


                            }
                        }
                    }
                    else
                    {
                        // Same evaluation as the searched-theta3 branch above, with theta3 fixed
                        // and only theta5 swept for each theta2.
                        double theta3 = const_theta3;

                        for (double theta5 = parameters.min_theta5(); theta5 <= parameters.max_theta5(); theta5 += parameters.inc())
                        {
                            bool has_modulus_hit_zero = false;

                            double sum_of_squares = 0.0;

                            for(int j = 0; j < strain.Count; j++)
                            {
                                // Identical rejection, residual and small-strain rules to the
                                // other branch apply from here on.
                                double modulus = theta1 + theta2 * Math.Pow(strain[j], theta5) / (Math.Pow(theta3, theta5) + Math.Pow(strain[j], theta5));

                                if (modulus > 1.0)
                                {
                                    has_modulus_hit_zero = true;
                                    break;
                                }
                                else
                                {
                                    double G_norm_calc;

                                    if (modulus != 0)
                                    {
                                        G_norm_calc = (1.0 / strain[j]) * (0.5 / modulus) * (1 + strain[j] - Math.Sqrt(Math.Pow(1 + strain[j], 2) - 4 * modulus * strain[j]));
                                    }
                                    else
                                    {
                                        G_norm_calc =  1.0 / (1.0 + strain[j]);
                                    }

                                    sum_of_squares += Math.Pow(G_in[G_in_indicies[j]] - G_norm_calc, 2);
                                }
                            }

                            if (has_modulus_hit_zero)
                                continue;

                            double small_strain = 10.0 / ref_strain;
                            double modulusSmallStrain = theta1 + theta2 * Math.Pow(small_strain, theta5) / (Math.Pow(theta3, theta5) + Math.Pow(small_strain, theta5));

                            double G_norm_calc_small_strain;

                            if (modulusSmallStrain != 0)
                            {
                                G_norm_calc_small_strain =  (1.0 / small_strain) * (0.5 / modulusSmallStrain) * (1 + small_strain - Math.Sqrt(Math.Pow(1 + small_strain, 2) - 4 * modulusSmallStrain * small_strain));
                            }
                            else
                            {
                                G_norm_calc_small_strain = 1.0 / (1.0 + small_strain);
                            }

                            if (G_norm_calc_small_strain * Gmax * 0.1 < min_strength_fit * Tmax)
                                continue;

                            sum_of_squares = Math.Sqrt(sum_of_squares);

                            var obj = fitting_values.Value;
                            if (obj != null)
                            {
                                if (!obj.has_been_set || sum_of_squares < obj.total_error)
                                {
                                    obj.total_error = sum_of_squares;
                                    obj.theta1 = theta1;
                                    obj.theta2 = theta2;
                                    obj.theta3 = theta3;
                                    obj.theta5 = theta5;
                                    obj.has_been_set = true;
                                }
                            }
                        }
                    }
                }

            });

            // Merges the per-thread bests. globalBestError is carried into the fine-stage merge,
            // so fine candidates must beat the coarse best to replace it.
            bool foundBest = false;
            double globalBestError = double.PositiveInfinity;
            double globalTheta1 = 0.0;
            double globalTheta2 = 0.0;
            double globalTheta3 = 0.0;
            double globalTheta5 = 0.0;

            // Values returns one object per thread that touched Value, each holding that thread's
            // best candidate.
            foreach (var objValues in fitting_values.Values)
            {
                if (objValues.has_been_set && objValues.total_error < globalBestError)
                {
                    globalBestError = objValues.total_error;
                    globalTheta1 = objValues.theta1;
                    globalTheta2 = objValues.theta2;
                    globalTheta3 = objValues.theta3;
                    globalTheta5 = objValues.theta5;
                    foundBest = true;
                }
            }

            // No thread stored a candidate, either because all were rejected or because the search
            // was cancelled before any was accepted; the status entry is set to -1 alongside the
            // return value.
            if (!foundBest)
            {
                output[50] = -1;
                return -1;
            }

            // These centre the fine grid; the thread-local objects are not reset, so their coarse
            // bests also stay in play during the fine stage.
            fit_1_theta1 = globalTheta1;
            fit_1_theta2 = globalTheta2;
            fit_1_theta3 = globalTheta3;
            fit_1_theta5 = globalTheta5;
            

            //Fine Grid Search
            theta1 = fit_1_theta1;
            // Fallback result: these stay the coarse values unless the fine merge finds a lower
            // error.
            theta2 = fit_1_theta2;
            theta3 = fit_1_theta3;
            theta5 = fit_1_theta5;

            
            
            // Progress restarts at 0 for this stage: with 21 steps, the 7th finished one reports
            // (int)(700 / 21) = 33.
            int totalFineSteps = 21; // Fine parallel loop iterates 0 to 20
            int fineCompleted = 0;

            // Index 0 to 20 maps theta1 to the coarse best minus 0.1 through plus 0.1 in 0.01
            // steps.
            System.Threading.Tasks.Parallel.For(0, 21, new System.Threading.Tasks.ParallelOptions { MaxDegreeOfParallelism = enable_parallel }, (i, state) =>
            {
                if (isCancelled?.Invoke() == true)
                {
                    state.Stop();
                    return;
                }
                int stepDone = Interlocked.Increment(ref fineCompleted);
                int total = (int)((stepDone * SCALE_FACTOR) / totalFineSteps);

                reportProgress?.Invoke(total);

                // With a coarse theta1 of -0.5, i = 0 gives -0.6, i = 10 gives -0.5 and i = 20
                // gives -0.4.
                var theta1_cur = fit_1_theta1 - parameters.inc() + i * (parameters.inc() / 10);
                
                // Unlike the coarse loop, theta2 is not capped at 1 - theta1 here; the per-strain
                // check on the curve value still rejects values above 1.
                for (double theta2_cur = fit_1_theta2 - parameters.inc(); theta2_cur <= fit_1_theta2 + parameters.inc(); theta2_cur += parameters.inc() / 10)
                {
                    if (double.IsNaN(const_theta3))
                    {
                        // A window of plus or minus 0.2 in log10(theta3), matching one coarse
                        // exponent step on each side, in 0.01 steps.
                        for (double theta3_pow_cur = Math.Log10(fit_1_theta3) - 0.2; theta3_pow_cur <= Math.Log10(fit_1_theta3) + 0.2; theta3_pow_cur += 0.01)
                        {
                            var theta3_cur = Math.Pow(10, theta3_pow_cur);

                            // theta5 is swept over plus or minus 0.1 in 0.01 steps, so the fine
                            // window can move below min_theta5.
                            for (double theta5_cur = fit_1_theta5 - parameters.inc(); theta5_cur <= fit_1_theta5 + parameters.inc(); theta5_cur += parameters.inc() / 10)
                            {
                                //Calculate fit variable between computed and desired modulus reduction curves
                                //reset has_modulus_hit_zero boolean and sum_of_squares
                                bool has_modulus_hit_zero = false;
                                double sum_of_squares = 0.0;

                                //compute modulus at every strain value
                                for (int j = 0; j < strain.Count; j++)
                                {
                                    // Same curve, rejection and residual rules as the coarse
                                    // stage, applied to the fine candidate.
                                    var modulus = theta1_cur + theta2_cur * Math.Pow(strain[j], theta5_cur) / (Math.Pow(theta3_cur, theta5_cur) + Math.Pow(strain[j], theta5_cur));

                                    if (modulus > 1.0)
                                    {
                                        has_modulus_hit_zero = true;
                                        break;
                                    }
                                    else
                                    {
                                        double G_norm_calc;

                                        if (modulus != 0)
                                        {
                                            G_norm_calc = (1 / strain[j]) * (0.5 / modulus) * (1 + strain[j] - Math.Sqrt(Math.Pow(1 + strain[j], 2) - 4 * modulus * strain[j]));
                                        }
                                        else
                                        {
                                            G_norm_calc = 1.0 / (1.0 + strain[j]);
                                        }

                                        sum_of_squares += Math.Pow(G_in[G_in_indicies[j]] - G_norm_calc, 2);
                                    }
                                }

                                if (has_modulus_hit_zero)
                                    continue;

                                double small_strain = 10.0 / ref_strain;
                                double modulusSmallStrain = theta1_cur + theta2_cur * Math.Pow(small_strain, theta5_cur) / (Math.Pow(theta3_cur, theta5_cur) + Math.Pow(small_strain, theta5_cur));

                                double G_norm_calc_small_strain;

                                if (modulusSmallStrain != 0)
                                {
                                    G_norm_calc_small_strain =  (1 / small_strain) * (0.5 / modulusSmallStrain) * (1 + small_strain - Math.Sqrt(Math.Pow(1 + small_strain, 2) - 4 * modulusSmallStrain * small_strain));
                                }
                                else
                                {
                                    G_norm_calc_small_strain = 1.0 / (1.0 + small_strain);
                                }

                                if (G_norm_calc_small_strain * Gmax * 0.1 < min_strength_fit * Tmax)
                                    continue;

                                sum_of_squares = Math.Sqrt(sum_of_squares);

                                // Replaces this thread's entry only if the error is below the best
                                // it already holds, whether that came from the coarse or the fine
                                // stage.
                                var obj = fitting_values.Value;
                                if (obj != null)
                                {
                                    if (!obj.has_been_set || sum_of_squares < obj.total_error)
                                    {
                                        obj.total_error = sum_of_squares;
                                        obj.theta1 = theta1_cur;
                                        obj.theta2 = theta2_cur;
                                        obj.theta3 = theta3_cur;
                                        obj.theta5 = theta5_cur;
                                        obj.has_been_set = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // theta3 stays fixed at the constant, so the fine grid covers theta1,
                        // theta2 and theta5 only.
                        double theta3_cur = const_theta3;

                        for (double theta5_cur = fit_1_theta5 - parameters.inc(); theta5_cur <= fit_1_theta5 + parameters.inc(); theta5_cur += parameters.inc() / 10)
                        {
                            //Calculate fit variable between computed and desired modulus reduction curves
                            //reset has_modulus_hit_zero boolean and sum_of_squares
                            bool has_modulus_hit_zero = false;
                            double sum_of_squares = 0.0;

                            //compute modulus at every strain value
                            for (int j = 0; j < strain.Count; j++)
                            {
                                var modulus = theta1_cur + theta2_cur * Math.Pow(strain[j], theta5_cur) / (Math.Pow(theta3_cur, theta5_cur) + Math.Pow(strain[j], theta5_cur));

                                if (modulus > 1.0)
                                {
                                    has_modulus_hit_zero = true;
                                    break;
                                }
                                else
                                {
                                    double G_norm_calc;

                                    if (modulus != 0)
                                    {
                                        G_norm_calc = (1 / strain[j]) * (0.5 / modulus) * (1 + strain[j] - Math.Sqrt(Math.Pow(1 + strain[j], 2) - 4 * modulus * strain[j]));
                                    }
                                    else
                                    {
                                        G_norm_calc = 1.0 / (1.0 + strain[j]);
                                    }

                                    sum_of_squares += Math.Pow(G_in[G_in_indicies[j]] - G_norm_calc, 2);
                                }
                            }

                            if (has_modulus_hit_zero)
                                continue;

                            double small_strain = 10.0 / ref_strain;
                            double modulusSmallStrain = theta1_cur + theta2_cur * Math.Pow(small_strain, theta5_cur) / (Math.Pow(theta3_cur, theta5_cur) + Math.Pow(small_strain, theta5_cur));

                            double G_norm_calc_small_strain;

                            if (modulusSmallStrain != 0)
                            {
                                G_norm_calc_small_strain =  (1 / small_strain) * (0.5 / modulusSmallStrain) * (1 + small_strain - Math.Sqrt(Math.Pow(1 + small_strain, 2) - 4 * modulusSmallStrain * small_strain));
                            }
                            else
                            {
                                G_norm_calc_small_strain = 1.0 / (1.0 + small_strain);
                            }

                            if (G_norm_calc_small_strain * Gmax * 0.1 < min_strength_fit * Tmax)
                                continue;

                            sum_of_squares = Math.Sqrt(sum_of_squares);

                            var obj = fitting_values.Value;
                            if (obj != null)
                            {
                                if (!obj.has_been_set || sum_of_squares < obj.total_error)
                                {
                                    obj.total_error = sum_of_squares;
                                    obj.theta1 = theta1_cur;
                                    obj.theta2 = theta2_cur;
                                    obj.theta3 = theta3_cur;
                                    obj.theta5 = theta5_cur;
                                    obj.has_been_set = true;
                                }
                            }
                        }
                    }
                }
            });

            //Select values of theta1, theta2, theta3, and theta5 that have the lowest average error across lower strain range
            foreach (var obj in fitting_values.Values)
            {
                // Final theta choice. Every set object is then cleared so the damping stages that
                // reuse the same thread-local objects start without theta-stage errors.
                if (obj.has_been_set)
                {
                    if (obj.total_error < globalBestError)
                    {
                        globalBestError = obj.total_error;
                        theta1 = obj.theta1;
                        theta2 = obj.theta2;
                        theta3 = obj.theta3;
                        theta5 = obj.theta5;
                    }
                    // Clearing has_been_set and total_error is what lets a damping error be stored
                    // even when it is larger than the theta error the object held.
                    obj.has_been_set = false;
                    obj.total_error = double.PositiveInfinity;
                }
            }

            // The first input point is split into fifths starting from zero, so the dense grid
            // begins below Strain_in[0].
            double prev_strain = Strain_in[0] / 5.0;
            // Resized to five entries per input point; every index is then overwritten below, so
            // earlier contents do not matter.
            strain = SoilLayerHelpers.ResizeList(strain, num_points * 5).ToList();

            //Generate Strain Values
            strain[0] = prev_strain / ref_strain;
            // For Strain_in = [0.001, 0.006], the raw grid is 0.0002, 0.0004, 0.0006, 0.0008,
            // 0.001, 0.002, 0.003, 0.004, 0.005, 0.006, each divided by ref_strain.
            strain[1] = 2 * prev_strain / ref_strain;
            strain[2] = 3 * prev_strain / ref_strain;
            strain[3] = 4 * prev_strain / ref_strain;
            strain[4] = Strain_in[0] / ref_strain;

            // Each later input point contributes four evenly spaced interior strains plus itself,
            // so input point j always lands at index 5j + 4.
            for (int j = 1; j < num_points; j++)
            {
                prev_strain = Strain_in[j - 1];
                double increment = (Strain_in[j] - Strain_in[j - 1]) / 5.0;

                strain[5 * j] = (prev_strain + increment) / ref_strain;
                strain[5 * j + 1] = (prev_strain + 2 * increment) / ref_strain;
                strain[5 * j + 2] = (prev_strain + 3 * increment) / ref_strain;
                strain[5 * j + 3] = (prev_strain + 4 * increment) / ref_strain;
                // Because of this placement, the damping fit reads index 5j - 1 for input point j
                // - 1, and index 4 corresponds to Strain_in[0].
                strain[5 * j + 4] = Strain_in[j] / ref_strain;
            }

            // Normalised modulus on the dense grid, built from the final thetas; the damping
            // stages read it but do not change it.
            List<double> modulus = new List<double>(strain.Count);

            //Generate Modulus Values using theta parameters
            for (int j = 0; j < strain.Count; j++)
            {
                // No check for values above 1 is made here; the thetas already passed that check
                // at the measured strains.
                var modulus_cur =  theta1 + theta2 * Math.Pow(strain[j], theta5) / (Math.Pow(theta3, theta5) + Math.Pow(strain[j], theta5));

                if (modulus_cur != 0)
                {
                    modulus.Add( (1.0 / strain[j]) * (0.5 / modulus_cur) * (1 + strain[j] - Math.Sqrt(Math.Pow(1 + strain[j], 2) - 4 * modulus_cur * strain[j])));
                }
                else
                {
                    modulus.Add(1.0 / (1.0 + strain[j]));
                }
            }

            //Fit damping distance
            if (double.IsNaN(damping_fit_min))
            {
                // As with the modulus limits, a NaN limit becomes unbounded, so every measured
                // point takes part in the damping fit.
                damping_fit_min = double.NegativeInfinity;
            }

            if (double.IsNaN(damping_fit_max))
            {
                damping_fit_max = double.PositiveInfinity;
            }


            //Modulus Reduction & Damping Fitting
            double fit_1_p1 = 0.0;
            double p1 = 0.0;

            double fit_1_p2 = 0.0;
            double p2 = 0.0;

            double fit_1_p3 = 0.0;
            double p3 = 0.0;

            List<double> damping = new List<double>(strain.Count);

            for (int i = 0; i < strain.Count; i++)
            {
                damping.Add(0.0);
            }

            // A positive reduction_factor_type fits p values that scale the computed damping. Type
            // 1 uses p1 * G^p2, and any other positive type uses p1 - p2 * (1 - G)^p3.
            if (reduction_factor_type > 0)
            {
                //p1
                int num_variables_p1 = (int)((parameters.max_p1() - parameters.min_p1())/parameters.p1_inc() - 2);

                // About 18 p1 values starting at 0.1, from the 0.9 span over 0.045 less two; no
                // progress reporting or cancellation happens in the damping stages.
                System.Threading.Tasks.Parallel.For(0, num_variables_p1, new System.Threading.Tasks.ParallelOptions { MaxDegreeOfParallelism = enable_parallel }, i =>
                {
                    // Indexed rather than accumulated, so parallel iterations get their p1
                    // independently.
                    double p1_cur = parameters.min_p1() + i * parameters.p1_inc();

                    // Each iteration owns its buffer, because iterations run in parallel and
                    // overwrite every entry for each candidate.
                    List<double> damping = new List<double>(new double[strain.Count]);

                    //p2
                    for (double p2_cur = parameters.min_p2(); p2_cur <= parameters.max_p2(); p2_cur += parameters.p2_inc())
                    {
                        // Type 1 searches p1 and p2 only; the else branch adds the p3 sweep.
                        if (reduction_factor_type == 1)
                        {
                            //Generate Damping values
                            double Sa_prev = Gmax * modulus[0] * strain[0] * ref_strain / SCALE_FACTOR;
                            // Area under the stress-strain curve starts as a triangle from the
                            // origin, so the bracket below is 4/π * 0.5 - 2/π = 0 and damping[0]
                            // starts at 0.
                            double circ_area = Sa_prev / 2 * strain[0] * ref_strain;

                            // At modulus 1 this factor equals p1, and it decreases toward 0 as
                            // modulus falls when p2 is positive.
                            var cur_beta = p1_cur * Math.Pow(modulus[0], p2_cur);
                            damping[0] = cur_beta * SCALE_FACTOR * (4.0 / Math.PI * circ_area / (Sa_prev * strain[0] * ref_strain) - 2.0 / Math.PI);

                            for (int j = 1; j < strain.Count; j++)
                            {
                                // Stress at this point: Gmax times the normalised modulus times
                                // the raw strain (x * ref_strain) divided by SCALE_FACTOR.
                                double G_cur = Gmax * modulus[j] * strain[j] * ref_strain / SCALE_FACTOR;
                                // Trapezoid rule adds the slice between the previous and current
                                // point to the running area under the curve.
                                circ_area += (Sa_prev + G_cur) / 2 * (strain[j] - strain[j - 1]) * ref_strain;
                                cur_beta = p1_cur * Math.Pow(modulus[j], p2_cur);
                                // The bracket is 0 for a straight-line curve and grows as area
                                // falls behind the straight-line value stress*strain/2;
                                // SCALE_FACTOR turns the fraction into the same units as
                                // Damping_in.
                                damping[j] = cur_beta * SCALE_FACTOR * (4.0 / Math.PI * circ_area / (G_cur * strain[j] * ref_strain) - 2.0 / Math.PI);
                                Sa_prev = G_cur;
                            }

                            //compute difference with lowest strain computed damping and desired damping
                            double damping_difference = Damping_in[0] - damping[4];

                            // Shifts the whole curve by one constant so index 4, the dense point
                            // at Strain_in[0], equals Damping_in[0] exactly.
                            for (int j = 0; j < damping.Count; j++)
                            {
                                damping[j] += damping_difference;
                            }

                            // Counts strict local maxima; a plateau of equal values is not
                            // counted.
                            int peaks_count = 0;

                            for (int j = 2; j < damping.Count; j++)
                            {
                                if (damping[j - 2] < damping[j - 1] && damping[j] < damping[j - 1])
                                {
                                    peaks_count++;
                                }
                            }

                            // Candidates with two or more interior peaks are rejected, whatever
                            // their error.
                            if (peaks_count <= 1)
                            {
                                //Compute difference
                                double fit = 0.0;

                                // Only the measured points are scored. j runs from 1 so index 5j -
                                // 1 lands on input point j - 1, and the range test stops at the
                                // first point above the damping maximum.
                                for (int j = 1; j < num_points + 1; j++)
                                {
                                    if (Strain_in[j - 1] >= damping_fit_min)
                                    {
                                        if (Strain_in[j - 1] <= damping_fit_max)
                                        {
                                            fit += Math.Pow(Damping_in[j - 1] - damping[5 * j - 1], 2);
                                        } else
                                        {
                                            break;
                                        }
                                    }
                                }

                                // Stored as the root of the sum, like the theta error, in the same
                                // thread-local object after it was cleared.
                                fit = Math.Sqrt(fit);

                                // Only total_error, p1 and p2 are written, so a type 1 result
                                // leaves p3 at whatever value the object already had.
                                var obj = fitting_values.Value;
                                if (obj != null)
                                {
                                    if (!obj.has_been_set || fit < obj.total_error)
                                    {
                                        obj.total_error = fit;
                                        obj.p1 = p1_cur;
                                        obj.p2 = p2_cur;
                                        obj.has_been_set = true;
                                    }
                                }
                            }
                        }
                        else
                        {

                            //p3
                            for (double p3_cur = parameters.min_p3(); p3_cur <= parameters.max_p3(); p3_cur += parameters.p3_inc())
                            {
                                //Generate Damping values

                                double Sa_prev = Gmax * modulus[0] * strain[0] * ref_strain / SCALE_FACTOR;
                                // Same triangle start and trapezoid accumulation as the type 1
                                // branch; only the scaling factor differs.
                                double circ_area = Sa_prev  /2 * strain[0] * ref_strain;

                                // At modulus 1 this factor equals p1, and at modulus 0 it is p1 -
                                // p2; p3 shapes the move between them.
                                var cur_beta = p1_cur - p2_cur * Math.Pow(1 - modulus[0], p3_cur);
                                damping[0] = cur_beta * SCALE_FACTOR * (4.0 / Math.PI * circ_area / (Sa_prev * strain[0] * ref_strain) - 2.0 / Math.PI); 

                                for (int j = 1; j < strain.Count; j++)
                                {
                                    double G_cur = Gmax * modulus[j] * strain[j] * ref_strain / SCALE_FACTOR;
                                    circ_area += (Sa_prev + G_cur) / 2 * (strain[j] - strain[j - 1]) * ref_strain;
                                    cur_beta = p1_cur - p2_cur * Math.Pow(1 - modulus[j], p3_cur);
                                    damping[j] = cur_beta * SCALE_FACTOR * (4.0 / Math.PI * circ_area / (G_cur * strain[j] * ref_strain) - 2.0 / Math.PI);
                                    Sa_prev = G_cur;
                                }

                                //compute difference with lowest strain computed damping and desired damping
                                double damping_difference = Damping_in[0] - damping[4];

                                // Same constant shift to Damping_in[0] at index 4 as in the type 1
                                // branch.
                                for (int j = 0; j < damping.Count; j++)
                                {
                                    damping[j] += damping_difference;
                                }

                                // Same single-peak rule as above, applied to each p3 candidate.
                                int peaks_count = 0;

                                for (int j = 2; j < damping.Count; j++)
                                {
                                    if (damping[j - 2] < damping[j - 1] && damping[j] < damping[j - 1])
                                    {
                                        peaks_count++;
                                    }
                                }

                                if (peaks_count <= 1)
                                {
                                    //Compute difference
                                    double fit = 0.0;

                                    // Same scoring over the measured points within the damping
                                    // limits.
                                    for (int j = 1; j < num_points + 1; j++)
                                    {
                                        if (Strain_in[j - 1] >= damping_fit_min)
                                        {
                                            if (Strain_in[j - 1] <= damping_fit_max)
                                            {
                                                fit += Math.Pow(Damping_in[j - 1] - damping[5 * j - 1], 2);
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                    }

                                    fit = Math.Sqrt(fit);

                                    // Here p3 is stored as well, since this branch sweeps it.
                                    var obj = fitting_values.Value;
                                    if (obj != null)
                                    {
                                        if (!obj.has_been_set || fit < obj.total_error)
                                        {
                                            obj.total_error = fit;
                                            obj.p1 = p1_cur;
                                            obj.p2 = p2_cur;
                                            obj.p3 = p3_cur;
                                            obj.has_been_set = true;
                                        }
                                    }
                                }
                            }
                        }
                    }

                });

                //Select values of p1, p2, and p3 that have the lowest average error across lower strain range
                globalBestError = double.PositiveInfinity;
                // Merge of the coarse damping bests; if no thread accepted a candidate, fit_1_p1
                // to fit_1_p3 stay 0.0 and the fine grid centres on zero.
                foreach (var obj in fitting_values.Values)
                {
                    if (obj.has_been_set && obj.total_error < globalBestError)
                    {
                        globalBestError = obj.total_error;
                        fit_1_p1 = obj.p1;
                        fit_1_p2 = obj.p2;
                        fit_1_p3 = obj.p3;
                    }
                }

                // Fallback values: these are exported unless the fine merge finds a lower error.
                p1 = fit_1_p1;
                p2 = fit_1_p2;
                p3 = fit_1_p3;

                //Only Do Fine Search If Effective Stress Reduction Beta is Selected
                System.Threading.Tasks.Parallel.For(0, 21, new System.Threading.Tasks.ParallelOptions { MaxDegreeOfParallelism = enable_parallel }, i =>
                {
                    // Index 0 to 20 covers the coarse p1 plus or minus 0.045 in 0.0045 steps.
                    var p1_cur = fit_1_p1 - parameters.p1_inc() + i * (parameters.p1_inc() / 10);

                    // Private buffer again, for the same reason as in the coarse damping loop.
                    List<double> damping = new List<double>(new double[strain.Count]);

                    //p2
                    for (double p2_cur = fit_1_p2 - parameters.p2_inc(); p2_cur <= fit_1_p2 + parameters.p2_inc(); p2_cur += parameters.p2_inc() / 10)
                    {
                        // p2 here spans the coarse best plus or minus 0.05 in 0.005 steps, so it
                        // can reach zero or below.
                        if (reduction_factor_type == 1)
                        {
                            //Generate Damping values
                            double Sa_prev = Gmax * modulus[0] * strain[0] * ref_strain / SCALE_FACTOR;
                            double circ_area = Sa_prev / 2 * strain[0] * ref_strain;

                            var cur_beta = p1_cur * Math.Pow(modulus[0], p2_cur);
                            damping[0] = cur_beta * SCALE_FACTOR * (4.0 / Math.PI * circ_area / (Sa_prev * strain[0] * ref_strain) - 2.0 / Math.PI);


                            for (int j = 1; j < strain.Count; j++)
                            {
                                double G_cur = Gmax * modulus[j] * strain[j] * ref_strain / SCALE_FACTOR;
                                circ_area += (Sa_prev + G_cur) / 2 * (strain[j] - strain[j - 1]) * ref_strain;
                                cur_beta = p1_cur * Math.Pow(modulus[j], p2_cur);
                                damping[j] = cur_beta * SCALE_FACTOR * (4.0 / Math.PI * circ_area / (G_cur * strain[j] * ref_strain) - 2.0 / Math.PI);
                                Sa_prev = G_cur;
                            }

                            //compute difference with lowest strain computed damping and desired damping
                            double damping_difference = Damping_in[0] - damping[4];

                            for (int j = 0; j < damping.Count; j++)
                            {
                                damping[j] += damping_difference;
                            }

                            int peaks_count = 0;

                            for (int j = 2; j < damping.Count; j++)
                            {
                                if (damping[j - 2] < damping[j - 1] && damping[j] < damping[j - 1])
                                {
                                    peaks_count++;
                                }
                            }

                            if (peaks_count <= 1)
                            {
                                //Compute difference
                                double fit = 0.0;

                                for (int j = 1; j < num_points + 1; j++)
                                {
                                    if (Strain_in[j - 1] >= damping_fit_min)
                                    {
                                        if (Strain_in[j - 1] <= damping_fit_max)
                                        {
                                            fit += Math.Pow(Damping_in[j - 1] - damping[5 * j - 1], 2);
                                        }
                                        else
                                        {
                                            break;
                                        }
                                    }
                                }

                                // Same root-sum error and thread-local update as the coarse stage;
                                // objects were not cleared after it, so a coarse best can survive.
                                fit = Math.Sqrt(fit); var obj = fitting_values.Value;

                                if (obj != null)
                                {
                                    if (!obj.has_been_set || fit < obj.total_error)
                                    {
                                        obj.total_error = fit;
                                        obj.p1 = p1_cur;
                                        obj.p2 = p2_cur;
                                        obj.has_been_set = true;
                                    }
                                }
                            }

                        }
                        else
                        {
                            // p3 is searched over the coarse best plus or minus 0.5 in 0.05 steps.
                            for (double p3_cur = fit_1_p3 - parameters.p3_inc(); p3_cur <= fit_1_p3 + parameters.p3_inc(); p3_cur += parameters.p3_inc() / 10)
                            {
                                //Generate Damping values

                                double Sa_prev = Gmax * modulus[0] * strain[0] * ref_strain / SCALE_FACTOR;
                                double circ_area = Sa_prev / 2 * strain[0] * ref_strain;

                                var cur_beta = p1_cur - p2_cur * Math.Pow(1 - modulus[0], p3_cur);
                                damping[0] = cur_beta * SCALE_FACTOR * (4.0 / Math.PI * circ_area / (Sa_prev * strain[0] * ref_strain) - 2.0 / Math.PI);

                                for (int j = 1; j < strain.Count; j++)
                                {
                                    double G_cur = Gmax * modulus[j] * strain[j] * ref_strain / SCALE_FACTOR;
                                    circ_area += (Sa_prev + G_cur) / 2 * (strain[j] - strain[j - 1]) * ref_strain;
                                    cur_beta = p1_cur - p2_cur * Math.Pow(1 - modulus[j], p3_cur);
                                    damping[j] = cur_beta * SCALE_FACTOR * (4.0 / Math.PI * circ_area / (G_cur * strain[j] * ref_strain) - 2.0 / Math.PI);
                                    Sa_prev = G_cur;
                                }

                                //compute difference with lowest strain computed damping and desired damping
                                double damping_difference = Damping_in[0] - damping[4];

                                for (int j = 0; j < damping.Count; j++)
                                {
                                    damping[j] += damping_difference;
                                }

                                int peaks_count = 0;

                                for (int j = 2; j < damping.Count; j++)
                                {
                                    if (damping[j - 2] < damping[j - 1] && damping[j] < damping[j - 1])
                                    {
                                        peaks_count++;
                                    }
                                }

                                if (peaks_count <= 1)
                                {
                                    //Compute difference
                                    double fit = 0.0;

                                    for (int j = 1; j < num_points + 1; j++)
                                    {
                                        if (Strain_in[j - 1] >= damping_fit_min)
                                        {
                                            if (Strain_in[j - 1] <= damping_fit_max)
                                            {
                                                fit += Math.Pow(Damping_in[j - 1] - damping[5 * j - 1], 2);
                                            }
                                            else
                                            {
                                                break;
                                            }
                                        }
                                    }

                                    fit = Math.Sqrt(fit);

                                    var obj = fitting_values.Value;
                                    if (obj != null)
                                    {
                                        if (!obj.has_been_set || fit < obj.total_error)
                                        {
                                            obj.total_error = fit;
                                            obj.p1 = p1_cur;
                                            obj.p2 = p2_cur;
                                            obj.p3 = p3_cur;
                                            obj.has_been_set = true;
                                        }
                                    }
                                }
                            }
                        }
                    }

                });

                // Reset so the fine merge picks the lowest stored error, which may still be a
                // coarse candidate kept in some thread's object.
                globalBestError = double.PositiveInfinity;
                //Select values of p1, p2, and p3 that have the lowest average error across lower strain range
                foreach (var obj in fitting_values.Values)
                {
                    // Any set object competes; p1 to p3 are replaced only when one beats the
                    // running minimum.
                    if (obj.has_been_set)
                    {

                        if (obj.total_error < globalBestError)
                        {
                            globalBestError = obj.total_error;
                            p1 = obj.p1;
                            p2 = obj.p2;
                            p3 = obj.p3;

                        }
                    }
                }
            }

            //Strain Export Values
            double[] strain_export = { 0.0000000000000000, 0.0000200000000000, 0.0000400000000000,
                0.0000600000000000, 0.0000800000000000, 0.0001000000000000, 0.0001400000000000, 0.0001800000000000,
                0.0002200000000000, 0.0002600000000000, 0.0003000000000000, 0.0004400000000000, 0.0005800000000000,
                0.0007200000000000, 0.0008600000000000, 0.0010000000000000, 0.0014000000000000, 0.0018000000000000,
                0.0022000000000000, 0.0026000000000000, 0.0030000000000000, 0.0044000000000000, 0.0058000000000000,
                0.0072000000000000, 0.0086000000000000, 0.0100000000000000, 0.0140000000000000, 0.0180000000000000,
                0.0220000000000000, 0.0260000000000000, 0.0300000000000000, 0.0440000000000000, 0.0580000000000000,
                0.0720000000000000, 0.0860000000000000, 0.1000000000000000, 0.1400000000000000, 0.1800000000000000,
                0.2200000000000000, 0.2600000000000000, 0.3000000000000000, 0.3800000000000000, 0.4600000000000000,
                0.5400000000000000, 0.6200000000000000, 0.7000000000000000, 0.7600000000000000, 0.8200000000000000,
                0.8800000000000000, 0.9400000000000000, 1.0000000000000000, 1.4000000000000000, 1.8000000000000000,
                2.2000000000000000, 2.6000000000000000, 3.0000000000000000, 3.8000000000000000, 4.6000000000000000,
                5.4000000000000000, 6.2000000000000000, 7.0000000000000000, 7.6000000000000000, 8.2000000000000000,
                8.8000000000000000, 9.4000000000000000, 1e1 };

            // strain_export is in raw strain units; this normalised copy feeds the curve, while
            // the damping area uses the raw values.
            double[] strain_export_norm = new double[strain_export.Length];

            for (int j = 0; j < strain_export_norm.Length; j++)
            {
                strain_export_norm[j] = strain_export[j] / ref_strain;
            }

            //Compute modulus and damping at export strains
            modulus = new List<double>(new double[strain_export.Length]);

            // Status entry cleared first, so it records only the first export strain where the
            // curve value exceeds 1.
            output[50] = 0;

            for (int j = 0; j < strain_export.Length; j++)
            {
                // Uses the final thetas; at index 0 the strain is zero, so the curve value there
                // is theta1.
                var modulus_cur = theta1 + theta2 * Math.Pow(strain_export_norm[j], theta5) / (Math.Pow(theta3, theta5) + Math.Pow(strain_export_norm[j], theta5));

                // Records the raw strain of the first value above 1; a nonzero entry makes the
                // method return -1.
                if (modulus_cur > 1.0 && output[50] == 0)
                {
                    output[50] = strain_export_norm[j] * ref_strain;
                }

                // Same modulus formula as in the fits, including the zero-value limit 1/(1 + x).
                if (modulus_cur != 0)
                {
                    modulus[j] = (1.0 / strain_export_norm[j]) * (0.5 / modulus_cur) * (1 + strain_export_norm[j] - Math.Sqrt(Math.Pow(1 + strain_export_norm[j], 2) - 4 * modulus_cur * strain_export_norm[j]));
                }
                else
                {
                    modulus[j] = 1.0 / (1.0 + strain_export_norm[j]);
                }
            }

            // A fresh zeroed list; the loops below start at 1, so damping[0] stays 0 until the
            // shift.
            damping = new List<double>(new double[strain_export.Length]);

            // Area and previous stress start at the origin, so the first slice is the triangle
            // from strain 0 to 0.00002.
            double circ_area_cur = 0;
            double Sa_prev_cur = 0.0;

            //Generate Damping values
            if (reduction_factor_type > 0)
            {
                //effective_stress_reduction_beta
                for (int j = 1; j < strain_export.Length; j++)
                {
                    //Area of Ellipse
                    double G_cur = Gmax * modulus[j] * strain_export[j] / SCALE_FACTOR;
                    // Raw strains are used here, so no ref_strain factor appears as it did on the
                    // dense grid.
                    circ_area_cur += (Sa_prev_cur + G_cur) / 2 * (strain_export[j] - strain_export[j - 1]);

                    // Same scaling factors as in the fitting stages, evaluated with the final p
                    // values.
                    double cur_beta = reduction_factor_type == 1
                        ? p1 * Math.Pow(modulus[j], p2)
                        : p1 -  p2 * Math.Pow(1 - modulus[j], p3);

                    //Damping
                    damping[j] = cur_beta
                                               * SCALE_FACTOR
                                               * (4.0 / Math.PI *
                                                circ_area_cur / (G_cur * strain_export[j])
                                                   - 2.0 / Math.PI);

                    Sa_prev_cur = G_cur;
                }
            }
            else
            {
                // A reduction_factor_type of 0 or less applies no scaling factor, which is the
                // same as a factor of 1.
                for (int j = 1; j < strain_export.Length; j++) {
                    //Area of Ellipse
                    double G_cur = Gmax * modulus[j] * strain_export[j] / SCALE_FACTOR;
                    circ_area_cur += (Sa_prev_cur + G_cur) / 2 * (strain_export[j] - strain_export[j - 1]);
                    damping[j] = (4.0 / Math.PI *
                                  circ_area_cur / (G_cur * strain_export[j]) - 2.0 / Math.PI)
                                 * SCALE_FACTOR;
                    // Keeps the current stress as the left edge of the next trapezoid.
                    Sa_prev_cur = G_cur;
                }
            }

            //compute difference with lowest strain computed damping and desired damping
            double damping_difference_2 = Damping_in[0] - damping[4];

            // Since damping[0] is 0 here, this raises a negative shift to 0. For example,
            // Damping_in[0] = 0.5 with damping[4] = 0.8 gives -0.3, which becomes 0, so the curve
            // is never moved down.
            if (damping[0] + damping_difference_2 < 0)
            {
                damping_difference_2 += 0 - (damping[0] + damping_difference_2);
            }

            // Every export point gets the shift. The loop that follows copies indices 5, 10, ...,
            // 65 (strains 0.0001 up to 10) into output 0-12, their modulus into 13-25 and their
            // damping into 26-38.
            for (int j = 0; j < strain_export.Length; j++)
            {
                damping[j] += damping_difference_2;
            }

            //Return Export (every 5th value)
            for (int j = 0; j < 13; j++)
            {
                //strain 
                output[j] = strain_export[5 * j + 5];
                //modulus 
                output[j + 13] = modulus[5 * j + 5];
                //damping 
                output[j + 26] = damping[5 * j + 5];
            }

            output[39] = damping[0]; //damping at 0 strain / damping_0  
            output[40] = Tmax; //Strength
            // Fitted thetas are written here; when theta3 was held constant, output[43] equals
            // const_theta3.
            output[41] = theta1;
            output[42] = theta2;
            output[43] = theta3;
            // Fixed value written in the slot between theta3 and theta5.
            output[44] = 1.0;
            output[45] = theta5;
            output[46] = 1.0; //theta6
            // p1 and p2 are reported only for a positive type and p3 only for types above 1; the
            // other entries get NaN.
            output[47] = reduction_factor_type > 0 ? p1 : double.NaN;
            output[48] = reduction_factor_type > 0 ? p2 : double.NaN;
            output[49] = reduction_factor_type > 1 ? p3 : double.NaN;

            // Zero in the status entry means no export strain pushed the curve value above 1.
            if (output[50] == 0)
            {
                return 0;
            } else
            {
                return -1;
            }
        }
    }

}
