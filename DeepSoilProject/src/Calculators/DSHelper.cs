/*
 * Signal-processing helpers for acceleration records: a zero-phase high-pass baseline correction,
 * FFT-based resampling to a finer time step, Arias and Housner intensity, three ways of computing
 * response spectra (a step-exact recurrence, Newmark average acceleration and a frequency-domain
 * transfer function), a least-squares line fit and a Rayleigh damping curve fit. Housner
 * intensity, and the two time-domain spectra when correction is set, first call ReduceTimestep if
 * the step exceeds 0.0025, then integrate a damped single-degree oscillator for each period and
 * keep its peak response. Ground acceleration enters in g and is converted with 32.18 before
 * integration and back afterwards. The methods keep no state between calls, and callers must size
 * the output arrays they pass.
 */
using MathNet.Numerics;
using MathNet.Numerics.IntegralTransforms;
using MathNet.Numerics.LinearAlgebra.Complex;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Numerics;
using System.Threading.Tasks;

namespace DeepSoilProject.Calculators
{
    public static class DSHelper
    {
        /// <summary>
        /// Number of spectral ordinates that RsDuhamel and RsNewmark produce; both reject records
        /// shorter than this.
        /// </summary>
        private const int numPeriods = 113;
        /// <summary>
        /// 113 periods in seconds, rising from 0.01 to 10; RsDuhamel and RsNewmark generate the
        /// same grid, with index 0 giving 0.01 s, index 111 about 9.905 s and the last index 10 s.
        /// </summary>
        public static readonly double[] Periods = new[] { 0.01, 0.0106412, 0.0113235, 0.0120495, 0.0128221, 0.0136442, 0.014519, 0.01545, 0.0164406, 0.0174947, 0.0186165, 0.0198101, 0.0210803, 0.0224319, 0.0238702, 0.0254007, 0.0270293, 0.0287624, 0.0306066, 0.032569, 0.0346572, 0.0368794, 0.039244, 0.0417603, 0.0444378, 0.0472871, 0.050319, 0.0535454, 0.0569786, 0.0606319, 0.0645195, 0.0686563, 0.0730584, 0.0777428, 0.0827275, 0.0880318, 0.0936762, 0.0996825, 0.106074, 0.112875, 0.120112, 0.127814, 0.136009, 0.14473, 0.154009, 0.163884, 0.174392, 0.185573, 0.197472, 0.210134, 0.223607, 0.237944, 0.2532, 0.269435, 0.286711, 0.305094, 0.324656, 0.345472, 0.367623, 0.391194, 0.416277, 0.442967, 0.471369, 0.501593, 0.533754, 0.567977, 0.604394, 0.643146, 0.684384, 0.728265, 0.774959, 0.824648, 0.877523, 0.933788, 0.99366, 1.05737, 1.12517, 1.19731, 1.27408, 1.35577, 1.4427, 1.5352, 1.63364, 1.73838, 1.84984, 1.96845, 2.09466, 2.22897, 2.37188, 2.52396, 2.6858, 2.858, 3.04125, 3.23625, 3.44375, 3.66456, 3.89952, 4.14955, 4.41561, 4.69873, 5.0, 5.32059, 5.66173, 6.02475, 6.41104, 6.82211, 7.25952, 7.72499, 8.2203, 8.74737, 9.30823, 9.90505, 10.0 };
        /// <summary>
        /// Count of frequency samples CalculateRayleigh writes; at steps of x/20 Hz they span 0.05
        /// to 50 Hz, so freqOut and dampingOut need at least 1000 entries.
        /// </summary>
        public const int RayleighFreqDampingNum = 1000;
        public static readonly double defaultDamping = 0.05;
        /// <summary>
        /// Largest time step CalculateHousnerIntensity integrates directly; coarser records are
        /// resampled by ReduceTimestep first, and RsDuhamel and RsNewmark use the same 0.0025 as a
        /// literal.
        /// </summary>
        private const double MaxTimestep = 0.0025;

