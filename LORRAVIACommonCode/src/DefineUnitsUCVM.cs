/*
 * View model for a resizable 500 by 300 dialog that lists unit definitions and an optional note.
 * Its Defaults command asks for confirmation in a second dialog, opened through a launcher
 * obtained from the default messenger, and can then reset every definition.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

namespace LORRAVIA.CommonCode;

public partial class DefineUnitsUCVM : DialogViewModelBase, IResizableDialogViewModel
{
    public override string DefaultTitle => "Define Units";
    
    private IDialogLauncher _dialogLauncher { get; }
    public DefineUnitsUCVM(IList<IUnitDefinitionSelection> unitDefinitions)
    {
        this.unitDefinitions = unitDefinitions;
        // Reads the reply to DialogLauncherRequestMessage at construction, so a recipient must
        // already answer that request. RequestMessage.Response throws when no reply was given.
        _dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
    }

    public IList<IUnitDefinitionSelection> unitDefinitions { get; }
    
    public string? Note { get; set; }

    /// <summary>
    /// Computed from Note on each read, so the note shows whenever Note is not null, including when
    /// it is empty.
    /// </summary>
    public bool isNoteVisible => Note != null;

    [RelayCommand]
    private void Defaults() {

        var dVm = new DefaultsDlgVM();
        // If the launcher is null, no dialog is shown and the result stays false, so nothing is
        // restored.
        _dialogLauncher?.ShowDialog(dVm);
        // Definitions are reset only when the user confirmed with Okay and also chose
        // RestoreOriginal.
        if(dVm.DialogResult && dVm.RestoreOriginal)
            foreach(var def in unitDefinitions)
                def.restore_defaults();
    }

    public bool isResizable => true;
    public double DialogWidth => 500;
    public double DialogHeight => 300;
}
