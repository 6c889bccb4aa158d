/*
 * Messenger payload that OperationManager sends carrying the newly set current operation.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace LORRAVIA.CommonCode
{
    public class ActiveOperationChangedMessage : ValueChangedMessage<IOperation>
    {
        public ActiveOperationChangedMessage(IOperation value) : base(value)
        {
        }
    }
}
