/*
 * Data filter holding a settable filter string and name, plus a formatting type fixed at
 * construction.
 */
namespace LORRAVIA.CommonCode;

public class FormattingRule : IDataFilter
{
    public string Name { get; set; } = string.Empty;

    public FormattingRule(string filterString, FormattingType type)
    {
        FilterString = filterString;
        Type = type;
    }

    public virtual string FilterString { get; set; }
    public virtual FormattingType Type { get; }
}
