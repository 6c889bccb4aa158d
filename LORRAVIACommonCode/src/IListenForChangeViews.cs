/*
 * Receives the sender and the new IMessengerView when the active view changes.
 */
using CommunityToolkit.Mvvm.Messaging;

namespace LORRAVIA.CommonCode
{
    public interface IListenForChangeViews
    {
        void OnActiveViewChanged(object sender, IMessengerView view);
    }
}
