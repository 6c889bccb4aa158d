/*
 * Declares font settings: style flags, a double size and a font name.
 */
namespace LORRAVIA.Charting
{
  public interface IFontOptions
  {
    bool Italic { get; set; }

    bool Bold { get; set; }

    bool Underlined { get; set; }

    double FontSize { get; set; }

    string FontName { get; set; }
  }
}
