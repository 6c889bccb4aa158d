/*
 * Hosts a DialogViewModelBase in a themed OK/Cancel window and ties window closing to view model
 * closing in both directions. With validation on, an OK result must pass ValidateParameters before
 * the window closes. The closeWasInvoked flag stops the window's Closing handler and the view
 * model's Closing handler from re-entering each other.
 */
using System.Windows;
using System.Windows.Controls;
using LORRAVIA.CommonCode;

namespace LORRAVIA.CommonCode_WPF
{
    /// <summary>
    /// Interaction logic for OKCancelDialogContainerView.xaml
    /// </summary>
    public partial class OKCancelDialogContainerView : BaseWindow
    {
        /// <summary>
        /// True once a close has started from either side. While it is set, the window Closing
        /// handler skips its viewModel.Close call.
        /// </summary>
        private bool closeWasInvoked;
        public OKCancelDialogContainerView(DialogViewModelBase vm, bool validate = false, Window parentWindow = null)
        {
            if (parentWindow != null)
            {
                this.Owner = parentWindow;
            }
            this.DataContext = vm;
            if (validate)
            {
                vm.Closing += (o, e) =>
                {
                    if (!this.closeWasInvoked)
                    {
                        this.closeWasInvoked = true;
                        // A failed validation after OK keeps the window open and clears the
                        // result. The guard flag is cleared, so a later view model close can
                        // still close the window.
                        if (vm.DialogResult && !this.ValidateParameters())
                        {
                            vm.InvalidateDialogResult();
                            this.closeWasInvoked = false;
                            return;
                        }
                        this.Close();
                    }
                };
            }
            else
            {
                vm.Closing += (o, e) =>
                {
                    if (!this.closeWasInvoked)
                    {
                        this.closeWasInvoked = true;
                        this.Close();
                    }
                };
            }

            InitializeComponent();
          
            // Unlike DialogContainerView, this also requires the view model to report isResizable;
            // otherwise the XAML sizing stays in force.
            if (vm is LORRAVIA.CommonCode.IResizableDialogViewModel resizableViewModel && resizableViewModel.isResizable)
            {
                this.ResizeMode = System.Windows.ResizeMode.CanResizeWithGrip;
                this.SizeToContent = System.Windows.SizeToContent.Manual;
                this.Width = resizableViewModel.DialogWidth;
                this.Height = resizableViewModel.DialogHeight;
            }

            // A close that starts from the window itself is passed on to the view model. The flag
            // is set first, so the view model Closing handler above skips its own Close call if it
            // fires.
            this.Closing += (o, m) =>
            {
                if (!this.closeWasInvoked)
                {
                    if (this.DataContext is DialogViewModelBase viewModel)
                    {
                        this.closeWasInvoked = true;
                        viewModel.Close();
                    }
                }
            };
        }
    }
}
