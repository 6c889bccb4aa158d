/*
 * Wraps a WPF Key, with keyVal and keyName computed from keyboardKey on each read so they follow
 * it when it is reassigned.
 */
using System.Windows.Input;
using LORRAVIA.CommonCode.KeyboardShortcuts;

namespace LORRAVIA.CommonCode_WPF.KeyboardShortcuts
{
    public class KeyModel : IKeyModel
    {
        public KeyModel(Key key) 
        {
            keyboardKey = key;
        }

        public static KeyModel NoneKey = new KeyModel(Key.None);
        public static KeyModel OpenBrackets = new KeyModel(Key.OemOpenBrackets);

        public int keyVal => (int)keyboardKey;
        public string keyName => keyboardKey.ToString();
        public Key keyboardKey { get; set; }
    }
}
