/*
 * Shows a resizable dialog listing the groundwater measurements of one piezometer, fetched from
 * RSLog with the import login. The constructor sets the title, stores the server and token,
 * fetches the list synchronously and then builds the grid columns. The fetched list is also stored
 * on the piezometer's GroundwaterList, so the caller's object holds the data after the dialog is
 * built. The metric flag chooses meters or feet for the column and label texts, and selecting a
 * row copies that row's depth into SelectedGroundwaterDepth.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Dallatix.ImportRSLog;
using LORRAVIA.CommonCode;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static LORRAVIA.CommonCode.LabelHelper;
using System;
using System.Threading.Tasks;
using Login = Dallatix.ImportRSLog.ImportRSLog.Login;

using DeepSoilFile;

namespace DeepSoilProject.ViewModels
{
    public partial class ImportRSLogPiezometerGroundwatersVM : DialogViewModelBase, IResizableDialogViewModel, IOkCancelDialogViewModel
    {
        
        public override string DefaultTitle => "Groundwater measurements";
        /// <summary>
        /// A fixed 400 by 500 starting size; the dialog is resizable.
        /// </summary>
        public bool isResizable => true;
        public double DialogWidth => 400;
        public double DialogHeight => 500;


       
        string _rsLogServer = string.Empty;
        private Piezometer _piezometer;
        private Login _login = null;
        bool _isMetric = true;
        public ObservableCollection<GroundwaterMeasurement> GroundwaterMeasurements { get; set; } = new ObservableCollection<GroundwaterMeasurement>();

        [ObservableProperty] private GroundwaterMeasurement selectedItem;
        [ObservableProperty] private double? selectedGroundwaterDepth;



        public ImportRSLogPiezometerGroundwatersVM(Piezometer piezometer, bool isMetric, string rsLogServer, Login login)
        {
            // Uses the lower-cased piezometer number, so "PZ1" gives the title "Groundwater
            // measurements of pz1".
            Title = DefaultTitle + " of " + piezometer.No.ToLower();
            _piezometer = piezometer;
            _isMetric = isMetric;
            _rsLogServer = rsLogServer;
            _login = login;
            // The data is fetched before Columns is created; GenerateTableData does not touch
            // Columns, so this order does not affect it.
            GenerateTableData();
            Columns = new List<GridColumnVM>();
            InitColumns();
        }

        public void GenerateTableData()
        {

            try
            {
                var result = Task.Run(async () =>
                {
                    // A null login sends empty strings for the token type and access token instead
                    // of skipping the request.
                    return await DeepSoilRSLog.RequestAndParseGroundwaterMeasurementListResponse(_rsLogServer, _login?.TokenType ?? string.Empty, _login?.AccessToken ?? string.Empty, _piezometer.Id);
                }).Result;

                // A null result is stored on the piezometer as an empty list, so later readers of
                // GroundwaterList need not handle null.
                _piezometer.GroundwaterList = result ?? new List<GroundwaterMeasurement>();

                // Replaces the empty collection created at the field with a new instance; the
                // auto-property raises no change notification.
                GroundwaterMeasurements = new ObservableCollection<GroundwaterMeasurement>(result ?? new List<GroundwaterMeasurement>());
            }
            catch (Exception ex)
            {
                // On failure the piezometer's list is left unchanged and the collection stays
                // empty; the constructor still goes on to build the columns.
                RSLogUiNotify.Error("RSLog", "Could not obtain groundwater measurement list. " + ex.Message);
                return;
            }


            // An empty result is only reported; the dialog is still built with an empty grid.
            if (GroundwaterMeasurements is null || GroundwaterMeasurements.Any() is false)
            {
                RSLogUiNotify.Error("RSLog", "No groundwater measurements defined.");
                return;
            }

         

        }

    
        /// <summary>
        /// Adds three columns in a fixed order: date, depth and weather. Only the depth header
        /// carries the length unit.
        /// </summary>
        public void InitColumns()
        {
            AddColumn(Columns, nameof(GroundwaterMeasurement.Date), "Date time", FieldTypes.Date, 80);
            AddColumn(Columns, nameof(GroundwaterMeasurement.Depth), DepthHeader, FieldTypes.Double, 80);
            AddColumn(Columns, nameof(GroundwaterMeasurement.WeatherCondition), "Weather condition", FieldTypes.String, 80);
          
        }
        /// <summary>
        /// Skips any field already in the list, so calling InitColumns a second time adds no
        /// duplicate columns. The display format defaults to an empty string.
        /// </summary>
        public static void AddColumn(IList<GridColumnVM> Columns, string fieldName, string header, FieldTypes type, int minWidth = 80, string displayformat = "")
        {
            if (!Columns.Any(x => x.FieldName == fieldName))
            {
                var column = new GridColumnVM(fieldName, header);
                column.MinWidth = minWidth;
                column.FieldType = type;
                column.DisplayFormat = displayformat;
                Columns.Add(column);
            }

        }



      


        /// <summary>
        /// Meters when metric, feet otherwise; here it is used only to build the header and label
        /// texts.
        /// </summary>
        private EngineeringUnits.Units.LengthUnit _lengthUnit => _isMetric ? EngineeringUnits.Units.LengthUnit.Meter : EngineeringUnits.Units.LengthUnit.Foot;
        public string DepthHeader => LabelHelper.CreateLabelWithUnit("Depth", _lengthUnit.Unit.ToString(), false);

   
        public string SelectedDepthLabel => LabelHelper.CreateLabelWithUnit("Selected groundwater depth", _lengthUnit.Unit.ToString(), false);

        public IList<GridColumnVM> Columns { get; set; }

        /// <summary>
        /// A partial hook generated for SelectedItem. A null selection sets
        /// SelectedGroundwaterDepth to null; otherwise it takes the depth of the chosen
        /// measurement.
        /// </summary>
        partial void OnSelectedItemChanged(GroundwaterMeasurement oldValue, GroundwaterMeasurement newValue)
        {
            if(oldValue != newValue)
            {
                SelectedGroundwaterDepth = newValue?.Depth;
            }
           
        }
    }
}
