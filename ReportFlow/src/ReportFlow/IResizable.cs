using System;
using System.Drawing;

namespace ReportFlow;

/// <summary>
/// This is a totally experimental interface designed to ensure that all items in the ReportElement dialog can be resized dynamically after printing
/// </summary>
public interface IResizable
{
	/// <summary>
	/// Default size and location kept apart from the current ones so Resize can scale from a fixed
	/// base.
	/// </summary>
	public SizeF DefaultSizeF { get; set; }
	public PointF DefaultLocationF { get; set; }

	public SizeF SizeF { get; set; }
	public PointF LocationF { get; set; }


	void Resize(float width, float scalar);
	/// <summary>
	/// Hooked to the first AfterPrint, when the printed layout is known.
	/// </summary>
	void OnFirstAfterPrint(object sender, EventArgs e);
}
