/*
 * Small data classes describe entries in a tip. A value entry holds header and value strings, a
 * colour entry adds a colour, and a header entry holds a nested list of entries, so sections can
 * contain further sections. All properties are get-only and set in constructors.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace QuasaLia;

public abstract class DataTipProperty
{
    /// <summary>
    /// The constructor is protected, so only subclasses can be created.
    /// </summary>
    protected DataTipProperty() { }
}

public class ValueDataTipProperty : DataTipProperty
{
    public string headerString { get; }
    public string valueString { get; }

    public ValueDataTipProperty(string propertyHeaderString, string propertyValueString)
    {
        headerString = propertyHeaderString;
        valueString = propertyValueString;
    }
}
public class HeaderDataTipProperty : DataTipProperty
{
    public string headerString { get; }
    public List<DataTipProperty> sectionList { get; }

    public HeaderDataTipProperty(string propertyHeaderString, List<DataTipProperty> propertySectionList)
    {
        headerString = propertyHeaderString;
        sectionList = propertySectionList;
    }
}
public class ColorDataTipProperty : ValueDataTipProperty
{
    public ColorDataTipProperty(string propertyHeaderString, string propertyValueString, Color? color_) : base(propertyHeaderString, propertyValueString)
    {
        color = color_;
    }

    /// <summary>
    /// Nullable, so a colour entry may carry no colour.
    /// </summary>
    public Color? color { get; }
}
