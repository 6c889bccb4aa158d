/*
 * Holds the data for estimating kappa from a motion's Fourier spectrum: the raw and smoothed
 * amplitude spectra, the kappa value with its intercept, and the line drawn for them. The
 * constructor computes the motion's Fourier amplitudes through MotionHelpers and copies them, plus
 * a smoothed version, into FourierAmplitudePoint lists. UpdateKappaData fills KappaLine through
 * KappaCalculator in one of two ways: from two bounding frequencies, or from a given kappa and
 * intercept. Failed bounding-frequency results are reported in an error dialog.
 * EstimateKappaChartVM reads these lists to draw its series.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilProject.Calculators;
using DeepSoilProject.Helpers;
using LORRAVIA.Charting;
using LORRAVIA.CommonCode;
using System.Collections.Generic;
using System.Linq;

namespace DeepSoilProject.ViewModels
{
    public class EstimateKappaVM : ObservableObject
    {
        public double StartFrequency { get; set; }
        public double EndFrequency { get; set; }

        /// <summary>
        /// Starts empty, so the chart leaves out the kappa series until UpdateKappaData fills it.
        /// </summary>
        public IList<IFourierAmplitudeFrequencyData> KappaLine { get; set; } = new List<IFourierAmplitudeFrequencyData>();
        public double Kappa { get; set; }
        public double YIntercept { get; private set; }

        /// <summary>
        /// StartAmplitude and EndAmplitude are the amplitudes of the first and last KappaLine
        /// points, set together with KappaLine.
        /// </summary>
        public double StartAmplitude { get; private set; }
        public double EndAmplitude { get; private set; }

        private MotionVM motion;

        public IList<IFourierAmplitudeFrequencyData> RawSpectrum { get; set; }
        public IList<IFourierAmplitudeFrequencyData> SmoothedSpectrum { get; set; }

        /// <summary>
        /// A plain point type; GetArgument and GetValue hand Frequency and Amplitude to the
        /// charting library as boxed objects.
        /// </summary>
        public class FourierAmplitudePoint : IFourierAmplitudeFrequencyData
        {
            public double Frequency { get; set; }
            public double Amplitude { get; set; }

            public object GetArgument() => Frequency;
            public object GetValue() => Amplitude;
        }

        public EstimateKappaVM(MotionVM motion)
        {
            this.motion = motion;

            // Use existing helper: computes motion.fourierAmplitudeFrequencyData
            MotionHelpers.CalculateFASAndRS(motion, DSHelper.defaultDamping, false, true);

            // Raw spectrum (no new data structures, just project from (Freq, Amp) tuples)
            RawSpectrum = [.. motion.fourierAmplitudeFrequencyData.Select(data => (IFourierAmplitudeFrequencyData)new FourierAmplitudePoint
            {
                // Item1 of each tuple is read as frequency and Item2 as amplitude; the collection
                // expression materialises the projection into a list once.
                Frequency = data.Item1,
                Amplitude = data.Item2
            })];

            // Smoothed spectrum from helper
            SmoothedSpectrum = [.. FourierSpectrumHelpers.SmoothFourierSpectrum(motion).Select(data =>(IFourierAmplitudeFrequencyData)new FourierAmplitudePoint
            {
                Frequency = data.Item1,
                Amplitude = data.Item2
            })];

        }



        /// <summary>
        /// With IsPlotBoundingFrequencies, kappa and yIntercept are ignored and the line is derived
        /// from startFreq and endFreq. Otherwise the given kappa and intercept produce the line
        /// over the raw spectrum's frequencies. A double.MaxValue in the pair that the chosen mode
        /// needs leaves every property unchanged.
        /// </summary>
        public void UpdateKappaData(double kappa, double yIntercept, double startFreq, double endFreq, bool IsPlotBoundingFrequencies)
        {
            if (IsPlotBoundingFrequencies)
            {
                if (startFreq != double.MaxValue && endFreq != double.MaxValue)
                {
                    StartFrequency = startFreq;
                    EndFrequency = endFreq;
                    // Besides the line, PlotBoundingFreqs returns through k and b the kappa and
                    // intercept that are stored below.
                    KappaLine = KappaCalculator.PlotBoundingFreqs(StartFrequency, EndFrequency, SmoothedSpectrum, RawSpectrum, out double k, out double b);

                    // A Kappa Line with a single point marks a failed estimate
                    if (KappaLine.Count() == 1)
                    {
                        // Equal frequency and amplitude mean no point was found in the range
                        if (KappaLine[0].Frequency == KappaLine[0].Amplitude)
                        {
                            // The dialog service is obtained by sending a
                            // DialogLauncherRequestMessage and using its Response.
                            WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response.ShowErrorMessageBox("No point found", "There are no points within the specified range!");
                            // On these early returns, KappaLine, StartFrequency and EndFrequency
                            // already hold the new values, while Kappa, YIntercept and the
                            // amplitudes keep their previous ones.
                            return;
                        }
                        // A value of -1 means the bounding frequencies are invalid
                        else if (KappaLine[0].Frequency == -1 || KappaLine[0].Amplitude == -1)
                        {
                            WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response.ShowErrorMessageBox("No point found", "Invalid bounding frequencies!");
                            return;
                        }
                    }

                    Kappa = k;
                    StartAmplitude = KappaLine[0].Amplitude;
                    EndAmplitude = KappaLine[KappaLine.Count - 1].Amplitude;
                    YIntercept = b;
                }
            }
            else
            {
                if (kappa != double.MaxValue && yIntercept != double.MaxValue)
                {
                    Kappa = kappa;
                    YIntercept = yIntercept;
                    // Only the frequencies of the raw spectrum are handed to the calculator.
                    List<double> frequencies = [];
                    foreach (IFourierAmplitudeFrequencyData point in RawSpectrum)
                    {
                        frequencies.Add(point.Frequency);
                    }

                    // startFreq and endFreq are passed by ref, so the stored StartFrequency and
                    // EndFrequency are whatever values the calculator leaves in them.
                    KappaLine = KappaCalculator.PlotKappaRegression(Kappa, YIntercept, frequencies, ref startFreq, ref endFreq);
                    StartAmplitude = KappaLine[0].Amplitude;
                    EndAmplitude = KappaLine[KappaLine.Count - 1].Amplitude;
                    StartFrequency = startFreq;
                    EndFrequency = endFreq;
                }
            }

        }


        /// <summary>
        /// Uses no instance state and samples A(f) = yIntercept·exp(−π·kappa·f) from startFreq to
        /// endFreq at each step. Example: kappa 0.04 and yIntercept 1 give about 0.285 at f = 10,
        /// since exp(−1.257) ≈ 0.285. Returns an empty list when startFreq exceeds endFreq.
        /// </summary>
        public static IList<IFourierAmplitudeFrequencyData> GenerateKappaLine(
        double kappa,
        double yIntercept,
        double startFreq,
        double endFreq,
        double step = 0.1)
        {
            var kappaLine = new List<IFourierAmplitudeFrequencyData>();

            // f advances by repeated addition, so rounding decides whether a point lands exactly
            // on endFreq.
            for (double f = startFreq; f <= endFreq; f += step)
            {
                double amplitude = yIntercept * Math.Exp(-Math.PI * kappa * f);
                kappaLine.Add(new FourierAmplitudePoint
                {
                    Frequency = f,
                    Amplitude = amplitude
                });
            }

            return kappaLine;
        }
    }
}
