namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// A view that takes part in the messenger system; passed to IListenForChangeViews when it becomes active.
    /// </summary>
    public interface IMessengerView
    {
    }
}
