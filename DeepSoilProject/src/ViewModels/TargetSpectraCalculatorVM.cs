/*
 * Lets the user choose a target spectrum, either by running a hazard model (REXEL or NSHMP) whose
 * parameters are edited in a generated grid, or by typing or importing a user-defined
 * period/acceleration table. When the user switches models, the old model's parameter view model
 * is cached in a dictionary, and user-defined rows are parked in UserSpectraData until UserDefined
 * is chosen again. After each change to the rows, they are copied into TargetSpectraMotion and
 * SpectralDataGridChanged is raised with a row index. UserDefinedRow also acts as the row count:
 * in user-defined mode, changing it adds or deletes rows, so bulk loads set it to 0 first and then
 * to the loaded count.
 */
using System.IO;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System.Collections.Generic;
using QuasaLia;
using EngineeringUnits;
using CommonCode;
using LORRAVIA.CommonCode;
using System.Threading.Tasks;
using System;
using System.Drawing;
using DeepSoilProject.ViewModels.GroundMotionScaling;

namespace DeepSoilProject.ViewModels;

public partial class TargetSpectraCalculatorVM : ObservableObject
{
    public static string TARGET_SPECTRA_NAME = "Target spectra";
    const string FILTER__FILE_STRING = "Text files (*.txt)|*.txt|CSV files (*.csv)|*.csv|All Files (*.*)|*.*";
    public static double DATA_GRID_WIDTH = 400;

    /// <summary>
    /// Builds a selected, black, empty motion as the plot target. SpectraParamsVM is null at this
    /// point, so RebuildParamsGrid does nothing until a hazard model is picked.
    /// </summary>
    public TargetSpectraCalculatorVM(IProvideUnits unitProvider)
    {
        TargetSpectraProfiles = Enum.GetValues<eTargetSpectraModel>().ToList();
        SpectraParamsVM = null;

        // Writing the backing field skips OnUserDefinedRowChanging, so no rows are added here.
        userDefinedRow = 1;
        var motion = new DeepSoilFile.Motion();
        motion.Name = TARGET_SPECTRA_NAME;

        TargetSpectraMotion = new MotionVM(motion, unitProvider) { isSelected = true, Color = Color.Black };
        TargetSpectraMotion.spectralAccelerationPeriodData.Clear();

        SpectraDataVM = new TargetSpectralDataVM(TargetSpectraMotion, unitProvider);
        RebuildParamsGrid();

    }

    public List<eTargetSpectraModel> TargetSpectraProfiles { get; }
    public string SpectraModelDescription { get; set; } = string.Empty;
    public bool ShowDescription { get; set; } = false;
    private Dictionary<eTargetSpectraModel, ISpectraParametersViewModel> SpectraParamsVMMap = new Dictionary<eTargetSpectraModel, ISpectraParametersViewModel>();

    [ObservableProperty]
    private bool isUserDefined;

    [ObservableProperty]
    private eTargetSpectraModel? selectedSpectraProfile;

    /// <summary>
    /// Reuses a cached parameter view model, or creates a fresh one for REXEL or NSHMP; for any
    /// other model SpectraParamsVM is left as it was.
    /// </summary>
    private void UpdateSpectraParamsVM(eTargetSpectraModel model)
    {
        if (SpectraParamsVMMap.ContainsKey(model))
        {
            SpectraParamsVM = SpectraParamsVMMap[model];
        }
        else
        {
            switch (model)
            {
                case eTargetSpectraModel.REXEL:
                    SpectraParamsVM = new REXELSpectraParametersVM(new REXEL.RexelTargetSpectrumParameters());
                    break;
                case eTargetSpectraModel.NSHMP:
                    SpectraParamsVM = new NSHMPDynamicHazardCurveParametersVM(new NSHMP.NSHMPDynamicHazardCurveParameters());
                    break;
                default:
                    break;
            }
        }

        // SpectraModelDescription is a plain property, so the change must be announced by hand.
        SpectraModelDescription = SpectraParamsVM?.Description ?? string.Empty;
        OnPropertyChanged(nameof(SpectraModelDescription));
    }

    [ObservableProperty]
    private GeneratingDataGridUCVM spectraParamsGridVM;
    private ISpectraParametersViewModel SpectraParamsVM;

    public double DataGridMinWidth => DATA_GRID_WIDTH;
    /// <summary>
    /// Asks the messenger for a generator matching the current parameter view model and wraps both
    /// in a new grid view model; with no parameters the previous grid stays.
    /// </summary>
    private void RebuildParamsGrid()
    {
        if(SpectraParamsVM != null)
        {
            var generator = WeakReferenceMessenger.Default.Send(new IQuasaLiaGeneratorRequestMessage(SpectraParamsVM)).Response;

            SpectraParamsGridVM = new GeneratingDataGridUCVM(SpectraParamsVM, generator);
        }
    }

