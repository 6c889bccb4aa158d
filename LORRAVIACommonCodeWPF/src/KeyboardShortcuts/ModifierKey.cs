/*
 * Wraps WPF ModifierKeys flags, starting either from None or from a given value.
 */
using System.Windows.Input;
using LORRAVIA.CommonCode.KeyboardShortcuts;

namespace LORRAVIA.CommonCode_WPF.KeyboardShortcuts
{
    public class ModifierKey : IModifierKey
    {
        public ModifierKeys mk { get; private set; }
        public ModifierKey(ModifierKeys mk)
        {
            this.mk = mk;
        }

        public ModifierKey()
        {
            this.mk = ModifierKeys.None;
        }

        public bool isNone => mk == ModifierKeys.None;

        /// <summary>
        /// These setters ignore the assigned value and only OR the flag in. Setting isCtrl to false
        /// still turns Control on, so flags only accumulate; GetModifiers builds its result this
        /// way.
        /// </summary>
        public bool isCtrl { get { return mk.HasFlag(ModifierKeys.Control); } set { mk |= ModifierKeys.Control; } }
        public bool isShift { get { return mk.HasFlag(ModifierKeys.Shift); } set { mk |= ModifierKeys.Shift; } }
        public bool isAlt { get { return mk.HasFlag(ModifierKeys.Alt); } set { mk |= ModifierKeys.Alt; } }
    }
}
