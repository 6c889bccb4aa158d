namespace DeepSoilProject.Results;

/// <summary>
/// Represents one response spectrum point.
/// </summary>
public class ResponseSpectraData
{
    /// <summary>
    /// Spectral period.
    /// </summary>
    public double Period { get; }

    /// <summary>
    /// Frequency, computed as one over the period.
    /// </summary>
    public double Frequency { get; }

    /// <summary>
    /// Response spectrum ordinate.
    /// </summary>
    public double RS { get; }

    /// <summary>
    /// The second argument is stored as Frequency. Callers pass 1/period.
    /// </summary>
    public ResponseSpectraData(double period, double inversePeriod, double rs)
    {
        Period = period;
        Frequency = inversePeriod;
        RS = rs;
    }
}
