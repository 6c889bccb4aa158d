/*
 * Holds the motions that a select dialog shows, along with the motion currently picked, which
 * starts as the motion passed in. Both are observable properties for binding the list and the
 * selection.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using LORRAVIA.CommonCode;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DeepSoilProject.ViewModels;

public partial class SelectMotionsUCVM : DialogViewModelBase, IOkCancelDialogViewModel
{
    [ObservableProperty]
    private ObservableCollection<IMotion> motions;

    [ObservableProperty]
    private IMotion selectedMotion;

    public SelectMotionsUCVM(IList<IMotion> motionList, IMotion motionToSelect)
    {
        // The collection is a copy of the list passed in, so changes to the collection do not
        // reach the caller's list.
        motions = new ObservableCollection<IMotion>(motionList);
        SelectedMotion = motionToSelect;
    }
    public override string DefaultTitle => "Select Motion";
}
