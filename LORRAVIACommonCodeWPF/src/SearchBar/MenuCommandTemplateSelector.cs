/*
 * Picks a menu DataTemplate for a searchable UI command by its model type. It returns null for
 * anything else, leaving WPF's default presentation.
 */
using System.Windows;
using System.Windows.Controls;
using LORRAVIA.CommonCode;
using LORRAVIA.CommonCode.Ribbons;

namespace LORRAVIA.CommonCode_WPF.SearchBar
{
    public class MenuCommandTemplateSelector : DataTemplateSelector
    {
        public DataTemplate GroupedSubItemTemplate { get; set; }
        public DataTemplate SubItemTemplate { get; set; }
        public DataTemplate CheckItemTemplate { get; set; }
        public DataTemplate ItemTemplate { get; set; }
        public DataTemplate SeparatorTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null || !(item is ISearchableUICommand)) return null;

            // The first matching type wins, in this order: dropdown, check item, separator. Any
            // other ISearchableUICommand gets ItemTemplate.
            if (item is RibbonDropdownItemModel)
            {
                return SubItemTemplate;
            }

            if (item is RibbonCheckItemModel)
            {
                return CheckItemTemplate;
            }

            if (item is ISeperatorModel)
            {
                return SeparatorTemplate;
            }

            return ItemTemplate;
        }
    }
}
