using System.ComponentModel;

namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// A background worker abstraction modeled on System.ComponentModel.BackgroundWorker. It adds a
    /// long-action handler, a benchmark timer and the last reported progress. Completion should be
    /// hooked through ILongActionHandler, not by setting event_OnComplete directly.
    /// </summary>
    public interface IBackgroundWorker
    {
        #region ping pong arguments, delegates, events

        bool CancellationPending { get; }

        ILongActionHandler LongActionHandler { get; set; }

        object Result { get; set; }

        /// <summary>
        /// DO NOT SET THIS VALUE - USE ILongActionHandler TO SET THE VALUE.
        /// </summary>
        EventHandler<RunWorkerCompletedEventArgs> event_OnComplete { get; set; }

        /// <summary>
        /// Should not go out publicly.
        /// </summary>
        void ReportProgress(int percentProgress);

        /// <summary>
        /// Should not go out publicly. For private ReportProgress to ILongActionHandler.
        /// </summary>
        void ReportProgress(int percentProgress, object userState);

        #endregion ping pong arguments, delegates, events

        IBenchmark EventTimer { get; }

        /// <summary>
        /// The percent value from the latest ReportProgress call.
        /// </summary>
        int LastProgress { get; }

        bool IsBusy { get; }

        bool WorkerReportsProgress { get; set; }

        bool WorkerSupportsCancellation { get; set; }

        void CancelAsync();

        void RunWorkerAsync(Object argument);

        void RunWorkerAsync();

        event RunWorkerCompletedEventHandler RunWorkerCompleted;

        event DoWorkEventHandler DoWork;

        event ProgressChangedEventHandler ProgressChanged;
    }
}
