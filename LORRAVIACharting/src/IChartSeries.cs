using System.Collections;
using System.Collections.Generic;

namespace LORRAVIA.Charting
{
  /// <summary>
  /// A series carries its data twice, as a bindable list and as packed X/Y arrays; both are
  /// expected to describe the same points.
  /// </summary>
  public interface IChartSeries
  {
    string SeriesName { get; }

    string ArgumentMember { get; }
    string ValueMember { get; }

    /// <summary>
    /// This is expected to match the length of the packed arrays.
    /// </summary>
    int NumData { get; }

    // a convenient place to pass around options for when this series is displayed.
    ISeriesDisplayOptions displayOptions { get; }

		/// <summary>
		/// The series type selects which diagram family the series is drawn in.
		/// </summary>
		ISeriesType seriesType { get; }

    IList dataSource { get; }

    // the data, in double-precision -- this is a packed form.
    double[] XValues { get; }
    /// <summary>
    /// Pairs with XValues by index, so both arrays should have the same length.
    /// </summary>
    double[] YValues { get; }

    // the pane object in the model over which we will apply our display properties.
    // if it is null, use the default.
    IChartPane Pane { get; }

    // We will be able to use the pane object's xaxis and yaxis, plus these guys will be done as
    // circular or radial axis.  The pane's axis will be for straight x, y axes.
    IAxis secondaryXAxis { get; }
    /// <summary>
    /// A null secondary axis means the pane's straight axes are used.
    /// </summary>
    IAxis secondaryYAxis { get; }

    // convenience property to customize the crosshair label.
    string CrosshairLabelPattern { get; }

    // for additional data which pertains specifically to the type of chart involved -- e.g. Range or (HLC) data
    object extraData { get;  }
  }
}
