/*
 * Holds a motion file's time step and its time/acceleration rows. NumPoints counts the stored rows
 * rather than the header's line count. Times and Accels are lazy projections that are evaluated
 * again on each enumeration.
 */
namespace DeepSoilProject.Results;

/// <summary>
/// Represents the parsed contents of a motion input file.
/// </summary>
public class MotionFileData
{
    public double TimeStep { get; }
    public int NumPoints => MotionData.Count;

    public IList<MotionFileTimeHistoryData> MotionData { get; }

    public IEnumerable<double> Times => MotionData.Select(x => x.Time);
    public IEnumerable<double> Accels => MotionData.Select(x => x.Accel);

    public MotionFileData(double timeStep, IList<MotionFileTimeHistoryData> motionData)
    {
        TimeStep = timeStep;
        MotionData = motionData;
    }
}
