/*
 * Base properties each soil model interface shares: unit weight, shear wave velocity, damping and
 * stress.
 */
namespace DeepSoilProject.ComputeFileWriter;

public interface ISoilModel {
    double unitWeight { get; }
    double shearWaveVelocity { get; }
    double smallStrainDampingRatio { get; }
    double effectiveVerticalStress { get; }
}
