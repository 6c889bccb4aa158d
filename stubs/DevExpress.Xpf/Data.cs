// Stands in for DevExpress.Data and DevExpress.Export of the DevExpress WPF controls: the sort, summary and
// paste modes the grid takes, and a filter criterion kept as its text.
namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending, Descending }

    public enum SummaryItemType { Sum, Min, Max, Count, Average, Custom, None }
}

namespace DevExpress.Data.Filtering
{
    public class CriteriaOperator
    {
        private CriteriaOperator(string text) => Text = text;

        public string Text { get; }

        public static CriteriaOperator Parse(string text) => new(text);

        public override string ToString() => Text;
    }
}

namespace DevExpress.Data.Async.Helpers
{
    /// <summary>
    /// A row handed from the thread that loaded it, holding the original row object.
    /// </summary>
    public class ReadonlyThreadSafeProxyForObjectFromAnotherThread
    {
        public ReadonlyThreadSafeProxyForObjectFromAnotherThread(object originalRow) => OriginalRow = originalRow;

        public object OriginalRow { get; }
    }
}

namespace DevExpress.Export
{
    public enum PasteMode { Default, Update, Append }
}
