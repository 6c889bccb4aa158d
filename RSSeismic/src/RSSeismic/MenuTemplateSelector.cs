/*
 * Chooses a menu item's data template by the simple name of the item's runtime type, so any class
 * with a matching name matches, whatever its namespace. A template set on the selector wins.
 * Otherwise the container's resources are searched by a fixed key. Null and unmatched items go to
 * the base selector.
 */
using System.Windows;
using System.Windows.Controls;

namespace RSSeismic
{
    public class MenuTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CommandTemplate { get; set; }
        public DataTemplate CheckedTemplate { get; set; }
        public DataTemplate SeparatorTemplate { get; set; }
        public DataTemplate SubMenuTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
                return base.SelectTemplate(item, container);

            FrameworkElement element = container as FrameworkElement;

            if (item.GetType().Name == "MenuCommandAction")
                return CommandTemplate ?? element?.FindResource("MenuCommandActionTemplate") as DataTemplate;
            if (item.GetType().Name == "MenuCommandCheckedAction")
                return CheckedTemplate ?? element?.FindResource("MenuCheckActionTemplate") as DataTemplate;
            if (item.GetType().Name == "MenuSeparatorAction")
                return SeparatorTemplate ?? element?.FindResource("MenuSeparatorActionTemplate") as DataTemplate;
            if (item.GetType().Name == "MenuSubItemAction")
                return SubMenuTemplate ?? element?.FindResource("MenuSubItemActionTemplate") as DataTemplate;

            return base.SelectTemplate(item, container);
        }
    }
}
