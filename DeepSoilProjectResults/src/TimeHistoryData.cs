namespace DeepSoilProject.Results;

/// <summary>
/// Represents one time step from a layer time-history result table.
/// </summary>
public class TimeHistoryData
{
    /// <summary>
    /// Time.
    /// </summary>
    public double Time { get; }

    /// <summary>
    /// Acceleration.
    /// </summary>
    public double Accel { get; }

    /// <summary>
    /// Velocity.
    /// </summary>
    public double Vel { get; }

    /// <summary>
    /// Displacement.
    /// </summary>
    public double Disp { get; }

    /// <summary>
    /// Arias intensity.
    /// </summary>
    public double Arias { get; }

    /// <summary>
    /// Shear strain.
    /// </summary>
    public double Strain { get; }

    /// <summary>
    /// Shear stress.
    /// </summary>
    public double Stress { get; }

    /// <summary>
    /// Pore-water pressure value, zero when not generated.
    /// </summary>
    public double PWP { get; }

    /// <summary>
    /// Effective vertical stress.
    /// </summary>
    public double EffectiveVerticalStress { get; }

    /// <summary>
    /// effectiveVerticalStress defaults to 0. The database reader never passes it, so it stays 0
    /// for rows read from the database.
    /// </summary>
    public TimeHistoryData(double time, double accel, double vel, double disp, double arias, double strain, double stress, double pwp, double effectiveVerticalStress = 0)
    {
        Time = time;
        Accel = accel;
        Vel = vel;
        Disp = disp;
        Arias = arias;
        Strain = strain;
        Stress = stress;
        // PWP is 0 when the pore-water-pressure column was not read. This cannot be told apart
        // from a true zero.
        PWP = pwp;
        EffectiveVerticalStress = effectiveVerticalStress;
    }
}
