/*
 * OK/Cancel dialog view model titled "Append Rows" that holds an observable row count starting at
 * 1.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace LORRAVIA.CommonCode
{
    public partial class RowsToAppendUCVM : DialogViewModelBase, IOkCancelDialogViewModel
    {
        public override string DefaultTitle => "Append Rows";

        [ObservableProperty]
        private int numberOfRows = 1;

        public RowsToAppendUCVM()
        {
        }
    }
}
