/*
 * Carries a single read-only double, the effective shear strain ratio.
 */
namespace DeepSoilProject.ComputeFileWriter {

	public interface IEffectiveShearStrainSettings {
		double effectiveShearStrainRatio { get; }
	}
}
