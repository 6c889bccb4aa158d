namespace DeepSoilProject.Helpers
{
    /// <summary>
    /// Conversions of the values the project keeps for the compute input file.
    /// </summary>
    public static class ComputeFileHelpers
    {
        /// <summary>
        /// A percent as a ratio, e.g. 5 gives 0.05.
        /// </summary>
        public static double PercentToRatio(this double percent)
        {
            return percent / 100.0;
        }
    }
}
