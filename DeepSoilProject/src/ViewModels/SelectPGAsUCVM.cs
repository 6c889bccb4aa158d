/*
 * Holds the PGA items that a select dialog shows, along with the item currently picked, which
 * starts as the item passed in. Unlike the motion select view models, it does not implement
 * IOkCancelDialogViewModel.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using LORRAVIA.CommonCode;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DeepSoilProject.ViewModels;

public partial class SelectPGAsUCVM : DialogViewModelBase
{
    [ObservableProperty]
    private ObservableCollection<PGAVM> motions;

    [ObservableProperty]
    private PGAVM selectedMotion;

    public SelectPGAsUCVM(IList<PGAVM> motionList, PGAVM motionToSelect)
    {
        // The collection is a copy of the list passed in, so changes to the collection do not
        // reach the caller's list.
        motions = new ObservableCollection<PGAVM>(motionList);
        SelectedMotion = motionToSelect;
    }
    public override string DefaultTitle => "Select Peak Ground Acceleration";
}
