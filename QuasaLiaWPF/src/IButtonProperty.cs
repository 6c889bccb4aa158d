// Ignore Spelling: ic

using System.Windows.Input;

namespace QuasaLia;

/// <summary>
/// GeneratingButtonTemplateSelector gives items implementing this interface the buttonTemplate, and
/// checks for them before any other type.
/// </summary>
public interface IButtonProperty
{
    public ICommand LaunchDialog { get; }

    public void launchDialog();

    public IHaveThemeIconLookup? themeIconLookup { get; }

    public bool? BoolValue { get; }

    public string DisabledTooltipText { get; }
    public bool ShowTooltipOnDisabled { get; }
}
