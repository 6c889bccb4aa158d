/*
 * Presents a triplet of motions (h1, h2, v) to the UI, exposing their names, colours and folder
 * and keeping a shared selection flag. The menu command handlers take one of two paths. Selection
 * handlers broadcast toggle messages on the default weak-reference messenger. Processing handlers
 * ask the messenger for a dialog launcher, let the user pick one of the three motions, then open a
 * dialog for that motion. Changes to the colour properties and to IsSelected are written straight
 * through to the underlying motions.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using LORRAVIA.CommonCode;
using System.Collections.Generic;
using System.Drawing;

namespace DeepSoilProject.ViewModels;

public partial class MotionTripletVM : ObservableObject
{
    /// <summary>
    /// The command handlers read triplet when they run, so it must be set before the menu is built.
    /// </summary>
    public MotionTripletVM(MotionTriplet triplet)
    {
        this.triplet = triplet;
        AddMenuCommands();
    }

    public MotionTriplet triplet { get; set; }

    /// <summary>
    /// These casts throw at access time if the stored motion is not a MotionVM.
    /// </summary>
    public MotionVM MotionH1 => (MotionVM)triplet.h1;
    public MotionVM MotionH2 => (MotionVM)triplet.h2;
    public MotionVM MotionV => (MotionVM)triplet.v;
    public string Name => triplet.id;
    public string MotionH1Name => triplet.h1.Name;
    public string MotionH2Name => triplet.h2.Name;
    public string MotionVName => triplet.v.Name;
    /// <summary>
    /// The folder comes from h1 alone; h2 and v are not consulted.
    /// </summary>
    public string Folder => triplet.h1.Folder;
    /// <summary>
    /// An equal colour returns early, so no change notification is raised. Only a real change is
    /// written to the motion and announced.
    /// </summary>
    public Color MotionH1Color { get => triplet.h1.Color; set { if (triplet.h1.Color == value) return; triplet.h1.Color = value; OnPropertyChanged(nameof(MotionH1Color)); } }
    public Color MotionH2Color { get => triplet.h2.Color; set { if (triplet.h2.Color == value) return; triplet.h2.Color = value; OnPropertyChanged(nameof(MotionH2Color)); } }
    public Color MotionVColor { get => triplet.v.Color; set { if (triplet.v.Color == value) return; triplet.v.Color = value; OnPropertyChanged(nameof(MotionVColor)); } }
    public IList<ICommandAction> MenuCommands { get; private set; }

    private void AddMenuCommands()
    {
        // The collection expression targets IList, so the result is a mutable list and the Add
        // calls below succeed.
        MenuCommands =
        [
            new MenuCommandAction("Baseline correction", OpenBaselineCorrection, "BaselineCorrection"),
            new MenuCommandAction("Timestep reduction", OpenTimestepReduction, "TimestepReduction"),
            new MenuCommandAction("Estimate Kappa", OpenEstimateKappa, "EstimateKappa"),
            new MenuCommandAction("Motion triplet view", OpenMotionTripletView, "SingleMotionView"),
            new MenuSeparatorAction()
        ];

        MenuCommands.Add(new MenuSeparatorAction());
        MenuCommands.Add(new MenuCommandAction("Select all motion triplets", SelectAllMotions, "SelectAll"));
        MenuCommands.Add(new MenuCommandAction("Select all motion triplets in this folder", SelectAllFolderMotions, "SelectAll"));
        MenuCommands.Add(new MenuSeparatorAction());
        MenuCommands.Add(new MenuCommandAction("Deselect all motion triplets", DeselectAllMotions, "SelectNone"));
        MenuCommands.Add(new MenuCommandAction("Deselect all motion triplets in this folder", DeselectAllFolderMotions, "SelectNone"));
    }

    private void SelectAllMotions()
    {
        WeakReferenceMessenger.Default.Send(new ToggleSelectAllMotions(true));
    }

    private void DeselectAllMotions()
    {
        WeakReferenceMessenger.Default.Send(new ToggleSelectAllMotions(false));
    }

    private void SelectAllFolderMotions()
    {
        // The folder-scoped message carries h1's FileName. Receivers use that value to decide
        // which triplets belong to the same folder.
        WeakReferenceMessenger.Default.Send(new ToggleSelectAllFolderMotions(true, triplet.h1.FileName));
    }

    private void DeselectAllFolderMotions()
    {
        WeakReferenceMessenger.Default.Send(new ToggleSelectAllFolderMotions(false, triplet.h1.FileName));
    }

    /// <summary>
    /// The picker offers all three motions with h1 preselected. It returns null when the dialog
    /// closes with a false DialogResult, so callers can treat cancellation as no selection.
    /// </summary>
    private IMotion? GetSelectedMotion(IDialogLauncher dialogLauncher)
    {
        List<IMotion> motions = [triplet.h1, triplet.h2, triplet.v];

        SelectMotionsUCVM selectMotionsDialog = new(motions, triplet.h1);

        dialogLauncher.ShowDialog(selectMotionsDialog, true, false);

        return selectMotionsDialog.DialogResult ? selectMotionsDialog.SelectedMotion : null;
    }

    private void OpenMotionTripletView()
    {
        // The launcher is the Response to a request message, so some recipient must be registered
        // to answer it before this menu item is used.
        IDialogLauncher dialogLauncher = WeakReferenceMessenger.Default
            .Send<DialogLauncherRequestMessage>().Response;

        MotionTripletViewUCVM motionTripletVM = new(this, triplet.h1.unitProvider);

        dialogLauncher.ShowDialog(motionTripletVM, true, false);
    }

    private void OpenEstimateKappa()
    {
        IDialogLauncher dialogLauncher = WeakReferenceMessenger.Default
            .Send<DialogLauncherRequestMessage>().Response;

        // Returns without opening anything when the user cancels or the chosen motion is not a
        // MotionVM. The kappa dialog therefore always gets a MotionVM.
        if (GetSelectedMotion(dialogLauncher) is not MotionVM selectedMotion)
        {
            return;
        }

        EstimateKappaUCVM estimateKappaDialog = new(selectedMotion, selectedMotion.unitProvider);

        dialogLauncher.ShowDialog(estimateKappaDialog, true, false);
    }

    private void OpenBaselineCorrection()
    {
        IDialogLauncher dialogLauncher = WeakReferenceMessenger.Default
            .Send<DialogLauncherRequestMessage>().Response;

        if (GetSelectedMotion(dialogLauncher) is not MotionVM selectedMotion)
        {
            return;
        }

        // Each processing dialog receives the chosen motion's own unitProvider rather than h1's.
        BaselineCorrectionUCVM baselineCorrectionVM = new(selectedMotion, selectedMotion.unitProvider, 1, false);

        dialogLauncher.ShowDialog(baselineCorrectionVM, true, false);
    }

    private void OpenTimestepReduction()
    {
        IDialogLauncher dialogLauncher = WeakReferenceMessenger.Default
            .Send<DialogLauncherRequestMessage>().Response;

        if (GetSelectedMotion(dialogLauncher) is not MotionVM selectedMotion)
        {
            return;
        }

        TimestepReductionUCVM timestepReductionDialog = new(selectedMotion, selectedMotion.unitProvider);

        dialogLauncher.ShowDialog(timestepReductionDialog, true, false);
    }

    /// <summary>
    /// The toolkit source generator builds the public IsSelected property from this field and calls
    /// the partial hook below on change.
    /// </summary>
    [ObservableProperty]
    private bool isSelected;

    partial void OnIsSelectedChanged(bool oldValue, bool newValue)
    {
        // Copies the new state to all three motions so each of them stays in step with the
        // triplet.
        if (oldValue != newValue)
        {
            triplet.h1.isSelected = newValue;
            triplet.h2.isSelected = newValue;
            triplet.v.isSelected = newValue;
        }
    }
}