        /// <summary>
        /// Trims the record to the stretch between its first and last sign changes and pads padTime
        /// seconds of zeros on each side. It then runs a second-order high-pass filter forward and
        /// backward, so the result has no phase shift, and writes the filtered samples up to their
        /// last sign change into output. Returns the count written, which includes the front
        /// padding, so output must be large enough for the padded length.
        /// </summary>
        public static int BaselineCorrection(double[] input, int length, double timeStep, double[] output, out int offsetFront, double padTime = 15, double cutoffFreq = 0.1)
        {
            //assumes zeroth entry of input is zero or similar to it or part of the record before the start.

            int[] bounds = { 0, length };
            //may be unnecessary if... algorithm begins at zero
            //but we want to select the start before any jump
            //basically ignore the ground vibrations before the ground motion
            for (int i = 0; i < length - 1; ++i)
            {
                // Math.Sign of zero is 0, so a run of exact zeros followed by a nonzero value also
                // counts as a sign change; with no change found, bounds[0] stays 0.
                if (Math.Sign(input[i]) != Math.Sign(input[i + 1]))
                {
                    bounds[0] = i;
                    break;
                }
            }
            //this could also be unnecessary, but we want to select the
            //end before any jump
            //this similarly ignores ground vibrations after finish
            for (int i = length - 1; i > bounds[0]; --i)
            {
                // Searches backward but never past bounds[0]; with no change found, bounds[1]
                // stays at length.
                if (Math.Sign(input[i]) != Math.Sign(input[i - 1]))
                {
                    bounds[1] = i;
                    break;
                }
            }
            // Example: padTime 15 and timeStep 0.01 give 1500 zero samples on each side.
            int pad = (int)Math.Ceiling(padTime / timeStep);
            offsetFront = pad - bounds[0];//total amount inserted at start

            // Only samples strictly between the bounds are kept, bounds[1] - bounds[0] - 1 of
            // them, so the first sign-change sample itself is not copied.
            int len = 2 * pad + (bounds[1] - bounds[0] - 1);//room for trailing pad as well
            double[] data = new double[len];
            //copy data into center of new array with leading and trailing buffer space
            System.Array.Copy(input, bounds[0] + 1, data, pad, bounds[1] - bounds[0] - 1);

            //define terms of this butterworth
            double op = Math.Tan(cutoffFreq * Math.PI * timeStep);
            // op is the bilinear-transform prewarped cutoff and coef1 = cos(3π/4) ≈ -0.7071, so 1
            // + op² - 2·op·coef1 = 1 + √2·op + op², the second-order Butterworth denominator; shrd
            // normalises the gain and d1_coef, d0_coef are the feedback terms.
            double coef1 = Math.Cos(3 * Math.PI / 4);
            double shrd = 1 / (1 + op * op - 2 * op * coef1);
            double d1_coef = 2 * (op * op - 1) * shrd;
            double d0_coef = (1 + op * op + 2 * op * coef1) * shrd;

            // Filtering the reversed data cancels the phase delay of the first pass and squares
            // the magnitude response; the second Array.Reverse restores the original order.
            for (int repeat = 0; repeat < 2; ++repeat) //this will filter it once, then filter the flipped version of itself
            {
                // Created fresh each pass so the second pass starts from rest instead of
                // inheriting the end state of the first.
                double[,] temp = new double[2, 3];
                for (int i = 0; i < len; ++i)
                {
                    // Row 0 holds the last three inputs and row 1 the last three outputs, newest
                    // in column 2; the numerator 1, -2, 1 is zero at zero frequency, so constant
                    // offsets and slow drift are removed.
                    temp[0, 2] = data[i];
                    temp[1, 2] = shrd * (temp[0, 2] - 2 * temp[0, 1] + temp[0, 0]) - d1_coef * temp[1, 1] - d0_coef * temp[1, 0];
                    // Shifts both histories left so column 2 is free for the next sample.
                    for (int j = 0; j < 2; ++j)
                    {
                        temp[0, j] = temp[0, j + 1];
                        temp[1, j] = temp[1, j + 1];
                    }
                    data[i] = temp[1, 2];
                }

                Array.Reverse(data);
            }

            // Default end if the filtered signal never changes sign.
            bounds[1] = len;

            // Only the trailing end is trimmed again; the leading padding stays in the output,
            // which is why offsetFront is reported to the caller.
            for (int i = len - 1; i > 0; --i)
            {
                if (Math.Sign(data[i]) != Math.Sign(data[i - 1]))
                {
                    bounds[1] = i;
                    break;
                }
            }
            //copy to original
            Array.Copy(data, output, bounds[1]);

            return bounds[1];
        }

        /// <summary>
        /// Returns a new array holding the first length samples times scale; input must hold at
        /// least length values.
        /// </summary>
        public static double[] Scale(double[] input, int length, double scale)
        {
            var output = new double[length];
            for (var i = 0; i < length; ++i)
            {
                output[i] = input[i] * scale;
            }
            return output;
        }

