/*
 * Contract for a wizard page: header and description text, separate enabled and shown flags for
 * Back, Cancel, Finish and Next, and an untyped GoToPage value.
 */
namespace LORRAVIA.CommonCode;

public interface IWizardPageBase
{
    public string Description { get; }
    public string Header { get; }

    public bool CanBack { get; }
    public bool CanCancel { get; }
    public bool CanFinish { get; }
    public bool CanNext { get; }
    public bool ShowBack { get; }
    public bool ShowCancel { get; }
    public bool ShowFinish { get; }
    public bool ShowNext { get; }

    public object GoToPage { get; }
}
