/*
 * Gives an operation only one member, a read-only text description.
 */
namespace LORRAVIA.CommonCode
{
    public interface IOperation
    {
        string operationDescription { get; }
    }
}
