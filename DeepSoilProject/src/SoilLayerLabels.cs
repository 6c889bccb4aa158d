/*
 * Holds fixed display strings for soil layer charts and tables: strain path inputs, stress-strain
 * and PWP quantities, and depth profiles of peak values.
 */
namespace DeepSoilProject
{
    public static class SoilLayerLabels
    {
        public const string STEP = "Step";

        /// <summary>
        /// Units, where given, are part of the text, as "(%)" is here; labels such as SHEAR_STRESS
        /// carry no unit.
        /// </summary>
        public const string SHEAR_STRAIN = "Shear Strain (%)";

        public const string SHEAR_STRENGTH = "Shear Strength";

        public const string DAMPING_RATIO = "Damping Ratio (%)";

        public const string GGMAX = "G/Gmax (-)";

        public const string START_STRAIN = "Starting Strain (%)";

        public const string END_STRAIN = "Ending Strain (%)";

        public const string INCREMENT = "Num. Increments";

        public const string SHEAR_STRESS = "Shear Stress";

        /// <summary>
        /// This and NORMALIZED_SHEAR_STRESS both end in "(Shear/Eff. Vert.)", yet they are distinct
        /// strings.
        /// </summary>
        public const string STRESS_RATIO = "Shear Stress Ratio (Shear/Eff. Vert.)";

        public const string PORE_PRESSURE = "Excess PWP";

        /// <summary>
        /// This differs from EXCESS_PWP_RATIO only in the case of "Ratio", so an ordinal string
        /// comparison treats the two as different labels.
        /// </summary>
        public const string PWP_RATIO = "Excess PWP Ratio, Ru";

        public const string DEPTH = "Depth";

        public const string PGA = "PGA";

        public const string PGD = "PGD";

        public const string MAX_STRAIN = "Max. Strain (%)";

        public const string MAX_STRESS_RATIO = "Max. Stress Ratio";

        public const string MAX_PWP_RATIO = "Max. PWP Ratio";

        public const string EFFECTIVE_VERTICAL_STRESS = "Effective Vertical Stress";

        public const string MOBILIZED_SHEAR_STRESS = "Mobilized Shear Stress";

        public const string NORMALIZED_SHEAR_STRESS = "Normalized shear stress (Shear/Eff. Vert.)";

        public const string MOBILIZED_FRICTION_ANGLE = "Mobilized friction angle";

        public const string EXCESS_PWP_RATIO = "Excess PWP ratio, Ru";
    }
}
