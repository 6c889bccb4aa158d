/*
 * Returns the runtime class name of any object, or null for null.
 */
namespace ReportFlow
{
    public static class NameExtension
    {
        public static string TypeName(this object o) => o?.GetType()?.Name;
    }
}
