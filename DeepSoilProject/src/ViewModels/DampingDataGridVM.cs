/*
 * Presents the four Rayleigh mode/frequency values of a Damping object as editable grid rows and
 * keeps the rows, the mode-count combo box and Damping in step. UpdateDampingEntries rebuilds the
 * rows from Damping. Value edits flow back through Entry_PropertyChanged and UpdateDampingValues,
 * and toggling rows 2 or 3 recomputes modeFrequencyOption in OnIsEnabledChanged. The shared
 * _isUpdating flag marks code-driven changes, so these handlers neither write back nor rebuild in
 * the middle of an update.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DeepSoilFile;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace DeepSoilProject.ViewModels
{
    public class DampingDataGridVM : ObservableObject
    {
        /// <summary>
        /// Handlers check this flag so that changes made by this class itself are not treated as
        /// user edits.
        /// </summary>
        private bool _isUpdating;
        private ModeFrequencyOption _selectedModeFrequencyOption;

        public ObservableCollection<DampingEntry> DampingEntries { get; } = new ObservableCollection<DampingEntry>();

        /// <summary>
        /// The rows are built before the option list exists, so SelectedModeFrequencyOption stays
        /// null until UpdateDataGrid runs.
        /// </summary>
        public DampingDataGridVM(Damping damping, IProfile profile)
        {
            Damping = damping;
            this.profile = profile;
            UpdateDampingEntries();
            SetRecommendFreqCommand = new RelayCommand(OnSetRecommendFreqCommand);
            ModeFrequencyOptions = new ObservableCollection<ModeFrequencyOption>
            {
                new ModeFrequencyOption { DisplayText = "1 mode/frequency", Value = "One" },
                new ModeFrequencyOption { DisplayText = "2 modes/frequencies", Value = "Two" },
                new ModeFrequencyOption { DisplayText = "4 modes/frequencies", Value = "Four" , ToolTip = "Extended Rayleigh damping"}
            };
        }

        /// <summary>
        /// Syncs the combo box first. If the selection changes, its setter already rebuilds the
        /// rows; the rebuild after it covers the case where the selection does not change, such as
        /// a rayleighDampingType change.
        /// </summary>
        public void UpdateDataGrid(Damping damping)
        {
            Damping = damping;
            SetSelectedModeFrequencyOptionFromEnum();
            UpdateDampingEntries();
        }
        public Damping Damping { get; set; }
        public RelayCommand SetRecommendFreqCommand { get; }
        public ObservableCollection<ModeFrequencyOption> ModeFrequencyOptions { get; }
        internal IProfile profile { get; set; }

        public ModeFrequencyOption SelectedModeFrequencyOption
        {
            get => _selectedModeFrequencyOption;
            set
            {
                if (_selectedModeFrequencyOption != value)
                {
                    _selectedModeFrequencyOption = value;
                    OnPropertyChanged(nameof(SelectedModeFrequencyOption));
                    if (!_isUpdating && value != null)
                    {
                        // The option strings match the enum member names. An unknown string leaves
                        // modeFrequencyOption unchanged but still rebuilds the rows.
                        switch (value.Value)
                        {
                            case "One":
                                Damping.modeFrequencyOption = Damping.eModeFrequencyOption.One;
                                break;
                            case "Two":
                                Damping.modeFrequencyOption = Damping.eModeFrequencyOption.Two;
                                break;
                            case "Four":
                                Damping.modeFrequencyOption = Damping.eModeFrequencyOption.Four;
                                break;
                        }
                        UpdateDampingEntries();
                    }
                }
            }
        }

        /// <summary>
        /// Since the combobox value is a string, convert the enum value
        /// to its name before setting the SelectedItem
        /// </summary>
        private void SetSelectedModeFrequencyOptionFromEnum()
        {
            var enumString = Damping.modeFrequencyOption.ToString();

            // FirstOrDefault yields null when nothing matches, and the setter's null check then
            // skips writing to Damping.
            SelectedModeFrequencyOption = ModeFrequencyOptions
                .FirstOrDefault(o => o.Value == enumString);
        }

        #region Private method(s)

        /// <summary>
        /// Sets up a two-value definition from the profile. With a natural frequency of 1.5 the
        /// rows become 1.5, 7.5, 0 and 0, with row 2 enabled and rows 3 and 4 disabled.
        /// </summary>
        private void OnSetRecommendFreqCommand()
        {
            // Set the first damping entry to the natural frequency of the profile.
            DampingEntries[1].IsEnabled = true;
            DampingEntries[3].IsEnabled = false;
            DampingEntries[2].IsEnabled = false;
            DampingEntries[0].Value = profile.naturalFrequency;
            // Set the second damping entry to five times the natural frequency of the profile.
            DampingEntries[1].Value = 5 * profile.naturalFrequency;
            DampingEntries[2].Value = 0;
            DampingEntries[3].Value = 0;
            // Left clear so that later edits reach the handlers; UpdateDampingValues then copies
            // all four rows into Damping.
            _isUpdating = false;
            UpdateDampingValues();
        }

        private void UpdateDampingEntries()
        {
            _isUpdating = true;

            DampingEntries.Clear();

            // Rows are labelled Mode 1 to Mode 4 or Frequency 1 to Frequency 4. Option One enables
            // row 1 only, Two enables rows 1 and 2, and Four enables all four.
            string headerName = Damping.rayleighDampingType == Damping.eRayleighDampingType.Modes ? "Mode" : "Frequency";
            var is2Mode = Damping.modeFrequencyOption == Damping.eModeFrequencyOption.Two;
            var is4Mode = Damping.modeFrequencyOption == Damping.eModeFrequencyOption.Four;

            DampingEntries.Add(new DampingEntry { IsEnabled = true, Name = headerName + " 1", Value = Damping.modeFreq1 });
            var e2 = new DampingEntry { IsEnabled = is2Mode || is4Mode, Name = headerName + " 2", Value = Damping.modeFreq2 };
            // Row 1 is always enabled and row 4 follows row 3, so only rows 2 and 3 get
            // OnIsEnabledChanged handlers.
            e2.OnIsEnabledChanged += OnIsEnabledChanged;
            DampingEntries.Add(e2);
            var e3 = new DampingEntry { IsEnabled = is4Mode, Name = headerName + " 3", Value = Damping.modeFreq3 };
            e3.OnIsEnabledChanged += OnIsEnabledChanged;
            DampingEntries.Add(e3);
            DampingEntries.Add(new DampingEntry { IsEnabled = is4Mode, Name = headerName + " 4", Value = Damping.modeFreq4 });

            foreach (var entry in DampingEntries)
            {
                entry.PropertyChanged += Entry_PropertyChanged;
            }
            UpdateDampingValues();
            _isUpdating = false;
        }

        private void Entry_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (_isUpdating) return;
            if (e.PropertyName == nameof(DampingEntry.Value))
            {
                UpdateDampingValues();
            }
        }

        private void OnIsEnabledChanged(DampingEntry entry)
        {
            if (_isUpdating)
                return;

            _isUpdating = true;

            // IndexOf gives -1 for a row from an earlier rebuild; such a row skips the option
            // logic and only copies values.
            int index = DampingEntries.IndexOf(entry);

            // Is the changed entry mode/frequency 2 or 3?
            if (index == 1 || index == 2)
            {
                var enabled1 = DampingEntries[1].IsEnabled;
                var enabled2 = DampingEntries[2].IsEnabled;

                // Row 3 wins over row 2. Ticking row 3 under option Two gives Four and enables row
                // 4, even if row 2 is off; with both off the result is One.
                if (enabled2)
                {
                    Damping.modeFrequencyOption = Damping.eModeFrequencyOption.Four;
                }
                else if (enabled1)
                {
                    Damping.modeFrequencyOption = Damping.eModeFrequencyOption.Two;
                }
                else
                {
                    Damping.modeFrequencyOption = Damping.eModeFrequencyOption.One;
                }

                // Runs with _isUpdating set, so the combo box follows the new option without its
                // setter rebuilding the rows being edited.
                SetSelectedModeFrequencyOptionFromEnum();
                DampingEntries[3].IsEnabled = Damping.modeFrequencyOption == Damping.eModeFrequencyOption.Four;
            }
            UpdateDampingValues();

            _isUpdating = false;
        }

        #endregion

        /// <summary>
        /// Copies the rows into Damping by position, so it needs all four rows, which exist once
        /// the constructor has run. The parent view model calls it before each plot.
        /// </summary>
        public void UpdateDampingValues()
        {
            Damping.modeFreq1 = DampingEntries[0].Value;
            Damping.modeFreq2 = DampingEntries[1].Value;
            Damping.modeFreq3 = DampingEntries[2].Value;
            Damping.modeFreq4 = DampingEntries[3].Value;
        }
    }
}
