/*
 * Wizard page that lists boreholes from an RSLog project as checkable rows, loaded either from the
 * server or from an exported JSON file. The user can finish once at least one row is checked. Each
 * load clears TestHoleList, reports failures through RSLogUiNotify and leaves the list empty on
 * error. Every row's IsChecked change is forwarded as a CanFinish notification. The view supplies
 * the filtered rows through GetFilteredData and re-filters on OnApplyFilter. Column headers take
 * their length unit from the project's metric flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DevExpress.Mvvm;
using DevExpress.Mvvm.Native;
using EngineeringUnits;
using EngineeringUnits.Units;
using Newtonsoft.Json.Linq;
using Dallatix.ImportRSLog;
using Dallatix.ImportRSLog.ImportRSLog;
using LORRAVIA.CommonCode;

namespace DeepSoilProject.ViewModels
{
    public partial class ImportRSLogTestHoleSelectionVM : ObservableObject, IWizardPageBase, ISupportWizardFinishCommand
    {
        public string Description => "Select test hole(s) to import";
        public string Header => "Test Holes";

        public ObservableCollection<TestHoleChecklistItemVM> TestHoleList { get; private set; } = 
            new ObservableCollection<TestHoleChecklistItemVM>();
        /// <summary>
        /// Starts true, so the view opens with the filter applied.
        /// </summary>
        public bool _showOnlyTestHolesWithDiscontinuities = true;
        public bool ShowOnlyTestHolesWithDiscontinuities
        {
            get => _showOnlyTestHolesWithDiscontinuities;
            set
            {
                if (_showOnlyTestHolesWithDiscontinuities != value)
                {
                    _showOnlyTestHolesWithDiscontinuities = value;
                    OnPropertyChanged(nameof(ShowOnlyTestHolesWithDiscontinuities));
                    // Lets the view re-run its filter; the value is already stored, so the
                    // callback sees the new setting.
                    OnApplyFilter?.Invoke(); // Invoke filter callback.
                }
            }
        }
        public event Action OnApplyFilter;
        /// <summary>
        /// Set by the view to return the rows currently shown, so SelectAll and UnselectAll only
        /// touch visible rows.
        /// </summary>
        public Func<IList> GetFilteredData { get; set; }

        public bool CanBack => true;

        public bool CanCancel => true;

        /// <summary>
        /// Only Finish moves on: CanNext and ShowNext are false, and CanGoForward follows this
        /// check.
        /// </summary>
        public bool CanFinish => TestHoleList.Any(x => x.IsChecked);

        public bool CanNext => false;

        public bool ShowBack => true;

        public bool ShowCancel => true;

        public bool ShowFinish => true;

        public bool ShowNext => false;

        public bool CanGoForward => CanFinish;

        public object GoToPage { get; }

        private bool _isMetric = true;

        public ImportRSLogTestHoleSelectionVM()
        {
        }

        [RelayCommand]
        public void SelectAll()
        {
            // With no GetFilteredData nothing is checked, but the notifications below are still
            // raised.
            if (GetFilteredData is not null)
                GetFilteredData().OfType<TestHoleChecklistItemVM>().ForEach(x => x.IsChecked = true);
            OnPropertyChanged(nameof(TestHoleList));
            OnPropertyChanged(nameof(CanFinish));
        }

        [RelayCommand]
        public void UnselectAll()
        {
            if (GetFilteredData is not null)
                GetFilteredData().OfType<TestHoleChecklistItemVM>().ForEach(x => x.IsChecked = false);
            OnPropertyChanged(nameof(TestHoleList));
            OnPropertyChanged(nameof(CanFinish));
        }

        public void OnFinish(CancelEventArgs e)
        {
            // Leaves e untouched, so finishing is not cancelled from this page.
            DidFinish = true;
        }

        public bool DidFinish { get; set; }

        public void UpdateTestHoleListFromWeb(string rsLogServer, Login login, RSLogProject project)
        {
            // Cleared first, so every early return below leaves an empty list.
            TestHoleList.Clear();
            if (login is null || project is null)
            {
                RSLogUiNotify.Error("RSLog", "Null login and/or project response");
                return;
            }

            IList<RSLogBorehole> response;
            try
            {
                // Blocks the calling thread until the borehole list arrives; a failing request
                // surfaces as an exception from Result and ends the load with a message.
                response = System.Threading.Tasks.Task.Run(async () => await DeepSoilRSLog.RequestAndParseBoreholeListResponse(rsLogServer, login.TokenType, login.AccessToken, project.Id)).Result;
            }
            catch (Exception ex)
            {
                RSLogUiNotify.Error("RSLog", "Could not obtain test hole list. " + ex.Message);
                return;
            }
            if (response == null || !response.Any())
            {
                RSLogUiNotify.Error("RSLog", "No test holes defined.");
                return;
            }

            _isMetric = project.IsMetric;
            foreach (var hole in response)
            {
                // A failed piezometer request is ignored, and the hole is still listed with
                // Piezometers left as it was; a null reply sets it to null.
                try
                {
                    var waterResponse = System.Threading.Tasks.Task.Run(async () => await DeepSoilRSLog.RequestAndParsePiezometerListResponse(rsLogServer, login.TokenType, login.AccessToken, hole.Id)).Result;
                    hole.Piezometers = waterResponse?.ToList();
                }
                catch
                { 
                }

                // Rows start checked, so after a load with any holes CanFinish is already true.
                var item = new TestHoleChecklistItemVM(hole, true, _isMetric, rsLogServer, login);
                item.PropertyChanged += (s, e) =>
                {
                    // Forwards the row's check change so Finish enables or disables as rows are
                    // ticked.
                    if (e.PropertyName == nameof(TestHoleChecklistItemVM.IsChecked)) OnPropertyChanged(nameof(CanFinish));
                };
                TestHoleList.Add(item);
            }
        }

        public void UpdateTestHoleListFromFile(string filename, RSLogProject project)
        {
            TestHoleList.Clear();
            if (project is null)
            {
                RSLogUiNotify.Error("RSLog", "Null project response");
                return;
            }

            JArray tokenArray;
            try
            {
                // Parses the whole file first; a read or parse error is shown under its own
                // caption and stops the load.
                tokenArray = DeepSoilRSLog.ReadJSONParseTokenArray(filename);
            }
            catch (Exception ex)
            {
                RSLogUiNotify.Error("Import error", ex.Message);
                return;
            }

            IList<RSLogBorehole> boreholeList;
            try
            {
                var TestHoleListToken = DeepSoilRSLog.GetTestHoleTokenFromProjectID(tokenArray, project.Id);
                boreholeList = DeepSoilRSLog.ParseTestHoleList(TestHoleListToken);
            }
            catch (Exception ex)
            {
                RSLogUiNotify.Error("RSLog", "Could not obtain test hole list. " + ex.Message);
                return;
            }
            if (boreholeList == null || !boreholeList.Any())
            {
                RSLogUiNotify.Error("RSLog", "No test holes defined.");
                return;
            }
            else
            {
                _isMetric = project.IsMetric;
                foreach (var hole in boreholeList)
                {
                    // File rows carry an empty server name and a null login.
                    var item = new TestHoleChecklistItemVM(hole, true, _isMetric, string.Empty, null);
                    item.PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName == nameof(TestHoleChecklistItemVM.IsChecked)) OnPropertyChanged(nameof(CanFinish));
                    };
                    TestHoleList.Add(item);
                }
            }
        }

        #region Unit labels

        /// <summary>
        /// Meter when the last loaded project was metric or before any load, otherwise foot.
        /// </summary>
        private LengthUnit _lengthUnit
        {
            get
            {
                if (_isMetric)
                    return LengthUnit.Meter;
                else
                    return LengthUnit.Foot;
            }
        }

        private string CreateLabelWithLengthUnit(string name) =>
            LabelHelper.CreateLabelWithUnit(name, _lengthUnit.Unit.ToString(), false);

        /// <summary>
        /// Headers are built on each read from the current unit, e.g. Depth with the meter unit for
        /// a metric project.
        /// </summary>
        public string DepthHeader => CreateLabelWithLengthUnit("Depth");
        public string GroundwaterDepthHeader => CreateLabelWithLengthUnit("Groundwater Depth");
        public string ElevationHeader => CreateLabelWithLengthUnit("Elevation");

        #endregion
    }
}
