namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// Simple container holding select fit constraint values that the user can override.
    /// The enable flags determine whether the corresponding limit is passed to FitModelVM;
    /// a disabled limit is passed as 0.
    /// </summary>
    public class FitLimitsVM
    {
        /// <summary>
        /// Modulus max and strength min are the only limits enabled by default; damp max and theta3
        /// hold defaults but pass 0 until enabled.
        /// </summary>
        private static double DEFAULT_MODOLUS_MAX = 0.05;
        private static double DEFAULT_STRENGTH = 95;
        private static double DEFAULT_DAMP_MAX = 10.0;
        private static double DEFAULT_THETA3 = 1.0;

        public FitLimitsVM()
        {
            enableModulusMax = true;
            enableStrengthMin = true;
            modulusMax = DEFAULT_MODOLUS_MAX;
            strengthMin = DEFAULT_STRENGTH;
            dampMax = DEFAULT_DAMP_MAX;
            fixTheta3 = DEFAULT_THETA3;
        }

        public bool enableModulusMin { get; set; }
        public double modulusMin { get; set; }

        public bool enableModulusMax { get; set; }
        public double modulusMax { get; set; }

        public bool enableStrengthMin { get; set; }
        public double strengthMin { get; set; }

        public bool enableDampMin { get; set; }
        public double dampMin { get; set; }

        public bool enableDampMax { get; set; }
        public double dampMax { get; set; }

        public bool enableFixTheta3 { get; set; }
        public double fixTheta3 { get; set; }

        /// <summary>
        /// Applies the current limit values to the global FitModelVM bounds.
        /// </summary>
        public static void ApplyToFitModel(FitLimitsVM limits)
        {
            // Writes static FitModelVM bounds, so the last call wins for every fit that runs
            // afterwards; 0 is the value for a disabled limit, so an enabled limit of 0 looks the
            // same.
            FitModelVM.FitModulusMin = limits.enableModulusMin ? limits.modulusMin : 0.0;
            FitModelVM.FitModulusMax = limits.enableModulusMax ? limits.modulusMax : 0.0;
            FitModelVM.FitStrengthMin = limits.enableStrengthMin ? limits.strengthMin : 0.0;
            FitModelVM.FitDampMin = limits.enableDampMin ? limits.dampMin : 0.0;
            FitModelVM.FitDampMax = limits.enableDampMax ? limits.dampMax : 0.0;
            FitModelVM.FitTheta3 = limits.enableFixTheta3 ? limits.fixTheta3 : 0.0;
        }
    }
}
