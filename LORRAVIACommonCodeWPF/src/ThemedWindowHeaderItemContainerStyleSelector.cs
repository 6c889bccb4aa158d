/*
 * Picks the container style for each themed-window header item by looking up the item's
 * ResourceKey from the container. The base selector decides when the item is not a
 * BaseHeaderItemModel, the container is not a HeaderItemControl, the key is null or the resource
 * is not a Style.
 */
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;
using LORRAVIA.CommonCode;

namespace LORRAVIA.CommonCode_WPF
{
    public class ThemedWindowHeaderItemContainerStyleSelector : StyleSelector
    {
        public override Style? SelectStyle(object? item, DependencyObject container)
        {
            return SelectStyle(item as BaseHeaderItemModel, container as HeaderItemControl) ?? base.SelectStyle(item, container);
        }

        protected Style? SelectStyle(BaseHeaderItemModel? item, HeaderItemControl? container)
        {
            return item?.ResourceKey == null ? null : container?.TryFindResource(item.ResourceKey) as Style;
        }
    }
}
