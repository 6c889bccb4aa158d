/*
 * Base for editable views that report changes, validate and save, and give an error message.
 * Unsubscribe removes every messenger registration of the instance.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;

namespace DeepSoilProject.ViewModels;
public abstract class ViewVM : ObservableObject, IValidateView
{
	public abstract bool hasChangeOccured { get; }
	public abstract ViewState viewType { get; }
	public abstract bool ValidateAndSave();
	public abstract void SaveInitialState();
	public virtual string GetErrorMessage()
	{
		return string.Empty;
	}
	public virtual void Unsubscribe()
	{
		WeakReferenceMessenger.Default.UnregisterAll(this);
	}

}