    /// <summary>
    /// Invoked with true when generation starts and with false when either the generation or the
    /// file load throws.
    /// </summary>
    public Action<bool> OnGenerateSpectraData;

    [RelayCommand]
    private async Task GenerateSpectraData()
    {
        // Generation needs parameters and a hazard model; UserDefined has no generator.
        if (SpectraParamsVM == null || !SelectedSpectraProfile.HasValue || SelectedSpectraProfile == eTargetSpectraModel.UserDefined)
            return;

        var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
        // Path.Combine with a nested part; CreateDirectory also creates any missing parent folder.
        var tempPath = Path.Combine(Path.GetTempPath(), "RSSeismic/Scaling");

        if (!Directory.Exists(tempPath))
            Directory.CreateDirectory(tempPath);

        OnGenerateSpectraData?.Invoke(true);
        // The model view model supplies the generator delegate and the unit factor applied to
        // accelerations read back.
        var model = EnumViewModel<eTargetSpectraModel, TargetSpectraModelVM>.FromEnumValue(SelectedSpectraProfile.Value);

        string filePath = string.Empty;
        try
        {
            // A failure here is reported and ends the command before any row is touched.
            filePath = await GenerateSpectraDataFromModel(model, SpectraParamsVM.GetParametersModel(), tempPath);
        }
        catch(Exception ex)
        {
            OnGenerateSpectraData?.Invoke(false);
            dialogLauncher.ShowErrorMessageBox("Error", ex.Message);
            return;
        }

        try
        {
            // An empty path means no spectrum file was produced, so the table is left as it is.
            if (string.IsNullOrWhiteSpace(filePath))
                return;

            // A hazard model is selected here, so IsUserDefined is false and
            // OnUserDefinedRowChanging returns at once; the count just follows the loaded rows.
            UserDefinedRow = 0;
            SpectraDataVM.UpdateDataFromFile(filePath, model.UnitFactor);
            
            UserDefinedRow = SpectraDataVM.SpectraSource.Count;

            UpdateSpectralDataToMotion();

            // Passes the index of the last row, or -1 if the file gave no rows.
            SpectralDataGridChanged?.Invoke(UserDefinedRow - 1);
            
        }
        catch (Exception ex)
        {
            OnGenerateSpectraData?.Invoke(false);
            dialogLauncher.ShowErrorMessageBox("Error", "Failed to extract target spectrum: " + ex.Message);

        }
    }

    /// <summary>
    /// Awaits the model's delegate, which gets the parameters and the output folder; the returned
    /// path is read as the spectrum file.
    /// </summary>
    public async Task<string> GenerateSpectraDataFromModel(TargetSpectraModelVM model, ISpectraParameters parameters, string outputFolder)
    {
        return await model.GeneratorFunction.Invoke(parameters, outputFolder);
    }

    [ObservableProperty]
    private int userDefinedRow;

    public MotionVM TargetSpectraMotion { get; set; }
    public TargetSpectralDataVM SpectraDataVM { get; set; }

    /// <summary>
    /// Replaces the motion's list with (Period, FrequencyDomain) pairs so the plotted motion always
    /// mirrors the grid.
    /// </summary>
    private void UpdateSpectralDataToMotion()
    {
        TargetSpectraMotion.spectralAccelerationPeriodData = SpectraDataVM.SpectraSource.Select(x => (x.Period, x.FrequencyDomain)).ToList();
    }

    /// <summary>
    /// Returns a new list, so a later Clear of the grid does not empty it; gives an empty list when
    /// there is no data view model.
    /// </summary>
    public IList<SpectralDataVM.SpectralAccelerationRecord> GetDynamicsData()
    {
        return SpectraDataVM?.SpectraSource.ToList() ?? new List<SpectralDataVM.SpectralAccelerationRecord>();
    }

    public Action<int> SpectralDataGridChanged;

    public bool UserDefinedDataValid => IsUserDefined && SpectraDataVM != null && SpectraDataVM.SpectraSource.Any();

    /// <summary>
    /// Holds the user-defined rows while a hazard model is selected, and is restored when
    /// UserDefined is chosen again.
    /// </summary>
    public IList<SpectralDataVM.SpectralAccelerationRecord> UserSpectraData { get; set; } = new List<SpectralDataVM.SpectralAccelerationRecord>();
    /// <summary>
    /// Pushes edits to the motion only in user-defined mode and for an index inside the table; the
    /// property notifications are raised in every case.
    /// </summary>
    public void SpectralGridChanged(int rowIndex)
    {
        if (SpectraDataVM != null && IsUserDefined && SpectraDataVM.SpectraSource.Count > rowIndex && rowIndex >= 0)
        {
            UpdateSpectralDataToMotion();
            SpectralDataGridChanged?.Invoke(rowIndex);
        }

        OnPropertyChanged(nameof(SpectraDataVM));
        OnPropertyChanged(nameof(UserDefinedDataValid));
    }

