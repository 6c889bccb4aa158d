/*
 * Holds what one engine run needs: which profile and motion it is for, its thread cost, and the
 * delegate that performs the run.
 */
namespace DeepSoilProject.Results
{
    public class ComputeTask : IComputeTask
    {
        public string ProfileName { get; }
        public string MotionName { get; }
        public int ThreadCost { get; }
        /// <summary>
        /// Called with a progress callback and a cancellation token, and returns the engine result
        /// for the run.
        /// </summary>
        public Func<Action<int>, CancellationToken, IDeepSoilEngineResult> Task { get; }

        public ComputeTask(string profileName, string motionName, int threadCost, Func<Action<int>, CancellationToken, IDeepSoilEngineResult> task)
        {
            ProfileName = profileName;
            MotionName = motionName;
            ThreadCost = threadCost;
            Task = task;
        }
    }
}
