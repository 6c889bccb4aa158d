/*
 * Makes a click on a grid's indicator column header select every row. The behavior hooks the
 * header's Click event while it is attached and unhooks it when detaching. On a click it finds the
 * active view's GridControl and runs the shared select-all routine, which the points grid view
 * also calls directly.
 */
using DevExpress.Mvvm.UI.Interactivity;
using DevExpress.Xpf.Grid;
using System.Collections;
using System.Linq;
namespace RSSeismic.View
{
    public class IndicatorColumnHeaderBehavior : Behavior<IndicatorColumnHeader>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Click += AssociatedObject_Click;
        }
        protected override void OnDetaching()
        {
            AssociatedObject.Click -= AssociatedObject_Click;
            base.OnDetaching();
        }
        private void AssociatedObject_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            DataViewBase activeView = DataControlBase.GetActiveView(AssociatedObject);
            if (activeView == null) return;
            // Select all.
            GridControl grid = activeView.DataControl as GridControl;
            if (grid != null)
            {
                SelectAllGridControl(grid);
            }
        }
        public static void SelectAllGridControl(GridControl gc)
        {
            // Any earlier selection is cleared before SelectAll. Only when the items source is a
            // non-empty IList do the first item and first column become current.
            gc.SelectedItems.Clear();
            gc.SelectAll();
            IList list = gc.ItemsSource as IList;
            if (list != null && list.Count > 0)
            {
                gc.CurrentItem = list[0];
                if (gc.Columns.Any())
                {
                    gc.CurrentColumn = gc.Columns.FirstOrDefault();
                }
            }
        }
    }
}
