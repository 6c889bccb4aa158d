using DevExpress.XtraReports.UI;
using SeldaDor;

namespace SeldaDor;
/// <summary>
/// This interface is designed to ensure that all things added to ReportElement dialog are XML convertible 
/// and adds extra functionality to a variety of widget like columns
/// </summary>
public interface IXMLConvertible
{
	/// <summary>
	/// Receives the element to read settings from, plus the document it belongs to.
	/// </summary>
	void fromXML(XObjectElement xElement, XDocumentWithMetadata xDoc);
	/// <summary>
	/// Returns the element holding this object's settings.
	/// </summary>
	XObjectElement toXML(XObjectElement xElement, XDocumentWithMetadata xDoc);
}
