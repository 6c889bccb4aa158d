/*
 * Chooses a popup menu template by item model type: separators, file items, popup-no-command file
 * items and file-check items each get their own template, and any other RibbonItemModel gets
 * ItemTemplate. Checks run in order and the first matching type wins; null items or items that are
 * not a RibbonItemModel get no template.
 */
using LORRAVIA.CommonCode.Ribbons;
using System.Windows;
using System.Windows.Controls;

namespace LORRAVIA.CommonCode_WPF
{
    public class RibbonMenuPopupSelector : DataTemplateSelector
    {
        public DataTemplate ItemTemplate { get; set; }
        public DataTemplate SeparatorTemplate { get; set; }
        public DataTemplate RecentFileTemplate { get; set; }
        public DataTemplate PopupNoCommandTemplate { get; set; }
        public DataTemplate FileCheckItemTemplate { get; set; }
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null && item is RibbonItemModel)
            {
                if (item is RibbonSeparatorItemModel)
                    return SeparatorTemplate;
                else if (item is RibbonFileItemModel)
                    return RecentFileTemplate;
                else if (item is RibbonPopupNoCommandFileItemModel)
                    return PopupNoCommandTemplate;
                else if (item is RibbonFileCheckItemModel)
                    return FileCheckItemTemplate;
                else
                    return ItemTemplate;
            }
            return null;
        }
    }
}
