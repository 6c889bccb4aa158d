/*
 * Wraps a list of options in an observable collection and exposes the options as plain objects for
 * IFilterOptions. When multiple selection is on, SelectedItems starts as an empty object list
 * sized to the option count; otherwise it stays null until set.
 */
using DeepSoilProject.ViewModels;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace DeepSoilProject
{
    public class FilterOptionsList<T> : IFilterOptions
    {
        public ObservableCollection<T> Items { get; set; }
        public IEnumerable<object> GetItems()
        {
            return Items.Cast<object>();
        }

        public object SelectedItems { get;  set; }

        public bool MultipleSelections { get; set; }

        public FilterOptionsList(List<T> items, bool mutipleSelections)
        {
            this.Items = new ObservableCollection<T>(items);
            this.MultipleSelections = mutipleSelections;
            if(MultipleSelections)
            {
                this.SelectedItems = new List<object>(items.Count);
            }
        }

    }
}
