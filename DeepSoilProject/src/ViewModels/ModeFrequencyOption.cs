/*
 * Holds one selectable option's display text, stored string value and tooltip.
 */
namespace DeepSoilProject.ViewModels
{
	public class ModeFrequencyOption
	{
		public string DisplayText { get; set; }

		public string Value { get; set; }

		public string ToolTip { get; set; }
	}
}
