using CommunityToolkit.Mvvm.Messaging;
using DeepSoilProject.Scripting;

namespace DeepSoilProject;


public class ResultsInvalidationListener
{
	private readonly WeakReferenceMessenger _messenger;
	private readonly Project? _owner;

	/// <summary>
	/// With no owner, every invalidating message clears results, whatever project sent it.
	/// </summary>
	public ResultsInvalidationListener(WeakReferenceMessenger messenger, Project? owner = null)
	{
		_messenger = messenger ?? throw new ArgumentNullException(nameof(messenger));
		_owner = owner;
		_messenger.Register<ResultsInvalidationListener, ProjectSettingsChangedMessage>(this, OnMessageReceived);
		_messenger.Register<ResultsInvalidationListener, ProfilesChangedMessage>(this, OnMessageReceived);
		_messenger.Register<ResultsInvalidationListener, MeanProfileChangedMessage>(this, OnMessageReceived);
		_messenger.Register<ResultsInvalidationListener, AutomaticProfileGeneratorMessage>(this, OnMessageReceived);
		_messenger.Register<ResultsInvalidationListener, GeneralSettingsChangedMessage>(this, OnMessageReceived);
	}

	void OnMessageReceived(object recipient, IInvalidateResults message)
	{
		// Cross-project isolation: when this listener is bound to an owning
		// project, ignore messages whose sender came from a different project.
		// This stops one project's results from clearing another project's
		// results when both projects are loaded in the same process.
		if (_owner is not null)
		{
			if (!ScriptingNotifierHelper.ShouldHandleCrossProjectMessage(_owner, GetMessageSender(message)))
				return;
		}

		// Clearing results also marks the project modified.
		_messenger.Send(new ResultsClearedMessage());
		_messenger.Send(new ProjectHasBeenModifiedMessage());
	}

	private static object? GetMessageSender(IInvalidateResults message)
	{
		// Only profile and mean-profile messages carry a sender; the others yield null for the
		// cross-project check.
		return message switch
		{
			ProfilesChangedMessage m => m.sender,
			MeanProfileChangedMessage m => m.sender,
			_ => null
		};
	}

	public void Unsubcribe()
	{
		_messenger.Unregister<ProjectSettingsChangedMessage>(this);
		_messenger.Unregister<ProfilesChangedMessage>(this);
		_messenger.Unregister<MeanProfileChangedMessage>(this);
		_messenger.Unregister<AutomaticProfileGeneratorMessage>(this);
		_messenger.Unregister<GeneralSettingsChangedMessage>(this);
	}

}
