/*
 * Describes a progress window that runs work through an IBackgroundWorker. It raises cancellable
 * Closing and Cancelling events, carries an arbitrary action_args object, and can be shown as a
 * modal dialog or modelessly.
 */
using LORRAVIA.CommonCode;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace LORRAVIA.CommonCode_WPF {
    public interface IProgressWindow {
        event CancelEventHandler Closing;
        event CancelEventHandler Cancelling;
        IBackgroundWorker bw {
            get;
        }
        public object action_args { get; set; }
        bool? ShowDialog();
        void Show();
        bool Topmost {
            get; set;
        }
        Window PreviousActiveWindow {
            get; set;
        }
    }
}