        /// <summary>
        /// Resamples by padFactor through spectral zero-padding: the input spectrum up to its
        /// middle bin is placed in a spectrum padFactor times longer with zeros above it, mirrored
        /// as complex conjugates so the inverse transform is real, and transformed back. Input
        /// sample n lands at output index n·padFactor.
        /// </summary>
        public static double[] ReduceTimestep(double[] input, int padFactor)
        {
            int len = input.Length;

            // Output length is len*padFactor - padFactor + 1; for len = 1000 and padFactor = 4 that
            // is 4000 - 4 + 1 = 3997 samples.
            double[] output = new double[len * padFactor - padFactor + 1];
            // A complex copy is needed because Fourier.Forward transforms the array in place.
            Complex[] complexInput = new Complex[len];

            for (int i = 0; i < len; i++)
            {
                complexInput[i] = new Complex(input[i], 0);
            }

            MathNet.Numerics.IntegralTransforms.Fourier.Forward(complexInput,
                FourierOptions.Matlab);

            // Example: len 1000 and padFactor 4 give halfLen 500, padOut 2001 and padInLen 4000,
            // so bins 0 to 500 are copied and bins 501 to 2000 stay zero.
            int halfLen = (len / 2);
            int padOut = halfLen * padFactor + 1;
            Complex[] centerClip = new Complex[padOut];

            centerClip[0] = complexInput[0];
            // For padFactor of 1 or more, padOut - 1 is never below halfLen, so this copies bins 1
            // to halfLen - 1.
            for (int i = 1; i < Math.Min(halfLen, padOut - 1); ++i)
            {
                centerClip[i] = complexInput[i];
            }
            // The last bin (for even len the Nyquist bin, which has no mirror partner) is carried
            // over only when the padded half is long enough to hold it.
            if (padOut > halfLen)
            {
                centerClip[halfLen] = complexInput[halfLen];
            }

            int padInLen = len * padFactor;
            Complex[] padChunk = new Complex[padInLen];

            for (int i = 0; i < padOut; i++)
            {
                padChunk[i] = centerClip[i];
            }
            // Mirrors bins 1 to padOut - 2 as conjugates into the top of the array; in the example
            // they fill indices 3999 down to 2001, making the spectrum Hermitian so the inverse's
            // imaginary parts are only rounding.
            for (int i = 1; i < padOut - 1; ++i)
            {
                padChunk[padInLen - i] = Complex.Conjugate(centerClip[i]);
            }
            MathNet.Numerics.IntegralTransforms.Fourier.Inverse(padChunk,
                FourierOptions.Matlab);

            int copyCount = padInLen - padFactor + 1;
            // With FourierOptions.Matlab the forward transform is unscaled and the inverse divides
            // by its own length padInLen, so multiplying by padInLen / len, which equals
            // padFactor, restores the input amplitude; the last padFactor - 1 samples lie past the
            // final input sample and are not copied.
            double factor = (double)padChunk.Length / len;

            for (int i = 0; i < copyCount; ++i)
            {
                output[i] = padChunk[i].Real * factor;
            }

            return output;
        }

        /// <summary>
        /// Cumulative Arias intensity: squares each sample, keeps a running sum and multiplies by
        /// π/2 · timeStep · gravity, a rectangle-rule form of π/(2g)·∫(a·g)² dt that fits inData in
        /// g. outData[i] holds the intensity up to sample i.
        /// </summary>
        public static void Calculate_AriasIntensity(double[] inData, int length, double timeStep, double gravity, double[] outData)
        {
            // Invalid lengths return before any element of outData is written.
            if (length < 1 || inData.Length < length || outData.Length < length)
            {
                outData = new double[length];
                return;
            }

            //square
            for (int i = 0; i < length; ++i)
            {
                // Squares are stored in outData and summed there in place, so no extra buffer is
                // needed.
                outData[i] = inData[i] * inData[i];
            }

            //running sum
            for (int i = 1; i < length; ++i)
            {
                outData[i] += outData[i - 1];
            }

            double scale = Math.PI / 2 * timeStep * gravity;

            for (int i = 0; i < length; ++i)
            {
                outData[i] *= scale;
            }
        }

