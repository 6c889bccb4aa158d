/*
 * Runs the external compute engine as a child process and supplies the list of input motions it
 * should process, expanding each selected motion into the extra copies that complementary analyses
 * need. Motion-pair, triplet, validation and option-directory members pass straight through to the
 * project's motion provider. The working motion list is a separate copy, built at construction and
 * rebuilt by UpdateMotionsList. RunCompute streams the engine's standard output and turns lines
 * starting with '%' into progress through TryParseProgress. It ends the process through
 * TryKillProcess when the run is cancelled or does not exit in time.
 */
namespace DeepSoilProject.Results
{
    using CommunityToolkit.Mvvm.ComponentModel;
    using DeepSoilProject.Helpers;
    using DeepSoilProject.ViewModels;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Text;
    using DeepSoilProject;

    /// <summary>
    /// An entity that produces compute results given a soil profile, a set of input motions and project settings
    /// </summary>
    public class DeepSoilEngineVM : ObservableObject, IDeepSoilEngine, IMotionProvider
    {
        public const int PercentComputeCompleted = 100;
        /// <summary>
        /// Stays as the result when the process cannot be started, is cancelled mid-run, or an
        /// exception is caught before the real exit code is read.
        /// </summary>
        protected const int _exitCodeErrorFoundOutsideOfEngine = -1;
        /// <summary>
        /// Exit code the engine returns for a license failure; RunCompute replaces the error text
        /// with the license message when it sees this code.
        /// </summary>
        public const int LicenseErrorExitCode = -2;
        protected const string _processCancelled = "Process cancelled";
        protected const string _processTimedOut = "Process timed out";
        protected const string _licenseError = "License error";
        private Project project;
        private IList<IMotion> _motionList;
        /// <summary>
        /// Milliseconds to wait for the process to exit, used both after standard output closes and
        /// after a kill.
        /// </summary>
        protected int _computeWaitForExitDelay = 5000;

        public DeepSoilEngineVM(Project project)
        {
            this.project = project;
            // Only motions marked selected at construction are kept; later changes to the
            // provider's list are not seen until UpdateMotionsList runs.
            _motionList = project.motionProvider.motionList.Where(x => x.isSelected).ToList();
        }

        /// <summary>
        /// Returns a fresh list on each call, so callers cannot add to or remove from the internal
        /// list through it.
        /// </summary>
        public IList<IMotion> motionList => _motionList.ToList();
        public void UpdateMotionsList(IList<IMotion> motions, IProjectSettings settings)
        {
            // Rebuilds from scratch; the order follows the input, with each motion's complementary
            // copies placed right after it.
            _motionList.Clear();

            foreach (var motion in motions)
            {
                if (motion.isSelected)
                {
                    // Motions other than MotionVM are added unchanged and get no complementary
                    // copies.
                    if (motion is not MotionVM motionVM)
                    {
                        _motionList.Add(motion);
                    }
                    else
                    {
                        // Works on a clone so the suffix added below does not rename the caller's
                        // motion; falls back to the original when the clone is not a MotionVM.
                        var selectedMotion = motionVM.Clone() as MotionVM ?? motionVM;
                        selectedMotion.isSelected = true;
                        _motionList.Add(selectedMotion);

                        var isFem = (settings.solverType == SolverType.FiniteElementMethod);
                        // True only under FEM with tridirectional input when this motion's file is
                        // the vertical component of its triplet (names compared ignoring case);
                        // such motions get no complementary copies.
                        bool isComplementingTriplet = isFem &&
                                                      settings.inputMotionConfiguration == InputMotionConfiguration.Triirectional &&
                                                      project.motionProvider.GetMotionTriplet(selectedMotion) is { } triplet &&
                                                      string.Equals(selectedMotion.FileName,
                                                                    triplet.triplet.v.FileName,
                                                                    StringComparison.OrdinalIgnoreCase);

                        MotionVM? complementingMotion = null;
                        if (!isComplementingTriplet && settings.hasComplementaryEquivalentLinearAnalysis)
                        {
                            // add the complementing motion that will undergo equivalent linear analysis
                            complementingMotion = motionVM.CloneForComplementaryEquivalentLinear(selectedMotion);
                            if (complementingMotion is not null)
                            {
                                complementingMotion.isSelected = true;
                                // The equivalent linear copy gets the source color blended halfway
                                // toward black.
                                complementingMotion.Color = motionVM.Color.Blend(System.Drawing.Color.Black, 0.5);
                                _motionList.Add(complementingMotion);
                            }
                        }

                        MotionVM? complementingTotalStressMotion = null;
                        if (!isComplementingTriplet && settings.hasComplementaryForPWPAnalysis)
                        {
                            // Takes the active analysis tag text and replaces "RS" (ignoring case)
                            // with the lumped-mass prefix under FEM, or removes it otherwise. The
                            // result is then upper-cased.
                            var analysisTag = AnalysisTagUCVM.GetActiveAnalysisTag(settings)
                                                             .ToString()
                                                             .Replace("RS",
                                                                      isFem
                                                                          ? MotionVM.LUMPED_MASS_PREFIX
                                                                          : string.Empty,
                                                                      StringComparison.CurrentCultureIgnoreCase)
                                                             .ToUpper();

                            // add the complementing motion that will undergo nonlinear total stress analysis 
                            complementingTotalStressMotion = motionVM.CloneForNonlinearTotalStress(selectedMotion,
                                                                                                   analysisTag);
                            if (complementingTotalStressMotion is not null)
                            {
                                complementingTotalStressMotion.isSelected = true;
                                complementingTotalStressMotion.Color = motionVM.Color.Blend(System.Drawing.Color.White, 0.5);
                                _motionList.Add(complementingTotalStressMotion);
                                // Renames the selected clone only when the total stress copy was
                                // actually created, using the FEM or PWP suffix depending on the
                                // solver.
                                selectedMotion.Name += isFem ? MotionVM.FEM_SUFFIX : MotionVM.PWP_SUFFIX;
                            }
                        }

                        // create the back link from nonlinear total stress to equivalent linear motion
                        if (complementingMotion is not null && complementingTotalStressMotion is not null && isFem)
                        {
                            // Points the equivalent linear copy at the total stress copy as its
                            // source; done only under FEM when both copies exist.
                            complementingMotion.UpdateSourceMotion(complementingTotalStressMotion);
                        }
                    }
                }
            }
        }

