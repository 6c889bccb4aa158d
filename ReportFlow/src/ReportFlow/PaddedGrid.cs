using System.Windows;
using System.Windows.Controls;

namespace ReportFlow
{
    /// <summary>
    /// A grid that spaces its cells apart by giving each child added to it a margin of Padding.
    /// </summary>
    public class PaddedGrid : Grid
    {
        public Thickness Padding { get; set; } = new Thickness(3);

        protected override void OnVisualChildrenChanged(DependencyObject visualAdded, DependencyObject visualRemoved)
        {
            base.OnVisualChildrenChanged(visualAdded, visualRemoved);
            if (visualAdded is FrameworkElement child)
                child.Margin = Padding;
        }
    }
}
