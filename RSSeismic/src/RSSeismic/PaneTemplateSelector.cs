using DevExpress.Xpf.Docking;
using LORRAVIA.CommonCode;
using System.Windows;
using System.Windows.Controls;

namespace RSSeismic
{
    public class PaneTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Facilitates selecting a pane template for view models that are not
        /// derived from <see cref="LORRAVIA.CommonCode.IDocumentViewModel" />
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Only filter panes get a template of their own; everything else uses the default
            // selection.
            if (container is FrameworkElement element && item != null)
            {
                if (item is IPaneViewViewModel parent)
                {
                    if (parent.ContentViewModel is ActiveFilterUCVM)
                        return element.FindResource("FilterPaneTemplate") as DataTemplate;
                }
            }
            return base.SelectTemplate(item, container);
        }
    }
}
