/*
 * Chooses the data template for a document pane from the type of the content view model that its
 * IDocumentViewModel holds, then looks the template up by resource key from the container element.
 * Items that are not document view models, content of an unlisted type, and containers that are
 * not FrameworkElements all fall through to the base selector.
 */
using DevExpress.Mvvm;
using DevExpress.Xpf.Charts;
using DevExpress.Xpf.Printing;
using DeepSoilProject;
using DeepSoilProject.ViewModels;
using LORRAVIA.CommonCode;
using System.Windows;
using System.Windows.Controls;

namespace RSSeismic
{
    public class DocViewTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Facilitates selecting a pane template for parent view models
        /// </summary>
        /// <param name="item"></param>
        /// <param name="container"></param>
        /// <returns></returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // FindResource searches up the element tree and then the application resources, and
            // throws if the key is absent, so every key named here must exist in the XAML
            // resources.
            if (container is FrameworkElement element && item != null)
            {
                if (item is IDocumentViewModel parent)
                {
                    // The checks run in order and the first matching type wins, so if one of these
                    // view model types derives from another listed later, it must stay above that
                    // type.
                    if (parent.ContentViewModel is MotionViewVM)
                        return element.FindResource("MotionViewTemplate") as DataTemplate;
                    else if (parent.ContentViewModel is DeepSoilChartViewModel)
                        return element.FindResource("ChartViewTemplate") as DataTemplate;
                    else if (parent.ContentViewModel is ResultsViewVM)
                        return element.FindResource("ResultsViewTemplate") as DataTemplate;
                    else if (parent.ContentViewModel is RealizedProfilesViewVM)
                        return element.FindResource("RealizedProfilesViewTemplate") as DataTemplate;
                    else if (parent.ContentViewModel is MeanProfileViewVM)
                        return element.FindResource("MeanProfileViewTemplate") as DataTemplate;
                    else if (parent.ContentViewModel is ProfilesViewVM)
                        return element.FindResource("ProfileViewTemplate") as DataTemplate;
                    else if (parent.ContentViewModel is PropertiesViewVM)
                        return element.FindResource("PropertiesViewTemplate") as DataTemplate;
                    else if (parent.ContentViewModel is ComputeViewVM)
                        return element.FindResource("ComputeViewTemplate") as DataTemplate;
                    else if (parent.ContentViewModel is ProjectSettingsViewVM)
                        return element.FindResource("ProjectSettingsViewTemplate") as DataTemplate;
                    else if (parent.ContentViewModel is DampingDefinitionViewVM)
                        return element.FindResource("DampingDefinitionViewTemplate") as DataTemplate;
                }
            }
            // Reached for any content type not listed above, including a null ContentViewModel.
            return base.SelectTemplate(item, container);
        }
    }
}
