/*
 * Builds shear-modulus-reduction (G/Gmax) and damping-ratio curves from empirical formulas or
 * fixed tables, sharing no state between calls beyond one constant. Each formula method derives a
 * reference strain and damping parameters from its inputs, evaluates them at the same hard-coded
 * 13 strains from 0.0001 to 10, and returns a new list of (strain, G/Gmax, damping) tuples through
 * an out parameter. Darendeli, Menq, RobleeChiou and Rollins share one damping construction: a
 * term x that depends only on strain over reference strain, reshaped by a cubic whose coefficients
 * are quadratics in the curve exponent. VuceticDobry and SeedIdriss instead return a literal
 * table, with a fourth column scaled by the modulus argument.
 */
using System;
using System.Collections.Generic;

namespace DeepSoilProject
{
    public static class DSCurveEmpirical
    {
        /// <summary>
        /// Normalizes mean stress in Andrus and Zhang: at p = 100 both p/SCALE_FACTOR powers equal
        /// 1, so t and s come out as refStrain1 and Dmin1 unchanged.
        /// </summary>
        private const double SCALE_FACTOR = 100.0;

        /// <summary>
        /// The 18-entry coefficient table is read by index. coef[4] serves both as the exponent of
        /// the strain ratio in G/Gmax and as the argument of the three scaling quadratics.
        /// </summary>
        public static void Darendeli(double effectiveStress, double PI, double OCR, double K0, double N, double freq, out IList<Tuple<double,double,double>> output)
        {
            // Below an effective stress of 0.5, the normalized mean stress is fixed at 0.1.
            // Otherwise it is (1 + 2·K0)/3 times effectiveStress/101.325, e.g. effectiveStress
            // 101.325 and K0 0.5 give 2/3.
            var p_a = effectiveStress < 0.5 ? 0.1 : (1.0 + 2.0 * K0) / 3.0 * (effectiveStress / 101.325);

            var coef = new double[]{0.0352, 0.00101, 0.325, 0.348, 0.919, 0.801, 0.0129, -0.107, -0.289, 0.292, 0.633, -0.00566, -4.23, 3.62, -5.0, -0.25, 5.62, 2.78};

            // The reference strain grows with PI and with p_a raised to coef[3]. It must be
            // positive, since it divides strain in both the G/Gmax and x formulas below.
            var gamma_ref = (coef[0] + coef[1] * PI * Math.Pow(OCR, coef[2])) * Math.Pow(p_a, coef[3]);
            // Math.Log is the natural logarithm, so N must be positive: N = 1 gives exactly
            // coef[10], N = 10 gives about 0.620, and N = 0 makes D_min infinite.
            var D_min = coef[10] + coef[11] * Math.Log(N);

            // beta, gamma and xi are quadratics in the exponent coef[4]. The same three
            // polynomials reappear in Menq, RobleeChiou and Rollins, each with its own exponent.
            var beta = -1.1143 * Math.Pow(coef[4], 2.0) + 1.8618 * coef[4] + 0.2523;
            var gamma = 0.0805 * Math.Pow(coef[4], 2.0) - 0.0710 * coef[4] - 0.0095;
            var xi = -0.0005 * Math.Pow(coef[4], 2.0) + 0.0002 * coef[4] + 0.0003;

            // Frequency enters through its natural log, so freq = 1 leaves the last factor at 1. A
            // non-positive freq turns every damping value into NaN or infinity.
            var D_masing = (coef[5] + coef[6] * PI * Math.Pow(OCR, coef[7])) * Math.Pow(p_a, coef[8]) * (1.0 + coef[9] * Math.Log(freq));

            // The same 13 strains are hard-coded in every formula method, so outputs from
            // different models line up point by point.
            var strain = new double[]{1.0E-04, 3.0E-04, 1.0E-3, 3.0E-3, 0.010, 3.0E-2, 0.10, 0.30, 0.70, 1.0, 3.0, 7.0, 10.0};

            var MD = new double[strain.Length];
            var D = new double[strain.Length];

            for (var i = 0; i < strain.Length; i++)
            {
                // At a strain equal to gamma_ref the ratio is 1, so G/Gmax is exactly 0.5 whatever
                // the exponent.
                MD[i] = 1.0 / (1.0 + Math.Pow(strain[i] / gamma_ref, coef[4]));

                // x depends only on r = strain/gamma_ref, as 100/π·(4·(r − ln(1+r))·(1+r)/r² − 2).
                // It tends to 0 at small strain and is about 14.48 at r = 1.
                var x = 100.0 / Math.PI * (4.0 * ((strain[i] - gamma_ref * Math.Log((strain[i] + gamma_ref) / gamma_ref)) / (Math.Pow(strain[i], 2.0) / (strain[i] + gamma_ref))) - 2.0);
                var S = beta * x + gamma * Math.Pow(x, 2.0) + xi * Math.Pow(x, 3.0);
                // G/Gmax^0.1 shrinks the scaled cubic term as modulus degrades; D_masing is then
                // added at every strain.
                D[i] = D_min * Math.Pow(MD[i], 0.1) * S + D_masing;
            }

            // The three arrays are zipped into the returned list in strain order.
            output = new List<Tuple<double,double,double>>(strain.Length);
            for (var i = 0; i < strain.Length; i++)
            {
                output.Add(Tuple.Create(strain[i], MD[i], D[i]));
            }
        }

