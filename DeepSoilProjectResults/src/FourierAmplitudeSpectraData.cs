namespace DeepSoilProject.Results;

/// <summary>
/// Represents one Fourier amplitude spectra point.
/// </summary>
public class FourierAmplitudeSpectraData
{
    /// <summary>
    /// Frequency.
    /// </summary>
    public double Frequency { get; }

    /// <summary>
    /// Fourier amplitude spectrum value.
    /// </summary>
    public double FAS { get; }

    /// <summary>
    /// Fourier amplitude spectra ratio.
    /// </summary>
    public double FASRatio { get; }

    /// <summary>
    /// Values are stored as read. No check is made that the frequency is positive.
    /// </summary>
    public FourierAmplitudeSpectraData(double frequency, double fas, double fasRatio)
    {
        Frequency = frequency;
        FAS = fas;
        FASRatio = fasRatio;
    }
}
