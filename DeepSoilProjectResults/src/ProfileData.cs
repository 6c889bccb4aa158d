namespace DeepSoilProject.Results;

/// <summary>
/// Represents one layer profile row from the result database.
/// </summary>
public class ProfileData
{
    /// <summary>
    /// Layer top depth.
    /// </summary>
    public double DepthLayerTop { get; }

    /// <summary>
    /// Peak ground acceleration at the layer.
    /// </summary>
    public double PGATotal { get; }

    /// <summary>
    /// Minimum relative displacement.
    /// </summary>
    public double MinDispRelative { get; }

    /// <summary>
    /// Maximum relative displacement.
    /// </summary>
    public double MaxDispRelative { get; }

    /// <summary>
    /// Layer midpoint depth.
    /// </summary>
    public double DepthLayerMid { get; }

    /// <summary>
    /// Initial effective stress.
    /// </summary>
    public double InitialEffectiveStress { get; }

    /// <summary>
    /// Maximum strain.
    /// </summary>
    public double MaxStrain { get; }

    /// <summary>
    /// Maximum stress ratio.
    /// </summary>
    public double MaxStressRatio { get; }

    /// <summary>
    /// Maximum absolute displacement across the min/max displacement values.
    /// </summary>
    public double MaxAbsDisp { get; }

    /// <summary>
    /// Maximum pore-water pressure ratio.
    /// </summary>
    public double MaxPWPRatio { get; }

    /// <summary>
    /// Argument order matches the profile column order, with the two derived values last. Swapping
    /// doubles here would compile silently.
    /// </summary>
    public ProfileData(double depthLayerTop, double pgaTotal, double minDispRelative, double maxDispRelative, double depthLayerMid, double initialEffectiveStress, double maxStrain, double maxStressRatio, double maxAbsDisp, double maxPWPRatio)
    {
        DepthLayerTop = depthLayerTop;
        PGATotal = pgaTotal;
        MinDispRelative = minDispRelative;
        MaxDispRelative = maxDispRelative;
        DepthLayerMid = depthLayerMid;
        InitialEffectiveStress = initialEffectiveStress;
        MaxStrain = maxStrain;
        MaxStressRatio = maxStressRatio;
        // MaxAbsDisp is derived by the caller from the min and max values, not computed here.
        MaxAbsDisp = maxAbsDisp;
        // MaxPWPRatio is 0 when pore-water pressure was not generated.
        MaxPWPRatio = maxPWPRatio;
    }
}
