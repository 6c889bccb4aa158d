/*
 * Exposes a dialog's okay and cancel actions as read-only IRelayCommand properties.
 */
using CommunityToolkit.Mvvm.Input;

namespace LORRAVIA.CommonCode
{
    public interface IOkCancelDialogViewModel
    {
        IRelayCommand OkayCommand { get; }

        IRelayCommand CancelCommand { get; }
    }
}
