/*
 * Chooses a spectrum type and the damping ratio used with it.
 */
namespace DeepSoilProject.ComputeFileWriter;

public interface IResponseSpectrum {
    ResponseSpectrumType type { get; }
    double dampingRatio { get; }
}
