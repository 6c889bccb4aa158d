/*
 * Lets a type hold an IDataFilter that callers can read and replace.
 */
namespace LORRAVIA.CommonCode
{
    public interface IAppliesFilters
    {
        IDataFilter AppliedFilter { get; set; }
    }
}
