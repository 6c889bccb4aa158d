/*
 * Runs long actions either inside a progress window made by a supplied factory or, when called on
 * the GUI thread before a main window is loaded, directly through a plain background worker.
 * Callers first call SetupLongAction, which pushes either a window onto wnds or a worker onto
 * workers, and then one of the DoLongAction methods, which takes the newest entry; both lists act
 * as stacks, so nested actions use the innermost setup. GUI work goes through ExecOnGUI on the
 * dispatcher captured at construction, and its timer lets KeepAlive pump the dispatcher during
 * long GUI-thread operations.
 */
using LORRAVIA.CommonCode;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace LORRAVIA.CommonCode_WPF
{
    public class ProgressWindowHandler : ILongActionHandler
    {
        //Dispatcher to execute commands on the gui thread
        private Dispatcher _GuiDispatcher;
        public Dispatcher GuiDispatcher { get => _GuiDispatcher; set => _GuiDispatcher = value; }

        //Function to create a new progress window, takes a owner, a task title, whether the task is finite, and whether the task can be cancelled
        private Func<object, ILongActionHandler, string, bool, bool, bool, IProgressWindow> createProgressWindow;

        /// <summary>
        /// Progress windows set up and not yet closed, newest last; entries leave on the window's
        /// Closing event, not when an action finishes.
        /// </summary>
        private List<IProgressWindow> wnds;

        /// <summary>
        /// Workers set up for runs without a window, newest last; each is removed once the action
        /// that uses it ends.
        /// </summary>
        private List<IBackgroundWorker> workers;

        /// <summary>
        /// Thread the handler was built on, compared with the current thread to decide whether a
        /// window is skipped and whether KeepAlive may pump.
        /// </summary>
        private Thread gui_thread;

        /// <summary>
        /// Times the outermost ExecOnGUI call; KeepAlive only pumps while it runs.
        /// </summary>
        private Stopwatch m_op_timer;

        public ProgressWindowHandler(Func<object, ILongActionHandler, string, bool, bool, bool, IProgressWindow> windowFunction)
        {
            wnds = new List<IProgressWindow>();
            workers = new List<IBackgroundWorker>();
            // Construct on the GUI thread: both this and the captured dispatcher come from the
            // constructing thread.
            gui_thread = Thread.CurrentThread;
            //We store the current dispatcher as the default dispatcher, as we assume progresswindows are only for the gui thread
            _GuiDispatcher = Dispatcher.CurrentDispatcher;
            m_op_timer = new Stopwatch();
            createProgressWindow = windowFunction;
        }

        public void SetupLongAction(string action_title, bool is_finite, bool can_cancel, CancelEventHandler on_cancel = null)
        {
            //On the gui thread without a loaded main window the action runs without a progress window
            if (Thread.CurrentThread == gui_thread && (Application.Current == null || Application.Current.MainWindow == null || !Application.Current.MainWindow.IsLoaded))
            {
                var wk = new LORRAVIABackgroundWorker();
                wk.LongActionHandler = this;
                wk.WorkerReportsProgress = true;
                wk.WorkerSupportsCancellation = can_cancel;
                workers.Add(wk);
                return;
            }
            // ExecOnGUI blocks until the delegate has run, so wnd is assigned before it is tested
            // below.
            IProgressWindow wnd = null;
            ExecOnGUI(() =>
            {
                // Taken before the new window exists, so it records the window that was active
                // when the action began.
                var owner = GetCurrentlyActiveWindow();
                // Nested actions are owned by the newest open progress window, the first one by
                // the main window.
                var parentObject = wnds.Count > 0 ? wnds[wnds.Count - 1] : (object)Application.Current.MainWindow;
                wnd = createProgressWindow?.Invoke(
                    parentObject, 
                    this, action_title, is_finite, can_cancel, false);
                if (wnd != null)
                {
                    wnd.PreviousActiveWindow = owner;
                    // On closing, the previously active window is reactivated later through
                    // BeginInvoke rather than inside the Closing handler, and the window leaves
                    // the stack.
                    wnd.Closing += (sender, args) =>
                    {
                        if (wnd.PreviousActiveWindow != null)
                        {
                            GuiDispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
                            {
                                try
                                {
                                    if (wnd.PreviousActiveWindow.IsLoaded)
                                    {
                                        wnd.PreviousActiveWindow.Activate();
                                        wnd.PreviousActiveWindow.Focus();
                                    }
                                }
                                catch (Exception e)
                                {
                                    // Previous active window probably was disposed...
                                }
                            }));
                        }
                        wnds.Remove(wnd);
                    };
                    wnd.Cancelling += on_cancel;
                }
            });
            if (wnd != null)
            {
                wnds.Add(wnd);
            }

        }
        /// <summary>
        /// Returns the first window reporting IsActive, else the main window, also when the window
        /// list cannot be read; with no Application it returns null.
        /// </summary>
        private Window GetCurrentlyActiveWindow()
        {
            try
            {
                var result = Application.Current?.Windows;
                if (result != null)
                    foreach (Window wnd in result)
                    {
                        if (wnd.IsActive)
                        {
                            return wnd;
                        }
                    }
                return Application.Current?.MainWindow;
            }
            catch (Exception e)
            {
                return Application.Current?.MainWindow;
            }
        }
        public object DoLongAction(DoWorkEventHandler DoWork, Object arg)
        {
            // Without a prior SetupLongAction there is nothing to run, so the result is null.
            if (wnds.Count == 0 && workers.Count == 0)
                return null;
            object Result = null;
            if (workers.Count > 0)
            {
                var wk = workers[workers.Count - 1];
                DoWorkEventArgs args = new DoWorkEventArgs(arg);
                // Runs the handler synchronously on the calling thread with the worker as sender;
                // the result is read from the worker's Result, not from args.Result.
                DoWork(wk, args);
                Result = wk.Result;
                // A worker serves one action; removing it pops the stack for the next setup.
                workers.Remove(wk);
            }
            else
            {
                ExecOnGUI(() =>
                {
                    var wnd = wnds[wnds.Count - 1];
                    wnd.bw.DoWork += DoWork;
                    wnd.action_args = arg;
                    // ShowDialog blocks until the window closes, and only then is the worker's
                    // Result read; the window stays in wnds until its Closing event.
                    wnd.ShowDialog();
                    Result = wnd.bw.Result;
                });
            }
            return Result;
        }
        public object[] DoLongActionsBulk(DoWorkEventHandler[] DoWorks, object[] args)
        {
            if (wnds.Count == 0 && workers.Count == 0)
                return null;
            object[] Result = null;
            if (workers.Count > 0)
            {
                var wk = workers[workers.Count - 1];
                IBackgroundWorker[] wks = new IBackgroundWorker[DoWorks.Length];
                for (int i = 0; i < DoWorks.Length; i++)
                {
                    // Cancellation is checked before each task; once it stops the loop, later
                    // slots stay null and give null results.
                    if (wk.CancellationPending)
                        break;
                    wks[i] = new LORRAVIABackgroundWorker();
                    ((LORRAVIABackgroundWorker)wks[i]).LongActionHandler = this;
                    ((LORRAVIABackgroundWorker)wks[i]).WorkerReportsProgress = wk.WorkerReportsProgress;
                    ((LORRAVIABackgroundWorker)wks[i]).WorkerSupportsCancellation = wk.WorkerSupportsCancellation;
                    // A task is invoked only when args has an entry at its index.
                    if (args != null && args.Length > i)
                    {
                        DoWorkEventArgs c = new DoWorkEventArgs(args[i]);
                        DoWorks[i](wks[i], c);
                    }
                    // A task that requests cancellation of its own worker cancels the parent,
                    // which ends the loop at the next check.
                    if (((LORRAVIABackgroundWorker)wks[i]).CancellationPending)
                        wk.CancelAsync();
                }
                Result = wks.Select(sw => sw == null ? null : sw.Result).ToArray();
                workers.Remove(wk);
            }
            else
            {
                ExecOnGUI(() =>
                {
                    var wnd = wnds[wnds.Count - 1];
                    wnd.bw.DoWork += (workSender, workArgs) =>
                    {
                        LORRAVIABackgroundWorker worker = workSender as LORRAVIABackgroundWorker;
                        if (worker != null)
                        {
                            // The whole args array arrives as the worker's argument; any other
                            // value leaves oArgs null, and then no task is invoked.
                            if (!(workArgs.Argument is object[] oArgs))
                            {
                                oArgs = null;
                            }
                            LORRAVIABackgroundWorker[] wks = new LORRAVIABackgroundWorker[DoWorks.Length];
                            var totalTasksLen = DoWorks.Length.ToString();
                            for (var i = 0; i < DoWorks.Length; ++i)
                            {
                                if (worker.CancellationPending)
                                {
                                    workArgs.Cancel = true;
                                    break;
                                }
                                // Label padded to the width of the total; with 12 tasks the first
                                // reads " 1 of 12".
                                var basicStateString = (i + 1).ToString().PadLeft(totalTasksLen.Length) + " of " + totalTasksLen;
                                // Overall progress at the start of task i, e.g. 100*1/4 = 25 for
                                // the second of four tasks.
                                worker.ReportProgress(100 * i / DoWorks.Length, basicStateString);
                                wks[i] = new LORRAVIABackgroundWorker();
                                wks[i].LongActionHandler = this;
                                wks[i].WorkerReportsProgress = wnd.bw.WorkerReportsProgress;
                                wks[i].WorkerSupportsCancellation = wnd.bw.WorkerSupportsCancellation;
                                wks[i].ProgressChanged += (pcSender, pcArgs) =>
                                {
                                    string stateString = basicStateString;
                                    if (pcArgs.UserState is string state)
                                    {
                                        stateString += ": " + state;
                                    }
                                    // Maps a task's own percentage into its share of the bar; task
                                    // i=1 of 4 at 50% reports (100+50)/4 = 37 with integer
                                    // division.
                                    worker.ReportProgress((100 * i + pcArgs.ProgressPercentage) / DoWorks.Length, stateString);
                                };

                                //Check that the passed in arguments are an array with enough entries to pass in multiple arguments
                                if (oArgs != null) //If arguments are null their value will default to nothing in DoWorkEventArgs
                                {
                                    if (oArgs.Length > i) //Pass the array entries in corresponding to progress on the progress bar
                                        DoWorks[i].Invoke(wks[i], new DoWorkEventArgs(oArgs[i]));
                                }
                            }
                            // Results come back in task order, with null for tasks never created.
                            worker.Result = wks.Select(sw => sw?.Result).ToArray();
                        }
                    };
                    wnd.action_args = args;
                    wnd.ShowDialog();
                    // The bulk result is the worker's Result cast to object[]; any other value
                    // gives null.
                    Result = wnd.bw.Result as object[];
                });
            }
            return Result;
        }

        public bool DoLongActionModeless(DoWorkEventHandler DoWork, object arg, EventHandler<RunWorkerCompletedEventArgs> OnComplete)
        {
            // Returns false for a null handler, no prior setup, a null worker or a window without
            // a worker; true means the work was started or the window shown.
            if (DoWork == null)
                return false;
            if (wnds.Count == 0 && workers.Count == 0)
                return false;
            if (workers.Count > 0)
            {
                var wk = workers[workers.Count - 1];
                if (wk == null)
                    return false;
                wk.DoWork += DoWork;
                // With a completion handler, removal from workers happens in RunWorkerCompleted,
                // which also forwards to the worker's custom completion; otherwise a lambda only
                // removes the worker.
                if (OnComplete != null)
                {
                    wk.event_OnComplete = OnComplete;
                    wk.RunWorkerCompleted += RunWorkerCompleted;
                }
                else
                {
                    wk.RunWorkerCompleted += (s, e) => workers.Remove(wk);
                }
                if (arg != null)
                    wk.RunWorkerAsync(arg);
                else
                    wk.RunWorkerAsync();
                return true;
            }
            else
            {
                Func<bool> CreateWindow = () =>
                {
                    var wnd = wnds[wnds.Count - 1];
                    if (wnd?.bw == null)
                        return false;
                    wnd.bw.DoWork += DoWork;
                    if (OnComplete != null)
                    {
                        wnd.bw.event_OnComplete = OnComplete;
                    }
                    wnd.action_args = arg;
                    // Shown modeless and topmost, so this returns as soon as the window appears;
                    // it leaves wnds on its Closing event.
                    wnd.Topmost = true;
                    wnd.Show();
                    return true;
                };
                return ExecOnGUI(CreateWindow);
            }
        }

        public bool ExecOnGUI(System.Delegate del)
        {
            if (del == null)
                return false;
            // Only the outermost call starts and stops the timer, so nested calls on the GUI
            // thread count toward one elapsed time.
            bool op_timer_started = m_op_timer.IsRunning;
            if (!op_timer_started)
                m_op_timer.Restart();
            // Dispatcher.Invoke runs the delegate on the GUI thread and blocks the caller until it
            // returns.
            var result = _GuiDispatcher.Invoke(DispatcherPriority.Normal, del);
            if (!op_timer_started)
                m_op_timer.Stop();
            // Any return value other than a bool, including none, gives false.
            if (result is bool)
                return (bool)result;
            return false;
        }

        //For operations when dealing with lots of gui operations, method is waaay too heavy for that
        public void KeepAlive(long refresh_interval = 1000)
        {
            // Acts only on the GUI thread and only while an ExecOnGUI call is being timed, once at
            // least refresh_interval milliseconds have passed.
            if (Thread.CurrentThread == gui_thread)
            {
                if (m_op_timer.IsRunning && m_op_timer.ElapsedMilliseconds >= refresh_interval)
                {
                    var frame = new DispatcherFrame();
                    //Use background to allow all priority dispatchers in the gui thread queue to run
                    this.GuiDispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(ExitFrame), frame);
                    // PushFrame processes queued dispatcher work until ExitFrame runs at
                    // Background priority and clears Continue, so the UI can repaint and respond
                    // before the operation resumes.
                    Dispatcher.PushFrame(frame);
                    m_op_timer.Restart();
                }
            }
        }

        public object ExitFrame(object f)
        {
            ((DispatcherFrame)f).Continue = false;
            return null;
        }

        /// <summary>
        /// Completion handler for modeless worker runs given an OnComplete; it removes the worker,
        /// then forwards the event args.
        /// </summary>
        void RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (sender is LORRAVIABackgroundWorker worker)
            {
                workers.Remove(worker);
                worker.CustomRunWorkerCompleted(e);
            }
        }
    }
}
