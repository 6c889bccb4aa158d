using System.Linq;

namespace LORRAVIA.CommonCode
{
    public static class BackgroundWorkerExtension
    {
        /// <summary>
        /// Check if the worker is cancelled
        /// </summary>
        public static bool IsCancelled(this IBackgroundWorker bw)
        {
            // A null worker counts as not cancelled.
            return bw != null ? bw.CancellationPending : false;
        }

        /// <summary>
        /// Update progress and then check if the worker is cancelled.  should probably only call this from non-GUI threads
        /// </summary>
        public static bool? CheckCancellationAndUpdateProgress(this IBackgroundWorker bw, int percentProgress)
        {
            // Progress is reported before the cancel check; a null worker gives null rather than
            // false.
            if (bw != null)
                bw.ReportProgress(percentProgress);

            return bw != null ? IsCancelled(bw) : default(bool?);
        }

        /// <summary>
        /// Update progress and then check if the worker is cancelled.  Best practice says this should only be called from non-GUI threads.
        /// </summary>
        public static bool? CheckCancellationAndUpdateProgress(this IBackgroundWorker bw, int percentProgress, object userState)
        {
            // Same as the overload above, also passing the state; a string state starts a timed
            // event.
            if (bw != null)
                bw.ReportProgress(percentProgress, userState);

            return bw != null ? IsCancelled(bw) : default(bool?);
        }
    }
}
