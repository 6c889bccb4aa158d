using System;
using System.Threading;

namespace DeepSoilProject
{
    /// <summary>
    /// One analysis of a profile against a motion. Nothing runs until the Task delegate is invoked.
    /// </summary>
    public interface IComputeTask
    {
        string ProfileName { get; }
        string MotionName { get; }
        int ThreadCost { get; }

        /// <summary>
        /// Work to execute. Receives a progress reporter and a cancellation token.
        /// Should throw OperationCanceledException when cancelled.
        /// </summary>
        Func<Action<int>, CancellationToken, IDeepSoilEngineResult> Task { get; }
    }
}
