/*
 * One time sample with its displacements in layer order, as read from the VEL_DISP table.
 */
namespace DeepSoilProject.Results;

public class RealTimeDisplacementData
{
    public double Time { get; }
    public List<double> Displacements { get; }

    public RealTimeDisplacementData(double time, List<double> displacements)
    {
        Time = time;
        Displacements = displacements;
    }
}
