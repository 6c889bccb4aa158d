/*
 * Produces ground-motion time series as lists of SeismicRecord, either from band-filtered random
 * noise or from a text file of time/acceleration pairs. Both paths integrate acceleration with
 * IntegrateSignal into velocity, scaled by SCALE_FACTOR and gravity, and then into a halved
 * displacement, and add cumulative Arias and Housner intensity columns. The random path derives
 * those intensities itself through IntegrateSignal, GeneratePeriods and CalculatePSV. The file
 * path parses the header and rows and passes them to GenerateSeismicTimeSeries, which has DSHelper
 * fill the intensities. The two smoothing methods stand apart, averaging a MotionVM's Fourier
 * amplitudes over a log-scaled window of neighbouring bins.
 */
using CommunityToolkit.Mvvm.Messaging;
using MathNet.Numerics;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using LORRAVIA.CommonCode;
using static DeepSoilFile.SerializeHelper;
using DeepSoilFile;
using QuasaLia;
using EngineeringUnits;
using DeepSoilProject.Calculators;
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;
using System.Net.Http.Headers;
using System.Drawing;

namespace DeepSoilProject.ViewModels
{
    // Note this class is used for interoperbablity between generator and DeepSoil
    public class SeismicRecord : ISeismicData
    {    
        public double Time { get; set; }   
        public double Acceleration { get; set; }  
        public double Velocity { get; set; } 
        public double Displacement { get; set; } 
        public double AriasIntensity { get; set; }       
        public double HousnerIntensity { get; set; }       
    }

    public class EarthquakeDataGenerator
    {
        // Scale factor for final acceleration record (in G)
        public static double SCALE_FACTOR = 0.5;

        /// <summary>
        /// Given a random source, duration and time step
        /// calculates the time series for the earthquake
        /// </summary>
        /// <returns></returns>
        public static List<ISeismicData> GenerateEarthquakeData(System.Random random, double duration = 30.0, double dt = 0.01, double gravity = 9.81)
        {
            // Casting truncates, so duration 1 and dt 0.3 give 3 samples and the remainder is
            // dropped; the time-indexed arrays below all have this length.
            int totalSteps = (int)(duration / dt);
            // Uniform noise in [-1, 1) is filtered with corners 0.1 and 10; the caller supplies
            // the Random, so a seeded instance reproduces the same record.
            var signal = EarthquakeDataGenerator.FilterSignal( Enumerable.Range(0, totalSteps).Select(_ => random.NextDouble() * 2 - 1).ToArray(), dt, lowFreq: 0.1, highFreq: 10 );
            double[] accelerationSignal = signal.Select(x => x * 2.5).ToArray();
            // SCALE_FACTOR and gravity scale velocity, and through it displacement, but not the
            // acceleration column.
            double[] velocitySignal = EarthquakeDataGenerator.IntegrateSignal(accelerationSignal, dt).Select(v => v * EarthquakeDataGenerator.SCALE_FACTOR * gravity).ToArray();
            double[] displacementSignal = EarthquakeDataGenerator.IntegrateSignal(velocitySignal, dt).Select(d => d / 2).ToArray();
            double[] accelerationSignalSquare = accelerationSignal.Select(d => d * d).ToArray();

            double arias = 0.1601219497242504;
            double hi = 0.05;

            // Running integral of squared acceleration times arias and 0.2, so the column starts
            // at 0 and never decreases.
            double[] ariasIntensitySignal = (EarthquakeDataGenerator.IntegrateSignal(accelerationSignalSquare, dt)).Select(d => d * arias * 0.2).ToArray();

            // About totalSteps + 1 periods from 0.1 to 2.5 (3000 steps give a step of 0.0008); the
            // record loop reads the Housner array up to index totalSteps - 1, so this list must
            // not come out shorter than totalSteps.
            var periods = GeneratePeriods(0.1, 2.5, (2.5 - 0.1) / totalSteps);
            // IntegrateSignal runs over the per-period values with dt as its step, so entry i
            // draws on the values of the first i + 1 periods.
            double[] housnerIntensitySignal = EarthquakeDataGenerator.IntegrateSignal(CalculatePSV(accelerationSignal, dt, periods, hi), dt).Select(d => d * 0.2).ToArray();

            var records = new List<ISeismicData>(
                Enumerable.Range(0, totalSteps).Select(
                    i => new SeismicRecord
                    {
                        Time = i * dt,
                        Acceleration = accelerationSignal[i],
                        Velocity = velocitySignal[i],
                        Displacement = displacementSignal[i],
                        AriasIntensity = ariasIntensitySignal[i],
                        HousnerIntensity = housnerIntensitySignal[i],
                    }
                )
            );
            return records;
        }

