using DeepSoilProject.ComputeFileWriter;

namespace DeepSoilProject;

/// <summary>
/// Response spectrum settings with a fixed damping ratio.
/// </summary>
public class ResponseSpectrum : IResponseSpectrum
{
    /// <summary>
    /// The spectrum type and damping are fixed here; the damping of 0.05 is not read from the
    /// project.
    /// </summary>
    public ResponseSpectrumType type => ResponseSpectrumType.Frequency;

    public double dampingRatio => 0.05;
}
