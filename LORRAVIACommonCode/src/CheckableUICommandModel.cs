/*
 * Adds a checked state to a UI command model and raises PropertyChanged only when the value
 * actually changes, so bound toggles refresh without redundant notifications.
 */
using System.ComponentModel;
using CommunityToolkit.Mvvm.Input;

namespace LORRAVIA.CommonCode;

public class CheckableUICommandModel : UICommandModel, ICheckableUICommandModel
{
	public CheckableUICommandModel()
	{
	}
	public CheckableUICommandModel(bool isChecked)
	{
		IsChecked = isChecked;
	}

	public CheckableUICommandModel(bool isChecked, string name, string title, string caption, string description, string icon, IRelayCommand? relayCommand = null)
		: base(name, title, caption, description, icon, relayCommand)
	{
		IsChecked = isChecked;
	}

	public virtual bool IsChecked
	{
		get => _isChecked;
		set
		{
			if (_isChecked != value)
			{
				_isChecked = value;
				OnPropertyChanged(nameof(IsChecked));
			}
		}
	}
	/// <summary>
	/// Protected so the radio variant can clear siblings by writing the field directly, bypassing
	/// this setter.
	/// </summary>
	protected bool _isChecked;

	public event PropertyChangedEventHandler? PropertyChanged;
	protected void OnPropertyChanged(string propertyName)
	{
		PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
	}
}
