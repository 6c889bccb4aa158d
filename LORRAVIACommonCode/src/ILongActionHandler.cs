using LORRAVIA.CommonCode;
using System.ComponentModel;
using System.Windows;

namespace LORRAVIA.CommonCode
{
    public interface ILongActionHandler
    {
        /// <summary>
        /// This must be called before DoLongAction to set the title and whether progress is finite
        /// and can be cancelled. on_cancel runs when the user cancels.
        /// </summary>
        void SetupLongAction(string action_title, bool is_finite, bool can_cancel, CancelEventHandler on_cancel = null);

        /// <summary>
        /// The object returned need not be boxed: YOU MUST CAST OR BAD THINGS WILL HAPPEN. (If the underlying Result is garbage, it will only be detected when Result is retrieved, which may be unpredictable.)
        /// </summary>
        object DoLongAction(DoWorkEventHandler DoWork, object arg);

        /// <summary>
        /// Each DoWork corresponds to the args at the same index, and the result will be the index of each arg.
        /// If one DoWork dies, everything is cancelled.
        /// </summary>
        object[] DoLongActionsBulk(DoWorkEventHandler[] DoWorks, object[] args);

        /// <summary>
        /// Runs without blocking. OnComplete is called when the work finishes.
        /// </summary>
        bool DoLongActionModeless(DoWorkEventHandler DoWork, object arg, EventHandler<RunWorkerCompletedEventArgs> OnComplete);

        /// <summary>
        /// Runs the delegate on the GUI thread.
        /// </summary>
        bool ExecOnGUI(Delegate fn);

        /// <summary>
        /// Refresh an existing long action indicator.
        /// </summary>
        void KeepAlive(long refresh_interval = 1000);
    }
}
