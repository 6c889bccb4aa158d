/*
 * Makes a checkable command act like a radio button: checking one model unchecks every other model
 * in the caller-supplied group, which may include this model.
 */
using System.Collections.Generic;
using CommunityToolkit.Mvvm.Input;

namespace LORRAVIA.CommonCode
{
	public class RadioCheckableUICommandModel : CheckableUICommandModel
	{
		public RadioCheckableUICommandModel(IEnumerable<RadioCheckableUICommandModel> radioGroup, bool isChecked, string name, string title, string caption, string description, string icon, IRelayCommand? relayCommand = null)
			: base(isChecked, name, title, caption, description, icon, relayCommand)
		{
			// Runs while _radioGroup is still the empty default list, so a checked new item does
			// not uncheck siblings in the passed group.
			IsChecked = isChecked;
			_radioGroup = radioGroup;
		}

		public override bool IsChecked
		{
			get => _isChecked;
			set
			{
				// Only a change to true is acted on. Setting false is ignored, so an item is
				// cleared only by checking another one in its group.
				if (_isChecked != value && value)
				{
					_isChecked = true;
					if (_isChecked)
					{
						foreach (var item in _radioGroup)
						{
							if (item != this)
							{
								// Writes the field, not the property, so siblings do not re-enter
								// this setter.
								item._isChecked = false;
								item.OnPropertyChanged(nameof(IsChecked));
							}
						}
					}
					OnPropertyChanged(nameof(IsChecked));
				}
			}
		}

		readonly IEnumerable<RadioCheckableUICommandModel> _radioGroup = new List<RadioCheckableUICommandModel>();
	}
}
