/*
 * Holds a run's output text, error text and exit code, plus Success.
 */
namespace DeepSoilProject
{
    public interface IDeepSoilEngineResult
    {
        public string Output { get; }
        public string Error { get; }
        public int ExitCode { get; }
        public bool Success();
    }
}
