/*
 * Backs a resizable wizard dialog that holds an observable collection of pages and the selected
 * page. The given title becomes both DefaultTitle and Title.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;

namespace LORRAVIA.CommonCode;

public partial class WizardUCVM : DialogViewModelBase, IResizableDialogViewModel
{
    public override string DefaultTitle { get; } = string.Empty;
    public bool isResizable { get; set; } = true;
    public double DialogWidth { get; set; } = 600;
    public double DialogHeight { get; set; } = 500;

    /// <summary>
    /// The toolkit generates an observable SelectedItem property from this field, raising change
    /// notifications when it changes.
    /// </summary>
    [ObservableProperty]
    IWizardPageBase? _selectedItem;

    public WizardUCVM(string title, ObservableCollection<IWizardPageBase> wizardPages)
    {
        this.wizardPages = wizardPages;

        DefaultTitle = title;
        Title = DefaultTitle;
    }

    public ObservableCollection<IWizardPageBase> wizardPages { get; }
}
