/*
 * Drives a dialog that exports the mean response spectrum at the top of one chosen layer, averaged
 * over the checked motions and optionally limited by a minimum and/or maximum period. The
 * constructor lists the profile's layers that want result output, one entry per distinct motion
 * name and folder, and builds the results provider used for spectra. OnSave validates the inputs,
 * then sends ExportMeanSpectrumMessage carrying this view model; ExportMeanSpectrum reads the view
 * model back from that message and writes the file. NumberOfPeriods previews how many periods the
 * range keeps and is refreshed when a range field or a motion check changes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilProject.Results;
using DeepSoilProject.ViewModels;
using DeepSoilProject.ViewModels.Motions;
using EngineeringUnits;
using LORRAVIA.CommonCode;

namespace DeepSoilProject;

public partial class S2iMeanSpectrumExportUCVM : DialogViewModelBase, IResizableDialogViewModel, IResultsExport
{
    /// <summary>
    /// Built once in the constructor; both NumberOfPeriods and ExportMeanSpectrum fetch per-motion,
    /// per-layer spectra from it.
    /// </summary>
    private IIndividualProfileResultsProvider profileResultsProvider;

    [ObservableProperty]
    private bool allMotionsSelected = false;
    [ObservableProperty]
    public ISelectableLayer selectedLayer;
    [ObservableProperty]
    public IProfile selectedProfile;

    /// <summary>
    /// Pairs of label|pattern for the save dialog: text files first, then all files.
    /// </summary>
    private static string OUTPUT_FILTER_STR = "Text files (*.txt)|*.txt|All files (*.*)|*.*";
    private const string defaultName = "meanSpectrum.txt";

    public string Directory { get; set; } = string.Empty;

    /// <summary>
    /// Toggling the limit also raises a change for MinPeriodValue, so bindings re-read it along
    /// with the recomputed count.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(NumberOfPeriods))]
    [NotifyPropertyChangedFor(nameof(MinPeriodValue))]
    private bool minPeriodEnabled;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(NumberOfPeriods))]
    private double minPeriodValue;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(NumberOfPeriods))]
    [NotifyPropertyChangedFor(nameof(MaxPeriodValue))]
    public bool maxPeriodEnabled;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(NumberOfPeriods))]
    private double maxPeriodValue;

    public override string DefaultTitle => "Export mean spectrum";

    public string Description => "Description: This feature calculates the arithmetic mean of spectral accelerations at the top of the selected layer and exports the mean values for the specified period range. If no range is selected, all 113 periods from 0.01 to 10 s are exported.";

    public bool isResizable => true;

    public double DialogWidth => 900;

    public double DialogHeight => 600;

    public DeepSoilProject.ViewModels.eResultsExportFormat ExportFormat { get; set; } = DeepSoilProject.ViewModels.eResultsExportFormat.Text;

    public string SelectAllMotionsText => !AllMotionsSelected ? "Select all motions" : "Unselect all motions";

    public IList<SelectableMotionVM> Motions { get; }
    public IList<ISelectableLayer> SelectableLayers { get; }

    public S2iMeanSpectrumExportUCVM(IProfile profile, IList<IMotion> motionList, IProvideUnits unitProvider, IProjectSettings projectSettings, IMotionProvider motionProvider, ProfileResultDirectoryProvider profileResultDirectoryProvider)
    {
        selectedProfile = profile;
        // Only layers flagged wantResultOutput can be chosen, each wrapped in a SelectableLayerVM.
        SelectableLayers = selectedProfile.soilLayers.Where(x => x.wantResultOutput).Select((ISoilLayer l) => new SelectableLayerVM(l)).ToList<ISelectableLayer>();
        // First() throws InvalidOperationException when no layer wants result output.
        selectedLayer = SelectableLayers.First();
        profileResultsProvider = ResultsViewVM.GetProfileResults(profile, motionList, SelectableLayers, projectSettings, motionProvider, profileResultDirectoryProvider, new DatabaseResultReader(), new FEMResultReader(), new ResultsErrorTracker());
        // Motions with the same name and folder collapse to the first one, so two motions "A" in
        // one folder give one entry. Each entry's IsSelected change refreshes NumberOfPeriods.
        Motions = motionList.GroupBy(m => (m.Name, m.Folder)).Select(g =>
        {
            var mVM = new SelectableMotionVM(g.First());
            mVM.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(SelectableMotionVM.IsSelected))
                {
                    OnPropertyChanged(nameof(NumberOfPeriods));
                }
            };

            return mVM;
        }).ToList();

        // Assigned before UpdateLayerNames, which reads its length unit.
        this.unitProvider = unitProvider;

        UpdateLayerNames();
    }

    /// <summary>
    /// Labels each selectable layer with the depth of its top, summing the thicknesses of all
    /// layers above it; with thicknesses 2 and 3, the labels read 0, 2 and 5.
    /// </summary>
    public void UpdateLayerNames()
    {
        double cumulativeDepth = 0.0;
        // Any exception ends labelling silently; layers already labelled keep their new names.
        try
        {
            foreach (var layer in SelectedProfile.soilLayers)
            {
                // Matched by Index1Based because SelectableLayers holds wrappers. Layers without
                // result output still add their thickness but get no label.
                var selectableLayer = SelectableLayers.FirstOrDefault(x => x.Layer.Index1Based == layer.Index1Based);
                if (selectableLayer is SelectableLayerVM sVM)
                {
                    sVM.CustomName = $"{layer.Name} - Depth: {cumulativeDepth} {unitProvider.length.Unit.ToString()}";
                }
                cumulativeDepth += layer.Thickness;
            }
        }
        catch { }
    }

    [RelayCommand]
    private void OnBrowse()
    {
        // On a confirmed choice, Directory receives the full file path that ExportMeanSpectrum
        // later writes to.
        if (WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response.ShowSaveFileDialog(defaultName, OUTPUT_FILTER_STR, out string fileName))
        {
            Directory = fileName;
            // Directory is a plain auto-property, so its change is raised by hand.
            OnPropertyChanged(nameof(Directory));
        }
    }

    private const string EMPTY_OUTPUT_ERROR = "Please define output path to export the data.";
    private const string NO_LAYER_ERROR = "Please select a layer to export the data.";
    private const string NO_MOTION_ERROR = "Please select at least one motion to export the data.";
    private const string INVALID_MIN_MAX_ERROR = "Please input valid min-max period values to export the data.";

    [RelayCommand]
    private void OnSave()
    {
        IDialogLauncher dialogLauncher = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response;

        if (string.IsNullOrEmpty(Directory))
        {
            dialogLauncher.ShowErrorMessageBox(string.Empty, EMPTY_OUTPUT_ERROR);
            return;
        }

        // Checks run in order: path, layer, motions, range. The first failure shows its message
        // and returns, leaving the dialog open.
        if (SelectedLayer == null || !SelectableLayers.Contains(SelectedLayer))
        {
            dialogLauncher.ShowErrorMessageBox(string.Empty, NO_LAYER_ERROR);
            return;
        }

        if (!SelectedMotions.Any())
        {
            dialogLauncher.ShowErrorMessageBox(string.Empty, NO_MOTION_ERROR);
            return;
        }

        if (InvalidPeriodRange())
        {
            dialogLauncher.ShowErrorMessageBox(string.Empty, INVALID_MIN_MAX_ERROR);
            return;
        }

        // Messenger sends run their handlers synchronously, so Close runs only after any export
        // triggered by this message has returned.
        WeakReferenceMessenger.Default.Send(new ExportMeanSpectrumMessage(SelectedLayer.Layer, this));
        Close();
    }

    /// <summary>
    /// Answers ExportMeanSpectrumMessage: writes one line per period in the chosen range, the
    /// period and the arithmetic mean of the selected motions' spectral accelerations at the top
    /// of the layer, tab separated.
    /// </summary>
    public static void ExportMeanSpectrum(ExportMeanSpectrumMessage m)
    {
        // The message must carry an S2iMeanSpectrumExportUCVM, or the cast throws.
        var vm = (S2iMeanSpectrumExportUCVM)m.ResultsExport;
        // The layer is found by reference; First throws if no selectable layer wraps m.Layer.
        var layer = vm.SelectableLayers.First(x => x.Layer == m.Layer);
        // One spectrum per checked motion, in list order; OnSave ensures there is at least one.
        var spectra = vm.SelectedMotions.Select(x => vm.profileResultsProvider.GetRSData(x, layer)).ToList();
        // Periods come from the first spectrum, and index i is averaged across all spectra, so
        // they must share length and period order. Sa 0.25 and 0.75 at period 0.5 give the line
        // "0.5\t0.5"; Invariant keeps a decimal point whatever the culture.
        var lines = spectra[0].Select((x, i) => (period: x.Argument, sa: spectra.Average(s => s[i].Value)))
            .Where(x => (!vm.MinPeriodEnabled || x.period >= vm.MinPeriodValue) && (!vm.MaxPeriodEnabled || x.period <= vm.MaxPeriodValue))
            .Select(x => FormattableString.Invariant($"{x.period}\t{x.sa}"));
        // WriteAllLines creates the file or overwrites an existing one.
        System.IO.File.WriteAllLines(vm.Directory, lines);
        // Set only after the write succeeds; an exception above leaves it unchanged.
        vm.success = true;
    }

    [RelayCommand]
    private void OnCancel()
    {
        Close();
    }

    /// <summary>
    /// Generated hook for AllMotionsSelected. Each motion's check change also triggers a
    /// NumberOfPeriods refresh through the handler added in the constructor.
    /// </summary>
    partial void OnAllMotionsSelectedChanged(bool value)
    {
        foreach (var m in Motions)
        {
            m.IsSelected = value;
        }

        OnPropertyChanged(nameof(SelectAllMotionsText));
    }

    public bool InvalidPeriodRange()
    {
        // Invalid only when both limits are on and min exceeds max; equal values are valid and
        // keep a single period.
        return MinPeriodEnabled && MaxPeriodEnabled && MinPeriodValue > MaxPeriodValue;
    }

    /// <summary>
    /// Counts using the first checked motion's spectrum. With periods 0.01, 0.02, 0.03 and 0.04, a
    /// min of 0.015 and a max of 0.035 give start 1 and end 2, so the count is 2.
    /// </summary>
    public double NumberOfPeriods
    {
        get
        {
            try
            {
                if (InvalidPeriodRange())
                {
                    return 0;
                }

                var selectedMotion = Motions.FirstOrDefault(x => x.IsSelected);
                if (selectedMotion is null)
                {
                    return 0;
                }

                var allData = profileResultsProvider.GetRSData(selectedMotion.Motion, SelectedLayer).ToList();
                int allDataCount = allData.Count;
                int startIndex = 0;    // Default: start of the list
                int endIndex = allDataCount - 1; // Default: end of the list

                if (MinPeriodEnabled)
                {
                    int minIndex = allData.FindIndex(x => x.Argument >= MinPeriodValue);
                    startIndex = minIndex != -1 ? minIndex : 0; // If no matching value is found, use the first index.
                }

                if (MaxPeriodEnabled)
                {
                    int maxIndex = allData.FindLastIndex(x => x.Argument <= MaxPeriodValue);
                    endIndex = maxIndex != -1 ? maxIndex : allDataCount - 1; // If no matching value is found, use the last index.
                }

                // With min and max both 0.025 on those periods, start is 2 and end is 1, so no
                // period fits.
                if (startIndex > endIndex)
                {
                    return 0;
                }

                return endIndex - startIndex + 1;
            }
            catch
            {
                // Any failure reading the spectrum shows as zero periods.
                return 0;
            }
        }
    }

    private IProvideUnits unitProvider { get; }

    /// <summary>
    /// The single profile the dialog was opened for, as a one-item list.
    /// </summary>
    public IList<IProfile> SelectedProfiles => [SelectedProfile];
    /// <summary>
    /// Rebuilt on every read from the current checks.
    /// </summary>
    public IList<IMotion> SelectedMotions => Motions.Where(x => x.IsSelected).Select(x => x.Motion).ToList();

    public bool success { get; set; }
}
