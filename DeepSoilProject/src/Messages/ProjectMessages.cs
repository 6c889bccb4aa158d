using CommunityToolkit.Mvvm.Messaging.Messages;
using DeepSoilFile;
using LORRAVIA.CommonCode;
using System.Collections.Generic;

namespace DeepSoilProject
{
    /// <summary>
    /// Marks the messages after which computed results no longer match the project;
    /// ResultsInvalidationListener clears results when it receives one.
    /// </summary>
    public interface IInvalidateResults
    {
    }

    /// <summary>
    /// Request messages: the responder puts the object in Response. Reading Response with no reply
    /// throws.
    /// </summary>
    public class PreferencesRequestMessage<T> : RequestMessage<T>
    {
    }

    public class ActiveProjectRequestMessage : RequestMessage<Project>
    {
    }

    public class DefaultsProviderRequestMessage : RequestMessage<DefaultFactory>
    {
    }

    public class ModelCompatibilityHandlerRequestMessage : RequestMessage<ModelCompatibilityHandler>
    {
    }

    public class MeanProfileRequestMessage : RequestMessage<IProfile>
    {
    }

    public class AutoProfileGenerationActionHandlerRequestMessage : RequestMessage<ILongActionHandler>
    {
    }

    /// <summary>
    /// Carries the new profile models; sender is the object that sent them, so it can ignore its
    /// own broadcast.
    /// </summary>
    public class ProfilesChangedMessage : ValueChangedMessage<IList<Profile>>, IInvalidateResults
    {
        public object sender { get; }

        public ProfilesChangedMessage(IList<Profile> value, object sender) : base(value)
        {
            this.sender = sender;
        }
    }

    public class MeanProfileChangedMessage : ValueChangedMessage<Profile>, IInvalidateResults
    {
        public object sender { get; }

        public MeanProfileChangedMessage(Profile value, object sender) : base(value)
        {
            this.sender = sender;
        }
    }

    /// <summary>
    /// Value is true when the realized profiles have been generated.
    /// </summary>
    public class AutomaticProfileGeneratorMessage : ValueChangedMessage<bool>, IInvalidateResults
    {
        public AutomaticProfileGeneratorMessage(bool value) : base(value)
        {
        }
    }

    /// <summary>
    /// Value is true when dynamic curve randomization applies to the mean profile layers.
    /// </summary>
    public class DynamicCurveRandomizationChangedMessage : ValueChangedMessage<bool>
    {
        public DynamicCurveRandomizationChangedMessage(bool value) : base(value)
        {
        }
    }

    /// <summary>
    /// These carry no data. Recipients react to the message type alone.
    /// </summary>
    public class ProjectSettingsChangedMessage : IInvalidateResults
    {
    }

    public class GeneralSettingsChangedMessage : IInvalidateResults
    {
    }

    public class ProjectTitleChangedMessage
    {
    }

    public class RecentFilesFoldersChangedMessage
    {
    }

    public class WorkFlowTabVisibilityUpdated
    {
    }
}
