/*
 * Holds a current operation and an idle flag, changed through SetOperation and SetIdleState.
 */
namespace LORRAVIA.CommonCode
{
    public interface IOperationManager
    {
        bool isIdleState { get; }
        IOperation currentOperation { get; }
        void SetOperation(IOperation op);
        void SetIdleState();
    }
}
