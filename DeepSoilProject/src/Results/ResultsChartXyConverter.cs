/*
 * Turns result queries into parallel X and Y arrays for plotting and keeps no state. Time-history
 * and Fourier getters pass field selectors and a provider fallback into shared helpers. Those
 * helpers read the typed data only when the provider is the concrete
 * IndividualProfileResultsProvider and returns a non-empty set. Otherwise, and for the spectra and
 * motion-wide getters, FromChartData converts the provider's ChartDoubleData list. A null provider
 * or missing data gives two empty arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeepSoilProject.Results
{
    /// <summary>
    /// Converts a profile's per-motion / per-layer results into the plain
    /// <c>double[]</c> x/y pairs that the charts take.
    /// <para>
    /// Time-history charts use the per-layer time-history data whenever the
    /// provider has it and fall back to the provider's chart data otherwise;
    /// motion-wide results come from the profile-level queries of
    /// <see cref="IIndividualProfileResultsProvider"/>.
    /// </para>
    /// </summary>
    public static class ResultsChartXyConverter
    {
        /// <summary>
        /// Acceleration x/y for the motion and layer: the time history when
        /// available, the provider's chart data otherwise.
        /// </summary>
        public static (double[] X, double[] Y) GetAccelerationXy(IIndividualProfileResultsProvider? provider, IMotion motion, ISelectableLayer? layer) =>
            GetTimeHistoryXy(provider, motion, layer,
                d => d.Time, d => d.Accel,
                p => p.GetAccelerationData(motion, layer));

        /// <summary>
        /// The time-history getters differ only in the TimeHistoryData field read for Y and the
        /// provider method used as fallback; on the typed path X is always d.Time.
        /// </summary>
        public static (double[] X, double[] Y) GetVelocityXy(IIndividualProfileResultsProvider? provider, IMotion motion, ISelectableLayer? layer) =>
            GetTimeHistoryXy(provider, motion, layer,
                d => d.Time, d => d.Vel,
                p => p.GetVelocityData(motion, layer));

        public static (double[] X, double[] Y) GetDisplacementXy(IIndividualProfileResultsProvider? provider, IMotion motion, ISelectableLayer? layer) =>
            GetTimeHistoryXy(provider, motion, layer,
                d => d.Time, d => d.Disp,
                p => p.GetDisplacementData(motion, layer));

        public static (double[] X, double[] Y) GetAriasXy(IIndividualProfileResultsProvider? provider, IMotion motion, ISelectableLayer? layer) =>
            GetTimeHistoryXy(provider, motion, layer,
                d => d.Time, d => d.Arias,
                p => p.GetAriasData(motion, layer));

        public static (double[] X, double[] Y) GetShearStrainXy(IIndividualProfileResultsProvider? provider, IMotion motion, ISelectableLayer? layer) =>
            GetTimeHistoryXy(provider, motion, layer,
                d => d.Time, d => d.Strain,
                p => p.GetShearStrainData(motion, layer));

        public static (double[] X, double[] Y) GetShearStressRatioXy(IIndividualProfileResultsProvider? provider, IMotion motion, ISelectableLayer? layer) =>
            GetTimeHistoryXy(provider, motion, layer,
                d => d.Time, d => d.Stress,
                p => p.GetShearStressRatioData(motion, layer));

        public static (double[] X, double[] Y) GetPWPRatioXy(IIndividualProfileResultsProvider? provider, IMotion motion, ISelectableLayer? layer) =>
            GetTimeHistoryXy(provider, motion, layer,
                d => d.Time, d => d.PWP,
                p => p.GetPWPRatioData(motion, layer));

        /// <summary>
        /// This is the per-layer history over time, unlike GetEffectiveStressXy below, which takes
        /// no layer and reads GetEfectiveStressData.
        /// </summary>
        public static (double[] X, double[] Y) GetEffectiveVerticalStressHistoryXy(IIndividualProfileResultsProvider? provider, IMotion motion, ISelectableLayer? layer) =>
            GetTimeHistoryXy(provider, motion, layer,
                d => d.Time, d => d.EffectiveVerticalStress,
                p => p.GetEffectiveVerticalStressHistoryData(motion, layer));

        // ── Response spectra ──────────────────────────────────────────────
        public static (double[] X, double[] Y) GetRSXy(IIndividualProfileResultsProvider? provider, IMotion motion, ISelectableLayer? layer) =>
            FromChartData(provider?.GetRSData(motion, layer));

        // ── Fourier amplitude spectra ─────────────────────────────────────
        // Points with a frequency below minFrequency are dropped.
        public static (double[] X, double[] Y) GetFASXy(IIndividualProfileResultsProvider? provider, IMotion motion, ISelectableLayer? layer, double minFrequency = 0) =>
            GetFourierXy(provider, motion, layer, minFrequency,
                d => d.FAS, p => p.GetFASData(motion, layer));

        /// <summary>
        /// When falling back, the same minFrequency cut is applied to the chart data's Argument.
        /// </summary>
        public static (double[] X, double[] Y) GetFASRatioXy(IIndividualProfileResultsProvider? provider, IMotion motion, ISelectableLayer? layer, double minFrequency = 0) =>
            GetFourierXy(provider, motion, layer, minFrequency,
                d => d.FASRatio, p => p.GetFASRatioData(motion, layer));

        // ── Motion-wide results ───────────────────────────────────────────
        public static (double[] X, double[] Y) GetPGAXy(IIndividualProfileResultsProvider? provider, IMotion motion) =>
            FromChartData(provider?.GetPGAData(motion));

        /// <summary>
        /// The motion-wide getters never take the typed path and pass no filter, so the provider's
        /// chart data is converted as returned.
        /// </summary>
        public static (double[] X, double[] Y) GetPGDXy(IIndividualProfileResultsProvider? provider, IMotion motion) =>
            FromChartData(provider?.GetPGDData(motion));

        public static (double[] X, double[] Y) GetMaxStrainXy(IIndividualProfileResultsProvider? provider, IMotion motion) =>
            FromChartData(provider?.GetMaxStrainData(motion));

        public static (double[] X, double[] Y) GetMaxStressXy(IIndividualProfileResultsProvider? provider, IMotion motion) =>
            FromChartData(provider?.GetMaxStressData(motion));

        public static (double[] X, double[] Y) GetMaxPWPRatioXy(IIndividualProfileResultsProvider? provider, IMotion motion) =>
            FromChartData(provider?.GetMaxPWPRatioData(motion));

        public static (double[] X, double[] Y) GetEffectiveStressXy(IIndividualProfileResultsProvider? provider, IMotion motion) =>
            FromChartData(provider?.GetEfectiveStressData(motion));

        public static (double[] X, double[] Y) GetMobilizedStressXy(IIndividualProfileResultsProvider? provider, IMotion motion) =>
            FromChartData(provider?.GetMobilizedStressData(motion));

        public static (double[] X, double[] Y) GetNormalizedStressXy(IIndividualProfileResultsProvider? provider, IMotion motion) =>
            FromChartData(provider?.GetNormalizedStressData(motion));

        public static (double[] X, double[] Y) GetMobilizedFrictionAngleXy(IIndividualProfileResultsProvider? provider, IMotion motion) =>
            FromChartData(provider?.GetMobilizedFrictionAngleData(motion));

        /// <summary>
        /// Pairs <paramref name="xValues"/> and <paramref name="yValues"/> into two
        /// matched <c>double[]</c>, ordered by ascending <paramref name="sortKeys"/>
        /// and cut to the shortest of the three arrays.
        /// </summary>
        public static (double[] X, double[] Y) ZipOrderedBySortKey(double[] sortKeys, double[] xValues, double[] yValues)
        {
            // Extra entries in longer arrays are ignored; for example, lengths 5, 4 and 6 give n =
            // 4.
            int n = Math.Min(Math.Min(sortKeys.Length, xValues.Length), yValues.Length);
            if (n == 0) return (Array.Empty<double>(), Array.Empty<double>());

            // OrderBy is a stable sort, so equal keys keep their input order; for example, keys
            // [3,1,2] give order [1,2,0], so x[0] = xValues[1].
            var order = Enumerable.Range(0, n).OrderBy(i => sortKeys[i]).ToArray();
            var x = new double[n];
            var y = new double[n];
            for (int i = 0; i < n; i++)
            {
                int src = order[i];
                x[i] = xValues[src];
                y[i] = yValues[src];
            }
            return (x, y);
        }

        /// <summary>
        /// Every current caller passes d.Time as argumentSelector, so the typed path always plots
        /// against time.
        /// </summary>
        private static (double[] X, double[] Y) GetTimeHistoryXy(
            IIndividualProfileResultsProvider? provider,
            IMotion motion,
            ISelectableLayer? layer,
            Func<TimeHistoryData, double> argumentSelector,
            Func<TimeHistoryData, double> valueSelector,
            Func<IIndividualProfileResultsProvider, IList<ChartDoubleData>> fallback)
        {
            // A null provider returns empty arrays without calling the fallback.
            if (provider == null) return (Array.Empty<double>(), Array.Empty<double>());

            // Prefer the time-history data so the x-axis is time.
            if (provider is IndividualProfileResultsProvider concretelayer &&
                concretelayer.TryGetTimeHistoryData(motion, layer, out var history) &&
                history.Count > 0)
            {
                // The typed path copies every entry in list order, with no sorting or filtering.
                int n = history.Count;
                var x = new double[n];
                var y = new double[n];
                for (int i = 0; i < n; i++)
                {
                    x[i] = argumentSelector(history[i]);
                    y[i] = valueSelector(history[i]);
                }
                return (x, y);
            }

            // Fallback to the provider's chart data.
            return FromChartData(fallback(provider));
        }

        /// <summary>
        /// Fourier amplitude spectra (Fourier + Ratio) x/y with points below
        /// <paramref name="minFrequency"/> dropped; falls back to the provider's
        /// chart data filtered on its argument.
        /// </summary>
        private static (double[] X, double[] Y) GetFourierXy(
            IIndividualProfileResultsProvider? provider,
            IMotion motion,
            ISelectableLayer? layer,
            double minFrequency,
            Func<FourierAmplitudeSpectraData, double> valueSelector,
            Func<IIndividualProfileResultsProvider, IList<ChartDoubleData>> fallback)
        {
            if (provider == null) return (Array.Empty<double>(), Array.Empty<double>());

            if (provider is IndividualProfileResultsProvider concretelayer &&
                concretelayer.TryGetFourierAmplitudeSpectraData(motion, layer, out var spectra) &&
                spectra.Count > 0)
            {
                // A first pass counts the kept points so the arrays can be sized exactly; the cut
                // is inclusive, so with minFrequency 0.1 the frequencies [0.05,0.1,0.2] give count
                // 2 and x = [0.1,0.2].
                int count = 0;
                for (int i = 0; i < spectra.Count; i++)
                {
                    if (spectra[i].Frequency >= minFrequency) count++;
                }
                // When typed spectra exist but every point is below minFrequency, the result is
                // empty and the chart-data fallback is not tried.
                if (count == 0) return (Array.Empty<double>(), Array.Empty<double>());

                var x = new double[count];
                var y = new double[count];
                int write = 0;
                for (int i = 0; i < spectra.Count; i++)
                {
                    // This test must mirror the counting pass exactly, or write would overrun or
                    // underfill the arrays.
                    if (spectra[i].Frequency < minFrequency) continue;
                    x[write] = spectra[i].Frequency;
                    y[write] = valueSelector(spectra[i]);
                    write++;
                }
                return (x, y);
            }
            // Even with the default minFrequency of 0, the fallback filter still runs and drops
            // any negative arguments.
            return FromChartData(fallback(provider), minFrequency);
        }

        /// <summary>
        /// NegativeInfinity means no filter, while any finite minArgument keeps points with
        /// Argument &gt;= minArgument; a NaN value would drop every point, because comparisons with
        /// NaN are false.
        /// </summary>
        private static (double[] X, double[] Y) FromChartData(IList<ChartDoubleData>? data, double minArgument = double.NegativeInfinity)
        {
            if (data == null || data.Count == 0)
                return (Array.Empty<double>(), Array.Empty<double>());

            return double.IsNegativeInfinity(minArgument)
                ? DeepSoilChartViewModel.ToXyArrays(data)
                : DeepSoilChartViewModel.ToXyArrays(data.Where(d => d.Argument >= minArgument).ToList());
        }
    }
}
