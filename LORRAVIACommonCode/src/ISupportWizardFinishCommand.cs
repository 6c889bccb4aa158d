using System.ComponentModel;

namespace LORRAVIA.CommonCode;

/// <summary>
/// A wizard page that runs its own step when the user finishes the wizard; setting e.Cancel
/// keeps the wizard open.
/// </summary>
public interface ISupportWizardFinishCommand
{
    public bool CanFinish { get; }

    public void OnFinish(CancelEventArgs e);
}
