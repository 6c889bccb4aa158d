/*
 * Document pane tied to a project: its title prefixes the project title, and its Close command
 * hands the document to a caller-supplied callback.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace LORRAVIA.CommonCode;

public partial class DocumentViewModel : PaneViewModel, IDocumentViewModel
{
    [ObservableProperty] private bool showCloseButton = true;

    public DocumentViewModel(IProject project, string name, string iconKey) : base(name, iconKey)
    {
        Project = project;
    }

    /// <summary>
    /// Chains through the two-argument pane constructor, so the content is set here and no
    /// active-document message registration is made.
    /// </summary>
    public DocumentViewModel(IProject project, string name, string iconKey, object contentViewModel) : this(project, name, iconKey)
    {
        ContentViewModel = contentViewModel;
    }

    [RelayCommand]
    void Close() {
        // When CloseAction is unset, closing does nothing.
        CloseAction?.Invoke(this);
    }

    public Action<IDocumentViewModel>? CloseAction { get; set; }

    public IProject Project { get; }

    public override string Title => ViewTitleWithProject(Project, Name);

    /// <summary>
    /// A project titled "Site A" with view "Plot" gives "Site A - Plot"; a null project or an empty
    /// title gives just "Plot".
    /// </summary>
    public static string ViewTitleWithProject(IProject? proj, string viewModelName) {
        string? projTitle = proj?.Title;
        if(!string.IsNullOrEmpty(projTitle))
            return $"{projTitle} - {viewModelName}";
        else
            return viewModelName;
    }
}
