/*
 * Template selector for FormattingRule items: Background rules get BackgroundTemplate, Font rules
 * get FontTemplate, and any other rule type, any item that is not a rule, or null gets no
 * template.
 */
using LORRAVIA.CommonCode;
using System.Windows;
using System.Windows.Controls;

namespace LORRAVIA.CommonCode_WPF
{
    public class FormatConditionSelector : DataTemplateSelector
    {
        public DataTemplate BackgroundTemplate { get; set; }
        public DataTemplate FontTemplate { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (!(item is FormattingRule rule))
                return null;
            switch (rule.Type)
            {
                case FormattingType.Background:
                    return BackgroundTemplate;
                case FormattingType.Font:
                    return FontTemplate;
                default:
                    return null;
            }
        }
    }
}
