/*
 * Holds fixed display strings that label motion quantities, spectra, smoothing and computation
 * methods.
 */
namespace DeepSoilProject
{
    public static class MotionLabels
    {
        /// <summary>
        /// These are const, so their text is compiled into every assembly that uses them; after
        /// editing one, rebuild those assemblies as well.
        /// </summary>
        public const string TIME = "Time";

        public const string FREQUENCY = "Frequency";

        public const string PERIOD = "Period";

        public const string ACCELERATION = "Acceleration";

        public const string VELOCITY = "Velocity";

        public const string DISPLACEMENT = "Displacement";

        public const string ARIASINTENSITY = "Arias Intensity";

        public const string HOUSNERINTENSITY = "Housner Intensity";

        public const string AMPLITUDE = "Fourier Amplitude";

        public const string SMOOTHED_AMPLITUDE = "Smoothed Fourier Amplitude";

        public const string AMPLITUDE_RATIO = "Fourier Amplitude Ratio";

        public const string PHASE_ANGLE = "Fourier Phase Angle";

        public const string SPECTRAL_ACCELERATION = "Spectral Acceleration";

        /// <summary>
        /// The 5% damping level is part of the text, not a parameter.
        /// </summary>
        public const string DAMPED_SPECTRAL_ACCELERATION = "5% Damped Spectral Acceleration";

        public const string SMOOTHED_FAS_LOG_TRIANGLE = "Log-Triangle Smoothed FAS";

        public const string SMOOTHED_FAS_RECTANGULAR = "Rectangular Smoothed FAS";

        public const string FREQUENCY_DOMAIN = "Frequency Domain";

        public const string DUHAMEL_INTEGRAL = "Duhamel Integral";

        public const string NEWMARK_BETA = "Newmark Beta Method";

        /// <summary>
        /// This begins with a space, so it works as a suffix: NEWMARK_BETA + TIMESTEP_CORRECTION
        /// gives "Newmark Beta Method (with timestep correction)".
        /// </summary>
        public const string TIMESTEP_CORRECTION = " (with timestep correction)";

        public const string FOURIER_TRANSFER_FUNCTION = "Fourier Transfer Function";

        public const string NORMALIZED_DAMPING_RATIO = "Normalized Damping Ratio (%)";
    }
}
