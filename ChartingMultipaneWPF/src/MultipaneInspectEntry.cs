/*
 * Immutable inspector row that pairs a required label with its series stroke color, both set only
 * at initialization.
 */
using System.Windows.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SciChart.Charting.Model.DataSeries;

namespace ChartingMultipane.WPF;

/// <summary>One row in the multipane data inspector.</summary>
public sealed class MultipaneInspectEntry
{
    public required string Label { get; init; }

    public required Color Stroke { get; init; }
}
