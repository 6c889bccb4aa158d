/*
 * Messenger message carrying a single bool, read back through the Value property inherited from
 * ValueChangedMessage.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace DeepSoilProject
{
    public class IsInputMotionOpenedMessage : ValueChangedMessage<bool>
    {
        public IsInputMotionOpenedMessage(bool value)
            : base(value)
        {
        }
    }
}
