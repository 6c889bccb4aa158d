/*
 * Named operation; OperationManager compares against the shared Idle instance by reference to
 * detect the idle state.
 */
using CommunityToolkit.Mvvm.Messaging;

namespace LORRAVIA.CommonCode
{
    public class Operation : IOperation
    {
        public string operationDescription { get; } = string.Empty;

        public Operation(string description)
        {
            operationDescription = description;
        }

        public static readonly Operation Idle = new Operation("Idle");
    }
}
