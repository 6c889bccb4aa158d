/*
 * Holds the motion triplets that a select dialog shows, along with the triplet currently picked,
 * which starts as the triplet passed in. Both are observable properties for binding the list and
 * the selection.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using LORRAVIA.CommonCode;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DeepSoilProject.ViewModels;

public partial class SelectMotionTripletsUCVM : DialogViewModelBase, IOkCancelDialogViewModel
{
    [ObservableProperty]
    private ObservableCollection<MotionTripletVM> motions;

    [ObservableProperty]
    private MotionTripletVM selectedMotion;

    public SelectMotionTripletsUCVM(IList<MotionTripletVM> motionList, MotionTripletVM motionToSelect)
    {
        // The collection is a copy of the list passed in, so changes to the collection do not
        // reach the caller's list.
        motions = new ObservableCollection<MotionTripletVM>(motionList);
        SelectedMotion = motionToSelect;
    }
    public override string DefaultTitle => "Select Motion Triplet";
}
