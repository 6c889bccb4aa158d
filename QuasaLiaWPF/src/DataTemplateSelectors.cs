/*
 * Two WPF template selectors pick a template for a display-property item by looking up a named
 * resource from the container element. One serves the header column and one serves the button
 * column. Each selector tests the item's type in a fixed order and returns the first match. So if
 * one tested type derives from another, the derived type's test must come first. Items that are
 * not display properties, and containers that are not framework elements, go to the base selector.
 */
using System.Windows;
using System.Windows.Controls;

namespace QuasaLia;

public class GeneratingPropertyHeaderTemplateSelector : DataTemplateSelector
{
    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        if (container is FrameworkElement element && item != null && item is DataGridDisplayProperty)
        {
            if (item is DataGridWarningHeaderDisplayProperty)
                return element.FindResource("warningHeaderTemplate") as DataTemplate;
            if(item is DataGridCheckboxGroupHeaderDisplayProperty)
                return element.FindResource("checkboxGroupHeaderTemplate") as DataTemplate;
            if (item is DataGridSelfDeleteDisplayProperty)
                return element.FindResource("deletableSectionHeaderTemplate") as DataTemplate;
            if (item is DataGridHeaderDisplayProperty)
                return element.FindResource("sectionHeaderTemplate") as DataTemplate;
            if (item is DataGridShowHideDisplayProperty)
                return element.FindResource("sectionHeaderShowHideTemplate") as DataTemplate;
            // Any other display property gets the plain header template. FindResource throws if
            // the key is not in scope, while `as` yields null when the resource found is not a
            // DataTemplate.
            return element.FindResource("propertyHeaderTemplate") as DataTemplate;
        }
        return base.SelectTemplate(item, container);
    }
}
public class GeneratingButtonTemplateSelector : DataTemplateSelector
{
    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        if (container is FrameworkElement element && item != null && item is DataGridDisplayProperty)
        {
            // Button items are tested first, so an item that also matches a later type here still
            // gets buttonTemplate.
            if (item is IButtonProperty)
                return element.FindResource("buttonTemplate") as DataTemplate;
            if(item is DataGridLinkDisplayProperty)
                return element.FindResource("linkButtonPropertyTemplate") as DataTemplate;
            if (item is DataGridWarningHeaderDisplayProperty)
                return element.FindResource("warningHeaderPropertyTemplate") as DataTemplate;
            if (item is DataGridSelfDeleteDisplayProperty)
                return element.FindResource("selfDeleteButtonPropertyTemplate") as DataTemplate;
            if(item is DataGridCheckboxGroupHeaderDisplayProperty or DataGridHeaderDisplayProperty or DataGridShowHideDisplayProperty)
                return element.FindResource("headerPropertyTemplate") as DataTemplate;
            // Display properties that match no case above get nullTemplate rather than falling to
            // the base selector.
            return element.FindResource("nullTemplate") as DataTemplate;
        }
        return base.SelectTemplate(item, container);
    }
}
