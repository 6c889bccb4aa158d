/*
 * Wizard page view model that lets the user pick a scaling model and builds the matching scaling
 * approach view model, showing that approach's description and references. Choosing a profile runs
 * the generated change hook, which replaces CurrentScalingApproach. Next is allowed only once an
 * approach exists, and moving forward hands that approach to whatever callback was assigned to
 * UpdateScalingApproach.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DevExpress.Mvvm;
using LORRAVIA.CommonCode;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;


namespace DeepSoilProject.ViewModels
{
    public partial class MotionScalingParametersSelectionVM: ObservableObject, IWizardPageBase, ISupportWizardNextCommand
    {
        [ObservableProperty]
        private bool isUserDefined;

        [ObservableProperty]
        private eScalingModel? selectedScalingProfile;

        [ObservableProperty]
        private IScalingApproach? currentScalingApproach;

        [ObservableProperty]
        private string approachDescription = string.Empty;

        [ObservableProperty]
        private ObservableCollection<KeyValuePair<string, string>> referenceURLs = new();

        public string Description => "Define scaling approach and parameters";

        public string Header => "Scaling approach";

        public bool CanBack => true;

        public bool CanCancel => true;

        public bool CanFinish => false;

        public bool CanNext => CurrentScalingApproach != null;

        public bool ShowBack => true;

        public bool ShowCancel => true;

        public bool ShowFinish => false;

        public bool ShowNext => true;
        public bool CanGoForward => CanNext;

        public object? GoToPage { get; set; }

        //constructor
        public MotionScalingParametersSelectionVM()
        {
           
            ScalingProfiles = new() {eScalingModel.Amplitude};
            // Only Amplitude is offered, so setting the selection here changes it from null and
            // runs the change hook, which creates an AmplitudeScalingApproachVM before the page is
            // shown.
            SelectedScalingProfile = ScalingProfiles.FirstOrDefault();
            
            
        }

        public List<eScalingModel> ScalingProfiles { get; }

        public void OnGoForward(CancelEventArgs e)
        {
            // Forward navigation only passes the current approach on, and nothing happens when no
            // callback is assigned.
            this.UpdateScalingApproach?.Invoke(this.CurrentScalingApproach);
        }

        public Action<IScalingApproach>? UpdateScalingApproach;

        //Make error if you don't have exact name {Name of the property}Changed
        partial void OnSelectedScalingProfileChanged(eScalingModel? oldValue, eScalingModel? newValue)
        {

            // Clearing the selection returns early, so the previous approach, description and
            // references stay in place.
            if (!newValue.HasValue)
                return;

            //initialize the new scaling approach
            this.CurrentScalingApproach = newValue switch
            {

                eScalingModel.Amplitude => new AmplitudeScalingApproachVM(),
                eScalingModel.SpectralMatching => new SpectralMatchingApproachVM(),
                _ => null,

            };

            // An unmatched model sets the approach to null, and the description and reference list
            // then keep their old values.
            if (CurrentScalingApproach != null)
            {
                this.ReferenceURLs = new(CurrentScalingApproach.References);
                this.ApproachDescription = this.CurrentScalingApproach.Description;
            }

        }
    }
}
