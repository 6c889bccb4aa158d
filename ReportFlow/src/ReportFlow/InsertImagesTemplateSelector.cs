/*
 * Picks the image cell's button template. A row whose SectionAnnotation has non-empty Data gets
 * the edit template. Rows with empty Data, and cells without an annotation context, get the insert
 * template.
 */
using System.Windows;
using System.Windows.Controls;

namespace ReportFlow
{
    public class InsertImagesTemplateSelector : DataTemplateSelector
    {
        public DataTemplate EditButtonTemplate { get; set; }
        public DataTemplate InsertButtonTempalte { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The cell found as the presenter's parent supplies the row item. If that parent is
            // not a DataGridCell, the insert template is chosen.
            DataGridCell c = ((ContentPresenter)container).Parent as DataGridCell;
            if (c?.DataContext is SectionAnnotation ea)
            {
                if (!string.IsNullOrEmpty(ea.Data))
                    return EditButtonTemplate;
                return InsertButtonTempalte;
            }
            return InsertButtonTempalte;
        }
    }
}
