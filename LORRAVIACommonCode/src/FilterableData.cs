/*
 * Immutable pairing of a display caption with the field name it refers to.
 */
using System.Diagnostics.CodeAnalysis;

namespace LORRAVIA.CommonCode;

public class FilterableData : IFilterableData
{
    public FilterableData(string caption, string fieldName)
    {
        Caption = caption;
        FieldName = fieldName;
    }

    public string Caption { get; }
    public string FieldName { get; }
}
