/*
 * Pane view model with observable active, visible and content state, plus a name, an icon key and
 * a title that defaults to the name. Only the three-argument constructor sets content and
 * registers on the default weak messenger for active-document changes. Each such message is
 * forwarded, together with this pane, to the ActiveDocumentChanged callback.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;

namespace LORRAVIA.CommonCode;

public partial interface IPaneViewViewModel
{
}

public partial class PaneViewModel : ObservableObject, IPaneViewViewModel
{
    [ObservableProperty] private bool isActive;
    [ObservableProperty] private object? contentViewModel;

    public string PaneHeight { get; set; } = "*";

    [ObservableProperty]
    private bool isVisible = true;

    public PaneViewModel(string name, string iconKey)
    {
        Name = name;
        IconKey = iconKey;
    }

    public PaneViewModel(string name, string iconKey, object paneViewModel) : this(name, iconKey)
    {
        ContentViewModel = paneViewModel;
        WeakReferenceMessenger.Default.Register<PaneViewModel, ActiveDocumentViewChangedMessage>(this, (r, m) => OnActiveDocumentViewChangedMessage(m));
    }

    private void OnActiveDocumentViewChangedMessage(ActiveDocumentViewChangedMessage m)
    {
        // When no callback is set, the message is ignored.
        ActiveDocumentChanged?.Invoke(m, this);
    }

    public Action<ActiveDocumentViewChangedMessage, PaneViewModel>? ActiveDocumentChanged { get; set; }

    public string Name { get; }
    public virtual string Title => Name;
    public string IconKey { get; }
}
