/*
 * Contract for settable Ctrl, Shift and Alt flags, plus a read-only isNone flag.
 */
namespace LORRAVIA.CommonCode.KeyboardShortcuts;

public interface IModifierKey
{
    public bool isCtrl { get; set; }
    public bool isShift { get; set; }
    public bool isAlt { get; set; }

    public bool isNone { get; }
}
