/*
 * Immutable pair of a series name and its stroke colour, both required when the object is
 * initialised.
 */
using MediaColor = System.Windows.Media.Color;

namespace ChartingMultipane.WPF;

public sealed class MultipaneLegendEntry
{
    public required string    SeriesName { get; init; }
    public required MediaColor Stroke    { get; init; }
}
