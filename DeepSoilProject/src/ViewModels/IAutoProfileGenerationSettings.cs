/*
 * Describes the settings for generating randomized soil profiles: a maximum frequency and a
 * profile count, then three separately switched groups for thickness, velocity and dynamic curve
 * randomization, each with its own coefficients. AnyRandomization, HasBeenGenerated and
 * GetByteCopy report on the settings as a whole, and GetByteCopy returns them as a byte array.
 */
namespace DeepSoilProject.ViewModels
{
    public interface IAutoProfileGenerationSettings
    {
        public double MaximumFrequency { get; set; }

        public int numProfiles { get; set; }

        public bool ThicknessRandomization { get; set; }
        /// <summary>
        /// These are read-only text forms of the thickness bounds, alongside the settable numeric
        /// ThicknessRand_MinThickness and ThicknessRand_MaxThickness.
        /// </summary>
        public string RandLayerMinThicknessString { get; }
        public string RandLayerMaxThicknessString { get; }
        public double ThicknessRand_MinThickness { get; set; }
        public double ThicknessRand_MaxThickness { get; set; }
        public double ThicknessRand_C1 { get; set; }
        public double ThicknessRand_C2 { get; set; }
        public double ThicknessRand_C3 { get; set; }

        public bool VelocityRandomization { get; set; }
        public double VelocityRand_Sigma { get; set; }
        public double VelocityRand_Delta { get; set; }
        public double VelocityRand_b { get; set; }
        public double VelocityRand_Rho0 { get; set; }
        public double VelocityRand_Rho200 { get; set; }
        public double VelocityRand_h0 { get; set; }
        /// <summary>
        /// The list has only a getter, so callers cannot replace it, but an IList may still allow
        /// edits to its items.
        /// </summary>
        public System.Collections.Generic.IList<VelocityRandInputMethod> listInputParameterMethods { get; }
        public VelocityRandInputMethod VelocityRand_InputMethod { get; set; }
        public bool isVelocityUserDefined { get; }
        public bool isVelocityNotUserDefined { get; }

        public bool DynamicCurveRandomization { get; set; }
        public double DynamicCurveRand_p1 { get; set; }
        public double DynamicCurveRand_p2 { get; set; }
        public double DynamicCurveRand_SigmaBound { get; set; }

        public bool AnyRandomization { get; }

        public bool HasBeenGenerated { get;  set; }

        public byte[] GetByteCopy();
    }
}
