/*
 * Pairs a named filter string with a retriever that turns strings into filters and lists the known
 * ones.
 */
namespace LORRAVIA.CommonCode
{
    public interface IDataFilter
    {
        string Name { get; set; }
        string FilterString { get; set; }
    }

    public interface IDataFilterRetriever
    {
        IDataFilter GetFilterFromString(string str);
        IReadOnlyList<IDataFilter> filters { get; }
    }
}
