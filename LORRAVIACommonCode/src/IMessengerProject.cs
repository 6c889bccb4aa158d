using CommunityToolkit.Mvvm.Messaging;

namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// Describes a project that uses CommunityToolkit.Mvvm's messaging system.
    /// </summary>
    public interface IMessengerProject
    {
        /// <summary>
        /// A link to the messenger so classes that classes that own project but are otherwise not involved or
        /// linked with the messenger manager can get access to the project's messenger.
        /// </summary>
        IMessenger messenger { get; set; }
    }
}