        /// <summary>
        /// Reads a file whose header holds an integer and the time step, followed by
        /// time/acceleration rows separated by spaces, commas or tabs. The Motion's file name,
        /// folder, colour and selection are set before parsing, so they change even when reading
        /// fails; on failure timeStep is NaN and the list is empty.
        /// </summary>
        public static List<ISeismicData> GenerateEarthquakeDataFromFile(Motion motion, string fileName, System.Drawing.Color color, out double timeStep, double gravity = 9.81)
        {
            motion.FileName = fileName;
            motion.Folder = Path.GetDirectoryName(fileName);
            motion.Name = motion.Name;
            motion.Color = color;
            motion.isSelected = false;
            
            string[] stringSkip = { " ", ",", "\t" };

            double dt;

            // Any exception in this block, including one from GenerateSeismicTimeSeries, is
            // swallowed and ends in the NaN result.
            try
            {
                var lines = System.IO.File.ReadAllLines(fileName);
                if (lines.Length < 2) 
                {
                    timeStep = Double.NaN;
                    return new List<ISeismicData>();
                }
                // A header whose first token is not an integer, or that lacks a numeric second
                // token, throws into the catch.
                var firstLine = lines[0].Split(stringSkip, StringSplitOptions.RemoveEmptyEntries);
                var record = int.Parse(firstLine[0]);
                dt = Double.Parse(firstLine[1].Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture);
                timeStep = dt;
                // Reads the file a second time, lazily; lines that do not split into exactly two
                // tokens are silently dropped, while a two-token line that fails to parse throws.
                var dataPoints = System.IO.File.ReadLines(fileName)
                    .Skip(1)
                    .Select(line => line.Split(stringSkip, StringSplitOptions.RemoveEmptyEntries))
                    .Where(parts => parts.Length == 2)
                    .Select(parts => (
                        double.Parse(parts[0].Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture),
                        double.Parse(parts[1].Replace(',', '.'), System.Globalization.CultureInfo.InvariantCulture)
                    ))
                    .ToArray();

                    // With no accepted rows, control falls through to the NaN result. The shift
                    // test compares exactly, so a first time that is only close to dt keeps the
                    // original times.
                    if (dataPoints.Any()) {
                        // if the first time equals the time step, shift the time series back by one time step
                        double[] time = dataPoints[0].Item1 == dt 
                            ? dataPoints.Select(d => d.Item1 - dt ).ToArray()
                            : dataPoints.Select(d => d.Item1).ToArray();
                        double[] accelerations = dataPoints.Select(d => d.Item2).ToArray();
                        int sample_count = dataPoints.Length; 
                        
                        // generate the record class for the seismic plot
                        var records = GenerateSeismicTimeSeries(accelerations, time, sample_count, dt, gravity);
                        return records;
                    }

            }
            catch 
            {
                // Note: do nothing, just return NaN dt if there is any error
            }
            // Overwrites the dt already stored from the header.
            timeStep = Double.NaN;
            return new List<ISeismicData>();
        }

        /// <summary>
        /// Uses the same velocity and displacement steps as GenerateEarthquakeData, but DSHelper
        /// fills the intensity arrays. time and accelerationSignal need at least sampleCount
        /// entries, because the record loop indexes both up to sampleCount - 1.
        /// </summary>
        public static List<ISeismicData> GenerateSeismicTimeSeries(double[] accelerationSignal, double[] time, int sampleCount, double dt, double gravity)
        {
            double[] velocitySignal = EarthquakeDataGenerator.IntegrateSignal(accelerationSignal, dt).Select(v => v * EarthquakeDataGenerator.SCALE_FACTOR * gravity).ToArray();
            double[] displacementSignal = EarthquakeDataGenerator.IntegrateSignal(velocitySignal, dt).Select(d => d / 2).ToArray();

            double[] ariasIntensitySignal = new double[sampleCount];
            DSHelper.Calculate_AriasIntensity(accelerationSignal, sampleCount, dt, gravity, ariasIntensitySignal);

            // Integer periods 1 to sampleCount, unlike the 0.1 to 2.5 range of the random path.
            var periods = Enumerable.Range(1, sampleCount).ToArray();
            double[] housnerIntensitySignal = new double[sampleCount+1];
            DSHelper.Calculate_HousnerIntensity(
                accelerationSignal,
                sampleCount,
                dt,
                DSHelper.defaultDamping,
                gravity,
                periods.Length,
                periods,
                housnerIntensitySignal,
                1);


            var records = new List<ISeismicData>(
                Enumerable.Range(0, sampleCount).Select(
                    i => new SeismicRecord
                    {
                        Time = time[i],
                        Acceleration = accelerationSignal[i],
                        Velocity = velocitySignal[i],
                        Displacement = displacementSignal[i],
                        AriasIntensity = ariasIntensitySignal[i],
                        HousnerIntensity = housnerIntensitySignal[i],
                    }
                )
            );

            return records;
        }

