/*
 * Lets a view model drive the points grid's copy, paste and select-all. When the DataContext
 * becomes a DiscretePointsUCVM, the control subscribes its handlers to that view model's three
 * events. Each grid selection change is also passed back to the view model so it can work out the
 * selected range.
 */
using DevExpress.Xpf.Grid;
using DeepSoil.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for DiscretePointsUC.xaml
    /// </summary>
    public partial class DiscretePointsUC : UserControl
    {
        public DiscretePointsUC()
        {
            InitializeComponent();
            this.DataContextChanged += DiscretePointsUC_DataContextChanged;
        }
        private void DiscretePointsUC_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            DiscretePointsUCVM vm = e.NewValue as DiscretePointsUCVM;
            if (vm != null)
            {
                vm.OnCopy += OnCopy;
                vm.OnPaste += OnPaste;
                vm.OnSelectAll += OnSelectAll;
            }
        }
        private void OnCopy()
        {
            PointsGrid.CopyToClipboard();
        }
        private void OnPaste()
        {
            this.TableView.OnPaste();
        }
        private void OnSelectAll()
        {
            // Uses the same select-all routine as the indicator header click, so this path also
            // moves the current cell to the first row and column.
            IndicatorColumnHeaderBehavior.SelectAllGridControl(this.PointsGrid);
        }
        private void PointsGrid_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            var vm = this.DataContext as DiscretePointsUCVM;
            if (vm != null)
            {
                vm.DetermineSelectedRange(this.PointsGrid.SelectedItems);
            }
        }
    }
}
