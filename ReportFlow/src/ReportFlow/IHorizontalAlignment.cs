/*
 * Declares one method that applies a System.Windows horizontal alignment to the implementer.
 */
using System.Windows;

namespace ReportFlow;

public interface IHorizontalAlignment
{
	void Align(HorizontalAlignment a);
}
