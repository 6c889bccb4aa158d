/*
 * Holds the display data for a UI command: name, title, caption, description, icon, keyboard
 * gesture text and an optional relay command. Titles passed to the constructor are capitalized
 * word by word. Setting Title later keeps the text as given.
 */
using CommunityToolkit.Mvvm.Input;

namespace LORRAVIA.CommonCode;

public class UICommandModel : IUICommandModel
{
	/// <summary>
	/// Uppercases the first character after any whitespace or punctuation and leaves other letters
	/// as they are, so "save as-copy" becomes "Save As-Copy". Null or whitespace-only input is
	/// returned unchanged.
	/// </summary>
	public static string CapitalizeFirstLetters(string input)
	{
		if (input == null || string.IsNullOrWhiteSpace(input))
			return input;

		char[] chars = input.ToCharArray();
		bool capitalizeNext = true;

		for (int i = 0; i < chars.Length; i++)
		{
			if (char.IsWhiteSpace(chars[i]) || char.IsPunctuation(chars[i]))
			{
				// Add spaces, semicolons, and punctuation as is
				capitalizeNext = true;
			}
			else if (capitalizeNext)
			{
				// Capitalize the current character if it's the first letter of a word
				chars[i] = char.ToUpper(chars[i]);
				capitalizeNext = false; // Avoid capitalizing subsequent letters in the word
			}
		}

		return new string(chars);
	}

	public virtual string InputGestureText { get; set; } = string.Empty;

	public UICommandModel()
	{
	}
	public UICommandModel(string name, string title, string caption, string description, string icon, IRelayCommand? relayCommand = null)
	{
		Name = name;
		Title = CapitalizeFirstLetters(title);
		Caption = caption;
		Description = description;
		Icon = icon;
		this.relayCommand = relayCommand;
	}
	public string Name { get; set; }
	public virtual string Title { get; set; }
	public virtual string Caption { get; set; }
	public virtual string Description { get; set; }
	public virtual string DescriptionWithInputGestureText
	{
		get
		{
			// With Description "Open file" and InputGestureText "Ctrl+O", this gives "Open file
			// (Ctrl+O)". With no gesture text, only the description is returned.
			if (!string.IsNullOrEmpty(InputGestureText))
			{
				return $"{Description} ({InputGestureText})";
			}
			return Description;
		}
	}
	public virtual string Icon { get; set; }
	public IRelayCommand? relayCommand { get; set; }
}