        /// <summary>
        /// All stress terms use effectiveStress·(1 + K0)/202.65. With effectiveStress 101.325 and
        /// K0 1 that ratio is 1, giving gamma_ref = 0.12·Cu^-0.6 and b = 0.86.
        /// </summary>
        public static void Menq(double effectiveStress, double Cu, double K0, double N, double D50, out IList<Tuple<double,double,double>> output)
        {
            var gamma_ref = 0.12 * Math.Pow(Cu, -0.60) * Math.Pow(effectiveStress * (1.0 + K0) / 202.65, 0.5 * Math.Pow(Cu, -0.15));
            // Uses Math.Log10, whereas c below uses the natural log. A zero or negative stress
            // ratio leaves b infinite or NaN.
            var b = 0.86 + 0.10 * Math.Log10(effectiveStress * (1.0 + K0) / 202.65);
            var c = 0.6329 - 0.0057 * Math.Log(N);

            var beta = -1.1143 * Math.Pow(b, 2.0) + 1.8618 * b + 0.2523;
            var gamma = 0.0805 * Math.Pow(b, 2.0) - 0.0710 * b - 0.0095;
            var xi = -0.0005 * Math.Pow(b, 2.0) + 0.0002 * b + 0.0003;

            // D50 enters with exponent −0.3, so a D50 of zero makes D_masing infinite.
            var D_masing = 0.55 * Math.Pow(Cu, 0.1) * Math.Pow(D50, -0.3) * Math.Pow(effectiveStress * (1.0 + K0) / 202.65, -0.08);

            var strain = new double[]{1.0E-04, 3.0E-04, 1.0E-3, 3.0E-3, 0.010, 3.0E-2, 0.10, 0.30, 0.70, 1.0, 3.0, 7.0, 10.0};

            var MD = new double[strain.Length];
            var D = new double[strain.Length];

            for (var i = 0; i < strain.Length; i++)
            {
                // b is the exponent here and also the argument of beta, gamma and xi, playing the
                // role coef[4] plays in Darendeli.
                MD[i] = 1.0 / (1.0 + Math.Pow(strain[i] / gamma_ref, b));
                var x = 100.0 / Math.PI * (4.0 * ((strain[i] - gamma_ref * Math.Log((strain[i] + gamma_ref) / gamma_ref)) / (Math.Pow(strain[i], 2.0) / (strain[i] + gamma_ref))) - 2.0);
                var S = beta * x + gamma * Math.Pow(x, 2.0) + xi * Math.Pow(x, 3.0);
                // c scales the cubic term where Darendeli uses D_min; N = 1 gives c = 0.6329.
                D[i] = c * Math.Pow(MD[i], 0.1) * S + D_masing;
            }

            output = new List<Tuple<double,double,double>>(strain.Length);
            for (var i = 0; i < strain.Length; i++)
            {
                output.Add(Tuple.Create(strain[i], MD[i], D[i]));
            }
        }

