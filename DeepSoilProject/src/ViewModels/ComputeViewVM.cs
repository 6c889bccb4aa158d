/*
 * Validates the project, runs the soil computation, and tracks whether the project settings
 * changed by comparing byte snapshots. Compute validates first, then calls PreCompute, takes a
 * settings snapshot through SaveInitialState, and then calls RunCompute. hasChangeOccured compares
 * the live settings bytes with that snapshot. ValidateAndSave broadcasts a settings-changed
 * message when the two differ.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using DeepSoilProject.Helpers;
using LORRAVIA.CommonCode;

namespace DeepSoilProject.ViewModels;

public partial class ComputeViewVM : ViewVM
{
    Project project;
    IProjectSettings projectSettings;
    /// <summary>
    /// Byte snapshot of the project settings taken by SaveInitialState; it stays null until that
    /// first runs, which makes hasChangeOccured report a change.
    /// </summary>
    byte[] backup;

    public ComputeOptionsVM computeOptionsVM { get; }

    public ComputeViewVM(Project proj)
    {
        project = proj;
        projectSettings = proj.projectSettings;
        computeOptionsVM = new ComputeOptionsVM(proj, projectSettings, proj.units);
    }

    /// <summary>
    /// The layer-set check and the motion check share errorMessage, and the motion provider is only
    /// checked once the layers pass.
    /// </summary>
    [RelayCommand]
    private void Compute()
    {
        // Verify the soil layers are valid before computing

        if (!SoilLayerHelpers.ValidateSoilLayers(project.SoilLayers, project.units, out string errorMessage)
            || !project.motionProvider.Validate(project.projectSettings, out errorMessage))
        {
            // Fail, return
            WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response.ShowErrorMessageBox("Error", errorMessage);
            return;
        }
        // Each layer's own check runs next, and the first failing layer's message is shown before
        // anything is computed.
        foreach (var layer in project.SoilLayers)
        {
            if (!layer.Validate(out string error))
            {
                WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response.ShowErrorMessageBox("Error", error);
                return;
            }
        }

        project.PreCompute();

        // The snapshot is taken after PreCompute, so edits PreCompute makes to the settings are
        // not counted as user changes.
        SaveInitialState();

        project.RunCompute();
    }

    public override void SaveInitialState()
    {
        backup = project.projectSettings.GetByteCopy();
    }

    public override bool ValidateAndSave()
    {
        // Always return true because general settings does not have any state.
        if (hasChangeOccured)
            WeakReferenceMessenger.Default.Send(new GeneralSettingsChangedMessage());
        return true;
    }

    public override bool hasChangeOccured
    {
        get
        {
            byte[] currentSettingsBackup = project.projectSettings.GetByteCopy();
            // Serializer is null in unit testing so initialize for code coverage.
            if (currentSettingsBackup != null && backup != null)
                if (SerializeHelper.AreBytesEqual(backup, currentSettingsBackup)) return false;
            // A null copy on either side falls through to here, so it counts as changed.
            return true;
        }
    }

    public override ViewState viewType => ViewState.Compute;
}
