/*
 * Resizable 400 by 500 dialog wrapping a coordinate grid built from the given columns and rows; it
 * passes CSV import and export to that grid.
 */
using System.Collections;
using CommunityToolkit.Mvvm.Input;

namespace LORRAVIA.CommonCode; 

public partial class EditCoordinatesDialogVM: DialogViewModelBase, IResizableDialogViewModel {
    public bool isResizable => true;
    public double DialogWidth => 400;
    public double DialogHeight => 500;

    public EditCoordinatesDialogVM(IList<ColumnHeader> columns, IList<IList> rows) {
        GridVM = new CoordinateDataGridVM(columns, rows);
        // The base constructor has already added the help item, so this makes it visible.
        showHelpButton = true;
    }

    public override string DefaultTitle => "Edit Coordinates";

    public CoordinateDataGridVM GridVM { get; }

    [RelayCommand]
    public void ImportCSV() { 
        GridVM.ImportCSV();
    }

    [RelayCommand]
    public void ExportCSV() {
        GridVM.ExportCSV();
    }
}