        /// <summary>
        /// Takes reference strain, exponent, minimum damping and a damping scale directly, with no
        /// stress dependence. The parameter named beta scales S, while b, y and n are the
        /// quadratics in alpha.
        /// </summary>
        public static void RobleeChiou(double refStrain, double alpha, double Dmin, double beta, out IList<Tuple<double,double,double>> output)
        {
            
            var b = -1.1143 * Math.Pow(alpha, 2.0) + 1.8618 * alpha + 0.2523;
            var y = 0.0805 * Math.Pow(alpha, 2.0) - 0.0710 * alpha - 0.0095;
            var n = -0.0005 * Math.Pow(alpha, 2.0) + 0.0002 * alpha + 0.0003;

            var strain = new double[]{1.0E-04, 3.0E-04, 1.0E-3, 3.0E-3, 0.010, 3.0E-2, 0.10, 0.30, 0.70, 1.0, 3.0, 7.0, 10.0};
            var G = new double[strain.Length];
            var D = new double[strain.Length];

            for (var i = 0; i < strain.Length; i++)
            {
                G[i] = 1.0 / (1.0 + Math.Pow(strain[i] / refStrain, alpha));

                var x = 100.0 / Math.PI * (4.0 * ((strain[i] - refStrain * Math.Log((strain[i] + refStrain) / refStrain)) / (Math.Pow(strain[i], 2.0) / (strain[i] + refStrain))) - 2.0);
                var S = b * x + y * Math.Pow(x, 2.0) + n * Math.Pow(x, 3.0);
                // Because x and hence S tend to 0 at small strain, the curve starts near Dmin.
                D[i] = Dmin + beta * S * Math.Pow(G[i], 0.1);
            }

            output = new List<Tuple<double,double,double>>(strain.Length);
            for (var i = 0; i < strain.Length; i++)
            {
                output.Add(Tuple.Create(strain[i], G[i], D[i]));
            }
        }

        /// <summary>
        /// Reference strain rises with p^k while the minimum-damping term falls with p^(−k/2). Here
        /// p is (1 + 2·K0)/3 times effectiveStress.
        /// </summary>
        public static void Andrus(double effectiveStress, double K0, double refStrain1, double alpha, double k, double Dmin1, out IList<Tuple<double,double,double>> output)
        {
            var p = effectiveStress * ((1.0 + 2.0 * K0) / 3.0);
            var t = refStrain1 * Math.Pow(p/SCALE_FACTOR, k);
            var s = Dmin1 * Math.Pow(p/SCALE_FACTOR, -k / 2);
            var strain = new double[]{1.0E-04, 3.0E-04, 1.0E-3, 3.0E-3, 0.010, 3.0E-2, 0.10, 0.30, 0.70, 1.0, 3.0, 7.0, 10.0};
            var G = new double[strain.Length];
            var D = new double[strain.Length];

            for (var i = 0; i < strain.Length; i++)
            {
                G[i] = 1.0 / (1.0 + Math.Pow(strain[i] / t, alpha));
                // The quadratic in G/Gmax is 0 at G/Gmax = 1 and 22 at G/Gmax = 0, so damping runs
                // from s at small strain toward s + 22.
                D[i] = s + 12.2 * Math.Pow(G[i], 2.0) - 34.2 * G[i] + 22.0;
            }

            output = new List<Tuple<double,double,double>>(strain.Length);
            for (var i = 0; i < strain.Length; i++)
            {
                output.Add(Tuple.Create(strain[i], G[i], D[i]));
            }
        }

        /// <summary>
        /// Computes t and s exactly as Andrus does; only the damping quadratic differs.
        /// </summary>
        public static void Zhang(double effectiveStress, double K0, double refStrain1, double alpha, double k, double Dmin1, out IList<Tuple<double,double,double>> output)
        {
            var p = effectiveStress * ((1.0 + 2.0 * K0) / 3.0);
            var t = refStrain1 * Math.Pow(p / SCALE_FACTOR, k);
            var s = Dmin1 * Math.Pow(p / SCALE_FACTOR, -k/2);

            var strain = new double[]{1.0E-04, 3.0E-04, 1.0E-3, 3.0E-3, 0.010, 3.0E-2, 0.10, 0.30, 0.70, 1.0, 3.0, 7.0, 10.0};
            double[] G = new double[strain.Length];
            double[] D = new double[strain.Length];

            for (var i = 0; i < strain.Length; i++)
            {
                G[i] = 1.0 / (1.0 + Math.Pow(strain[i] / t, alpha));
                // 10.6 − 31.6 + 21 = 0 at G/Gmax = 1, and 21 at G/Gmax = 0, so damping runs from s
                // toward s + 21.
                D[i] = s + 10.6 * Math.Pow(G[i], 2.0) - 31.6 * G[i] + 21.0;
            }

            output = new List<Tuple<double,double,double>>(strain.Length);
            for (var i = 0; i < strain.Length; i++)
            {
                output.Add(Tuple.Create(strain[i], G[i], D[i]));
            }
        }

