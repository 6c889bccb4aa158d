/*
 * Base for dialog view models. Construction builds the Okay and Cancel commands from overridable
 * actions and guards, seeds the title from DefaultTitle, and fetches a help page retriever over
 * the default weak messenger. It then adds a help header item built from that retriever. Okay sets
 * DialogResult true and Cancel sets it false; both then call Close, which raises Closing for the
 * host. Cleanup raises OnCleanup separately.
 */
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Resources;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

namespace LORRAVIA.CommonCode;

public abstract partial class DialogViewModelBase : ObservableObject
{
    private const string DEFAULT_ICON = "AppIcon";
    private bool _dialogResult = false;

    public abstract string DefaultTitle { get; }
    [ObservableProperty] private string title = string.Empty;
    public ObservableCollection<BaseHeaderItemModel> HeaderItems { get; } = new ObservableCollection<BaseHeaderItemModel>();

    public DialogViewModelBase()
    {
        // The action and guard properties are read once here, so each command keeps the delegates
        // those overrides returned during base construction.
        OkayCommand = new RelayCommand(OkayAction, CanOkay);
        CancelCommand = new RelayCommand(CancelAction, CanCancel);
        // DefaultTitle is read before the derived constructor body runs, so an override must not
        // depend on state that body sets.
        title = DefaultTitle;
        // Must come before InitializeHeaderItems, which hands this retriever to the help item.
        // Response throws if no recipient replied.
        helpPageRetriever = WeakReferenceMessenger.Default.Send<HelpPageRetrieverRequestMessage>().Response;
        InitializeHeaderItems();
    }
    
    protected IHelpPageRetriever helpPageRetriever { get; }

    private void InitializeHeaderItems() {

        var helpItem = new HelpHeaderItemModel(helpPageRetriever);
        
        HeaderItems.Add(helpItem);
    }

    /// <summary>
    /// This generic property exists at the base level to allow switching it on and off in XAML
    /// </summary>
    public bool showHelpButton {
        // Returns IsVisible of the first HelpHeaderItemModel, or false when there is none.
        get => HeaderItems?.Where(x => x as HelpHeaderItemModel is not null)?.FirstOrDefault()?.IsVisible ?? false;
        set {
            var headerItem = HeaderItems
                ?.Where(x => x as HelpHeaderItemModel is not null)
                ?.FirstOrDefault();

            // With no help item, the assigned value is dropped.
            if (headerItem is not null)
                headerItem.IsVisible = value;
        }
    }
    
    [ObservableProperty] private string iconName = DEFAULT_ICON;
    
    public event EventHandler? OnCleanup;

    public virtual void Cleanup() {
        OnCleanup?.Invoke(this, EventArgs.Empty);
    }

    public event EventHandler? Closing;

    public virtual void Close() {
        Closing?.Invoke(this, EventArgs.Empty);
    }

    public bool DialogResult => _dialogResult;

    /// <summary>
    /// Resets the result without closing, so later reads report false until Okay runs again.
    /// </summary>
    public void InvalidateDialogResult()
    {
        _dialogResult = false;
    }

    #region Okay Button
    public IRelayCommand OkayCommand { get; set; }
    public virtual Func<bool> CanOkay => () => true;
    public virtual Action OkayAction
    {
        get
        {
            return () =>
            {
                // The result is set before Close, so Closing handlers already see true.
                _dialogResult = true;
                Close();
            };
        }
    }
    #endregion // Okay Button

    #region Close or Cancel Button
    public IRelayCommand CancelCommand { get; set; }
    public virtual Func<bool> CanCancel => () => true;
    public virtual Action CancelAction
    {
        get
        {
            return () =>
            {
                _dialogResult = false;
                Close();
            };
        }
    }
    #endregion // Close or Cancel Button
}
