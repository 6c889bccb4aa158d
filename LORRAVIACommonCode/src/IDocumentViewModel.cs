namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// A pane view model that shows a project. CloseAction is set so the main window can detach it
    /// when it closes.
    /// </summary>
    public interface IDocumentViewModel : IPaneViewViewModel
    {
        IProject Project { get; }

        // Not perfect but here if we cant come up with anything better. This won't be readonly but is useful to give the main window a simple method to 
        // unhook from a IPaneView. It can be moved back in IPaneViewModel if necessary
        Action<IDocumentViewModel> CloseAction { get; set; }
    }
}