        /// <summary>
        /// Uses the nine coefficients directly, with no stress or reference strain, applied to
        /// strain as it appears on the grid.
        /// </summary>
        public static void AmirFaryarEtAl(
            double mod_b1, double mod_b2, double mod_b3, double mod_b4,
            double damp_b1, double damp_b2, double damp_b3, double damp_b4, double damp_b5,
            out IList<Tuple<double,double,double>> output)
        {
            var strain = new double[]{1.0E-04, 3.0E-04, 1.0E-3, 3.0E-3, 0.010, 3.0E-2, 0.10, 0.30, 0.70, 1.0, 3.0, 7.0, 10.0};
            var G = new double[strain.Length];
            var D = new double[strain.Length];

            for (var i = 0; i < strain.Length; i++)
            {
                // With mod_b3 and mod_b4 both zero, this reduces to 1/(1 + mod_b1·strain^mod_b2).
                G[i] = 1.0 / (1.0 + mod_b1 * Math.Pow(strain[i], mod_b2) * Math.Exp(mod_b3 * strain[i] + mod_b4 * Math.Pow(strain[i], 2.0)));

                // Exp of damp_b2·log10(strain) equals strain^(damp_b2·ln 10). When strain +
                // damp_b3 is below 1, the log10 is negative, and a non-integer damp_b4 then yields
                // NaN for that point.
                D[i] = damp_b1 * Math.Exp(damp_b2 * Math.Log10(strain[i])) * Math.Pow(Math.Log10(strain[i] + damp_b3), damp_b4) + damp_b5;
            }

            output = new List<Tuple<double,double,double>>(strain.Length);
            for (var i = 0; i < strain.Length; i++)
            {
                output.Add(Tuple.Create(strain[i], G[i], D[i]));
            }
        }

        /// <summary>
        /// Rollins et al. (1998) cohesionless G/Gmax and damping curve model.
        /// Formulation:
        /// t = reference strain (function of mean effective stress)
        /// G/Gmax = 1 / (1 + (gamma / t)^0.84)
        /// D(%) = E * (G/Gmax)^0.1 * S + 1
        /// </summary>
        public static void Rollins(double effectiveStress, double K0, double Cu, double N, out IList<Tuple<double, double, double>> output)
        {
            // Cu and N are floored at 1e-6 so the power and logarithm below stay finite for zero
            // or negative input.
            var Cu_safe = Math.Max(Cu, 1e-6);
            var N_safe = Math.Max(N, 1e-6);
            var p = effectiveStress * ((1.0 + 2.0 * K0) / 3.0);   // mean effective stress
            var p_safe = Math.Max(p, 1e-6);                      // avoid zero/negative pow input
            // For example, Cu = 1 and p = 100 give t ≈ 0.0046·100^0.52 ≈ 0.0504.
            var t = 0.0046 * Math.Pow(Cu_safe, -0.197) * Math.Pow(p_safe, 0.52);  // reference strain
            t = Math.Max(t, 1e-12);                              // avoid division by zero
            // N = 1 gives E = 0.53, and E falls slowly as N grows.
            var E = 0.53 - 0.0057 * Math.Log(N_safe);                      // damping magnitude factor

            // Strain points (same 13 as Andrus: 1E-04 ... 10)
            var strain = new double[] { 1.0E-04, 3.0E-04, 1.0E-3, 3.0E-3, 0.010, 3.0E-2, 0.10, 0.30, 0.70, 1.0, 3.0, 7.0, 10.0 };
            // Tuples are appended inside the loop, so the list is built directly in strain order.
            output = new List<Tuple<double, double, double>>(strain.Length);

            for (var i = 0; i < strain.Length; i++)
            {
                // 0.84 is the exponent of the strain ratio and also feeds beta, gamma and xi, all
                // of which stay constant across iterations.
                var gammaMax = 0.84;
                var G_ratio = 1.0 / (1.0 + Math.Pow(strain[i] / t, gammaMax));   // G/Gmax
                var beta = -1.1143 * Math.Pow(0.84, 2.0) + 1.8618 * 0.84 + 0.2523;
                var gamma = 0.0805 * Math.Pow(0.84, 2.0) - 0.0710 * 0.84 - 0.0095;
                var xi = -0.0005 * Math.Pow(0.84, 2.0) + 0.0002 * 0.84 + 0.0003;

                var x = 100.0 / Math.PI * (4.0 * ((strain[i] - t * Math.Log((strain[i] + t) / t)) / (Math.Pow(strain[i], 2.0) / (strain[i] + t))) - 2.0);
                var S = beta * x + gamma * Math.Pow(x, 2.0) + xi * Math.Pow(x, 3.0);
                // At strain = t, G/Gmax is 0.5 and x ≈ 14.48. Damping always carries the fixed +1
                // term.
                var D = E * Math.Pow(G_ratio, 0.1) * S + 1.0;

                output.Add(Tuple.Create(strain[i], G_ratio, D));
            }
        }

