/*
 * Code-behind for the soil layer table. The SoilTableViewUCVM drives grid actions (copy, paste,
 * select all and refresh) through events, and the grid reports its state back to view models.
 * Event subscriptions follow the DataContext, so only the current view model can trigger the grid.
 * When a cell editor opens, the row being edited becomes SelectedSoilLayer, and three columns
 * commit their edits immediately.
 */
using System.Windows;
using System.Windows.Controls;
using DeepSoil.ViewModels;
using DeepSoilProject.ViewModels;
using DevExpress.Xpf.Grid;
using RSSeismic.View;

namespace RSSeismic
{
    /// <summary>
    /// Interaction logic for SoilTableViewUC.xaml
    /// </summary>
    public partial class SoilTableViewUC : UserControl
    {
        public SoilTableViewUC()
        {
            InitializeComponent();

            DataContextChanged += SoilTableViewUC_DataContextChanged;
        }

        private void SoilTableViewUC_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Handlers are detached from the old view model and attached to each new one.
            if (e.OldValue is SoilTableViewUCVM oldViewModel)
            {
                oldViewModel.OnCopy -= OnCopy;
                oldViewModel.OnPaste -= OnPaste;
                oldViewModel.OnSelectAll -= OnSelectAll;
                oldViewModel.ManualRefresh -= OnManualRefresh;
            }

            if (e.NewValue is SoilTableViewUCVM viewModel)
            {
                viewModel.OnCopy += OnCopy;
                viewModel.OnPaste += OnPaste;
                viewModel.OnSelectAll += OnSelectAll;
                viewModel.ManualRefresh += OnManualRefresh;
            }
        }

        private void OnCopy()
        {
            gridControl.CopyToClipboard();
        }

        private void OnPaste()
        {
            gridTableView.OnPaste();
        }

        private void OnSelectAll()
        {
            IndicatorColumnHeaderBehavior.SelectAllGridControl(gridControl);
        }

        private void PointsGrid_SelectionChanged(object sender, GridSelectionChangedEventArgs e)
        {
            // Runs only when the DataContext is a DiscretePointsUCVM. That view model works out
            // the selected range from the grid's selected items.
            if (DataContext is DiscretePointsUCVM dataContext)
                dataContext.DetermineSelectedRange(gridControl.SelectedItems);
        }

        private void TableView_CellValueChanging(object sender, CellValueChangedEventArgs e)
        {
            // For these three columns the editor value is posted as soon as it changes, not when
            // the cell loses focus, so the bound row sees the new value at once.
            if (e.Column.FieldName == "soilModel" ||
                e.Column.FieldName == "reductionFactorFormulation" ||
                e.Column.FieldName == "pwpModel")
            {
                (sender as TableView)?.PostEditor();
            }
        }

        private void TableView_ShowingEditor(object sender, ShowingEditorEventArgs e)
        {
            // Sets SelectedSoilLayer before the editor opens, so the view model knows which layer
            // is being edited.
            if (e.Row is SoilLayerVM selectedLayer && DataContext is SoilTableViewUCVM vm)
            {
                vm.SelectedSoilLayer = selectedLayer;
            }
        }

        private void OnManualRefresh()
        {
            // Invoked through the view model's ManualRefresh event to make the grid reload its
            // rows from the bound data.
            gridControl.RefreshData();
        }
    }
}