        /// <summary>
        /// Computes Housner intensity for several end times in one pass: for each of 53 periods the
        /// running peak displacement is stored at every step, so each ending index is a lookup
        /// rather than a new integration. Peaks become pseudo-accelerations in g, then
        /// pseudo-velocities in gravity's units, and hiOut[ci + 1] gets their trapezoid integral
        /// over period for endingIndex[ci], so hiOut needs numCalculations + 1 entries. endingIndex
        /// is modified in place.
        /// </summary>
        public static void Calculate_HousnerIntensity(
             double[] input,
             int length,
             double timeStep,
             double damping,
             double gravity,
             int numCalculations,
             int[] endingIndex,
             double[] hiOut,
             int enableParallel = 1)
        {
            // Clamp indexes
            for (int i = 0; i < numCalculations; ++i)
                endingIndex[i] = Math.Max(0, Math.Min(endingIndex[i], length - 1));

            // reduce the timestep if necessary
            if (timeStep > MaxTimestep)
            {
                // Example: timeStep 0.01 gives padFactor 4 and a new step of 0.0025; 0.005 gives
                // 2.
                int padFactor = (int)Math.Ceiling(timeStep / MaxTimestep);
                var sig = ReduceTimestep(input, padFactor);
                input = sig;
                length = sig.Length;
                timeStep = timeStep / padFactor;

                // Original sample n sits at index n·padFactor after resampling, so ending indexes
                // are scaled the same way.
                for (int i = 0; i < numCalculations; ++i)
                    endingIndex[i] = Math.Min(endingIndex[i] * padFactor, length - 1);
            }

            //periods from about 0.1 s to 2.5 s, equally spaced on a log scale
            double[] periods = new double[53];
            // Index i gives frequency 10^(2 - 0.026989700043·i) Hz; i = 37 is about 10.03 Hz
            // (0.0997 s) and i = 89 about 0.396 Hz (2.52 s), each step lengthening the period by
            // about 6.4%. These are entries 37 to 89 of the grid RsDuhamel and RsNewmark use.
            for (int i = 37; i < 90; ++i)
            {
                double freq = Math.Pow(10, 2 - i * 2.6989700043 / 100);
                periods[i - 37] = 1.0 / freq;
            }

            // One row per period and one column per time step, 53·length doubles, which grows with
            // the resampled length.
            double[,] maxU = new double[53, length];


            //for each period
            Parallel.For(0, 53, (pi) =>
            {
                double currPeriod = periods[pi];

                //precalculate these amounts
                double w_dyn = 2 * Math.PI / currPeriod;
                double w_dynSqr = w_dyn * w_dyn;
                double w_dyncub = w_dynSqr * w_dyn;

                // Needs damping below 1; D is the ratio of damped to undamped frequency.
                double D = Math.Sqrt(1 - damping * damping);
                double w_d = w_dyn * D;

                double r = 1 / w_dynSqr;
                double damp = damping * w_dyn;
                double d_dt = 1 / w_d;
                double denom = damp * d_dt;
                double conR = 2 * damping / (w_dyncub * timeStep);

                // These step constants depend only on the period and timeStep, so they are
                // computed once per period outside the time loop.
                double e = Math.Exp(-damp * timeStep);
                double sing = e * Math.Sin(w_d * timeStep), cosg = e * Math.Cos(w_d * timeStep);
                double cosgA = w_d * cosg - damp * sing, singA = w_d * sing + damp * cosg;

                double prev_out = 0, prev_vel = 0, u_acum = 0;

                //for each timestep
                for (int i = 1; i < length; ++i)
                {
                    // Ground acceleration converted from g by 32.18; the recurrence treats it as
                    // linear over each step, using the increment in_diff and the start value.
                    double in_diff = (input[i] - input[i - 1]) * 32.18;
                    double up = r * in_diff, upp = r * (input[i - 1] * 32.18), R = conR * in_diff, t2 = up / timeStep;

                    // Carries the previous displacement and velocity forward with the decaying
                    // sine and cosine terms and adds the particular solution for the linear load,
                    // giving displacement and velocity at the end of the step.
                    double sigNew = prev_out + upp - R, velNew = d_dt * prev_vel + denom * sigNew + d_dt * t2;
                    double disp_out = velNew * sing + sigNew * cosg + R - upp - up;
                    double vel_out = velNew * cosgA - sigNew * singA - t2;

                    // Running maximum, so maxU[pi, i] is the peak absolute displacement over steps
                    // 1 to i; column 0 stays 0.
                    u_acum = Math.Max(u_acum, Math.Abs(disp_out));
                    maxU[pi, i] = u_acum;

                    prev_out = disp_out;
                    prev_vel = vel_out;
                }
            });

            double[,] rsa = new double[numCalculations, 53];
            Parallel.For(0, numCalculations, (ci) =>
            {
                int currIdx = Math.Min(endingIndex[ci], length - 1);
                double currU;
                for (int pi = 0; pi < 53; ++pi)
                {
                    currU = maxU[pi, currIdx];
                    var omega_n = 2.0 * Math.PI / periods[pi];
                    var omega_n2 = omega_n * omega_n;
                    // Pseudo-acceleration u·ω², then converted back to g with the same 32.18.
                    var accel = currU * omega_n2;
                    //convert to g
                    rsa[ci, pi] = accel / 32.18;
                }
            });

            hiOut[0] = 0;//zero index corresponds with 0 ending index so 0 housner intensity
            Parallel.For(0, numCalculations, (ci) =>
            {
                double sum = 0;
                for (int pi = 1; pi < 53; ++pi)
                {
                    // Sv = Sa·g·T/(2π) turns each pseudo-acceleration into a pseudo-velocity in
                    // gravity's length units per second.
                    double cur = (rsa[ci, pi - 1] * gravity * periods[pi - 1]) / (2 * Math.PI);
                    double next = (rsa[ci, pi] * gravity * periods[pi]) / (2 * Math.PI);

                    //average value times linear distance
                    sum += 0.5 * (cur + next) * (periods[pi] - periods[pi - 1]);
                }
                // Offset by one so hiOut[0] keeps the zero entry.
                hiOut[ci + 1] = sum;
            });
        }

