/*
 * Extends the menu template selector for search results, giving group headers, separators and
 * ribbon items their own templates. Everything else goes to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using LORRAVIA.CommonCode;
using LORRAVIA.CommonCode.Ribbons;
using LORRAVIA.CommonCode.SearchBar;

namespace LORRAVIA.CommonCode_WPF.SearchBar
{
    /// <summary>
    /// Template selector for search bar
    /// </summary>
    public class SearchBarObjectTemplateSelector : MenuCommandTemplateSelector
    {
        public DataTemplate GroupTemplate { get; set; }
        public DataTemplate RibbonItemTemplate { get; set; }

        // Override SelectTemplate to choose different DataTemplates based on the object's type
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // These checks run before the base class's ISearchableUICommand filter. Group headers,
            // separators and ribbon items therefore get templates even if they don't implement
            // that interface.
            if (item == null) return null;

            if (item is SearchGroupHeaderMenuItemModel rdim)
            {
                return GroupTemplate;
            }

            if(item is ISeperatorModel sep)
            {
                return SeparatorTemplate;
            }

            // Comes before the base checks. A dropdown or check item model that implements
            // IRibbonItemModel would get RibbonItemTemplate here.
            if(item is IRibbonItemModel iRibbonItemModel)
            {
                return RibbonItemTemplate;
            }

            return base.SelectTemplate(item, container);
        }
    }
}
