/*
 * A progress window that runs a long action on a background worker and closes itself when the work
 * completes. create_new sets the title, bar style, cancel button and worker, and the worker starts
 * on activation through run_next_action. Progress reports update the bar and message. On
 * completion, if keep_progress_window_alive is set and workers were queued with AddToWorkerQueue,
 * the next one is dequeued and started in the same window. The user cannot close it directly: a
 * close attempt asks to cancel instead, and only the completion path's is_manual_close flag lets
 * the close through.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using LORRAVIA.CommonCode;

namespace LORRAVIA.CommonCode_WPF.View;

using DevExpress.Xpf.Editors;

public partial class LORRAVIAProgressWindow : Window, IProgressWindow
{
    public LORRAVIAProgressWindow()
    {
        // The window is its own DataContext, so XAML bindings resolve against its properties such
        // as ProgressMessage.
        this.DataContext = this;
        this.InitializeComponent();
        need_to_start_action = true;
        is_manual_close = false;
        keep_progress_window_alive = false;
        total_count = progress_count = 0;

        bw = new LORRAVIABackgroundWorker();
        bw.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
        bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
    }

    /// <summary>
    /// When the owner is another progress window, the new window is placed directly below it and
    /// owned by the main window instead.
    /// </summary>
    public static IProgressWindow create_new(object ownerwnd, ILongActionHandler longActionHandler, string action_title, bool is_finite, bool can_cancel, bool keep_progress_window_alive = false)
    {
        LORRAVIAProgressWindow wnd = new LORRAVIAProgressWindow();
        LORRAVIAProgressWindow ownerprogrwnd = ownerwnd as LORRAVIAProgressWindow;
        if (ownerprogrwnd != null)
        {
            wnd.Left = ownerprogrwnd.Left;
            wnd.Top = ownerprogrwnd.Top + ownerprogrwnd.Height;
            ownerwnd = Application.Current.MainWindow;
            wnd.WindowStartupLocation = WindowStartupLocation.Manual;
        }

        wnd.Owner = ownerwnd as Window;

        wnd.Title = action_title;
        wnd.ProgressMessage = is_finite ? action_title : "Please Wait...";

        wnd.bCancel.IsEnabled = can_cancel;
        if (!can_cancel)
            wnd.bCancel.Visibility = Visibility.Collapsed;

        // Finite actions get a value-based bar, others a marquee; the cast lets both branches of
        // the conditional share one type.
        wnd.pbar.StyleSettings = is_finite ? (BaseEditStyleSettings)new ProgressBarStyleSettings() : new ProgressBarMarqueeStyleSettings();
        if (is_finite) wnd.pbar.Value = 1;
        wnd.bw.LongActionHandler = longActionHandler;
        wnd.bw.WorkerReportsProgress = true;
        // Cancellation support follows can_cancel, matching the cancel button's state set above.
        wnd.bw.WorkerSupportsCancellation = can_cancel;
        wnd.keep_progress_window_alive = keep_progress_window_alive;

        return wnd;
    }
    public string displayFormatString { get; set; } = "{0:#}%";
    public static readonly DependencyProperty ProgressMessageProperty = DependencyProperty.Register
        ("ProgressMessage", typeof(string), typeof(LORRAVIAProgressWindow));
    public string ProgressMessage
    {
        get { return (string)GetValue(ProgressMessageProperty); }
        set { SetValue(ProgressMessageProperty, value); }
    }

    #region IProgressWindow Members

    /// <summary>
    /// The flag is cleared before RunWorkerAsync, so repeated calls start the worker only once
    /// until the flag is set again. If action_args is set, it is passed as the worker argument.
    /// </summary>
    public void run_next_action()
    {
        if (need_to_start_action)
        {
            need_to_start_action = false;
            if (action_args != null) bw.RunWorkerAsync(action_args);
            else bw.RunWorkerAsync();
        }
    }

    #endregion

    #region Events

    event CancelEventHandler IProgressWindow.Closing
    {
        add { base.Closing += value; }
        remove { base.Closing -= value; }
    }

    #endregion

    #region override events

    protected override void OnActivated(EventArgs e)
    {
        base.OnActivated(e);
        // OnActivated fires each time the window regains focus, which is why run_next_action
        // guards with need_to_start_action.
        run_next_action();
    }

    #endregion
    #region Background worker

    void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
    {
        // Reports whose UserState is neither null nor a string are ignored entirely. A null state
        // updates only the bar; a string also replaces the message.
        if (e.UserState == null || e.UserState is string)
        {
            if (e.UserState != null)
            {
                string userstate = e.UserState as string;
                if (userstate != null)
                {
                    ProgressMessage = userstate;
                }
            }
            pbar.Value = e.ProgressPercentage;
        }
    }

    void bw_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        LORRAVIABackgroundWorker worker = sender as LORRAVIABackgroundWorker;
        if (worker != null)
        {
            // The worker's own completion hook runs before the window decides whether to chain or
            // close.
            worker?.CustomRunWorkerCompleted(e);
            // Example: with total_count 4, the first chained worker makes progress_count 1,
            // reporting (int)(1.0*1/4*100) = 25 with "Validating entity 1".
            if (keep_progress_window_alive && next_worker != null && next_worker.Count > 0)
            {
                bw = next_worker.Dequeue();
                // The constructor wired only the first worker, so each dequeued worker needs its
                // handlers attached here.
                bw.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
                bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bw_RunWorkerCompleted);
                this.progress_count++;
                bw.ReportProgress((int)(1.0 * progress_count / total_count * 100), string.Format("Validating entity {0}", progress_count));
                need_to_start_action = true;
                run_next_action();
                return;
            }
        }
        // is_manual_close is raised only around Close, so OnClosing lets this close through and
        // then blocks user closes again.
        is_manual_close = true;
        Close();
        is_manual_close = false;
    }

    public void AddToWorkerQueue(LORRAVIABackgroundWorker worker)
    {
        if (next_worker == null) next_worker = new Queue<LORRAVIABackgroundWorker>();
        next_worker.Enqueue(worker);
    }

    public const int PROGRESS_TEXT_MAXIMUM_NUM_CHARACTERS = 80;

    bool need_to_start_action;
    bool is_manual_close;
    public bool keep_progress_window_alive;
    int progress_count;
    public int total_count;
    public Queue<LORRAVIABackgroundWorker> next_worker;

    private void bCancel_Click(object sender, RoutedEventArgs e)
    {
        AskAndCancelProgress();
    }

    /// <summary>
    /// A close the window did not start itself is always cancelled. If cancelling is still enabled,
    /// the user is asked whether to cancel the work instead.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
    {
        if (is_manual_close)
        {
            base.OnClosing(e);
        }
        else
        {
            if (bCancel.IsEnabled)
            {
                AskAndCancelProgress();
            }
            e.Cancel = true;
        }
    }

    private void AskAndCancelProgress()
    {
        if (
            MessageBoxResult.Yes ==
            MessageBox.Show("Cancel current operation?", AppDomain.CurrentDomain.FriendlyName,
                            MessageBoxButton.YesNo, MessageBoxImage.Warning))
        {
            // A cancel is only requested while the worker is running.
            if (bw.IsBusy) request_cancel(this);
        }
    }

    public event CancelEventHandler Cancelling;

    static void request_cancel(LORRAVIAProgressWindow wnd)
    {
        if (wnd == null) return;

        // Disabling the button stops further cancel prompts, since OnClosing checks
        // bCancel.IsEnabled.
        wnd.Title += " - Cancelling...";
        wnd.bCancel.IsEnabled = false;
        wnd.bw.CancelAsync();
        // Cancelling subscribers get a fresh CancelEventArgs whose Cancel value is not read
        // afterwards.
        if (wnd.Cancelling != null) wnd.Cancelling(wnd, new CancelEventArgs());
    }

    #region IProgressWindow Members

    public IBackgroundWorker bw { get; set; }

    public object action_args { get; set; }

    bool IProgressWindow.Topmost
    {
        get { return base.Topmost; }
        set { base.Topmost = value; }
    }

    bool? IProgressWindow.ShowDialog()
    {
        return base.ShowDialog();
    }

    void IProgressWindow.Show()
    {
        base.Show();
    }

    #endregion

    #endregion

    #region IProgressWindow Members


    public Window PreviousActiveWindow { get; set; }
    #endregion
}
