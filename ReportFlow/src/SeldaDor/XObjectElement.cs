using System.Xml.Linq;
using System;
using System.Globalization;
using System.Windows.Media;

using SeldaDor;
using System.Collections.Generic;
using System.Linq;

namespace SeldaDor;

/// <summary>
/// Custom XElement to avoid errors, allowing default values to be used while reading from XML file
/// </summary>
public class XObjectElement : XElement
{
	/// <summary>
	/// Static and shared by every instance, so one flag serves all reads and writes in the process.
	/// </summary>
	public static bool hadIssue = false;

	/// <summary>
	/// Fixed at construction: the copy constructor makes a reader, the name constructors make
	/// writers.
	/// </summary>
	private bool is_reading;
	/// <param name="other"> when reading from a file </param>
	public XObjectElement(XElement other) : base(other) => is_reading = true;
	/// <param name="content"> when writing a item and value to the file </param>
	public XObjectElement(string name, Type contentType, object content) : base(name, content) => is_reading = false;
	/// <param name="containerType"> when writing an item to file</param>
	public XObjectElement(string name, Type containerType) : base(name) => is_reading = false;

	/// <summary>
	/// ValueType attribute of classes like color or enum that have extra information
	/// </summary>
	public string ValueType
	{
		// Throws if the element has no ValueType attribute, since Attribute returns null then.
		get { return Attribute("ValueType").Value; }
		set { SetAttributeValue("ValueType", value); }
	}

	/// <returns> XObjectElements of all child elements</returns>
	public IEnumerable<XObjectElement> ObjectElements()
	{
		var elements = Elements();
		return getObjectElementsFromElements(elements);
	}

	/// <summary>
	/// convert a list of XElements into a list of type XObject elements
	/// </summary>
	/// <param name="xElements"></param>
	/// <returns></returns>
	protected IEnumerable<XObjectElement> getObjectElementsFromElements(IEnumerable<XElement> xElements)
	{
		// Count() enumerates the source once here and again in the loop below.
		var xObjElements = new List<XObjectElement>(xElements.Count());
		foreach (var element in xElements)
		{
			xObjElements.Add(new XObjectElement(element));
		}

		return xObjElements;
	}
	/// <summary>
	/// this is a child element
	/// </summary>
	public XObjectElement ObjectElement(string name)
	{
		var element = Element(name);
		if (element == null) { return null; }
		return new XObjectElement(element);
	}

