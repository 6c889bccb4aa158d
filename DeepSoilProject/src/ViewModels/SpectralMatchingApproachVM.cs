/*
 * Holds the tunable settings for time-domain spectral matching as a selectable scaling approach.
 * Every setting is a plain auto-property with a preset default.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using LORRAVIA.CommonCode;
using QuasaLia;
using System.Collections.Generic;

namespace DeepSoilProject.ViewModels
{
    public class SpectralMatchingApproachVM : ObservableObject, IScalingApproach
    {
        public eScalingModel ScalingModel => eScalingModel.SpectralMatching;

        public string Description => "Time-domain spectral matching using Gaussian-tapered cosine wavelets (Al Atik & Abrahamson 2010).";

        /// <summary>
        /// Builds a new one-entry list on every read.
        /// </summary>
        public List<KeyValuePair<string, string>> References =>
        [
            new("https://doi.org/10.1193/1.3459159", "Al Atik & Abrahamson (2010) — Earthquake Spectra 26(3)"),
        ];

        // Algorithm settings
        public int MaxIterationsPerPass { get; set; } = 200;
        public double FloorFactor { get; set; } = 0.9;
        public bool FloorOnly { get; set; } = false;
        public double RelaxationFactor { get; set; } = 0.1;
        public double SvdTruncation { get; set; } = 0.95;
        /// <summary>
        /// This damping default is 0.05.
        /// </summary>
        public double DampingRatio { get; set; } = 0.05;

        // Matching frequency range for multi-pass
        public double MatchPeriodMin { get; set; } = 0.05;
        public double MatchPeriodMax { get; set; } = 10.0;

        /// <summary>
        /// Starts empty. Each entry pairs an F1 with an F2 value.
        /// </summary>
        public IList<(double F1, double F2)> PassFrequencyRanges { get; set;} = [];
    }
}
