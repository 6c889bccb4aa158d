/*
 * Runs a list of compute tasks in parallel on the thread pool and blocks until they finish,
 * returning whether any succeeded, the errors logged and whether cancellation was asked for. Each
 * task waits on a shared CoreBudget for its ThreadCost before running, retries on the license
 * error exit code, and releases its share afterwards. Tasks write their percent into a shared
 * concurrent dictionary that a monitor task averages and reports through options.ReportProgress at
 * a fixed delay. External cancellation is polled through options.IsCancellationRequested and
 * turned into a CancellationTokenSource that both the launch loop and the monitor check.
 */
using System.Collections.Concurrent;
using DeepSoilProject.ViewModels.Motions;

namespace DeepSoilProject.Results
{
    public static class ComputeBatchRunner
    {
        public static ComputeBatchResult Run(
            IList<IComputeTask> computeActions,
            ComputeBatchRunnerOptions options)
        {
            ArgumentNullException.ThrowIfNull(computeActions);
            ArgumentNullException.ThrowIfNull(options);

            // Nothing is started for an empty list, but WasCancelled still reflects the callback.
            if (computeActions.Count == 0)
            {
                return new ComputeBatchResult
                {
                    AtLeastOneSuccess = false,
                    ErrorTracker = new ResultsErrorTracker(),
                    WasCancelled = options.IsCancellationRequested?.Invoke() == true
                };
            }

            // An int rather than a bool so Interlocked can set it from several threads; 1 means at
            // least one success.
            int atLeastOneSuccess = 0;
            var resultsErrorTracker = new ResultsErrorTracker();
            // Keyed by task instance, so a task listed twice shares one entry and counts once in
            // the totals.
            var taskProgress = new ConcurrentDictionary<IComputeTask, int>();
            var progressTasks = new List<System.Threading.Tasks.Task>();
            // Sized at the larger of 4 and the processor count, e.g. 4 on a 2-core machine and 16
            // on a 16-core one.
            var coreBudget = new CoreBudget(Math.Max(4, Environment.ProcessorCount));

            // A null callback counts as "not cancelled".
            bool IsCancellationRequested() => options.IsCancellationRequested?.Invoke() == true;

            using var cts = new CancellationTokenSource();

            // start a monitoring task that tracks the total compute progress
            var monitorTask = System.Threading.Tasks.Task.Run(async () =>
            {
                while (!cts.IsCancellationRequested)
                {
                    // The delay ignores cts, so after cts is cancelled the loop can take up to one
                    // full delay to exit, and Run waits for it.
                    await System.Threading.Tasks.Task.Delay(options.ProgressMonitorDelayMs, CancellationToken.None).ConfigureAwait(false);
                    if (taskProgress.Count > 0)
                    {
                        var message = FormatComputeReportProgressMessage(GetNumCompletedComputeTasks(taskProgress), taskProgress.Count);
                        // For example, three tasks at 100, 50 and 0 report an average of 50.
                        int averageProgress = (int)taskProgress.Values.DefaultIfEmpty(0).Average();
                        ReportProgressSnapshot(options, averageProgress, taskProgress, message);
                    }

                    if (IsCancellationRequested())
                    {
                        cts.Cancel();
                        break;
                    }
                }
            });

            // initialize compute progress to zero for each task so 
            // the total progress isn't reported too early before all tasks have been started
            computeActions.ToList().ForEach(x => taskProgress[x] = 0);
            // Reports 1% at once so progress shows before the first monitor tick.
            ReportProgressSnapshot(options, averageProgress: 1, taskProgress, message: "Computing...");

            // start a task for each deep soil compute action
            foreach (var computeAction in computeActions)
            {
                // Tasks not launched after cancellation stay at 0 in the progress dictionary.
                if (IsCancellationRequested())
                {
                    cts.Cancel();
                    break;
                }

                // Passing cts.Token means a task whose token is already cancelled when scheduled
                // never runs its body and ends Canceled, which makes WhenAll below throw.
                var computeTask = System.Threading.Tasks.Task.Run(async () =>
                {
                    try
                    {
                        if (cts.IsCancellationRequested)
                            return;

                        // If cancellation arrives while waiting, OperationCanceledException skips
                        // the finally below, so no share is released that was never acquired.
                        await coreBudget.AcquireAsync(computeAction.ThreadCost, cts.Token)
                                        .ConfigureAwait(false);
                        try
                        {
                            DeepSoilProject.IDeepSoilEngineResult result;
                            int licenseRetryAttempt = 0;
                            while (true)
                            {
                                // The engine calls this callback from its own thread to update
                                // this task's entry.
                                result = computeAction.Task((int progress) => taskProgress[computeAction] = progress, cts.Token);

                                // A license failure is retried at most MaxLicenseRetryCount times,
                                // e.g. a limit of 2 allows up to 3 runs; progress is reset so the
                                // failed run doesn't inflate the average.
                                if (result.ExitCode != DeepSoilEngineVM.LicenseErrorExitCode ||
                                    licenseRetryAttempt >= options.MaxLicenseRetryCount)
                                {
                                    break;
                                }

                                licenseRetryAttempt++;
                                taskProgress[computeAction] = 0;
                            }

                            if (result.Success())
                            {
                                // Sets the flag only from 0 to 1, so any number of successes leave
                                // it at 1.
                                Interlocked.CompareExchange(ref atLeastOneSuccess, 1, 0);
                            }
                            else
                            {
                                var error = string.IsNullOrWhiteSpace(result.Error) ? "Unknown error" : result.Error;
                                resultsErrorTracker.Log(computeAction.ProfileName, computeAction.MotionName, error);
                            }
                        }
                        finally
                        {
                            // Runs even when the compute throws, so the share always returns to
                            // the budget.
                            coreBudget.Release(computeAction.ThreadCost);
                        }
                    }
                    catch (OperationCanceledException)
                    {
                    }
                    catch (Exception ex)
                    {
                        // A thrown exception is logged against the task's profile and motion
                        // instead of stopping the batch.
                        resultsErrorTracker.Log(computeAction.ProfileName, computeAction.MotionName, "Compute failed: " + ex.Message);
                    }
                }, cts.Token);

                progressTasks.Add(computeTask);
            }

            try
            {
                // The task bodies catch their own exceptions, so only tasks cancelled before
                // starting make this throw, in which case the final 100% snapshot is skipped.
                System.Threading.Tasks.Task.WhenAll(progressTasks).Wait();

                var message = FormatComputeReportProgressMessage(GetNumCompletedComputeTasks(taskProgress), taskProgress.Count);
                ReportProgressSnapshot(options, DeepSoilEngineVM.PercentComputeCompleted, taskProgress, message);
            }
            catch (AggregateException)
            {
            }

            cts.Cancel();
            try
            {
                // An exception thrown by ReportProgress inside the monitor surfaces here and is
                // ignored.
                monitorTask.Wait();
            }
            catch (Exception)
            {
            }

            // Cancellation is read again here, so a request that came after all tasks finished
            // still sets WasCancelled.
            return new ComputeBatchResult
            {
                AtLeastOneSuccess = atLeastOneSuccess == 1,
                ErrorTracker = resultsErrorTracker,
                WasCancelled = IsCancellationRequested()
            };
        }

        private static void ReportProgressSnapshot(
            ComputeBatchRunnerOptions options,
            int averageProgress,
            ConcurrentDictionary<IComputeTask, int> taskProgress,
            string message)
        {
            if (options.ReportProgress is null)
                return;

            // Copies the entries into a list so the callback gets a stable snapshot while tasks
            // keep writing.
            var taskProgressEntries = taskProgress.Select(x => new ComputeTaskProgressEntry(
                    x.Key.ProfileName,
                    x.Key.MotionName,
                    x.Value))
                .ToList();

            options.ReportProgress(averageProgress, taskProgressEntries, message);
        }

        private static string FormatComputeReportProgressMessage(int numCompletedTasks, int totalNumTasks)
        {
            return $"{numCompletedTasks} of {totalNumTasks} completed";
        }

        private static int GetNumCompletedComputeTasks(IDictionary<IComputeTask, int> taskProgress)
        {
            // Counts a task only when its progress equals exactly
            // DeepSoilEngineVM.PercentComputeCompleted.
            return taskProgress.Count(kvp => kvp.Value == DeepSoilEngineVM.PercentComputeCompleted);
        }
    }
}
