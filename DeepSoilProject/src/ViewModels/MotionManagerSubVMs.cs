/*
 * Provides two small view models for the motion manager dialog. One exposes the unit-system flag
 * held by an IProvideUnits, and the other exposes the input motion configuration held by
 * IProjectSettings. Neither keeps its own copy of that state: getters read the shared object and
 * setters write back to it. After writing, each setter raises change notifications for every
 * property derived from the same value, then invokes a callback (OnUnitsUpdated or
 * OnMotionModeUpdated) so the owner can react to the new value.
 */
using System;
using System.Collections.Generic;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using EngineeringUnits;
using LORRAVIA.CommonCode;

namespace DeepSoilProject.ViewModels
{
    //Lightweight sub-viewmodel for unit selection in the motion manager dialog
    public partial class MotionManagerUnitSelectorVM : ObservableObject
    {
        /// <summary>
        /// The isMetric flag lives on this provider, so this view model holds no unit state of its
        /// own.
        /// </summary>
        private readonly IProvideUnits unitsProvider;

        public MotionManagerUnitSelectorVM(IProvideUnits unitsProvider)
        {
            this.unitsProvider = unitsProvider;
        }

        public bool IsMetric
        {
            get => unitsProvider.isMetric;
            set
            {
                // This guard makes a set to the current value a no-op, so notifications and
                // OnUnitsUpdated fire only on a real switch.
                if (unitsProvider.isMetric != value) // Only update if value changes
                {
                    unitsProvider.isMetric = value;
                    // IsImperial and CurrentUnitDisplay are computed from the same flag, so they
                    // must be notified along with IsMetric.
                    OnPropertyChanged(nameof(IsMetric));
                    OnPropertyChanged(nameof(IsImperial));
                    OnPropertyChanged(nameof(CurrentUnitDisplay));
                    // The callback runs after the flag is written and bindings are notified, so
                    // listeners see the new unit system.
                    unitsProvider?.OnUnitsUpdated?.Invoke();
                }
            }
        }

        public bool IsImperial
        {
            get => !unitsProvider.isMetric;
            set
            {
                // Here value means imperial, so equality with isMetric signals a change. For
                // example, if isMetric is true and IsImperial is set to true, the values are equal
                // and isMetric becomes false. If IsImperial is set to false while metric, nothing
                // happens.
                if (unitsProvider.isMetric == value) // If switching to imperial
                {
                    unitsProvider.isMetric = !value;
                    OnPropertyChanged(nameof(IsMetric));
                    OnPropertyChanged(nameof(IsImperial));
                    OnPropertyChanged(nameof(CurrentUnitDisplay));
                    unitsProvider?.OnUnitsUpdated?.Invoke();
                }
            }
        }

        public string CurrentUnitDisplay => unitsProvider.isMetric ? "Metric" : "Imperial";

        /// <summary>
        /// Picks one of the two static unit collections on DeepSoilUnitsVM based on the current
        /// flag.
        /// </summary>
        public UnitsCollection CurrentUnits => unitsProvider.isMetric ? DeepSoilUnitsVM.metricUnits : DeepSoilUnitsVM.imperialUnits;

        public string CurrentUnitsString
        {
            get
            {
                UnitsCollection units = CurrentUnits;
                string unitsString = "";
                // Builds a comma-separated summary in a fixed order: length, velocity,
                // acceleration, pressure, unit weight.
                unitsString += $"{units.length.Unit}, {units.velocity.Unit}, {units.acceleration}, {units.pressure.Unit}, {units.unit_weight.Unit}";
                return unitsString;
            }
        }

        [RelayCommand]
        private void SwitchToMetric()
        {
            // This goes through the setter, so the no-change guard, the notifications and the
            // callback all apply.
            IsMetric = true;
        }

        [RelayCommand]
        private void SwitchToImperial()
        {
            IsImperial = true;
        }

        [RelayCommand]
        private void ToggleUnits()
        {
            // Flips the flag through IsMetric. IsImperial then reports the opposite value without
            // needing its own set.
            IsMetric = !IsMetric;
        }
    }

    //Lightweight sub-viewmodel for input motion mode selection in the motion manager dialog
    public partial class MotionManagerMotionModeSelectorVM : ObservableObject
    {
        /// <summary>
        /// The settings object owns inputMotionConfiguration; this view model only reads and writes
        /// it.
        /// </summary>
        private readonly IProjectSettings projectSettings;

        public MotionManagerMotionModeSelectorVM(IProjectSettings projectSettings)
        {
            this.projectSettings = projectSettings;
        }

        /// <summary>
        /// The owning view model assigns this callback. It is invoked after the property
        /// notifications.
        /// </summary>
        public Action OnMotionModeUpdated{ get; set; }

        /// <summary>
        /// The iterator yields the same two configurations, in the same order, on every
        /// enumeration, which gives the choice list.
        /// </summary>
        public IEnumerable<InputMotionConfiguration> AvailableInputMotionConfigurations
        {
            get
            {
                yield return InputMotionConfiguration.UniDirectional;
                yield return InputMotionConfiguration.BiDirectional;
            }
        }

        public InputMotionConfiguration InputMotionConfiguration
        {
            get => projectSettings.inputMotionConfiguration;
            set
            {
                // Assigning the current configuration again does nothing, so the callback fires
                // only on an actual change.
                if (projectSettings.inputMotionConfiguration != value)
                {
                    projectSettings.inputMotionConfiguration = value;
                    NotifyModeChanged();
                }
            }
        }

        public string CurrentModeDisplay => projectSettings.inputMotionConfiguration.DisplayName;

        /// <summary>
        /// Bindings are refreshed first and the owner callback runs last, so the owner sees
        /// consistent display values.
        /// </summary>
        private void NotifyModeChanged()
        {
            OnPropertyChanged(nameof(InputMotionConfiguration));
            OnPropertyChanged(nameof(CurrentModeDisplay));
            OnMotionModeUpdated?.Invoke();
        }
    }
}