        /// <summary>
        /// Applies a first-order high-pass using lowFreq, then a first-order low-pass using
        /// highFreq. output[0] equals input[0], and an empty input throws. With dt 0.01 and corners
        /// 0.1 and 10, lowTau ≈ 1.5915, highTau ≈ 0.0159, alpha ≈ 0.386 and beta ≈ 0.9938.
        /// </summary>
        private static double[] FilterSignal(double[] input, double dt, double lowFreq, double highFreq)
        {
            // Calculate coefficients
            double lowTau = 1 / (2 * Math.PI * lowFreq);
            double highTau = 1 / (2 * Math.PI * highFreq);
            // The low-pass smoothing weight alpha lies in (0, 1) and grows as dt grows relative to
            // highTau.
            double alpha = dt / (highTau + dt);
            // The high-pass multiplies its carried value by beta at each step, so a constant input
            // c decays toward zero as c, beta·c, beta²·c.
            double beta = lowTau / (lowTau + dt);

            // Apply high-pass filter
            double[] filteredHighPass = new double[input.Length];
            filteredHighPass[0] = input[0];
            for (int i = 1; i < input.Length; i++)
            {
                filteredHighPass[i] = beta * (filteredHighPass[i - 1] + input[i] - input[i - 1]);
            }

            // Apply low-pass filter
            double[] filteredOutput = new double[input.Length];
            filteredOutput[0] = filteredHighPass[0];
            for (int i = 1; i < filteredHighPass.Length; i++)
            {
                filteredOutput[i] = filteredOutput[i - 1] + alpha * (filteredHighPass[i] - filteredOutput[i - 1]);
            }

            return filteredOutput;
        }

        /// <summary>
        /// Each step adds (input[i-1] + input[i]) * dt, twice the trapezoid-rule area; output[0] is
        /// 0 and the lengths match. For example, {1, 1, 3} with dt 0.5 gives {0, 1, 3}. An empty
        /// input throws.
        /// </summary>
        public static double[] IntegrateSignal(double[] input, double dt)
        {
            double[] output = new double[input.Length];
            double accumulatedValue = 0;

            output[0] = accumulatedValue;
            for (int i = 1; i < input.Length; i++)
            {
                accumulatedValue += (input[i - 1] + input[i]) * dt;
                output[i] = accumulatedValue;
            }

            return output;
        }

        /// <summary>
        /// Integrates acceleration to velocity and displacement, keeps only the peak absolute
        /// displacement, and returns 2π/T times that peak for each period T. With a peak of 0.1 and
        /// T of 0.5, the value is about 1.257. Fewer than two samples leave the peak at 0, so every
        /// value is 0.
        /// </summary>
        public static double[] CalculatePSV(double[] accelerationData, double dt, double[] periods, double dampingRatio)
        {
            int N = accelerationData.Length;
            double[] spectra = new double[periods.Length];

            // Displacement and velocity calculation
            double[] displacement = new double[N];
            double[] velocity = new double[N];
            if (N > 0) 
            {
                displacement[0] = 0.0;
                velocity[0] = 0.0;
            }
            double maxDisplacement = 0.0;

            for (int i = 1; i < N; i++)
            {
                double ai = accelerationData[i];
                double ai1 = accelerationData[i - 1];
                displacement[i] = displacement[i - 1] + velocity[i - 1] * dt + 0.5 * (ai + ai1) * dt * dt;
                velocity[i] = velocity[i - 1] + 0.5 * (ai + ai1) * dt;
                maxDisplacement = Math.Max(maxDisplacement, Math.Abs(displacement[i]));
            }

            for (int p = 0; p < periods.Length; p++)
            {
                double wn = 2 * Math.PI / periods[p];

                spectra[p] = wn * maxDisplacement;
            }

            return spectra;
        }

        /// <summary>
        /// Repeated addition can round the last value past end and drop it. A start above end gives
        /// an empty array, and a step of zero or less never ends the loop.
        /// </summary>
        public static double[] GeneratePeriods(double start, double end, double step)
        {
            var periods = new List<double>();
            for (double period = start; period <= end; period += step)
            {
                periods.Add(period);
            }
            return periods.ToArray();
        }