        public bool Validate(IProjectSettings settings, out string error) => project.motionProvider.Validate(settings, out error);

        public IOptionDirectoryProvider? optionDirectoryProvider
        {
            get { return project.motionProvider.optionDirectoryProvider; }
            set
            {
                project.motionProvider.optionDirectoryProvider = value;
                // Unlike the other pass-through setters, this one raises a change notification.
                OnPropertyChanged("optionDirectoryProvider");
            }
        }

        public IList<HorizontalMotionPairVM> MotionPairs
        {
            get { return project.motionProvider.MotionPairs; }
            set { project.motionProvider.MotionPairs = value; }
        }
        public void UpdateMotionPairs() => project.motionProvider.UpdateMotionPairs();

        public HorizontalMotionPairVM? GetMotionPair(IMotion motion)
        {
            // Non-MotionVM motions return null without asking the provider.
            if (motion is not MotionVM) return null;
            return project.motionProvider.GetMotionPair(motion);
        }

        public IList<MotionTripletVM> MotionTriplets
        {
            get { return project.motionProvider.MotionTriplets; }
            set { project.motionProvider.MotionTriplets = value; }
        }
        public void UpdateMotionTriplets() => project.motionProvider.UpdateMotionTriplets();
        public MotionTripletVM? GetMotionTriplet(IMotion motion)
        {
            if (motion is not MotionVM) return null;
            return project.motionProvider.GetMotionTriplet(motion);
        }

