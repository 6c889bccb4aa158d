// Stands in for DevExpress.Utils.Svg of the report renderer: an SVG picture read only for its size.
using System.Globalization;
using System.Xml.Linq;

namespace DevExpress.Utils.Svg;

public class SvgImage
{
    public double Width { get; private set; }
    public double Height { get; private set; }

    /// <summary>
    /// Reads the root width and height (a unit suffix such as "px" is dropped), else the size of the viewBox.
    /// </summary>
    public static SvgImage FromFile(string path)
    {
        XElement root = XDocument.Load(path).Root;
        string[] box = ((string)root.Attribute("viewBox") ?? "0 0 0 0").Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);
        return new SvgImage
        {
            Width = Size((string)root.Attribute("width"), box[2]),
            Height = Size((string)root.Attribute("height"), box[3])
        };
    }

    private static double Size(string value, string fallback)
    {
        string number = new((value ?? fallback).TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
        return double.Parse(number.Length == 0 ? fallback : number, CultureInfo.InvariantCulture);
    }
}
