/*
 * Pairs a settable messenger with RegisterMessages, which is passed the IMessenger to register
 * with.
 */
using CommunityToolkit.Mvvm.Messaging;

namespace LORRAVIA.CommonCode
{
    public interface IRegisterMessages
    {
        void RegisterMessages(IMessenger m);

        IMessenger messenger { get; set; }
    }
}
