/*
 * Builds the checklist rows for the borehole import. Each row wraps an RSLog borehole, offers its
 * groundwater observations as selectable levels, and writes the chosen level's depth back into the
 * borehole's GroundwaterDepth. Drilling observations come first, then one entry per piezometer,
 * then a None entry. A piezometer entry opens a dialog on click to pick a measured depth, then
 * calls back into its row, which re-selects it so the borehole depth updates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Dallatix.ImportRSLog;
using Dallatix.ImportRSLog.ImportRSLog;

namespace DeepSoilProject.ViewModels
{
    public class TestHoleChecklistItemVM : INotifyPropertyChanged
    {
        public readonly RSLogBorehole TestHole;
        /// <summary>
        /// List of groundwater observations.
        /// </summary>
        public List<GroundwaterLevelVM> GroundwaterLevels { get; set; } = new List<GroundwaterLevelVM>(GroundwaterLevelNum);
        private readonly string _rsLogServer = string.Empty;
        private Login _login;

        private bool _isChecked;

        private const int GroundwaterLevelNum = 4;

        /// <summary>
        /// The constructor's placeholder sets this directly without touching the borehole; every
        /// other assignment goes through SelectedGroundwaterLevel.
        /// </summary>
        public GroundwaterLevelVM _selectedGroundwaterLevel;

        public TestHoleChecklistItemVM(RSLogBorehole testHole, bool isChecked, bool isMetric, string rsLogServer, Login login)
        {
            TestHole = testHole;
            // Assigned before any handler subscribes, so no event reaches the owner here.
            IsChecked = isChecked;
            _rsLogServer = rsLogServer;
            _login = login;

            InitGroundwaterObservationList(isMetric);
            // Placeholder selection, kept only when InitGroundwaterObservationList selected nothing
            // because there is no drilling data.
            _selectedGroundwaterLevel ??= new GroundwaterLevelVM(null, eGroundwaterObservation.None);
        }

        // populate from drilling groundwater
        private void InitGroundwaterObservationList(bool isMetric)
        {
            // Without drilling data the method returns here, so piezometers are not listed either
            // and only the constructor's placeholder None remains.
            if (TestHole.DrillingGroundWaterLevels is not DrillingGroundWaterLevels drillingGroundwater) return;

            if (drillingGroundwater.GroundwaterDepth != null)
                GroundwaterLevels.Add(new GroundwaterLevelVM(drillingGroundwater.GroundwaterDepth.Value, eGroundwaterObservation.DuringDrilling));

            if (drillingGroundwater.GroundwaterDepthAfterShortTerm != null)
                GroundwaterLevels.Add(new GroundwaterLevelVM(drillingGroundwater.GroundwaterDepthAfterShortTerm.Value, eGroundwaterObservation.ShortTermAfter));

            if (drillingGroundwater.GroundwaterDepthAfterLongTerm != null)
                GroundwaterLevels.Add(new GroundwaterLevelVM(drillingGroundwater.GroundwaterDepthAfterLongTerm.Value, eGroundwaterObservation.LongTermAfter));

            if (TestHole.Piezometers is not null)
            {
                foreach (Piezometer p in TestHole.Piezometers)
                {
                    // The callback lets the piezometer entry make itself the row's selection after
                    // its dialog closes.
                    PiezometerWaterLevelVM piezo = new PiezometerWaterLevelVM(p, isMetric, g => UpdateGroundwaterLevel(g));
                    piezo.SetRSLogServerInfo(_rsLogServer, _login);
                    GroundwaterLevels.Add(piezo);
                }
            }

            // Always added last, so the list is never empty when First is taken below.
            GroundwaterLevels.Add(new GroundwaterLevelVM(null, eGroundwaterObservation.None));
            // Selects the earliest observation present, which also sets the borehole's depth. For
            // example, only a long-term depth of 3.2 gives [3.2 long-term, None] and selects 3.2.
            SelectedGroundwaterLevel = GroundwaterLevels.First();
        }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                if (_isChecked != value)
                {
                    _isChecked = value;
                    OnPropertyChanged(nameof(IsChecked));
                }
            }
        }

        public string Name => TestHole.Name;

        public double? Depth => TestHole.Depth;

        public double? Longitude => TestHole.Longitude;

        public double? Latitude => TestHole.Latitude;

        public double? Elevation => TestHole.Elevation;

        /// <summary>
        /// Null when the borehole has no stratigraphy list.
        /// </summary>
        public double? NumLayers => TestHole.Stratigraphy?.Count;

        public string SelectedGroundwaterText
        {
            get
            {
                double groundWaterDepth;
                // Reads the borehole rather than the selection, so it reflects whatever
                // SelectedGroundwaterLevel last wrote; a null depth shows the None name.
                if (TestHole.GroundwaterDepth is double depth) groundWaterDepth = depth;
                else return eGroundwaterObservation.None.ToString();

                return groundWaterDepth.ToString(CultureInfo.InvariantCulture);
            }
        }

        public GroundwaterLevelVM SelectedGroundwaterLevel
        {
            get
            {
                return _selectedGroundwaterLevel;
            }
            set
            {
                // Allow setting the value if types are not the same OR it's a Piezometer so that the event fires for identical selections.
                if (!ReferenceEquals(_selectedGroundwaterLevel, value) || value is PiezometerWaterLevelVM)
                {
                    // Same-reference piezometer entries pass the check, so a depth picked in a
                    // later dialog still reaches the borehole.
                    _selectedGroundwaterLevel = value;
                    // A null selection or a None entry clears the borehole's groundwater depth.
                    TestHole.GroundwaterDepth = _selectedGroundwaterLevel?.Depth;
                    OnPropertyChanged(nameof(SelectedGroundwaterText));
                }
            }
        }

        public void UpdateGroundwaterLevel(GroundwaterLevelVM level)
        {
            SelectedGroundwaterLevel = level;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public class GroundwaterLevelVM
    {
        public GroundwaterLevelVM(double? depth, eGroundwaterObservation observation)
        {
            Depth = depth;
            GroundwaterObservation = observation;
            ClickCommand = new RelayCommand(OnClick);
        }

        public eGroundwaterObservation GroundwaterObservation { get; set; }

        public double? Depth { get; set; }

        /// <summary>
        /// For example, depth 2.5 during drilling shows 2.5 followed by the observation's
        /// description in parentheses, while None shows just its description.
        /// </summary>
        public virtual string DisplayName => GroundwaterObservation == eGroundwaterObservation.None ? GroundwaterObservation.GetDescription() : $"{Depth} ({GroundwaterObservation.GetDescription()})";

        public System.Windows.Input.ICommand ClickCommand { get; set; }

        /// <summary>
        /// No action for plain observations; piezometer entries override it.
        /// </summary>
        public virtual void OnClick()
        {

        }
    }

    public class PiezometerWaterLevelVM : GroundwaterLevelVM
    {
        bool _isMetric;
        Action<GroundwaterLevelVM> updateGroundwaterLevel;
        // For RSLog server.
        private string _rsLogServer = string.Empty;
        private Login _login;
        /// <summary>
        /// Starts with no depth, and Depth is filled only when the dialog is accepted.
        /// </summary>
        public PiezometerWaterLevelVM(Piezometer piezometer, bool isMetric, Action<GroundwaterLevelVM> updateGroundwaterLevel)
            :base(null, eGroundwaterObservation.Piezometer)
        {
            Piezometer = piezometer;
            _isMetric = isMetric;
            this.updateGroundwaterLevel = updateGroundwaterLevel;
        }

        public Piezometer Piezometer { get; set; }

        public override string DisplayName => $"Measurements from {Piezometer.No.ToLower()}...";

        public override void OnClick()
        {
            var message = new LORRAVIA.CommonCode.DialogLauncherRequestMessage();
            var response = CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Send(message);

            var dialogLauncher = response.Response;
            // With a null launcher the click does nothing and the row is not updated.
            if (dialogLauncher is not null)
            {
                var groundwaterVM = new ImportRSLogPiezometerGroundwatersVM(Piezometer, _isMetric, _rsLogServer, _login);

                dialogLauncher.ShowDialog(groundwaterVM);
                if (groundwaterVM.DialogResult)
                {
                    Depth = groundwaterVM.SelectedGroundwaterDepth;
                }
                else
                {  
                    // Cancelling clears the depth, so the re-selection below makes the borehole's
                    // groundwater depth null.
                    Depth = null;
                }

                // Re-selects this entry in its row even if it was already selected, pushing the
                // new Depth into the borehole.
                updateGroundwaterLevel(this);
            }
        }

        /// <summary>
        /// Called right after construction for each piezometer so the dialog can reach the server;
        /// file imports pass an empty server and a null login.
        /// </summary>
        public void SetRSLogServerInfo(string rsLogServer, Login login)
        {
            _rsLogServer = rsLogServer;
            _login = login;
        }
    }

}