        /// <summary>
        /// Alemu et al. (2005) fine-grained model.
        /// Inputs: OCR, Plasticity Index (PI), fines content (FC, 0-100).
        /// Returns G/Gmax and damping ratio (%) over the standard 13-point strain grid.
        /// </summary>
        public static void Alemu(double effectiveStress, double K0, double OCR, double PI, double FC,out IList<Tuple<double, double, double>> output)
        {
            // OCR and p_a are floored because they are raised to negative or fractional powers,
            // and p_a divides D_min.
            var OCR_safe = Math.Max(OCR, 1e-6);
            var p_a = Math.Max(effectiveStress * ((1.0 + 2.0 * K0) / 3.0) / 101.325, 1e-6); // Mean effective stress (p') / Pa, avoid <=0
            var PI_term = Math.Max(PI, 0.0);                // plasticity index, not negative
            // PI_offset feeds gamma_ref and D_min, while the clamped PI_term is used only in
            // D_mas.
            var PI_offset = PI + 1.0;
                                    
            // Reference strain
            var gamma_ref = 0.166 * Math.Pow(OCR_safe, -1.678) * Math.Pow(p_a, 0.196) + 0.025 * Math.Pow(PI_offset, 0.675);
            gamma_ref = Math.Max(gamma_ref, 1e-12);                                      // safety floor

            // Minimum damping
            var D_min = (0.000364 * OCR_safe * PI_offset + 0.012 * FC) / p_a;

            // Masing damping component
            var D_mas = Math.Pow(OCR_safe, -0.381) * Math.Pow(p_a, 0.853) + 0.021 * Math.Pow(PI_term, 1.249);
            D_mas = Math.Max(D_mas, 1e-12);

            // 13 strain bins for output
            var strain = new double[]{ 1.0E-04, 3.0E-04, 1.0E-3, 3.0E-3, 0.010, 3.0E-2, 0.10, 0.30, 0.70, 1.0, 3.0, 7.0, 10.0 };
            output = new List<Tuple<double, double, double>>(strain.Length);

            for (var i = 0; i < strain.Length; i++)
            {
                var gamma = strain[i];
                // At strain = gamma_ref, pow_term is 1 and G/Gmax = 2^−1.373 ≈ 0.386, not the 0.5
                // of the single-exponent forms.
                var pow_term = Math.Pow(gamma / gamma_ref, 0.905);
                var G_ratio = 1.0 / Math.Pow(1.0 + pow_term, 1.373);            // G/Gmax
                // D_mas acts as a reference strain for damping: at strain = D_mas, D_inner is 1
                // and D = D_min + 14.90.
                var D_inner = Math.Pow(gamma / D_mas, 0.68);
                var D = D_min + 29.805 * D_inner / (1.0 + D_inner);             // D(%): tends to D_min + 29.805 at large strain

                output.Add(Tuple.Create(gamma, G_ratio, D));
            }
        }