        /// <summary>
        /// Takes a weighted average for each bin over neighbours between about j·10^(−w/2) and
        /// j·10^(w/2), where j is the 1-based bin index and w is smoothFasWindowWidth. The centre
        /// bin weighs 1, and the weights fall to 0 at the window edges on a log scale.
        /// </summary>
        public static double[] SmoothFourierSpectrumLogTriangle(MotionVM motion, double smoothFasWindowWidth = 0.2)
        {
            int N = motion.fourierAmplitudeFrequencyData.Count;
            double[] fasSmoothedWeightedData = new double[N];

            for (int j = 1; j <= N; j++)
            {
                // Bounds are rounded and clipped to [1, N]; with w 0.2 and j 10, start is
                // round(7.94) = 8 and end is round(12.59) = 13.
                int start = Math.Max(1, (int)Math.Round(j * Math.Pow(10, -smoothFasWindowWidth * 0.5)));
                int end = Math.Min(N, (int)Math.Round(j * Math.Pow(10, smoothFasWindowWidth * 0.5)));

                double weightedSum = motion.fourierAmplitudeFrequencyData[j - 1].Item2;
                double totalWeight = 1;

                // Lower frequency side
                for (int k = start; k < j; k++)
                {
                    // The weight rises from 0 at start; for j 10 and start 8, bin 9 gets
                    // log10(9/8) / log10(10/8) ≈ 0.53.
                    double weight = Math.Log10((double)k / start) / Math.Log10((double)j / start);
                    weightedSum += motion.fourierAmplitudeFrequencyData[k - 1].Item2 * weight;
                    totalWeight += weight;
                }

                // Higher frequency side
                for (int k = j + 1; k <= end; k++)
                {
                    // The weight falls to 0 at end; for j 10 and end 13, bin 11 gets about 0.64
                    // and bin 12 about 0.31.
                    double weight = Math.Log10((double)end / k) / Math.Log10((double)end / j);
                    weightedSum += motion.fourierAmplitudeFrequencyData[k - 1].Item2 * weight;
                    totalWeight += weight;
                }

                fasSmoothedWeightedData[j - 1] = weightedSum / totalWeight;
                // Only an infinite average falls back to the raw amplitude; NaN passes through.
                if (double.IsInfinity(fasSmoothedWeightedData[j - 1]))
                    fasSmoothedWeightedData[j - 1] = motion.fourierAmplitudeFrequencyData[j - 1].Item2;
            }

            return fasSmoothedWeightedData;
        }

        /// <summary>
        /// Uses the same window bounds and lower-side weights as SmoothFourierSpectrumLogTriangle.
        /// Its upper-side weight reduces to the same formula, so both methods return the same
        /// values up to rounding.
        /// </summary>
        public static double[] SmoothFourierSpectrumRectangular(MotionVM motion, double smoothFasWindowWidth = 0.2)
        {
            int N = motion.fourierAmplitudeFrequencyData.Count;
            double[] fasSmoothedData = new double[N];

            for (int j = 1; j <= N; j++)
            {
                // Calculate the range of frequencies to consider for smoothing
                int start = Math.Max(1, (int)Math.Round(j * Math.Pow(10, -smoothFasWindowWidth * 0.5)));
                int end = Math.Min(N, (int)Math.Round(j * Math.Pow(10, smoothFasWindowWidth * 0.5)));

                double amplitude = motion.fourierAmplitudeFrequencyData[j - 1].Item2;
                double sum = amplitude;
                double totalWeight = 1.0;

                // Lower frequency side
                for (int k = start; k < j; k++)
                {
                    double weight = Math.Log10((double)k / start) / Math.Log10((double)j / start);
                    // Every term adds bin k's amplitude scaled by its weight.
                    sum += motion.fourierAmplitudeFrequencyData[k - 1].Item2 * weight;
                    totalWeight += weight;
                }

                // Higher frequency side
                for (int k = j + 1; k <= end; k++)
                {
                    // Equal to log10(end/k) / log10(end/j); with j 10 and end 13, bin 11 again
                    // gets about 0.64.
                    double weight = 1 - Math.Log10((double)k / j) / Math.Log10((double)end / j);
                    sum += motion.fourierAmplitudeFrequencyData[k - 1].Item2 * weight;
                    totalWeight += weight;
                }

                // Assign the weighted average to the current frequency point
                fasSmoothedData[j - 1] = sum / totalWeight;
                if (Double.IsInfinity(fasSmoothedData[j - 1]))
                    fasSmoothedData[j - 1] = motion.fourierAmplitudeFrequencyData[j - 1].Item2;
            }

            return fasSmoothedData;
        }
    }
}
