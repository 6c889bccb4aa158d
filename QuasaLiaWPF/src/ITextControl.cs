/*
 * Exposes a control's text as read-only, with no setter declared.
 */
namespace QuasaLia;

public interface ITextControl
{
    public string Text { get; }
}
