using System.Collections.Generic;
using static DeepSoilProject.ViewModels.EstimateKappaVM;
using System.Linq;

namespace DeepSoilProject.Calculators
{
    /// <summary>
    /// Estimates kappa from Fourier amplitude spectra.
    /// </summary>
    public class KappaCalculator
    {

        /// <summary>
        /// Returns a list of fourier amplitude and frequency data points for plotting regression lines.
        /// </summary>
        /// <param name="min_freq"> minimum frequency </param>
        /// <param name="max_freq"> maximum frequency </param>
        /// <param name="SmoothedSpectrum"> the FT of seleceted motion smoothed using moving averages.</param>
        /// <param name="RawSpectrum"> the FT of selected motion. </param>
        /// <param name="kappa"> output the calculated kappa value</param>
        public static IList<IFourierAmplitudeFrequencyData> PlotBoundingFreqs(double min_freq, double max_freq, IList<IFourierAmplitudeFrequencyData> SmoothedSpectrum, IList<IFourierAmplitudeFrequencyData> RawSpectrum, out double kappa, out double intercept)
        { 

            IList<IFourierAmplitudeFrequencyData> final_data = [];
            IList<double> Freq = [], Amp = [];

            int size = SmoothedSpectrum.Count;
            // Raw and smoothed spectra are paired by index and must have at least as many raw
            // entries; the frequency comes from the raw one.
            for (int i = 0; i < size; i++)
            {
                //Log the amplitudes of smoothed spectrum
                Amp.Add(System.Math.Log(SmoothedSpectrum[i].Amplitude));
                Freq.Add(RawSpectrum[i].Frequency);
            }

            int minFreqIndex = -1;
            int maxFreqIndex = -1;
            kappa = 0;
            intercept = 0;
            for (int i = 0; i < SmoothedSpectrum.Count; i++)
            {
                // Each index is the first frequency at or above its bound, so frequencies are
                // assumed ascending.
                if (Freq[i] >= max_freq && (maxFreqIndex == -1))
                {
                    maxFreqIndex = i;
                }
                if (Freq[i] >= min_freq && (minFreqIndex == -1))
                {
                    minFreqIndex = i;
                }
            }
            // On failure the point's fields hold the two indices, not a frequency and an
            // amplitude; kappa and intercept stay 0.
            if ((minFreqIndex == maxFreqIndex) || (minFreqIndex == -1) || (maxFreqIndex == -1))
            {
                final_data.Add(new FourierAmplitudePoint() { Frequency = minFreqIndex, Amplitude = maxFreqIndex });
                return (final_data);
            }
            // The range is half-open: the sample at max_freq's index is excluded.
            double[] x_data = Freq.Skip(minFreqIndex).Take(maxFreqIndex - minFreqIndex).ToArray();
            double[] y_data = Amp.Skip(minFreqIndex).Take(maxFreqIndex - minFreqIndex).ToArray();

            double slope;
            DSHelper.LinReg(maxFreqIndex - minFreqIndex, x_data, y_data, out slope, out intercept);

            if (double.IsNaN(slope) || double.IsNaN(intercept))
            {
                final_data.Add(new FourierAmplitudePoint() { Frequency = minFreqIndex, Amplitude = maxFreqIndex });
                return (final_data);
            }

            // Fits ln A = ln A0 − π·κ·f, so κ = −slope/π. Example: slope −0.1257 gives κ ≈ 0.04 s.
            kappa = slope / -System.Math.PI;

            // The intercept out-value becomes the linear amplitude at f = 0, not the log value.
            intercept = System.Math.Exp(intercept);
            return (PlotKappaRegression(kappa, intercept, Freq, ref min_freq, ref max_freq));
        }

        /// <summary>
        /// Returns a list of the end points that plot the approximate kappa line
        /// </summary>
        /// <param name="kappa">the estimated kappa value</param>
        /// <param name="intercept">the Fourier Amplitude at 0 frequency</param>
        /// <param name="Freq">a list of all the frequency points</param>
        /// <param name="min_freq">the minimum frequency that defines the kappa line</param>
        /// <param name="max_freq">the maximum frequency that defines the kappa line</param>
        /// <returns>a list of Fourier Amp. and Freq. points that plot the regression line</returns>
        public static IList<IFourierAmplitudeFrequencyData> PlotKappaRegression(double kappa, double intercept, IList<double> Freq, ref double min_freq, ref double max_freq)
        {
            var final_data = new List<IFourierAmplitudeFrequencyData>();
            double f = 0;
            double intersect = intercept;

            // The NaN defaults are written back through ref but not used for the line, which
            // always runs from 0 to the last frequency.
            if (double.IsNaN(min_freq))
                min_freq = 0;
            if (double.IsNaN(max_freq))
                max_freq = 100;

            // final frequency in spectrum
            double end_freq = Freq[^1];
            // Example: intercept 1, κ 0.04 and end frequency 50 Hz give end_amp = e^(−6.283) ≈
            // 0.00187.
            double end_amp = System.Math.Exp(System.Math.Log(intercept) - System.Math.PI * kappa * end_freq);

            final_data.Add(new FourierAmplitudePoint() { Frequency = f, Amplitude = intersect });
            final_data.Add(new FourierAmplitudePoint() { Frequency = end_freq, Amplitude = end_amp });
            return (final_data);
        }
    }
}
