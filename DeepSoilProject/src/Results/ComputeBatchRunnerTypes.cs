/*
 * Data passed into and out of a compute batch run. The options set the concurrency limit, licence
 * retries, progress polling delay and the cancel and progress callbacks. The result reports
 * success, cancellation and errors.
 */
using DeepSoilFile;
using DeepSoilProject.ViewModels.Motions;

namespace DeepSoilProject.Results
{
    public sealed class ComputeBatchResult
    {
        public bool AtLeastOneSuccess { get; init; }
        public bool WasCancelled { get; init; }
        /// <summary>
        /// Starts as an empty tracker, so the property is not null unless an initializer sets it
        /// so.
        /// </summary>
        public ResultsErrorTracker ErrorTracker { get; init; } = new ResultsErrorTracker();
    }

    public readonly record struct ComputeTaskProgressEntry(
        string ProfileName,
        string MotionName,
        int Progress
    );

    public sealed class ComputeBatchRunnerOptions
    {
        /// <summary>
        /// By default, one engine run for each logical processor.
        /// </summary>
        public int MaxConcurrentEngineRuns { get; init; } = Environment.ProcessorCount;
        public int MaxLicenseRetryCount { get; init; } = 2;
        public int ProgressMonitorDelayMs { get; init; } = 200;
        public Func<bool>? IsCancellationRequested { get; init; }
        public Action<int, IReadOnlyList<ComputeTaskProgressEntry>, string>? ReportProgress { get; init; }
    }    
}
