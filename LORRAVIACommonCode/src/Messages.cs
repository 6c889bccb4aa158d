/*
 * SetNewMessenger unregisters rm from the old messenger, which may be null, then stores the new
 * messenger on rm and registers rm's handlers with it.
 */
using CommunityToolkit.Mvvm.Messaging;

namespace LORRAVIA.CommonCode
{
    public static class Messages
    {
        public static void Unregister(IMessenger messenger, object o)
        {
            messenger?.UnregisterAll(o);
        }

        public static void SetNewMessenger(IMessenger oldMessenger, IMessenger newMessenger, IRegisterMessages rm)
        {
            Unregister(oldMessenger, rm);
            rm.messenger = newMessenger;
            rm.RegisterMessages(newMessenger);
        }
    }
}
