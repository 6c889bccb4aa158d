/*
 * One time and acceleration row from a motion input file, fixed at construction.
 */
namespace DeepSoilProject.Results;

public class MotionFileTimeHistoryData
{
    public double Time { get; }
    public double Accel { get; }

    public MotionFileTimeHistoryData(double time, double accel)
    {
        Time = time;
        Accel = accel;
    }
}
