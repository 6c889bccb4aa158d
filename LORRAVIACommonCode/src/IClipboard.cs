/*
 * Wraps clipboard use: clear it, set plain text, or set data under a named format.
 */
namespace LORRAVIA.CommonCode
{
    public interface IClipboard
    {
        void Clear();
        void SetText(string text);
        void SetData(string format, object obj);
    }
}
