/*
 * Getter and setter pair for a font name string.
 */
namespace QuasaLia;

public interface IFontProperty
{
    string get_font_name();
    void set_font_name(string fontName);
}