        /// <summary>
        /// Vucetic and Dobry (1991) curves for 6 PI ranges.
        /// Returns a list of (strain, G/Gmax, D(%), G).
        /// </summary>
        public static IList<Tuple<double, double, double, double>> VuceticDobry(double modulus, double PI)
        {
            // The bands are half-open: PI = 15 falls in the second table and PI = 100 in the last.
            // A NaN PI fails every test and also reaches the last table. Each table has nine
            // points up to a strain of 1.0, fewer than the 13-point grid.
            if (PI < 15)
            {
                // The fourth entry equals strain × G/Gmax × modulus / 100, e.g. 0.3 × 0.113 / 100
                // = 0.000339. It is linear in modulus.
                return new List<Tuple<double, double, double, double>>
                {
                    Tuple.Create(0.0001, 1.0, 1.0, 1.0E-06 * modulus),
                    Tuple.Create(0.0003, 0.998, 1.0, 2.994E-06 * modulus),
                    Tuple.Create(0.001, 0.962, 1.45, 9.62E-06 * modulus),
                    Tuple.Create(0.003, 0.885, 2.77, 2.655E-05 * modulus),
                    Tuple.Create(0.010, 0.719, 5.21, 7.19E-05 * modulus),
                    Tuple.Create(0.030, 0.498, 9.44, 0.0001494 * modulus),
                    Tuple.Create(0.100, 0.250, 14.94, 0.00025 * modulus),
                    Tuple.Create(0.300, 0.113, 19.37, 0.000339 * modulus),
                    Tuple.Create(1.000, 0.020, 23.25, 0.0002 * modulus)
                };
            }

            if (PI < 30)
            {
                return new List<Tuple<double, double, double, double>>
                {
                    Tuple.Create(0.0001, 1.0, 1.0, 1.0E-06 * modulus),
                    Tuple.Create(0.0003, 0.998, 1.0, 2.994E-06 * modulus),
                    Tuple.Create(0.001, 0.995, 1.0, 9.95E-06 * modulus),
                    Tuple.Create(0.003, 0.946, 2.32, 2.838E-05 * modulus),
                    Tuple.Create(0.010, 0.822, 4.34, 8.22E-05 * modulus),
                    Tuple.Create(0.030, 0.656, 7.11, 0.0001968 * modulus),
                    Tuple.Create(0.100, 0.413, 11.27, 0.000413 * modulus),
                    Tuple.Create(0.300, 0.226, 15.48, 0.000678 * modulus),
                    Tuple.Create(1.000, 0.086, 19.58, 0.00086 * modulus)
                };
            }

            if (PI < 50)
            {
                return new List<Tuple<double, double, double, double>>
                {
                    Tuple.Create(0.0001, 1.0, 1.0, 1.0E-06 * modulus),
                    Tuple.Create(0.0003, 1.0, 1.0, 3.0E-06 * modulus),
                    Tuple.Create(0.001, 0.999, 1.0, 9.99E-06 * modulus),
                    Tuple.Create(0.003, 0.977, 2.0, 2.931E-05 * modulus),
                    Tuple.Create(0.010, 0.904, 3.55, 9.04E-05 * modulus),
                    Tuple.Create(0.030, 0.763, 5.54, 0.0002289 * modulus),
                    Tuple.Create(0.100, 0.545, 8.25, 0.000545 * modulus),
                    Tuple.Create(0.300, 0.352, 11.69, 0.001056 * modulus),
                    Tuple.Create(1.000, 0.164, 16.51, 0.00164 * modulus)
                };
            }

            if (PI < 100)
            {
                return new List<Tuple<double, double, double, double>>
                {
                    Tuple.Create(0.0001, 1.0, 1.0, 1.0E-06 * modulus),
                    Tuple.Create(0.0003, 1.0, 1.0, 3.0E-06 * modulus),
                    Tuple.Create(0.001, 1.0, 1.0, 1.0E-05 * modulus),
                    Tuple.Create(0.003, 0.992, 1.69, 2.976E-05 * modulus),
                    Tuple.Create(0.010, 0.954, 2.83, 9.54E-05 * modulus),
                    Tuple.Create(0.030, 0.864, 4.04, 0.0002592 * modulus),
                    Tuple.Create(0.100, 0.683, 5.90, 0.000683 * modulus),
                    Tuple.Create(0.300, 0.484, 8.92, 0.001452 * modulus),
                    Tuple.Create(1.000, 0.249, 12.95, 0.00249 * modulus)
                };
            }

            // PI >= 100
            return new List<Tuple<double, double, double, double>>
            {
                Tuple.Create(0.0001, 1.0, 1.0, 1.0E-06 * modulus),
                Tuple.Create(0.0003, 1.0, 1.0, 3.0E-06 * modulus),
                Tuple.Create(0.001, 1.0, 1.3, 1.0E-05 * modulus),
                Tuple.Create(0.003, 0.998, 1.4, 2.994E-05 * modulus),
                Tuple.Create(0.010, 0.980, 2.0, 9.8E-05 * modulus),
                Tuple.Create(0.030, 0.930, 2.65, 0.000279 * modulus),
                Tuple.Create(0.100, 0.820, 3.73, 0.00082 * modulus),
                Tuple.Create(0.300, 0.637, 5.66, 0.001911 * modulus),
                Tuple.Create(1.000, 0.377, 9.22, 0.00377 * modulus)
            };
        }

