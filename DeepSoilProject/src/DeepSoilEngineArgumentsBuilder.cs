using System.Collections.Generic;
using DeepSoilFile;

namespace DeepSoilProject
{
    /// <summary>
    /// Builds the command-line flags of the compute engine. Each call adds one flag to this
    /// builder and returns the same builder, so calls may be chained or made one by one; the
    /// input file name is appended by the caller after the built string.
    /// </summary>
    public class DeepSoilEngineArgumentsBuilder
    {
        private readonly List<string> arguments = new List<string>();

        /// <summary>
        /// Results are written to the SQLite result databases.
        /// </summary>
        public DeepSoilEngineArgumentsBuilder UseOutputType() => Add("--db");

        public DeepSoilEngineArgumentsBuilder UseThreads(int threadCount) => Add("--threads " + threadCount);

        public DeepSoilEngineArgumentsBuilder UseMetricUnits(bool isMetric) => Add(isMetric ? "--metric" : "--english");

        public DeepSoilEngineArgumentsBuilder UseIntegrationScheme(eIntegrationScheme integrationScheme) =>
            Add(integrationScheme == eIntegrationScheme.EXPLICIT_HEUN ? "--explicit" : "--implicit");

        /// <summary>
        /// A licence failure is reported through the exit code only, without a dialog.
        /// </summary>
        public DeepSoilEngineArgumentsBuilder UseSilentLicense() => Add("--silent-license");

        /// <summary>
        /// Batch runs leave out the real-time displacement table.
        /// </summary>
        public DeepSoilEngineArgumentsBuilder UseBatchMode() => Add("--batch");

        /// <summary>
        /// Surface-only run that writes the Fourier and response spectrum text files instead of the
        /// result databases.
        /// </summary>
        public DeepSoilEngineArgumentsBuilder UseBatchSurfaceMode() => Add("--batch-surface");

        public string Build() => string.Join(" ", arguments);

        private DeepSoilEngineArgumentsBuilder Add(string argument)
        {
            arguments.Add(argument);
            return this;
        }
    }
}
