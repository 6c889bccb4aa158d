/*
 * Adapts a motion to the internal time-history interface, reading its acceleration values and time
 * step from the motion on each access.
 */
using DeepSoilProject.ComputeFileWriter;

namespace DeepSoilProject;

public class InternalMotionTimeHistory : IInternalTimeHistory
{
    private readonly IMotion motion;

    public InternalMotionTimeHistory(IMotion motion)
    {
        this.motion = motion;
    }

    public IList<double> values => motion.accelerationData;
    public double timeStep => motion.timeStep;
}