        /// <summary>
        /// Perform linear regression on two sets. The points are determined by a pair of xVals, yVals
        /// </summary>
        /// <param name="numPoints">Number of points</param>
        /// <param name="xVals">Array of xVals length numPoints</param>
        /// <param name="yVals">Array of yVals length numPoints</param>
        /// <param name="slope">Output: slope</param>
        /// <param name="intercept">Output: difference consistent with yIntercept + slope*xVal = yVal</param>
        public static void LinReg(int numPoints, double[] xVals, double[] yVals, out double slope, out double intercept)
        {
            // Mismatched lengths give NaN outputs rather than an exception; numPoints 0 with empty
            // arrays passes this check and reaches Average, which throws on an empty sequence.
            if (xVals.Length != numPoints ||
                yVals.Length != numPoints)
            {
                slope = double.NaN;
                intercept = double.NaN;
                return;
            }

            var meanX = xVals.Average();
            var meanY = yVals.Average();

            // Population covariance, mean(xy) - mean(x)·mean(y), over a population variance, so
            // the 1/n factors cancel; all-equal xVals make the denominator zero. Example: x =
            // {0,1,2}, y = {1,3,5} give numerator 13/3 - 3 = 4/3, denominator 2/3, slope 2 and
            // intercept 1.
            var numerator = xVals.Zip(yVals, (x, y) => x * y).Average() - meanX * meanY;
            var denominator = xVals.Select(x => Math.Pow(x - meanX, 2)).Sum() / numPoints;

            slope = numerator / denominator;
            intercept = meanY - slope * meanX;
        }

        /// <summary>
        /// Response spectrum from the same step-exact oscillator recurrence as
        /// CalculateHousnerIntensity. Returns 113 (period, spectral acceleration in g) pairs
        /// ordered by rising period, or an empty list for null input or too short a record;
        /// resampling to 0.0025 s or finer happens only when correction is true, and inData itself
        /// is never changed.
        /// </summary>
        public static IList<(double period, double spectralAcceleration)> RsDuhamel(double[] inData, int length, double timeStep, double damping, bool correction, int enableParallel = 1)
        {
            if (inData == null || length <= 0)
            {
                return new List<(double period, double spectralAcceleration)>();
            }
            if (length < numPeriods)
            {
                return new List<(double period, double spectralAcceleration)>();
            }

            var indata = inData;
            if (correction)
            {
                if (timeStep > 0.0025)
                {
                    int padFactor = (int)Math.Ceiling(timeStep / 0.0025);
                    var sig = ReduceTimestep(inData, padFactor);
                    indata = sig;
                    length = sig.Length;
                    timeStep = timeStep / padFactor;
                }
            }

            // Each period index writes only its own slot in these arrays, so parallel iterations
            // never write the same element.
            var result = new (double period, double spectralAcceleration)[numPeriods];
            var rsOut = new double[numPeriods];
            var periodOut = new double[numPeriods];

            Action<int> calculation = (_) =>
            {
                // period here holds a frequency in Hz: index 0 gives 100 Hz (0.01 s), index 111
                // about 0.101 Hz (9.905 s), and the last index is forced to 0.1 Hz so the grid
                // ends at exactly 10 s, matching Periods.
                var period = _ != numPeriods - 1 ? Math.Pow(10, 2 - _ * 2.6989700043 / 100) : .1;
                periodOut[_] = 1 / period;
                // w_r is the circular natural frequency 2πf.
                var w_r = 2 * Math.PI * period;
                var w2_r = w_r * w_r;
                var w3_r = w2_r * w_r;

                var w_d2 = w_r * Math.Sqrt(1 - damping * damping);
                var r = 1 / w2_r;

                var damp = damping * w_r;
                var d_dt = 1 / w_d2;
                var denom = damp * d_dt;

                var doubleDampw = 2.0 * damp;

                var velOld = 0.0;
                var sigOld = 0.0;

                var accMax = 0.0;
                var dispMax = 0.0;

                for (int i = 1; i < length; ++i)
                {
                    // These values depend only on the period and timeStep, so every step
                    // recomputes the same constants.
                    double conR = 2 * damping / (w3_r * timeStep), e = Math.Exp(-damp * timeStep);

                    double sing = e * Math.Sin(w_d2 * timeStep), cosg = e * Math.Cos(w_d2 * timeStep);

                    double cosgA = w_d2 * cosg - damp * sing, singA = w_d2 * sing + damp * cosg;

                    // signew is the acceleration increment over the step and sig the value at its
                    // start, both converted from g.
                    double signew = (indata[i] - indata[i - 1]) * 32.18, sig = indata[i - 1] * 32.18;
                    //common terms
                    double up = r * signew, R = conR * signew, t2 = up / timeStep, upp = r * sig;

                    double sigNew = sigOld + upp - R, velNew = d_dt * velOld + denom * sigNew + d_dt * (t2);
                    double bigU = velNew * sing + sigNew * cosg + R - upp - up;//tempU = disp
                    double bigV = velNew * cosgA - sigNew * singA - t2;

                    var bigUAbs = Math.Abs(bigU);
                    // accMax changes only when the peak displacement grows, so it always equals
                    // dispMax·ω², the pseudo-spectral acceleration.
                    if (bigUAbs > dispMax)
                    {
                        dispMax = bigUAbs;
                        accMax = dispMax * w2_r;
                    }

                    sigOld = bigU;
                    velOld = bigV;
                }

                // Converted back to g and paired with the period in seconds.
                rsOut[_] = accMax / 32.18;
                result[_] = ValueTuple.Create(periodOut[_], rsOut[_]);
            };

            // enableParallel above 1 sets the maximum degree of parallelism; 1 or less runs the
            // periods in order on the calling thread.
            if (enableParallel > 1)
            {
                Parallel.For(0, numPeriods, new ParallelOptions
                {
                    MaxDegreeOfParallelism = enableParallel
                }, calculation);
            }
            else
            {
                for (int x = 0; x < numPeriods; ++x)
                {
                    calculation(x);
                }
            }
            //copy to list for api consistency
            return result.ToList();
        }

