/*
 * Holds the horizontal motion pairs that a select dialog shows, along with the pair currently
 * picked, which starts as the pair passed in. Both are observable properties, so the view can bind
 * the list and track the selection.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using LORRAVIA.CommonCode;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DeepSoilProject.ViewModels;

public partial class SelectMotionPairsUCVM : DialogViewModelBase, IOkCancelDialogViewModel
{
    [ObservableProperty]
    private ObservableCollection<HorizontalMotionPairVM> motions;

    [ObservableProperty]
    private HorizontalMotionPairVM selectedMotion;

    public SelectMotionPairsUCVM(IList<HorizontalMotionPairVM> motionList, HorizontalMotionPairVM motionToSelect)
    {
        // The collection is a copy of the list passed in, so adding or removing items here leaves
        // the caller's list unchanged.
        motions = new ObservableCollection<HorizontalMotionPairVM>(motionList);
        SelectedMotion = motionToSelect;
    }
    public override string DefaultTitle => "Select Motion Pair";
}
