using System.ComponentModel;

namespace LORRAVIA.CommonCode;

/// <summary>
/// A wizard page that runs its own step when the user moves to the next page; setting
/// e.Cancel keeps the wizard on this page.
/// </summary>
public interface ISupportWizardNextCommand
{
    public bool CanGoForward { get; }

    public void OnGoForward(CancelEventArgs e);
}