        /// <summary>
        /// Same period grid, input checks and optional resampling as RsDuhamel, but steps the
        /// oscillator with the average-acceleration Newmark method in incremental form, so results
        /// can differ slightly from RsDuhamel for the same record.
        /// </summary>
        public static IList<(double period, double spectralAcceleration)> RsNewmark(double[] inData, int length, double timeStep, double damping, bool correction, int enableParallel = 1)
        {
            if (inData == null || length <= 0)
            {
                return new List<(double period, double spectralAcceleration)>();
            }
            if (length < numPeriods)
            {
                return new List<(double period, double spectralAcceleration)>();
            }

            var indata = inData;
            if (correction)
            {
                if (timeStep > 0.0025)
                {
                    int padFactor = (int)Math.Ceiling(timeStep / 0.0025);
                    var sig = ReduceTimestep(indata, padFactor);
                    indata = sig;
                    length = sig.Length;
                    timeStep = timeStep / padFactor;
                }
            }

            var result = new (double period, double spectralAcceleration)[numPeriods];
            var rsOut = new double[numPeriods];
            var periodOut = new double[numPeriods];

            Action<int> calculation = (_) =>
            {
                var period = _ != numPeriods - 1 ? Math.Pow(10, 2 - _ * 2.6989700043 / 100) : .1;
                periodOut[_] = 1 / period;

                var wSys = 2 * Math.PI * period;
                var T = timeStep;
                var xi = damping;

                const double gravity = 32.18;
                // With unit mass, A is damping per mass 2ξω, B collects the velocity terms of the
                // effective load and k is the effective stiffness 4/T² + 2A/T + ω², fixed for the
                // period.
                var A = 2d * xi * wSys;
                var B = 4 / T + 2 * A;
                var k = (4 / (T * T)) + (2 / T) * A + (wSys * wSys);
                var disp = 0d;
                var v = 0d;
                var accAbs = 0d;
                var peakAcc = 0d;
                var accMax = 0d;

                double cur, z, y;
                for (var i = 1; i < length; i++)
                {
                    var sigInc = (indata[i] - indata[i - 1]) * gravity;

                    // cur is the displacement increment, z the velocity increment and y the
                    // acceleration increment, so disp holds the relative acceleration and accAbs,
                    // which sums cur, the relative displacement.
                    cur = (sigInc + B * v + 2 * disp) / k;
                    z = (2 / T) * cur - 2 * v;
                    y = cur * 4 / (T * T) - (4 / T) * v - 2 * disp;

                    accAbs += cur;
                    v += z;
                    disp += y;

                    // acc is the absolute displacement, so peakAcc, its peak times ω², is the
                    // pseudo-spectral acceleration.
                    var acc = Math.Abs(accAbs);

                    if (acc >= accMax)
                    {
                        accMax = acc;
                        peakAcc = accMax * wSys * wSys;
                    }
                }
                // Converted back to g with the same gravity constant.
                rsOut[_] = peakAcc / gravity;
                result[_] = ValueTuple.Create(periodOut[_], rsOut[_]);
            };
            if (enableParallel > 1)
            {
                Parallel.For(0, numPeriods, new ParallelOptions
                {
                    MaxDegreeOfParallelism = enableParallel
                }, calculation);
            }
            else
            {
                for (var x = 0; x < numPeriods; ++x)
                {
                    calculation(x);
                }
            }

            return result.ToList();
        }


