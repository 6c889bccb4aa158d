/*
 * Exposes the description of the operation manager's current operation and raises a change
 * notification for it each time an ActiveOperationChangedMessage arrives, so listeners re-read it.
 * A missing manager or current operation yields a null description.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using LORRAVIA.CommonCode;

namespace DeepSoilProject.ViewModels {
    public class OperationInfoVM : ObservableObject, IRegisterMessages {

        public OperationInfoVM(IOperationManager operationManager, IMessenger messenger) {
            this.messenger = messenger;
            this.operationManager = operationManager;
            RegisterMessages(messenger);
        }

        public string operationDescription => operationManager?.currentOperation?.operationDescription;

        public IMessenger messenger { get; set; }

        private IOperationManager operationManager { get; set; }

        public void RegisterMessages(IMessenger m) {
            if (m != null) {
                // A null messenger skips registration, so the description is then never
                // re-announced.
                m.Register<ActiveOperationChangedMessage>(this, (r, a) => ReceiveActiveOperationChangedMessage(a));
            }
        }

        private void ReceiveActiveOperationChangedMessage(ActiveOperationChangedMessage m) {
            OnPropertyChanged(nameof(operationDescription));
        }

    }

}
