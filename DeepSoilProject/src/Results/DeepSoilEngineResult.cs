using DeepSoilProject;

namespace DeepSoilProject.Results
{
    /// <summary>
    /// Represents the result from calling the Deep Soil Compute engine.
    /// </summary>
    public class DeepSoilEngineResult : IDeepSoilEngineResult
    {
        /// <summary>
        /// Standard output stream emitted by the Deep Soil Compute engine while computing.
        /// </summary>
        public string Output { get; }

        /// <summary>
        /// Standard error stream emitted by the Deep Soil Compute engine while computing.
        /// </summary>
        public string Error { get; }

        /// <summary>
        /// Exit code emitted by the Deep Soil Compute engine after finishing. 
        /// </summary>
        /// <remarks>
        /// The value is zero (0) if the compute is successful.
        /// A negative value is used to indicate that the process did not finish by itself e.g. process was cancelled.
        /// </remarks>
        public int ExitCode { get; }

        public DeepSoilEngineResult(int exitCode, string output = "", string error = "")
        {
            ExitCode = exitCode;
            Output = output;
            Error = error;
        }

        /// <summary>
        /// Negative codes set outside the engine, including the licence error code, never count as
        /// success.
        /// </summary>
        public bool Success() => ExitCode == 0;
    }
}