	/// <param name="name">name of a child element (not an attribute)</param>
	public bool HasItem(string name)
	{
		return Element(name) != null;
	}
	#region Write and read methods
	//for Write:
	//adds element with name and given value for the content to the xml file
	//if reading, does not create an xml element just gives values since they are already created
	//for Read:
	//read the element with given name
	//if the conversion to the type doesn't work, returns the default value D
	//if element is null, returns the default value D
	public double Item(string name, double default_val)
	{
		// In read mode nothing is added; the same call both writes a default and reads it back, so
		// save and load code can share one method.
		if (is_reading)
		{
			var element = Element(name);
			if (element == null) { return default_val; }
			double ret;
			// Only a FormatException falls back to the default; an OverflowException from an
			// out-of-range value still propagates.
			try { ret = Convert.ToDouble(element.Value, CultureInfo.InvariantCulture); }
			catch (FormatException) { ret = default_val; }
			return ret;
		}
		Add(new XObjectElement(name, default_val.GetType(), default_val));
		return default_val;
	}
	public int Item(string name, int default_val)
	{
		if (is_reading)
		{
			var element = Element(name);
			if (element == null) { return default_val; }
			int ret;
			// A value like "3000000000" overflows Int32 and throws instead of returning the
			// default.
			try { ret = Convert.ToInt32(element.Value); }
			catch (FormatException) { ret = default_val; }
			return ret;
		}
		Add(new XObjectElement(name, default_val.GetType(), default_val));
		return default_val;
	}
	public long Item(string name, long default_val)
	{
		if (is_reading)
		{
			var element = Element(name);
			if (element == null) { return default_val; }
			long ret;
			try { ret = Convert.ToInt64(element.Value); }
			catch (FormatException) { ret = default_val; }
			return ret;
		}
		Add(new XObjectElement(name, default_val.GetType(), default_val));
		return default_val;
	}
	public bool Item(string name, bool default_val)
	{
		if (is_reading)
		{
			var element = Element(name);
			if (element == null) { return default_val; }
			bool ret;
			try { ret = Convert.ToBoolean(element.Value); }
			catch (FormatException) { ret = default_val; }
			return ret;
		}
		Add(new XObjectElement(name, default_val.GetType(), default_val));
		return default_val;
	}
	public bool? Item(string name, bool? default_val)
	{
		if (is_reading)
		{
			var element = Element(name);
			if (element == null) { return default_val; }
			bool? ret;
			// Text that is present but not a boolean yields the default, which may be null.
			try { ret = Convert.ToBoolean(element.Value); }
			catch (FormatException) { ret = default_val; }
			return ret;
		}
		// A null value writes no element, so reading it back finds nothing and returns the
		// caller's default.
		if (default_val != null)
			Add(new XObjectElement(name, default_val.GetType(), default_val));
		return default_val;
	}
	public byte Item(string name, byte default_val)
	{
		if (is_reading)
		{
			var element = Element(name);
			if (element == null) { return default_val; }
			byte ret;
			// "300" overflows a byte and throws rather than falling back.
			try { ret = Convert.ToByte(element.Value); }
			catch (FormatException) { ret = default_val; }
			return ret;
		}
		Add(new XObjectElement(name, default_val.GetType(), default_val));
		return default_val;
	}
	public float Item(string name, float defaultValue)
		=> (float)Item(name, (double)defaultValue);
	public ulong Item(string name, ulong defaultValue)
		=> (ulong)Item(name, (long)defaultValue);
	public T Item<T>(string name, T defaultValue)
		where T : struct, IConvertible
	{
		// The struct/IConvertible constraint still admits non-enum types, so this runtime check is
		// needed.
		if (!(typeof(T).IsEnum))
			throw new ArgumentException("T must be enum type");
		Enum defaultEnum = defaultValue as Enum;

		if (is_reading)
		{
			// Enums are stored as their file label string, not the numeric value.
			var s = Item(name, EnumViewConverter.GetEnumFileLabel(defaultEnum));
			var e = EnumViewConverter.GetEnumValueFromFileLabel(defaultEnum.GetType(), s);
			return (T)(object)e;
		}
		else
		{
			Item(name, EnumViewConverter.GetEnumFileLabel(defaultEnum));
			return defaultValue;
		}
	}
	public Color Item(string name, Color default_val)
	{
		if (is_reading)
		{
			var o = ObjectElement(name);
			if (o == null) { return default_val; }
			// Only A is checked; missing R, G or B each fall back to the matching channel of the
			// default.
			if (o.HasItem("A"))
			{
				var c = default_val;
				return Color.FromArgb(
					o.Item("A", c.A),
					o.Item("R", c.R),
					o.Item("G", c.G),
					o.Item("B", c.B));
			}
			else { return default_val; }
		}
		else
		{
			// A color is written as a container element with A, R, G, B child items.
			var o = new XObjectElement(name, default_val.GetType());
			o.Item("A", default_val.A);
			o.Item("R", default_val.R);
			o.Item("G", default_val.G);
			o.Item("B", default_val.B);
			Add(o);
			return default_val;
		}
	}
	public string Item(string name, string default_val)
	{
		if (is_reading)
		{
			var element = Element(name);
			if (element == null) { return default_val; }
			// Returns the inner text as is, so an empty element yields an empty string, not the
			// default.
			return element.Value;
		}
		// A null value writes no element, so reading it back returns the caller's default.
		if (default_val != null)
			Add(new XObjectElement(name, default_val.GetType(), default_val));
		return default_val;
	}
	#endregion
}
