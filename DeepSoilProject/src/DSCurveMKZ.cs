/*
 * Fits the MKZ backbone parameters beta, s and gammar to measured G/Gmax and damping points by
 * exhaustive grid search. It also fits a damping shift delta, and for FIT_MRDF and FIT_DARENDELI
 * the damping scale factors p1, p2 and p3. Each input strain interval is split into five sub-steps
 * so stress can be integrated by trapezoids. Every candidate goes through the same chain:
 * normalised stress, G/Gmax, Masing damping from the loop area, a non-negative shift to match the
 * first damping point, and an error read at the input strains. Codes below FIT_MRDF search the
 * backbone once against a weighted error; FIT_MRDF and above fit the backbone to modulus alone,
 * then fit damping with that backbone fixed, and every search is a coarse grid refined tenfold
 * around its best point. The best fit is evaluated on a fixed strain grid and written to a
 * 49-value list; the method returns 0, or -1 if isCancelled reports true during the single-stage
 * search.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeepSoilProject
{
    public static class DSCurveMKZ
    {
        private const double SCALE_FACTOR = 100.0; // conversion between fractions and percent
        /// <summary>
        /// Index layout: 0-12 output strains, 13-25 G/Gmax at those strains, 26-38 damping in
        /// percent, 39-48 fitted and fixed parameters as assigned at the end of fit_MKZ.
        /// </summary>
        public const int MKZ_OUTPUT_SIZE = 49; // Modulus x13, Damping x13, Strain x13, and 10 parameters = 49 total

        public static int fit_MKZ(int num_points, double[] Strain_in, double[] G_in, double[] Damping_in, short fitting_procedure,
            Action<int> reportProgress,
            Func<bool> isCancelled,
            out IList<double> output)
        {
            // Filled with 49 zeros up front, so a cancelled run that returns -1 still hands back a
            // full-length list of zeros.
            output = new List<double>(new double[MKZ_OUTPUT_SIZE]);
            // Fitting parameters; "_star" holds the best coarse value, "_star_star" the best refined value
            double beta = 0.0;
            double beta_star = 0.0;
            double beta_star_star = 0.0;
            double s = 0.0;
            double s_star = 0.0;
            double s_star_star = 0.0;
            double gammar = 0.0;
            double gammar_star = 0.0;
            double gammar_star_star = 0.0;
            double delta = 0.0;
            double delta_star = 0.0;
            double delta_star_star = 0.0;
            double p1 = 0.0;
            // Default coarse grid for the damping scale factors p1, p2, p3, searched only when
            // fitting_procedure is FIT_MRDF or above; FIT_DARENDELI replaces it further down.
            double p1_max = 1.0;
            double p1_min = 0.60;
            double p1_step = 0.02;
            double p1_star = 0.0;
            double p1_star_star = 0.0;
            double p2 = 0.0;
            double p2_max = 0.40;
            double p2_min = 0.02;
            double p2_step = 0.02;
            double p2_star = 0.0;
            double p2_star_star = 0.0;
            double p3 = 0.0;
            double p3_max = 3.2;
            double p3_min = 0.5;
            double p3_step = 0.05;
            double p3_star = 0.0;
            double p3_star_star = 0.0;
            double error = 0.0;
            double error_modulus = 0.0;
            double error_damping = 0.0;
            // The best errors start at positive infinity so the first finite candidate is always
            // taken; a NaN error is never taken because every comparison with NaN is false.
            double error_star = Double.PositiveInfinity;
            double error_star_star = Double.PositiveInfinity;
            double strain_step = 0.0;
            double damping_weight_ratio = 0.0;
            double modulus_weight = 0.0;
            double damping_weight = 0.0;

            // Sub-divided strain axis: index 0 is the origin, then five points per input interval,
            // so gtemp[5*i] equals Strain_in[i-1] for i from 1 to num_points; errors are read only
            // at those indices.
            List<double> gtemp = new List<double>(new double[(5 * num_points) + 1]);
            gtemp[0] = 0;
            // These work lists share gtemp's indexing; their slot 0 stays 0 as the curve's origin
            // because every loop below writes from index 1.
            List<double> gmtemp = new List<double>(new double[(5 * num_points) + 1]);
            gmtemp[0] = 0;
            List<double> dtemp = new List<double>(new double[(5 * num_points) + 1]);
            dtemp[0] = 0;
            List<double> integ_temp = new List<double>(new double[(5 * num_points) + 1]);
            integ_temp[0] = 0;
            List<double> hytemp = new List<double>(new double[(5 * num_points) + 1]);
            hytemp[0] = 0;
            List<double> ftemp = new List<double>(new double[(5 * num_points) + 1]);
            ftemp[0] = 0;

            // Discretize the first strain interval (from zero) into five steps
            strain_step = Strain_in[0] / 5;
            // The first interval runs from zero, e.g. Strain_in[0] = 0.01 gives 0.002, 0.004, ...,
            // 0.01. num_points must be at least 1 for these writes, and a first strain of zero
            // makes the ratios at index 5 zero over zero, so every error is NaN and no candidate
            // is chosen.
            gtemp[1] = strain_step;
            gtemp[2] = 2 * strain_step;
            gtemp[3] = 3 * strain_step;
            gtemp[4] = 4 * strain_step;
            gtemp[5] = 5 * strain_step;

            // Discretize each following strain interval into five steps
            for (int i2 = 2; i2 <= num_points; i2++)
            {
                // Each later interval is split the same way from the previous input strain, e.g.
                // strains 0.01 then 0.06 give a step of 0.01 and points 0.02, 0.03, 0.04, 0.05,
                // 0.06 at indices 6-10.
                strain_step = (Strain_in[i2 - 1] - Strain_in[i2 - 2]) / 5;
                gtemp[5 * i2 - 4] = Strain_in[i2 - 2] + strain_step;
                gtemp[5 * i2 - 3] = Strain_in[i2 - 2] + 2 * strain_step;
                gtemp[5 * i2 - 2] = Strain_in[i2 - 2] + 3 * strain_step;
                gtemp[5 * i2 - 1] = Strain_in[i2 - 2] + 4 * strain_step;
                gtemp[5 * i2] = Strain_in[i2 - 2] + 5 * strain_step;
            }

            // FIT_DARENDELI searches a finer p1 and p2 grid; p3 only takes 1 and 2 here, does not
            // enter the Darendeli damping form, and is reported as NaN for this procedure.
            if (fitting_procedure == DynamicCurveRandomization.FIT_DARENDELI)
            {
                p1_max = 1.0;
                p1_min = 0.50;
                p1_step = 0.01;
                p2_max = 0.40;
                p2_min = 0.05;
                p2_step = 0.01;
                p3_max = 2.0;
                p3_min = 1.0;
                p3_step = 1.0;
            }

            // Fitting procedure
            var max_damping_in = Damping_in.Max();
            // Calculate the weight of damping against modulus
            if (fitting_procedure == DynamicCurveRandomization.FIT_NONE)
            {
                // A ratio of 0 gives modulus_weight 1 and damping_weight 0, so FIT_NONE fits the
                // backbone to modulus data alone. FIT_MRDF and FIT_DARENDELI also leave the ratio
                // at 0, but their branch sets its own weights.
                damping_weight_ratio = 0.0;
            }
            else if (fitting_procedure == DynamicCurveRandomization.FIT_YEE_DARENDELI)
            {
                // The damping weight falls as the largest measured damping rises: 2 up to 10
                // percent, 1 above 25 percent, and a straight line between.
                if (max_damping_in > 25.0)
                {
                    damping_weight_ratio = 1.0;
                }
                else if (max_damping_in > 10.0)
                {
                    // Linear between the two ends: a maximum damping of 16 gives 1 + (0.25 - 0.16)
                    // / 0.15 = 1.6, while 10 gives 2 and 25 gives 1, matching the neighbouring
                    // cases.
                    damping_weight_ratio = 1.0 + (0.25 - max_damping_in / SCALE_FACTOR) / 0.15;
                }
                else
                {
                    damping_weight_ratio = 2.0;
                }
            }
            else if (fitting_procedure == DynamicCurveRandomization.FIT_YEE_MRDF)
            {
                // A ratio of 1e11 drives modulus_weight to about 1e-11 and damping_weight to about
                // 1, so the backbone is chosen almost entirely by the damping error.
                damping_weight_ratio = 1.0e11;
            }

            // Normalised so modulus_weight^2 + damping_weight^2 = 1 and damping_weight /
            // modulus_weight equals the ratio; a ratio of 2 gives modulus_weight = sqrt(1/5) ≈
            // 0.447 and damping_weight ≈ 0.894.
            modulus_weight = Math.Sqrt(1 / (1 + Math.Pow(damping_weight_ratio, 2)));
            damping_weight = modulus_weight * damping_weight_ratio;


            // Codes 0-2 (FIT_NONE, FIT_YEE_DARENDELI, FIT_YEE_MRDF) search beta, s and gammar once
            // against the weighted error; this split relies on the numeric order of the FIT_*
            // codes.
            if (fitting_procedure < DynamicCurveRandomization.FIT_MRDF)
            {
                beta = parameters.min_beta();
                // Number of coarse beta values, used only as the denominator of the progress
                // percentage.
                int total = ((int)Math.Ceiling((parameters.max_beta() - parameters.min_beta()) / parameters.step_beta())) + 1;
                int progress = 0;
                while (beta <= parameters.max_beta())
                {
                    // Cancellation is polled once per beta value, before its s and gammar sweeps;
                    // returning -1 leaves output as the zero-filled list.
                    if (isCancelled?.Invoke() == true) return -1;
                    // Report progress of this pass
                    int progressPercent = (int)(SCALE_FACTOR * progress / total);
                    // E.g. progress 3 of total 9 reports 33, since the cast truncates.
                    reportProgress?.Invoke(progressPercent);
                    s = parameters.min_s();
                    for (; s <= parameters.max_s(); s += parameters.step_s())
                    {
                        gammar = parameters.min_gammar();
                        for (; gammar <= parameters.max_gammar(); gammar += parameters.step_gammar())
                        {
                            //calculate modulus, damping
                            integ_temp[1] = gtemp[1] / SCALE_FACTOR / (1 + beta * Math.Pow(gtemp[1] / gammar, s));
                            // First point: a trapezoid from the origin, where stress is 0, so the
                            // area is half of stress times strain.
                            hytemp[1] = integ_temp[1] / 2.0 * gtemp[1];
                            // The two SCALE_FACTOR uses cancel, so gmtemp is 1 / (1 + beta *
                            // (gamma / gammar)^s), a G/Gmax ratio between 0 and 1 rather than a
                            // percentage.
                            gmtemp[1] = integ_temp[1] / gtemp[1] * SCALE_FACTOR;
                            // Masing damping from the loop area, (2/pi) * (2 * area / (stress *
                            // strain) - 1). For a nearly linear backbone the area is half of
                            // stress times strain, so damping tends to 0 at small strain before
                            // the delta shift.
                            dtemp[1] = 4.0 / Math.PI * hytemp[1] / (integ_temp[1] * gtemp[1]) - 2.0 / Math.PI;
                            // Converted to percent to match Damping_in.
                            dtemp[1] = SCALE_FACTOR * dtemp[1];
                            for (int i = 2; i < gtemp.Count; i++)
                            {
                                // Normalised MKZ stress at each sub-point; the strain is divided
                                // by SCALE_FACTOR to turn percent into a fraction, while gammar is
                                // compared with the strain in the same units as gtemp.
                                integ_temp[i] = gtemp[i] / SCALE_FACTOR / (1 + beta * Math.Pow(gtemp[i] / gammar, s));
                                // Running trapezoid integral of stress over strain up to gtemp[i],
                                // the area under the backbone so far; it depends on the points
                                // being visited in order from the origin.
                                hytemp[i] = (integ_temp[i - 1] + integ_temp[i]) / 2.0 * (gtemp[i] - gtemp[i - 1]) + hytemp[i - 1];
                                gmtemp[i] = integ_temp[i] / gtemp[i] * SCALE_FACTOR;
                                // Same Masing formula as the first point, now with the accumulated
                                // area.
                                dtemp[i] = 4.0 / Math.PI * hytemp[i] / (integ_temp[i] * gtemp[i]) - 2.0 / Math.PI;
                                dtemp[i] = SCALE_FACTOR * dtemp[i];
                            }
                            // Shift chosen so the model damping at the first input strain, index
                            // 5, equals the first measured damping.
                            delta = Damping_in[0] - dtemp[5];
                            // dtemp[0] keeps its initial 0, so this test is delta < 0 and the next
                            // line sets delta to 0; the shift can only raise damping. E.g.
                            // measured 1.0 against model 0.3 gives delta 0.7, while a model value
                            // of 1.2 gives -0.2, clamped to 0.
                            if (dtemp[0] + delta < 0)
                            {
                                delta = delta - (dtemp[0] + delta);
                            }

                            // Apply the shift to every sub-point so the errors below see the
                            // shifted curve.
                            for (int i = 1; i < gtemp.Count; i++)
                            {
                                dtemp[i] = dtemp[i] + delta;
                            }

                            error_modulus = 0.0;
                            error_damping = 0.0;
                            // Index i runs to num_points, so every input point is included in both
                            // errors.
                            for (int i = 1; i <= num_points; i++)
                            {
                                // Index 5*i is the sub-point that coincides with input strain i-1,
                                // so the model is compared only at measured strains.
                                error_modulus += Math.Pow(G_in[i - 1] - gmtemp[5 * i], 2);
                                error_damping += Math.Pow(Damping_in[i - 1] - dtemp[5 * i], 2);
                            }

                            // Square root of the summed squares, then divided by num_points rather
                            // than taken as a root mean square.
                            error_modulus = Math.Sqrt(error_modulus) / num_points;
                            // The extra SCALE_FACTOR puts damping residuals, given in percent, on
                            // the same fractional scale as the G/Gmax residuals.
                            error_damping = Math.Sqrt(error_damping) / (SCALE_FACTOR * num_points);
                            // Weighted Euclidean combination of the two errors; a ratio of 0
                            // reduces it to error_modulus.
                            error = Math.Sqrt(Math.Pow(error_modulus * modulus_weight, 2) + Math.Pow(error_damping * damping_weight, 2));
                            // Strict < keeps the earliest candidate among equal errors.
                            if (error < error_star)
                            {
                                error_star = error;
                                beta_star = beta;
                                s_star = s;
                                gammar_star = gammar;
                                delta_star = delta;
                            }
                        }
                    }

                    beta += parameters.step_beta();
                    progress++;
                }

                // Refinement: beta, s and gammar each sweep from one coarse step below to one
                // coarse step above their coarse best at a tenth of the step, about 21 values
                // each. The window can pass the coarse bounds, e.g. beta down to 0.15 when the
                // coarse best is 0.3.
                beta = beta_star - parameters.step_beta();
                int total2 = ((int)Math.Ceiling((beta_star + parameters.step_beta() - (beta_star - parameters.step_beta())) / parameters.step_beta())) + 1;
                int progress2 = 0;
                while (beta <= beta_star + parameters.step_beta())
                {
                    if (isCancelled?.Invoke() == true) return -1;
                    int progressPercent = (int) (SCALE_FACTOR * progress2 / total2);
                    reportProgress?.Invoke(progressPercent);
                    s = s_star - parameters.step_s();
                    for (; s <= s_star + parameters.step_s(); s += parameters.step_s() / 10.0)
                    {
                        gammar = gammar_star - parameters.step_gammar();
                        for (; gammar <= gammar_star + parameters.step_gammar(); gammar += parameters.step_gammar() / 10.0)
                        {
                            integ_temp[1] = gtemp[1] / SCALE_FACTOR / (1 + beta * Math.Pow(gtemp[1] / gammar, s));
                            hytemp[1] = integ_temp[1] / 2.0 * gtemp[1];
                            gmtemp[1] = integ_temp[1] / gtemp[1] * SCALE_FACTOR;
                            dtemp[1] = 4.0 / Math.PI * hytemp[1] / (integ_temp[1] * gtemp[1]) - 2.0 / Math.PI;
                            dtemp[1] = SCALE_FACTOR * dtemp[1];
                            for (int i = 2; i < gtemp.Count; i++)
                            {
                                integ_temp[i] = gtemp[i] / SCALE_FACTOR / (1 + beta * Math.Pow(gtemp[i] / gammar, s));
                                hytemp[i] = (integ_temp[i - 1] + integ_temp[i]) / 2.0 * (gtemp[i] - gtemp[i - 1]) + hytemp[i - 1];
                                gmtemp[i] = integ_temp[i] / gtemp[i] * SCALE_FACTOR;
                                dtemp[i] = 4.0 / Math.PI * hytemp[i] / (integ_temp[i] * gtemp[i]) - 2.0 / Math.PI;
                                dtemp[i] = SCALE_FACTOR * dtemp[i];
                            }
                            delta = Damping_in[0] - dtemp[5];
                            if (dtemp[0] + delta < 0)
                            {
                                delta = delta - (dtemp[0] + delta);
                            }

                            for (int i = 1; i < gtemp.Count; i++)
                            {
                                dtemp[i] = dtemp[i] + delta;
                            }

                            error_modulus = 0.0;
                            error_damping = 0.0;
                            for (int i = 1; i <= num_points; i++)
                            {
                                error_modulus += Math.Pow(G_in[i - 1] - gmtemp[5 * i], 2);
                                error_damping += Math.Pow(Damping_in[i - 1] - dtemp[5 * i], 2);
                            }

                            error_modulus = Math.Sqrt(error_modulus) / num_points;
                            error_damping = Math.Sqrt(error_damping) / (SCALE_FACTOR * num_points);
                            error = Math.Sqrt(Math.Pow(error_modulus * modulus_weight, 2) + Math.Pow(error_damping * damping_weight, 2));
                            // error_star_star starts at infinity, so the refined best is taken
                            // only from the refinement grid, and that is what the final curve
                            // uses.
                            if (error < error_star_star)
                            {
                                error_star_star = error;
                                beta_star_star = beta;
                                s_star_star = s;
                                gammar_star_star = gammar;
                                delta_star_star = delta;
                            }
                        }
                    }

                    beta += parameters.step_beta() / 10.0;
                    progress2++;
                }
            }
            else if (fitting_procedure >= DynamicCurveRandomization.FIT_MRDF)
            {
                // FIT_MRDF and FIT_DARENDELI fit in two stages: the backbone against modulus
                // alone, then the damping scale factors with that backbone fixed. This path
                // neither reports progress nor checks cancellation, and these weights multiply the
                // computed damping error by 0.
                modulus_weight = 1;
                damping_weight = 0;

                beta = parameters.min_beta();
                // Coarse backbone grid, with each candidate evaluated exactly as in the
                // single-stage search.
                for (; beta <= parameters.max_beta(); beta += parameters.step_beta())
                {
                    s = parameters.min_s();
                    for (; s <= parameters.max_s(); s += parameters.step_s())
                    {
                        gammar = parameters.min_gammar();
                        for (; gammar <= parameters.max_gammar(); gammar += parameters.step_gammar())
                        {
                            integ_temp[1] = gtemp[1] / SCALE_FACTOR / (1 + beta * Math.Pow(gtemp[1] / gammar, s));
                            hytemp[1] = integ_temp[1] / 2.0 * gtemp[1];
                            gmtemp[1] = integ_temp[1] / gtemp[1] * SCALE_FACTOR;
                            dtemp[1] = 4.0 / Math.PI * hytemp[1] / (integ_temp[1] * gtemp[1]) - 2.0 / Math.PI;
                            dtemp[1] = SCALE_FACTOR * dtemp[1];
                            for (int i = 2; i < gtemp.Count; i++)
                            {
                                integ_temp[i] = gtemp[i] / SCALE_FACTOR / (1 + beta * Math.Pow(gtemp[i] / gammar, s));
                                hytemp[i] = (integ_temp[i - 1] + integ_temp[i]) / 2.0 * (gtemp[i] - gtemp[i - 1]) + hytemp[i - 1];
                                gmtemp[i] = integ_temp[i] / gtemp[i] * SCALE_FACTOR;
                                dtemp[i] = 4.0 / Math.PI * hytemp[i] / (integ_temp[i] * gtemp[i]) - 2.0 / Math.PI;
                                dtemp[i] = SCALE_FACTOR * dtemp[i];
                            }
                            delta = Damping_in[0] - dtemp[5];
                            if (dtemp[0] + delta < 0)
                            {
                                delta = delta - (dtemp[0] + delta);
                            }

                            for (int i = 1; i < gtemp.Count; i++)
                            {
                                dtemp[i] = dtemp[i] + delta;
                            }

                            error_modulus = 0.0;
                            error_damping = 0.0;
                            for (int i = 1; i <= num_points; i++)
                            {
                                error_modulus += Math.Pow(G_in[i - 1] - gmtemp[5 * i], 2);
                                error_damping += Math.Pow(Damping_in[i - 1] - dtemp[5 * i], 2);
                            }

                            error_modulus = Math.Sqrt(error_modulus) / num_points;
                            error_damping = Math.Sqrt(error_damping) / (SCALE_FACTOR * num_points);
                            error = Math.Sqrt(Math.Pow(error_modulus * modulus_weight, 2) + Math.Pow(error_damping * damping_weight, 2));
                            if (error < error_star)
                            {
                                error_star = error;
                                beta_star = beta;
                                s_star = s;
                                gammar_star = gammar;
                                delta_star = delta;
                            }
                        }
                    }
                }

                // Finer discretization step
                beta = beta_star - parameters.step_beta();
                // Same plus or minus one step, tenth-step refinement, giving beta_star_star,
                // s_star_star and gammar_star_star for the damping stage.
                for (; beta <= beta_star + parameters.step_beta(); beta += parameters.step_beta() / 10.0)
                {
                    s = s_star - parameters.step_s();
                    for (; s <= s_star + parameters.step_s(); s += parameters.step_s() / 10.0)
                    {
                        gammar = gammar_star - parameters.step_gammar();
                        for (; gammar <= gammar_star + parameters.step_gammar(); gammar += parameters.step_gammar() / 10.0)
                        {
                            integ_temp[1] = gtemp[1] / SCALE_FACTOR / (1 + beta * Math.Pow(gtemp[1] / gammar, s));
                            hytemp[1] = integ_temp[1] / 2.0 * gtemp[1];
                            gmtemp[1] = integ_temp[1] / gtemp[1] * SCALE_FACTOR;
                            dtemp[1] = 4.0 / Math.PI * hytemp[1] / (integ_temp[1] * gtemp[1]) - 2.0 / Math.PI;
                            dtemp[1] = SCALE_FACTOR * dtemp[1];
                            for (int i = 2; i < gtemp.Count; i++)
                            {
                                integ_temp[i] = gtemp[i] / SCALE_FACTOR / (1 + beta * Math.Pow(gtemp[i] / gammar, s));
                                hytemp[i] = (integ_temp[i - 1] + integ_temp[i]) / 2.0 * (gtemp[i] - gtemp[i - 1]) + hytemp[i - 1];
                                gmtemp[i] = integ_temp[i] / gtemp[i] * SCALE_FACTOR;
                                dtemp[i] = 4.0 / Math.PI * hytemp[i] / (integ_temp[i] * gtemp[i]) - 2.0 / Math.PI;
                                dtemp[i] = SCALE_FACTOR * dtemp[i];
                            }
                            delta = Damping_in[0] - dtemp[5];
                            if (dtemp[0] + delta < 0)
                            {
                                delta = delta - (dtemp[0] + delta);
                            }

                            for (int i = 1; i < gtemp.Count; i++)
                            {
                                dtemp[i] = dtemp[i] + delta;
                            }

                            error_modulus = 0.0;
                            error_damping = 0.0;
                            for (int i = 1; i <= num_points; i++)
                            {
                                error_modulus += Math.Pow(G_in[i - 1] - gmtemp[5 * i], 2);
                                error_damping += Math.Pow(Damping_in[i - 1] - dtemp[5 * i], 2);
                            }

                            error_modulus = Math.Sqrt(error_modulus) / num_points;
                            error_damping = Math.Sqrt(error_damping) / (SCALE_FACTOR * num_points);
                            error = Math.Sqrt(Math.Pow(error_modulus * modulus_weight, 2) + Math.Pow(error_damping * damping_weight, 2));
                            if (error < error_star_star)
                            {
                                error_star_star = error;
                                beta_star_star = beta;
                                s_star_star = s;
                                gammar_star_star = gammar;
                                delta_star_star = delta;
                            }
                        }
                    }
                }

                // Second stage: the error now counts damping only, and both best errors are reset
                // because they still hold modulus errors from the backbone search.
                modulus_weight = 0.0;
                damping_weight = 1.0;
                error_star = Double.PositiveInfinity;
                error_star_star = Double.PositiveInfinity;
                p1 = p1_min;
                // The backbone stays fixed at the refined modulus fit for the whole damping
                // search.
                beta = beta_star_star;
                s = s_star_star;
                gammar = gammar_star_star;
                // Coarse damping grid; with the default values this is roughly 21 p1 by 20 p2 by
                // 55 p3 candidates.
                while (p1 <= p1_max)
                {
                    p2 = p2_min;
                    while (p2 <= p2_max)
                    {
                        p3 = p3_min;
                        while (p3 <= p3_max)
                        {
                            integ_temp[1] = gtemp[1] / SCALE_FACTOR / (1 + beta * Math.Pow(gtemp[1] / gammar, s));
                            hytemp[1] = integ_temp[1] / 2.0 * gtemp[1];
                            gmtemp[1] = integ_temp[1] / gtemp[1] * SCALE_FACTOR;
                            dtemp[1] = 4.0 / Math.PI * hytemp[1] / (integ_temp[1] * gtemp[1]) - 2.0 / Math.PI;
                            if (fitting_procedure == DynamicCurveRandomization.FIT_MRDF)
                            {
                                // FIT_MRDF scale factor f = p1 - p2 * (1 - G/Gmax)^p3 is p1 at
                                // G/Gmax = 1 and p1 - p2 at G/Gmax = 0; e.g. p1 0.8, p2 0.3, p3 1
                                // and G/Gmax 0.5 give f = 0.65.
                                ftemp[1] = p1 - p2 * Math.Pow(1 - gmtemp[1], p3);
                            }
                            else if (fitting_procedure == DynamicCurveRandomization.FIT_DARENDELI)
                            {
                                // FIT_DARENDELI scale factor f = p1 * (G/Gmax)^p2; p3 plays no
                                // part.
                                ftemp[1] = p1 * Math.Pow(gmtemp[1], p2);
                            }

                            // Masing damping scaled by f and converted to percent in one step.
                            dtemp[1] = ftemp[1] * SCALE_FACTOR * dtemp[1];
                            for (int i = 2; i < gtemp.Count; i++)
                            {
                                integ_temp[i] = gtemp[i] / SCALE_FACTOR / (1 + beta * Math.Pow(gtemp[i] / gammar, s));
                                hytemp[i] = (integ_temp[i - 1] + integ_temp[i]) / 2.0 * (gtemp[i] - gtemp[i - 1]) + hytemp[i - 1];
                                gmtemp[i] = integ_temp[i] / gtemp[i] * SCALE_FACTOR;
                                dtemp[i] = 4.0 / Math.PI * hytemp[i] / (integ_temp[i] * gtemp[i]) - 2.0 / Math.PI;
                                if (fitting_procedure == DynamicCurveRandomization.FIT_MRDF)
                                {
                                    ftemp[i] = p1 - p2 * Math.Pow(1 - gmtemp[i], p3);
                                }
                                else if (fitting_procedure == DynamicCurveRandomization.FIT_DARENDELI)
                                {
                                    ftemp[i] = p1 * Math.Pow(gmtemp[i], p2);
                                }

                                dtemp[i] = ftemp[i] * SCALE_FACTOR * dtemp[i];
                            }

                            // The shift is matched to the scaled curve at the first input strain,
                            // with the same clamp to non-negative values.
                            delta = Damping_in[0] - dtemp[5];
                            if (dtemp[0] + delta < 0)
                            {
                                delta = delta - (dtemp[0] + delta);
                            }

                            for (int i = 1; i < gtemp.Count; i++)
                            {
                                dtemp[i] = dtemp[i] + delta;
                            }

                            error_modulus = 0.0;
                            error_damping = 0.0;
                            for (int i = 1; i <= num_points; i++)
                            {
                                error_modulus += Math.Pow(G_in[i - 1] - gmtemp[5 * i], 2);
                                error_damping += Math.Pow(Damping_in[i - 1] - dtemp[5 * i], 2);
                            }

                            error_modulus = Math.Sqrt(error_modulus) / num_points;
                            error_damping = Math.Sqrt(error_damping) / (SCALE_FACTOR * num_points);
                            // With weights 0 and 1 this is just error_damping.
                            error = Math.Sqrt(Math.Pow(error_modulus * modulus_weight, 2) + Math.Pow(error_damping * damping_weight, 2));
                            if (error < error_star)
                            {
                                error_star = error;
                                p1_star = p1;
                                p2_star = p2;
                                p3_star = p3;
                                delta_star = delta;
                            }

                            p3 += p3_step;
                        }

                        p2 += p2_step;
                    }

                    p1 += p1_step;
                }

                // Seed the refined results with the coarse best so they stand if no refined
                // candidate gives a finite error.
                p1_star_star = p1_star;
                p2_star_star = p2_star;
                p3_star_star = p3_star;
                delta_star_star = delta_star;
                // Refine p1, p2 and p3 one coarse step either side of their coarse best at a tenth
                // of the step; under FIT_DARENDELI p3 moves in steps of 0.1 around 1 or 2.
                p1 = p1_star - p1_step;
                for (; p1 <= p1_star + p1_step; p1 += p1_step / 10.0)
                {
                    p2 = p2_star - p2_step;
                    for (; p2 <= p2_star + p2_step; p2 += p2_step / 10)
                    {
                        p3 = p3_star - p3_step;
                        for (; p3 <= p3_star + p3_step; p3 += p3_step / 10.0)
                        {
                            integ_temp[1] = gtemp[1] / SCALE_FACTOR / (1 + beta * Math.Pow(gtemp[1] / gammar, s));
                            hytemp[1] = integ_temp[1] / 2.0 * gtemp[1];
                            gmtemp[1] = integ_temp[1] / gtemp[1] * SCALE_FACTOR;
                            dtemp[1] = 4.0 / Math.PI * hytemp[1] / (integ_temp[1] * gtemp[1]) - 2.0 / Math.PI;
                            if (fitting_procedure == DynamicCurveRandomization.FIT_MRDF)
                            {
                                ftemp[1] = p1 - p2 * Math.Pow(1 - gmtemp[1], p3);
                            }
                            else if (fitting_procedure == DynamicCurveRandomization.FIT_DARENDELI)
                            {
                                ftemp[1] = p1 * Math.Pow(gmtemp[1], p2);
                            }

                            dtemp[1] = ftemp[1] * SCALE_FACTOR * dtemp[1];
                            for (int i = 2; i < gtemp.Count; i++)
                            {
                                integ_temp[i] = gtemp[i] / SCALE_FACTOR / (1 + beta * Math.Pow(gtemp[i] / gammar, s));
                                hytemp[i] = (integ_temp[i - 1] + integ_temp[i]) / 2.0 * (gtemp[i] - gtemp[i - 1]) + hytemp[i - 1];
                                gmtemp[i] = integ_temp[i] / gtemp[i] * SCALE_FACTOR;
                                dtemp[i] = 4.0 / Math.PI * hytemp[i] / (integ_temp[i] * gtemp[i]) - 2.0 / Math.PI;
                                if (fitting_procedure == DynamicCurveRandomization.FIT_MRDF)
                                {
                                    ftemp[i] = p1 - p2 * Math.Pow(1 - gmtemp[i], p3);
                                }
                                else if (fitting_procedure == DynamicCurveRandomization.FIT_DARENDELI)
                                {
                                    ftemp[i] = p1 * Math.Pow(gmtemp[i], p2);
                                }

                                dtemp[i] = ftemp[i] * SCALE_FACTOR * dtemp[i];
                            }

                            delta = Damping_in[0] - dtemp[5];
                            if (dtemp[0] + delta < 0)
                            {
                                delta = delta - (dtemp[0] + delta);
                            }

                            for (int i = 1; i < gtemp.Count; i++)
                            {
                                dtemp[i] = dtemp[i] + delta;
                            }

                            error_modulus = 0.0;
                            error_damping = 0.0;
                            for (int i = 1; i <= num_points; i++)
                            {
                                error_modulus += Math.Pow(G_in[i - 1] - gmtemp[5 * i], 2);
                                error_damping += Math.Pow(Damping_in[i - 1] - dtemp[5 * i], 2);
                            }

                            error_modulus = Math.Sqrt(error_modulus) / num_points;
                            error_damping = Math.Sqrt(error_damping) / (SCALE_FACTOR * num_points);
                            error = Math.Sqrt(Math.Pow(error_modulus * modulus_weight, 2) + Math.Pow(error_damping * damping_weight, 2));
                            if (error < error_star_star)
                            {
                                error_star_star = error;
                                p1_star_star = p1;
                                p2_star_star = p2;
                                p3_star_star = p3;
                                delta_star_star = delta;
                            }
                        }
                    }
                }
            }

            List<double> stddeps =
            [
                0.000000,
                0.000020,  0.000040,  0.000060,  0.000080,  0.000100, 0.000140,  0.000180,  0.000220,
                0.000260,  0.000300,  0.000440,  0.000580,  0.000720, 0.000860,  0.001000,  0.001400,
                0.001800,  0.002200,  0.002600,  0.003000,  0.004400, 0.005800,  0.007200,  0.008600,
                0.010000,  0.014000,  0.018000,  0.022000,  0.026000, 0.030000,  0.044000,  0.058000,
                0.072000,  0.086000,  0.100000,  0.140000,  0.180000, 0.220000,  0.260000,  0.300000,
                0.380000,  0.460000,  0.540000,  0.620000,  0.700000, 0.760000,  0.820000,  0.880000,
                0.940000,  1.000000,  1.400000,  1.800000,  2.200000, 2.600000,  3.000000,  3.800000,
                4.600000,  5.400000,  6.200000,  7.000000,  7.600000, 8.200000,  8.800000,  9.400000,
                10.000000
            ];

            // stddeps holds 66 strains from 0 to 10: the origin, then five sub-steps between each
            // pair of reported strains. The work lists are resized to match, and slot 0 stays 0 as
            // the origin of the trapezoid integral.
            gmtemp = new List<double>(new double[stddeps.Count]);
            dtemp = new List<double>(new double[stddeps.Count]);
            integ_temp = new List<double>(new double[stddeps.Count]);
            hytemp = new List<double>(new double[stddeps.Count]);
            ftemp = new List<double>(new double[stddeps.Count]);

            // The reported shift is never negative.
            if (delta_star_star < 0.0)
            {
                delta_star_star = 0.0;
            }

            // Evaluate the single-stage best fit on stddeps with the refined beta, s, gammar and
            // delta, using the same stress, area and Masing steps as the search.
            if (fitting_procedure < DynamicCurveRandomization.FIT_MRDF)
            {
                beta = beta_star_star;
                s = s_star_star;
                gammar = gammar_star_star;
                delta = delta_star_star;
                integ_temp[1] = stddeps[1] / SCALE_FACTOR / (1 + beta * Math.Pow(stddeps[1] / gammar, s));
                hytemp[1] = integ_temp[1] / 2.0 * stddeps[1];
                gmtemp[1] = integ_temp[1] / stddeps[1] * SCALE_FACTOR;
                dtemp[1] = 4.0 / Math.PI * hytemp[1] / (integ_temp[1] * stddeps[1]) - 2.0 / Math.PI;
                // Here the shift is added directly rather than in a later pass.
                dtemp[1] = SCALE_FACTOR * dtemp[1] + delta;
                for (int i = 2; i < stddeps.Count; i++)
                {
                    integ_temp[i] = stddeps[i] / SCALE_FACTOR / (1 + beta * Math.Pow(stddeps[i] / gammar, s));
                    hytemp[i] = (integ_temp[i - 1] + integ_temp[i]) / 2.0 * (stddeps[i] - stddeps[i - 1]) + hytemp[i - 1];
                    gmtemp[i] = integ_temp[i] / stddeps[i] * SCALE_FACTOR;
                    dtemp[i] = 4.0 / Math.PI * hytemp[i] / (integ_temp[i] * stddeps[i]) - 2.0 / Math.PI;
                    dtemp[i] = SCALE_FACTOR * dtemp[i] + delta;
                }
            }
            else if (fitting_procedure >= DynamicCurveRandomization.FIT_MRDF)
            {
                // Two-stage case: the fixed backbone plus the refined p1, p2, p3 and delta.
                beta = beta_star_star;
                s = s_star_star;
                gammar = gammar_star_star;
                delta = delta_star_star;
                p1 = p1_star_star;
                p2 = p2_star_star;
                p3 = p3_star_star;
                integ_temp[1] = stddeps[1] / SCALE_FACTOR / (1 + beta * Math.Pow(stddeps[1] / gammar, s));
                hytemp[1] = integ_temp[1] / 2.0 * stddeps[1];
                gmtemp[1] = integ_temp[1] / stddeps[1] * SCALE_FACTOR;
                dtemp[1] = 4.0 / Math.PI * hytemp[1] / (integ_temp[1] * stddeps[1]) - 2.0 / Math.PI;
                if (fitting_procedure == DynamicCurveRandomization.FIT_MRDF)
                {
                    ftemp[1] = p1 - p2 * Math.Pow(1 - gmtemp[1], p3);
                }
                else if (fitting_procedure == DynamicCurveRandomization.FIT_DARENDELI)
                {
                    ftemp[1] = p1 * Math.Pow(gmtemp[1], p2);
                }

                dtemp[1] = ftemp[1] * SCALE_FACTOR * dtemp[1];
                for (int i = 2; i < stddeps.Count; i++)
                {
                    integ_temp[i] = stddeps[i] / SCALE_FACTOR / (1 + beta * Math.Pow(stddeps[i] / gammar, s));
                    hytemp[i] = (integ_temp[i - 1] + integ_temp[i]) / 2.0 * (stddeps[i] - stddeps[i - 1]) + hytemp[i - 1];
                    gmtemp[i] = integ_temp[i] / stddeps[i] * SCALE_FACTOR;
                    dtemp[i] = 4.0 / Math.PI * hytemp[i] / (integ_temp[i] * stddeps[i]) - 2.0 / Math.PI;
                    if (fitting_procedure == DynamicCurveRandomization.FIT_MRDF)
                    {
                        ftemp[i] = p1 - p2 * Math.Pow(1 - gmtemp[i], p3);
                    }
                    else if (fitting_procedure == DynamicCurveRandomization.FIT_DARENDELI)
                    {
                        ftemp[i] = p1 * Math.Pow(gmtemp[i], p2);
                    }

                    // Shift added after scaling, as in the search.
                    dtemp[i] = ftemp[i] * SCALE_FACTOR * dtemp[i] + delta;
                }
            }

            // Copy every fifth point, indices 5 to 65, giving the 13 strains 0.0001, 0.0003,
            // 0.001, 0.003, 0.01, 0.03, 0.1, 0.3, 0.7, 1, 3, 7 and 10 with their G/Gmax and
            // damping.
            for (int std = 0; std < 13; std++)
            {
                output[std] = stddeps[5 * std + 5];
                output[std + 13] = gmtemp[5 * std + 5];
                output[std + 26] = dtemp[5 * std + 5];
            }

            // delta, gammar, beta and s are the locals last set in the final evaluation branch,
            // that is, the refined best values; slots 41, 44 and 45 get fixed values.
            output[39] = delta;
            output[40] = gammar;
            output[41] = 0.18;
            output[42] = beta;
            output[43] = s;
            output[44] = 0.00;
            output[45] = 0.00;
            // p1 and p2 are fitted only in the two-stage procedures; otherwise NaN marks them as
            // absent.
            output[46] = (fitting_procedure >= DynamicCurveRandomization.FIT_MRDF) ? p1 : double.NaN;
            output[47] = (fitting_procedure >= DynamicCurveRandomization.FIT_MRDF) ? p2 : double.NaN;
            // p3 is reported only for FIT_MRDF, since the FIT_DARENDELI form does not use it.
            output[48] = (fitting_procedure == DynamicCurveRandomization.FIT_MRDF) ? p3 : double.NaN;
            // 0 signals a completed fit.
            return 0;
        }

        /// <summary>
        /// Coarse-grid bounds and steps for beta, s and gammar, shared by both search paths; the
        /// refinement sweeps use a tenth of each step.
        /// </summary>
        private static class parameters
        {
            public static double min_beta() { return 0.3; }

            public static double max_beta() { return 1.5; }

            public static double step_beta() { return 0.15; }

            public static double min_s() { return 0.6; }

            public static double max_s() { return 1.5; }

            public static double step_s() { return 0.15; }

            public static double min_gammar() { return 0.004; }

            public static double max_gammar() { return 0.35; }

            public static double step_gammar() { return 0.002; }
        }

    } // end of static DSCurveMKZ
}
