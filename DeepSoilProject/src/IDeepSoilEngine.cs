/*
 * Extends a motion provider with two operations. One refreshes its motion list from project
 * settings. The other runs an engine executable on an input file in a working directory, reports
 * integer progress, honors cancellation and returns output, error and exit code.
 */
using System;
using System.Collections.Generic;
using System.Threading;


namespace DeepSoilProject
{
    public interface IDeepSoilEngine : IMotionProvider
    {
        void UpdateMotionsList(IList<IMotion> motions, IProjectSettings settings);

        IDeepSoilEngineResult RunCompute(string engineExePath,
                                        string inputFileName,
                                        string workingDirectory,
                                        string arguments,
                                        Action<int> reportProgress,
                                        CancellationToken cancellationToken,
                                        bool redirectStandardError
        );
    }

}
