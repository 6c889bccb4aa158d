using System;
using System.ComponentModel;

namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// Interface for a timer.
    /// </summary>
    public interface IBenchmark
    {
        string Report(bool show_window = false, bool total_time_only = false);
        void Start(string event_name = "");
        void Stop();
    }

    /// <summary>
    /// BackgroundWorker with a timer, a clamped progress report and a result kept after completion.
    /// </summary>
    public class LORRAVIABackgroundWorker : BackgroundWorker, IBackgroundWorker
    {
        public IBenchmark EventTimer { get; set; } = new Benchmark();

        public LORRAVIABackgroundWorker()
        {
            LongActionHandler = null;
            Result = null;
            event_OnComplete = null;
        }

        /// <summary>
        /// Call instead of DoWorkCompleted. Sets Result if it is not set, and then invokes the completed event.
        /// </summary>
        public void CustomRunWorkerCompleted(RunWorkerCompletedEventArgs e)
        {
            // Result is only taken from the arguments on success; reading e.Result after a cancel
            // or error would throw.
            if (!e.Cancelled && e.Error == null)
            {
                // A Result set during the work takes priority over e.Result.
                if (Result == null)
                {
                    if (e.Result != null)
                    {
                        Result = e.Result;
                    }
                }
            }

            // Raised for every completion, including cancel and error.
            event_OnComplete?.Invoke(this, e);
        }

        public ILongActionHandler LongActionHandler { get; set; }

        /// <summary>
        /// The result of the work. Set on completion from the completed event arguments if it was not set before.
        /// </summary>
        public object Result { get; set; }

        /// <summary>
        /// Invoked at the completion of the worker thread
        /// </summary>
        public EventHandler<RunWorkerCompletedEventArgs> event_OnComplete { get; set; }

        /// <summary>
        /// Get the last progress reported safely.
        /// </summary>
        public int LastProgress { get; private set; }

        /// <summary>
        /// Send a percent progress number to ReportProgress as a call from the worker thread.
        /// </summary>
        public new void ReportProgress(int percentProgress)
        {
            ReportProgress(percentProgress, null);
        }

        /// <summary>
        /// Send a percent progress number and a progress bar caption to ReportProgress as a call from the worker thread.
        /// A progress outside 0 to 100 is replaced by the last reported progress.
        /// </summary>
        public new void ReportProgress(int percentProgress, object userState)
        {
            // Out-of-range values fall back to the last progress. Example: last 40, then 150
            // reports 40. LastProgress starts at 0.
            int reportedProgress = percentProgress;
            if (reportedProgress < 0 || reportedProgress > 100)
            {
                reportedProgress = -1;
            }

            if (reportedProgress == -1)
            {
                // LastProgress is only ever stored within 0 to 100, so this check always passes.
                if (LastProgress >= 0)
                {
                    reportedProgress = LastProgress;
                }
            }

            if (userState == null)
            {
                base.ReportProgress(reportedProgress);
            }
            else
            {
                base.ReportProgress(reportedProgress, userState);
            }

            // The stored value is always within 0 to 100.
            LastProgress = reportedProgress;
            if (userState is string s)
            {
                if (!string.IsNullOrEmpty(s))
                {
                    // Calling ReportProgress with a non-empty string marks the start of an event in the timer report.
                    EventTimer.Start(s);
                }
            }
        }

        /// <summary>
        /// Perform an action with the GUI if the thread is in GUI mode. If d.Method.Invoke returns a bool, it is used as a success flag
        /// as a way to generalize short actions on the GUI. Otherwise the return value is true if the method is invoked and false
        ///  as a way to indicate when the attempt to run on the GUI failed.
        /// </summary>
        public static bool? RunOnGUIIfPossible(Delegate d, IBackgroundWorker bw)
        {
            // A null delegate is reported as failure.
            if (d == null)
            {
                return false;
            }

            if (bw?.LongActionHandler == null)
            {
                // With no handler the delegate runs on the calling thread; it must take no
                // parameters, and any exception it throws propagates.
                var o = d.Method.Invoke(d.Target, null);
                bool rv;
                if (o != null && o is bool ob)
                {
                    rv = ob;
                }
                else
                {
                    rv = true;
                }

                return rv;
            }
            else
            {
                // The result depends on the handler, which may return false when it cannot run on
                // the GUI.
                return bw?.LongActionHandler.ExecOnGUI(d);
            }
        }

        #region IBackgroundWorker implementation

        /// <summary>
        /// Explicit members forward to BackgroundWorker, so the interface can be used without the
        /// concrete type.
        /// </summary>
        bool IBackgroundWorker.CancellationPending => CancellationPending;
        bool IBackgroundWorker.IsBusy => IsBusy;
        bool IBackgroundWorker.WorkerReportsProgress { get => WorkerReportsProgress; set => WorkerReportsProgress = value; }
        bool IBackgroundWorker.WorkerSupportsCancellation { get => WorkerSupportsCancellation; set => WorkerSupportsCancellation = value; }

        void IBackgroundWorker.CancelAsync() => CancelAsync();
        void IBackgroundWorker.RunWorkerAsync(object argument) => RunWorkerAsync(argument);
        void IBackgroundWorker.RunWorkerAsync() => RunWorkerAsync();

        event RunWorkerCompletedEventHandler IBackgroundWorker.RunWorkerCompleted { add { base.RunWorkerCompleted += value; } remove { base.RunWorkerCompleted -= value; } }
        event DoWorkEventHandler IBackgroundWorker.DoWork { add { base.DoWork += value; } remove { base.DoWork -= value; } }
        event ProgressChangedEventHandler IBackgroundWorker.ProgressChanged { add { base.ProgressChanged += value; } remove { base.ProgressChanged -= value; } }

        #endregion
    }
}
