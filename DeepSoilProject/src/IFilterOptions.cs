/*
 * Supplies filter items, the selected items, and whether several may be selected.
 */
using System.Collections.Generic;

namespace DeepSoilProject
{
    public interface IFilterOptions
    {
        IEnumerable<object> GetItems();
        object SelectedItems { get; set; }
        bool MultipleSelections { get; }
    }
}