        /// <summary>
        /// Runs the executable file with progress reporting and cancellation support.
        /// </summary>
        /// <param name="engineExePath">Path to the executable being used</param>
        /// <param name="inputFileName">Input to the executable</param>
        /// <param name="workingDirectory">Working directory of the executable being used</param>
        /// <param name="arguments">Arguments to pass the executable</param>
        /// <param name="reportProgress">
        /// A callback function to report progress back to the UI. Why is it Action<int> instead of IProgress<int>? 
        /// Because the IProgress<int> version calls a delegate passed to the constructor of Progress<T> that 
        /// is bound to the UI thread, and this creates contention for the UI thread when there's a lot of concurrent 
        /// processes running. The measurable overhead can be more than 5 seconds for hundreds of concurrent processes.
        /// The Action<int> version does not require the UI thread.
        /// </param>  
        /// <param name="cancellationToken">Cancellation token</param>
        /// <param name="redirectStandardError">Redirect output from the compute process's StandardError stream to an output string</param>
        /// <returns>Output from the Deep Soil compute process</returns>
        public virtual IDeepSoilEngineResult RunCompute(string engineExePath,
                                                        string inputFileName,
                                                        string workingDirectory,
                                                        string arguments,
                                                        Action<int>? reportProgress = null,
                                                        CancellationToken cancellationToken = default,
                                                        bool redirectStandardError = false)
        {
            // The input file name goes after the arguments with one space, e.g. arguments "-x" and
            // input "a.inp" give "-x a.inp"; shell execution is off so the streams can be
            // redirected.
            var psi = new ProcessStartInfo
            {
                FileName = engineExePath,
                WorkingDirectory = workingDirectory,
                Arguments = arguments + " " + inputFileName,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = redirectStandardError,
                CreateNoWindow = true
            };

            using var process = new Process { StartInfo = psi };

            string output = string.Empty;
            string error = string.Empty;
            var exitCode = _exitCodeErrorFoundOutsideOfEngine; // set to error value by defualt

            try
            {
                process.Start();
                // Standard error is drained in the background while standard output is read
                // synchronously, so neither pipe can fill up and stall the engine.
                var errorTask = redirectStandardError ? process.StandardError.ReadToEndAsync() : null;
                var sb = new StringBuilder();

                string? line;
                while ((line = process.StandardOutput.ReadLine()) != null)
                {
                    // Cancellation is checked only when a line arrives, so a silent engine is not
                    // interrupted until it prints or closes its output.
                    if (cancellationToken.IsCancellationRequested)
                        break;

                    // Progress lines are kept in the output text as well.
                    sb.AppendLine(line);

                    if (TryParseProgress(line, out int percent))
                    {
                        if (reportProgress is not null)
                            reportProgress(percent);
                    }
                }

                output = sb.ToString();

                // If the process has already exited, a cancelled run takes the normal path and
                // reports the engine's own exit code.
                if (cancellationToken.IsCancellationRequested && !process.HasExited)
                {
                    // A kill that does not finish within the exit delay, or that throws, is
                    // reported as a timeout.
                    error = TryKillProcess(process) ? _processCancelled : _processTimedOut;
                    exitCode = _exitCodeErrorFoundOutsideOfEngine;
                }
                else
                {
                    // Output has closed, so this waits at most the exit delay (5000 ms by default)
                    // before killing the process.
                    if (!process.WaitForExit(_computeWaitForExitDelay))
                    {
                        TryKillProcess(process);
                        error = _processTimedOut;
                    }
                    else
                    {
                        // The background read's result is taken only after a clean exit; after a
                        // timeout the timeout message is kept.
                        if (redirectStandardError)
                            error = errorTask!.Result;
                    }

                    exitCode = process.ExitCode;

                    // The license message replaces any captured error text.
                    if (exitCode == LicenseErrorExitCode)
                        error = _licenseError;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a failed start, leaves the exit code at -1 unless the
                // real exit code was already read.
                error = ex.Message;
            }

            // Completion is reported on every path, including failure and cancellation.
            if (reportProgress is not null)
                reportProgress(PercentComputeCompleted);

            return new DeepSoilEngineResult(exitCode, output, error);
        }

        /// <summary>
        /// Returns true when the process has exited, either before the call or within the exit
        /// delay after Kill. Returns false if the wait runs out or any call throws.
        /// </summary>
        protected bool TryKillProcess(Process process)
        {
            try
            {
                if (process.HasExited)
                    return true;

                process.Kill();
                return process.WaitForExit(_computeWaitForExitDelay);
            }
            catch
            {
                return false; // Process is detached or already exited
            }
        }

        protected bool TryParseProgress(string line, out int percent)
        {
            percent = 0;

            // Accepts only lines that start with '%' and have at least one more character.
            if (string.IsNullOrWhiteSpace(line) || line.Length < 2 || line[0] != '%')
                return false;

            if (double.TryParse(line.Substring(1).Trim(), out var result))
            {
                // Fractions are truncated toward zero: "%42.7" trims to "42.7" and yields 42;
                // parsing follows the current culture's number format.
                percent = (int)result;
                return true;
            }

            return false;
        }
    }

}
