/*
 * Implements the external time-history interface with no data of its own.
 */
using DeepSoilProject.ComputeFileWriter;

namespace DeepSoilProject;

public class ExternalMotionTimeHistory : IExternalTimeHistory
{
    public ExternalMotionTimeHistory()
    {
    }
}