        /// <summary>
        /// Response spectrum in the frequency domain: the zero-padded record's spectrum is
        /// multiplied by each oscillator's transfer function, transformed back, and the peak
        /// absolute value goes to rsOut[ip]. NFFT must be at least length, periods and rsOut must
        /// hold numPeriods values, and no unit conversion is applied.
        /// </summary>
        public static void RsFrequency(
            double[] input, int length, double timeStep, int NFFT,
            double damping, double[] periods, int numPeriods,
            double[] rsOut, int enableParallel = 1)
        {
            // 0) Build NFFT-padded time-signal spectrum X[k]
            var X = new System.Numerics.Complex[NFFT];
            for (int i = 0; i < length; ++i)
                X[i] = new System.Numerics.Complex(input[i], 0);
            for (int i = length; i < NFFT; ++i)
                X[i] = System.Numerics.Complex.Zero;

            // Forward FFT without scaling
            MathNet.Numerics.IntegralTransforms.Fourier.Forward(
                X, MathNet.Numerics.IntegralTransforms.FourierOptions.NoScaling);

            // 1) Precompute the frequency axis (Hz) for bin indices [0..NFFT/2]
            int half = NFFT / 2 + 1;
            // Bin spacing of the NFFT-point transform; bins 0 to NFFT/2 suffice because the input
            // is real.
            double df = 1.0 / (timeStep * NFFT);
            var freqAxis = new double[half];
            for (int k = 0; k < half; ++k)
                freqAxis[k] = k * df;

            // Copy the half spectrum so the parallel loop never modifies the original spectrum
            var inCopy = new System.Numerics.Complex[half];
            Array.Copy(X, inCopy, half);

            // 2) Parallel loop over each oscillator period
            Action<int> loopPeriod = (ip) =>
            {
                double T_n = periods[ip];                   // natural period (s)
                double f_n = 1.0 / T_n;                    // natural frequency (Hz)
                // Uses length, not NFFT. Example: timeStep 0.01 and length 2000 give 0.05 Hz; a
                // 0.02 s period (50 Hz) then needs ceil(250 / 0.05) = 5000 bins, more than half =
                // 2049 for NFFT 4096, so plot_length becomes 5000.
                double df_sig = 1.0 / (timeStep * length); // signal frequency resolution

                // Determine plot length: at least half, but extend to five times the natural frequency
                int plot_length = Math.Max(half,
                    (int)Math.Ceiling(f_n * 5.0 / df_sig));

                // Extra zero bins lengthen the inverse transform, and dividing by fullLen below
                // shrinks the result by about plot_length/half; alpha scales the transfer function
                // up by the same ratio and is 1 when no bins are added.
                double alpha = (double)plot_length / half; // TF amplitude normalization

                // 2a) Build oscillator transfer function in frequency domain
                var hk_Fourier = new System.Numerics.Complex[half];
                for (int k = 0; k < half; ++k)
                {
                    double f_axis = freqAxis[k];
                    // H(f) = -α·f_n² / (f² - f_n² - 2iξ·f_n·f) equals α at f = 0, falls toward
                    // zero at high frequency, and has magnitude α/(2ξ) at f = f_n, e.g. 10α for
                    // damping 0.05.
                    var numerator = new System.Numerics.Complex(
                        -f_n * f_n * alpha, 0);
                    var denom = new System.Numerics.Complex(
                        f_axis * f_axis - f_n * f_n,
                        -2 * damping * f_n * f_axis);
                    hk_Fourier[k] = numerator / denom;
                }

                // 2b) Multiply input spectrum by TF to get displacement spectrum
                var U_half = new System.Numerics.Complex[plot_length];
                for (int k = 0; k < half; ++k)
                    U_half[k] = inCopy[k] * hk_Fourier[k];
                // Zero bins above the record's band make the inverse yield fullLen samples over
                // the same time span, a finer time step for the peak search.
                for (int k = half; k < plot_length; ++k)
                    U_half[k] = System.Numerics.Complex.Zero;

                // Construct full Hermitian-symmetric spectrum of length 2*(plot_length-1)
                int fullLen = 2 * (plot_length - 1);
                // Example: plot_length 2049 gives fullLen 4096; bins 1 to 2047 are mirrored to
                // indices 4095 down to 2049, leaving bins 0 and 2048 unmirrored, so the spectrum
                // is conjugate-symmetric and the inverse is real.
                var U = new System.Numerics.Complex[fullLen];
                Array.Copy(U_half, U, plot_length);
                for (int k = 1; k < plot_length - 1; ++k)
                {
                    U[fullLen - k] = System.Numerics.Complex.Conjugate(U_half[k]);
                }

                // Inverse FFT without scaling
                MathNet.Numerics.IntegralTransforms.Fourier.Inverse(
                    U, MathNet.Numerics.IntegralTransforms.FourierOptions.NoScaling);

                // Take max absolute of real part, scaled by 1/fullLen, as displacement amplitude.
                double max_abs = 0.0;
                // NoScaling leaves the inverse unnormalised, so each real part is divided by
                // fullLen here.
                for (int tk = 0; tk < fullLen; ++tk)
                {
                    max_abs = Math.Max(max_abs,
                        Math.Abs(U[tk].Real) / fullLen);
                }

                rsOut[ip] = max_abs;
            };

            // 3) Dispatch over periods
            if (enableParallel > 1)
            {
                // Each period writes only rsOut[ip]; inCopy and freqAxis are only read inside the
                // loop.
                Parallel.For(
                    0, numPeriods,
                    new ParallelOptions { MaxDegreeOfParallelism = enableParallel },
                    loopPeriod);
            }
            else
            {
                for (int ip = 0; ip < numPeriods; ++ip)
                    loopPeriod(ip);
            }
        }

