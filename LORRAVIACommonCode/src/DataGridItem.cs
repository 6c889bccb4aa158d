/*
 * Wraps one property as a labelled, grouped grid entry whose value is read and written only
 * through the getter and setter delegates given at construction.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace LORRAVIA.CommonCode;

public class DataGridItem
{
    public string GroupHeader { get; set; } = string.Empty;

    public DataGridItem(string label, ObservableObject data, string propertyName, string groupHeader, Action<object> setValue, Func<object> getValue) 
    {
        Label = label;
        DataVM = data;
        GroupHeader = groupHeader;
        this.propertyName = propertyName;
        this.setValue = setValue;
        this.getValue = getValue;
    }

    public string Label { get; set; }
    public ObservableObject DataVM { get; }
    public string propertyName { get; }
    public Action<object> setValue { get; }
    public Func<object> getValue { get; }

    /// <summary>
    /// Each get calls getValue anew, so nothing is cached here and the entry reflects whatever the
    /// delegate returns.
    /// </summary>
    public object Value
    {
        get => getValue();
        set => setValue(value);
    }
}
