namespace DeepSoilProject
{
    /// <summary>
    /// Labels for the spectra used in GM/F calc as well as effective GM charts in ground motion explorer
    /// </summary>
    public static class MotionPairLabels
    {
        /// <summary>
        /// Combined horizontal component measures. RotD values are percentiles of the spectra over
        /// rotation angles.
        /// </summary>
        public const string GEOMEAN = "Geometric mean";

        public const string EAS = "Effective Amplitude Spectrum";

        public const string AMPLITUDE = "Effective Amplitude";

        /// <summary>
        /// RotD0 is the minimum over rotation angles.
        /// </summary>
        public const string ROTD0 = "0th-Percentile Rotated Response Spectrum";

        public const string ROTD50 = "50th-Percentile (Median) Rotated Response Spectrum";

        public const string ROTD100 = "100th-Percentile (Maximum) Rotated Response Spectrum";
    }
}
