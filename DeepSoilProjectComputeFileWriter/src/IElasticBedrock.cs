/*
 * A bedrock variant given by unit weight, shear wave velocity and damping ratio.
 */
namespace DeepSoilProject.ComputeFileWriter;

public interface IElasticBedrock : IBedrock {
    double unitWeight { get; }
    double shearWaveVelocity { get; }
    double dampingRatio { get; }
}
