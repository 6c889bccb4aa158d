/*
 * Backs an OK/cancel dialog that holds start and end times as editable text through generated
 * observable properties.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using LORRAVIA.CommonCode;

namespace DeepSoilProject.ViewModels
{
    public partial class TimeRangeDialogVM : DialogViewModelBase, IOkCancelDialogViewModel
    {
        public override string DefaultTitle => "Specify Time Range";

        [ObservableProperty]
        private string startTime = string.Empty;

        [ObservableProperty]
        private string endTime = string.Empty;

        public TimeRangeDialogVM(string initialStartTime, string initialEndTime)
        {
            // A null initial value becomes an empty string, so neither property is null after
            // construction.
            StartTime = initialStartTime ?? string.Empty;
            EndTime = initialEndTime ?? string.Empty;
        }
    }
}
