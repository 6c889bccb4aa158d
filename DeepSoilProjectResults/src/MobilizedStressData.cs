/*
 * Holds depth, mobilized stress, normalized stress and mobilized friction angle; each value is set
 * once by the constructor and nothing is derived here.
 */
namespace DeepSoilProject.Results;

public class MobilizedStressData
{
    public double Depth { get; }
    public double MobilizedStress { get; }
    public double NormalizedStress { get; }
    public double MobilizedFrictionAngle { get; }

    public MobilizedStressData(double depth, double mobilizedStress, double normalizedStress, double mobilizedFrictionAngle)
    {
        Depth = depth;
        MobilizedStress = mobilizedStress;
        NormalizedStress = normalizedStress;
        MobilizedFrictionAngle = mobilizedFrictionAngle;
    }
}