        /// <summary>
        /// Fits coefficients so the damping curve equals 1 at each target frequency, then samples
        /// the curve at 1000 frequencies from 0.05 to 50 Hz into freqOut and dampingOut. Targets
        /// are either mode numbers, turned into frequencies from the soil column, or frequencies in
        /// Hz.
        /// </summary>
        public static void CalculateRayleigh(int numLayers, double[] velocities, double[] thicknesses, int numModesOrFrequencies,
            DeepSoilFile.Damping.eRayleighDampingType rayleighDampingType, double[] modesOrFrequencies,
            double[] freqOut, double[] dampingOut)
        {
            var coefMatrix = DenseMatrix.Create(numModesOrFrequencies, numModesOrFrequencies, Complex.Zero);
            double v, h;
            if (rayleighDampingType == DeepSoilFile.Damping.eRayleighDampingType.Modes)
            {
                // v is the thickness-weighted average of velocities and h = 4·H/v the
                // quarter-wavelength fundamental period of a uniform column of total thickness H;
                // e.g. thickness 30 at velocity 300 gives h = 0.4 s.
                double sum = velocities[0] * thicknesses[0];
                double hsum = thicknesses[0];
                for (int i = 1; i < numLayers; ++i)
                {
                    sum += velocities[i] * thicknesses[i];
                    hsum += thicknesses[i];
                }
                v = sum / hsum;
                h = 4 * hsum / v;

                var periods = new double[numModesOrFrequencies];
                for (var mode = 0; mode < numModesOrFrequencies; ++mode)
                {
                    // Mode number m gives period h/(2m - 1): in the example mode 1 is 0.4 s and
                    // mode 2 is 0.4/3 ≈ 0.133 s.
                    periods[mode] = h / (2 * modesOrFrequencies[mode] - 1);
                    var w = 2 * Math.PI / periods[mode];
                    for (var pow = 0; pow < numModesOrFrequencies; ++pow)
                    {
                        // Column pow holds w^(2·pow - 1)/2, so the fitted curve is (c0/w + c1·w +
                        // c2·w³ + c3·w⁵ …)/2.
                        coefMatrix[mode, pow] = (1 / w) * Math.Pow(w, 2 * pow) / 2;
                    }
                }
            }
            else
            {
                for (var mode = 0; mode < numModesOrFrequencies; ++mode)
                {
                    var w = 2 * Math.PI * modesOrFrequencies[mode];
                    for (var pow = 0; pow < numModesOrFrequencies; ++pow)
                    {
                        coefMatrix[mode, pow] = (1 / w) * Math.Pow(w, 2 * pow) / 2;
                    }
                }
            }

            var y = DenseVector.Create(numModesOrFrequencies, Complex.One);
            // With a right-hand side of ones, coef makes the curve equal 1 at each target; targets
            // must be distinct for the matrix to be invertible, and only the real parts are read
            // below.
            var coef = coefMatrix.Inverse() * y;

            double freq, w2;
            if (numModesOrFrequencies == 1)
            {
                for (var x = 1; x <= RayleighFreqDampingNum; ++x)
                {
                    // freq steps by 0.05 Hz from x = 1, so 0 Hz, where the 1/w term is infinite,
                    // is never evaluated.
                    freq = x / 20.0;

                    w2 = freq * 2 * Math.PI;
                    freqOut[x - 1] = freq;
                    // A single target gives damping inversely proportional to frequency, from
                    // the coefficient on w^0 in the matrix above.
                    dampingOut[x - 1] = coef[0].Real / w2 / 2;
                }
            }
            else if (numModesOrFrequencies == 2)
            {
                for (var x = 1; x <= RayleighFreqDampingNum; ++x)
                {
                    freq = x / 20.0;

                    w2 = freq * 2 * Math.PI;
                    freqOut[x - 1] = freq;
                    // Two-term Rayleigh form c0/(2w) + c1·w/2, from the first two matrix columns.
                    dampingOut[x - 1] = (coef[0].Real / w2 + coef[1].Real * w2) / 2;
                }
            }
            else
            {
                for (var x = 1; x <= RayleighFreqDampingNum; ++x)
                {
                    freq = x / 20.0;

                    w2 = freq * 2 * Math.PI;
                    freqOut[x - 1] = freq;
                    // Evaluates the first four coefficients with the same odd powers as the matrix
                    // columns.
                    dampingOut[x - 1] = (coef[0].Real / w2 + coef[1].Real * w2 +
                                         coef[2].Real * Math.Pow(w2, 3) + coef[3].Real * Math.Pow(w2, 5)) /
                                        2;
                }
            }
        }
    }
}
