/*
 * Holds the defaults dialog's two flags and an optional note, whose visibility flag is true only
 * when the note is non-empty.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace LORRAVIA.CommonCode;

public partial class DefaultsDlgVM : DialogViewModelBase, IOkCancelDialogViewModel
{
    /// <summary>
    /// Changing either flag also raises a change notice for the other, so bindings on both refresh
    /// together.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(SetProgramDefaults))]
    bool restoreOriginal;
    public string Note { get; set; } = string.Empty;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(RestoreOriginal))]
    bool setProgramDefaults = true;

    public DefaultsDlgVM(string? note = null)
    {
        if (note != null)
            Note = note;
    }

    public bool IsNoteVisible => !string.IsNullOrEmpty(Note);

    public override string DefaultTitle => "Defaults";
}