        /// <summary>
        /// Upper is 0, Mean is 1 and Lower is 2.
        /// </summary>
        public enum eSeedIdrus { Upper = 0, Mean, Lower }

        /// <summary>
        /// Seed and Idriss (1970) curves for sand.
        /// Returns strain, G/Gmax, damping (%), and G.
        /// </summary>
        public static IList<Tuple<double, double, double, double>> SeedIdriss(eSeedIdrus type, double modulus)
        {
            // Only Upper and Mean are tested; any other value, including an out-of-range cast,
            // returns the Lower table. Each table has 11 points from 0.0001 to 10, and the fourth
            // entry is again strain × G/Gmax × modulus / 100.
            if (type == eSeedIdrus.Upper)
            {
                return new List<Tuple<double, double, double, double>>
                {
                    Tuple.Create(0.0001, 1.0, 0.24, 1.0E-06 * modulus),
                    Tuple.Create(0.0003, 1.0, 0.42, 3.0E-06 * modulus),
                    Tuple.Create(0.001, 0.99, 0.8, 9.9E-06 * modulus),
                    Tuple.Create(0.003, 0.96, 1.4, 2.88E-05 * modulus),
                    Tuple.Create(0.010, 0.85, 2.8, 8.5E-05 * modulus),
                    Tuple.Create(0.030, 0.64, 5.1, 0.000192 * modulus),
                    Tuple.Create(0.100, 0.37, 9.8, 0.00037 * modulus),
                    Tuple.Create(0.300, 0.18, 15.5, 0.00054 * modulus),
                    Tuple.Create(1.000, 0.08, 21.0, 0.0008 * modulus),
                    Tuple.Create(3.000, 0.05, 25.0, 0.0015 * modulus),
                    Tuple.Create(10.000, 0.035, 28.0, 0.0035 * modulus)
                };
            }

            if (type == eSeedIdrus.Mean)
            {
                return new List<Tuple<double, double, double, double>>
                {
                    Tuple.Create(0.0001, 1.0, 0.48, 1.0E-06 * modulus),
                    Tuple.Create(0.0003, 0.99, 0.8, 2.97E-06 * modulus),
                    Tuple.Create(0.001, 0.96, 1.5, 9.6E-06 * modulus),
                    Tuple.Create(0.003, 0.90, 3.2, 2.7E-05 * modulus),
                    Tuple.Create(0.010, 0.76, 5.7, 7.6E-05 * modulus),
                    Tuple.Create(0.030, 0.57, 9.5, 0.000171 * modulus),
                    Tuple.Create(0.100, 0.30, 15.2, 0.0003 * modulus),
                    Tuple.Create(0.300, 0.15, 20.5, 0.00045 * modulus),
                    Tuple.Create(1.000, 0.06, 24.6, 0.0006 * modulus),
                    Tuple.Create(3.000, 0.04, 27.0, 0.0012 * modulus),
                    Tuple.Create(10.000, 0.03, 28.5, 0.003 * modulus)
                };
            }

            // Lower
            return new List<Tuple<double, double, double, double>>
            {
                Tuple.Create(0.0001, 1.0, 0.75, 1.0E-06 * modulus),
                Tuple.Create(0.0003, 0.98, 1.1, 2.94E-06 * modulus),
                Tuple.Create(0.001, 0.93, 3.0, 9.3E-06 * modulus),
                Tuple.Create(0.003, 0.84, 5.5, 2.52E-05 * modulus),
                Tuple.Create(0.010, 0.64, 9.5, 6.4E-05 * modulus),
                Tuple.Create(0.030, 0.43, 15.0, 0.000129 * modulus),
                Tuple.Create(0.100, 0.23, 21.2, 0.00023 * modulus),
                Tuple.Create(0.300, 0.12, 25.4, 0.00036 * modulus),
                Tuple.Create(1.000, 0.04, 28.0, 0.0004 * modulus),
                Tuple.Create(3.000, 0.03, 28.8, 0.0009 * modulus),
                Tuple.Create(10.000, 0.025, 29.0, 0.0025 * modulus)
            };
        }
    }
}
