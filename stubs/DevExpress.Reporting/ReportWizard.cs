// Stands in for DevExpress.Xpf.Reports.UserDesigner.ReportWizard.Native of the report designer: reading an
// attribute of an enum member.
namespace DevExpress.Xpf.Reports.UserDesigner.ReportWizard.Native;

public static class EnumHelper
{
    /// <summary>
    /// The first attribute of type T on the member that value names, or null when it has none.
    /// </summary>
    public static T GetAttributeOfType<T>(Enum value) where T : Attribute =>
        (T)value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(T), false).FirstOrDefault();
}