    [RelayCommand]
    private void ImportSpectraData()
    {
        IDialogLauncher dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;

        IList<string> fileNames;
        if (dialogLauncher.ShowOpenFileDialog(out fileNames, FILTER__FILE_STRING) == false)
        {
            return;
        }

        if (!fileNames.Any())
            return;

        // In user-defined mode this trims the table to one row; UpdateDataFromFile then clears it
        // anyway.
        UserDefinedRow = 0;
        try
        {
            // No unit factor is passed, so imported accelerations keep their file values.
            SpectraDataVM.UpdateDataFromFile(fileNames[0]);
        }
        catch (Exception ex)
        {
            // Reported as a failed generation is.
            dialogLauncher.ShowErrorMessageBox("Error", "Failed to extract target spectrum: " + ex.Message);
            return;
        }

        // Equals the new row count, so OnUserDefinedRowChanging returns without adding rows.
        UserDefinedRow = SpectraDataVM.SpectraSource.Count;
        UpdateSpectralDataToMotion();
        SpectralDataGridChanged?.Invoke(UserDefinedRow - 1);
    }

    partial void OnSelectedSpectraProfileChanged(eTargetSpectraModel? oldValue, eTargetSpectraModel? newValue)
    {
        IsUserDefined = SelectedSpectraProfile == eTargetSpectraModel.UserDefined;

        if (IsUserDefined)
        {
            // Leaving a hazard model for UserDefined caches its parameters too, as below.
            if (oldValue.HasValue && SpectraParamsVM != null)
                SpectraParamsVMMap[oldValue.Value] = SpectraParamsVM;

            // Restores the parked rows: the count goes to 0, the rows are swapped in, then the
            // count is set to match, so no rows are added or removed.
            if (UserSpectraData.Any())
            {
                UserDefinedRow = 0;

                SpectraDataVM.SpectraSource.Clear();
                foreach (var spectrum in UserSpectraData)
                    SpectraDataVM.SpectraSource.Add(spectrum);

                UserDefinedRow = UserSpectraData.Count;
                SpectraDataVM.SpectraDataEditable = true;
            }
            else
            {
                SpectraDataVM.InitUserDefinedData();
                // Kept equal to the rows made, as above, so a typed count is taken from there.
                UserDefinedRow = SpectraDataVM.SpectraSource.Count;
            }
        }
        else
        {
            // A cleared selection changes nothing, not even the description or the motion.
            if (!newValue.HasValue)
                return;

            if (oldValue.HasValue)
            {
                // Parks the user rows before InitData clears the shared table.
                if (oldValue == eTargetSpectraModel.UserDefined)
                    UserSpectraData = GetDynamicsData();
                else if (SpectraParamsVM != null)
                {
                    SpectraParamsVMMap[oldValue.Value] = SpectraParamsVM;
                }

            }

            // Empties the table and locks it until a spectrum is generated.
            if (newValue != eTargetSpectraModel.UserDefined)
                SpectraDataVM.InitData();

            // Must run after the old view model is cached and before RebuildParamsGrid, which
            // builds the grid from SpectraParamsVM.
            UpdateSpectraParamsVM(newValue.Value);

            RebuildParamsGrid();

        }
        ShowDescription = SelectedSpectraProfile.HasValue && !(SelectedSpectraProfile == eTargetSpectraModel.UserDefined);
        OnPropertyChanged(nameof(ShowDescription));

        UpdateSpectralDataToMotion();
        // Math.Max keeps the index at 0 for an empty table.
        SpectralDataGridChanged?.Invoke(Math.Max(SpectraDataVM.SpectraSource.Count - 1, 0));
    }

    /// <summary>
    /// Runs before the field changes and turns a count edit into row edits. For example, going from
    /// 3 to 5 adds 2 rows, and going from 5 to 2 deletes 3, though never the last row. It returns
    /// early when the new value already equals the row count.
    /// </summary>
    partial void OnUserDefinedRowChanging(int oldValue, int newValue)
    {
        if (!IsUserDefined || SpectraDataVM == null)
            return;

        if (newValue == SpectraDataVM.SpectraSource.Count)
            return;

        var delta = Math.Abs(newValue - oldValue);
        if (newValue > oldValue)
            SpectraDataVM.AddRow(delta);

        if (oldValue > newValue)
            SpectraDataVM.DeleteRow(delta);

        UpdateSpectralDataToMotion();
        SpectralDataGridChanged?.Invoke(UserDefinedRow - 1);
    }

}
