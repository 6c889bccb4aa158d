/*
 * Picks the value-editing template for a property-grid row from the item's type, looking each key
 * up from the container element. Tests run top to bottom and the first match wins. So where one
 * tested type derives from another, the more specific test has to come earlier. Several types
 * share one template, and the custom-control case takes its key from the item instead of a fixed
 * name.
 */
using System.Windows;
using System.Windows.Controls;

namespace QuasaLia;

public class GeneratingPropertyTemplateSelector : DataTemplateSelector
{
    public override DataTemplate? SelectTemplate(object item, DependencyObject container)
    {
        if (container is FrameworkElement element && item != null && item is DataGridDisplayProperty)
        {
            // Spin variants are tested before their plain counterparts. If a spin type derives
            // from the plain one, swapping the order would give it the plain template.
            if (item is DataGridDoubleSpinDisplayProperty)
                return element.FindResource("doublePropertySpinTemplate") as DataTemplate;
            if (item is DataGridDoubleDisplayProperty)
                return element.FindResource("doublePropertyTemplate") as DataTemplate;
            if (item is DataGridBoolComboDisplayProperty or DataGridIntComboDisplayProperty or DataGridEnumComboDisplayProperty)
                return element.FindResource("comboPropertyTemplate") as DataTemplate;
            // The PropertyData list combo is tested before the general list combo, for the same
            // ordering reason.
            if (item is DataGridListComboPropertyDataDisplayProperty)
                return element.FindResource("comboListPropertyDataPropertyTemplate") as DataTemplate;
            if(item is DataGridListComboDisplayProperty)
                return element.FindResource("comboListPropertyTemplate") as DataTemplate;
            if (item is DataGridWarningHeaderDisplayProperty)
                return element.FindResource("warningHeaderPropertyTemplate") as DataTemplate;
            // Checkbox-group and plain headers both get headerPropertyTemplate here, while the
            // header selector gives them separate templates.
            if (item is DataGridCheckboxGroupHeaderDisplayProperty)
                return element.FindResource("headerPropertyTemplate") as DataTemplate;
            if (item is DataGridHeaderDisplayProperty)
                return element.FindResource("headerPropertyTemplate") as DataTemplate;
            if (item is DataGridShowHideDisplayProperty)
                return element.FindResource("sectionBlankShowHideTemplate") as DataTemplate;
            if (item is DataGridPreviewListStringDisplayProperty)
                return element.FindResource("stringDisplayOnlyPropertyTemplate") as DataTemplate;
            if (item is DataGridLinkDisplayProperty)
                return element.FindResource("linkPropertyTemplate") as DataTemplate;
            if (item is DataGridFontDisplayProperty)
                return element.FindResource("fontPropertyTemplate") as DataTemplate;
            if (item is DataGridBoolDisplayProperty || item is DataGridBoolWithButtonDisplayProperty)
                return element.FindResource("boolPropertyTemplate") as DataTemplate;
            if (item is DataGridIntSpinDisplayProperty)
                return element.FindResource("intPropertySpinTemplate") as DataTemplate;
            if (item is DataGridIntDisplayProperty)
                return element.FindResource("intPropertyTemplate") as DataTemplate;
            // The read-only string case is tested before the editable string case, so its template
            // wins if the types are related.
            if (item is DataGridReadonlyStringValueProperty)
                return element.FindResource("readonlyStringPropertyTemplate") as DataTemplate;
            if (item is DataGridStringDisplayProperty)
                return element.FindResource("stringPropertyTemplate") as DataTemplate;
            if (item is DataGridColorDisplayProperty)
                return element.FindResource("colorPropertyTemplate") as DataTemplate;
            if (item is DataGridDrawingColorDisplayProperty)
                return element.FindResource("drawingColorPropertyTemplate") as DataTemplate;
            if (item is DataGridPropertyDataDisplayProperty)
                return element.FindResource("propertyDataPropertyTemplate") as DataTemplate;
            // Unlike the other cases, TryFindResource returns null for a missing key instead of
            // throwing. Because the key comes from the item, new custom controls need no change
            // here.
            if (item is DataGridCustomControlProperty ccp)
                return element.TryFindResource(ccp.resourceKey) as DataTemplate;
        }
        // A display property that matches no case also reaches this line, and the base
        // DataTemplateSelector returns null.
        return base.SelectTemplate(item, container);
    }
}
