/*
 * Bindable damping row holding a name, an enabled flag and a numeric value. Each setter raises
 * PropertyChanged only when the value differs, and toggling IsEnabled also raises
 * OnIsEnabledChanged with the entry so an owner can react to that row.
 */
using System.ComponentModel;

namespace DeepSoilProject.ViewModels
{
	public class DampingEntry : INotifyPropertyChanged
	{
		private string _name = "";
		private bool _isEnabled;
		private double _value;

		public bool IsEnabled
		{
			get => _isEnabled;
			set
			{
				if (_isEnabled != value)
				{
					_isEnabled = value;
					OnPropertyChanged(nameof(IsEnabled));
					OnIsEnabledChanged?.Invoke(this);
				}
			}
		}

		public string Name
		{
			get => _name;
			set
			{
				if (_name != value)
				{
					_name = value;
					OnPropertyChanged(nameof(Name));
				}
			}
		}

		public double Value
		{
			get => _value;
			set
			{
				// Double inequality means assigning NaN over NaN still counts as a change and
				// notifies.
				if (_value != value)
				{
					_value = value;
					OnPropertyChanged(nameof(Value));
				}
			}
		}

		public event System.Action<DampingEntry> OnIsEnabledChanged;

		public event PropertyChangedEventHandler PropertyChanged;
		protected void OnPropertyChanged(string propertyName) 
			=> PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

	}
}
