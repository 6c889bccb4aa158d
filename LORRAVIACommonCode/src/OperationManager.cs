/*
 * Tracks the current operation, starting at Idle, and broadcasts each change through the messenger
 * when one is set. isIdleState compares references, so a separate Operation described as "Idle"
 * does not count as idle. Assigning currentOperation directly sends no message.
 */
using CommunityToolkit.Mvvm.Messaging;

namespace LORRAVIA.CommonCode
{
    public class OperationManager : IOperationManager
    {
        public OperationManager(IMessenger messenger)
        {
            this.messenger = messenger;
            currentOperation = Operation.Idle;
        }

        public bool isIdleState => currentOperation == Operation.Idle;

        public IMessenger messenger { get; set; }

        public IOperation currentOperation { get; set; }

        public void SetOperation(IOperation op)
        {
            currentOperation = op;
            messenger?.Send(new ActiveOperationChangedMessage(op));
        }

        public void SetIdleState()
        {
            currentOperation = Operation.Idle;
            messenger?.Send(new ActiveOperationChangedMessage(Operation.Idle));
        }
    }
}
