/*
 * Contract for key handling: classifying keys, parsing strings into keys and modifiers, creating
 * or clearing command key bindings, and turning keys into input strings.
 */
namespace LORRAVIA.CommonCode.KeyboardShortcuts;

public interface IKeyHelper
{
    public bool IsFunctionKey(IKeyModel key);
    public bool IsNoneKey(IKeyModel key);
    public IModifierKey GetModifiers(string input);
    public IKeyModel KeyFromString(string input);
    public void ClearBindings();
    public void CreateKeyBinding(IKeyModel key, IModifierKey modifiers, IUICommandModel commandModel);
    public string getUserInputString(IKeyModel key);
}
