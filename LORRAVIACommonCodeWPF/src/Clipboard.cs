/*
 * Implements IClipboard by passing each call straight to the WPF system clipboard, so callers that
 * depend on the interface never touch System.Windows directly.
 */
using LORRAVIA.CommonCode;

namespace LORRAVIA.CommonCode_WPF
{
    public class Clipboard : IClipboard
    {
        public void Clear()
        {
            System.Windows.Clipboard.Clear();
        }

        public void SetText(string text)
        {
            System.Windows.Clipboard.SetText(text);
        }

        public void SetData(string format, object obj)
        {
            System.Windows.Clipboard.SetData(format, obj);
        }
    }
}
