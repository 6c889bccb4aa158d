/*
 * Picks the contextual template for CategoryContextualModel items and the default template for
 * other CategoryModel items; the contextual check runs first, and any other item, or null, gets no
 * template.
 */
using LORRAVIA.CommonCode.Ribbons;
using System.Windows;
using System.Windows.Controls;

namespace LORRAVIA.CommonCode_WPF
{
    public class RibbonCategorySelector : DataTemplateSelector
    {
        public DataTemplate DefaultTemplate { get; set; }
        public DataTemplate ContextualTemplate { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                if (item is CategoryContextualModel)
                    return ContextualTemplate;
                else if (item is CategoryModel)
                    return DefaultTemplate;
            }
            return null;
        }
    }
}
