using System.Diagnostics.CodeAnalysis;

namespace LORRAVIA.CommonCode;

/// <summary>
/// Wrapper class around the name and type data for a field. You probably need to use a pattern match to decode it for now.
/// </summary>
/// <param name="Name">header name</param>
/// <param name="Type">data type</param>
/// <param name="Tag">tag used in XAML</param>
/// <param name="format">format for the displayed numbers from DataGrid</param>
public record ColumnHeader(String Name, Type Type, Tag Tag, string format = "0.00");

/// <summary>
/// What type of data this header header has. This is how the grid will display the data.
/// </summary>
public enum Type
{
    Measured_Wrap,
    Calculated,
    Spec
}

/// <summary>
/// This tag will be read by the XAML to figure out which template to display the data
/// </summary>
public enum Tag
{
    Method,
    Ratio,
    Readonly_Date,
    Readonly
}
