using CommunityToolkit.Mvvm.ComponentModel;

namespace ChartingMultipane.WPF;

/// <summary>
/// Represents the model for a multipane axis, including its range and options.
/// </summary>
public partial class MultipaneAxisModel : ObservableObject
{
    /// <summary>
    /// Gets or sets the minimum value of the axis range.
    /// </summary>
    [ObservableProperty]
    private double? _min;

    /// <summary>
    /// Gets or sets the maximum value of the axis range.
    /// </summary>
    [ObservableProperty]
    private double? _max;

    /// <summary>
    /// Gets or sets the options for the axis, such as gridlines, ticks, and appearance.
    /// </summary>
    [ObservableProperty]
    private MultipaneAxisOptions _options = new();
}

/// <summary>
/// Represents the options for a multipane axis, including styling and behavior.
/// </summary>
public partial class MultipaneAxisOptions : ObservableObject
{
    // Styling options

    /// <summary>
    /// Indicates whether gridlines are visible. Default is true.
    /// </summary>
    [ObservableProperty]
    private bool _gridLinesVisible = true;

    /// <summary>
    /// Indicates whether minor gridlines are visible.
    /// </summary>
    [ObservableProperty]
    private bool _gridLinesMinorVisible;

    /// <summary>
    /// Indicates whether tickmarks are visible. Default is true.
    /// </summary>
    [ObservableProperty]
    private bool _tickmarksVisible = true;

    /// <summary>
    /// Indicates whether minor tickmarks are visible. Default is true.
    /// </summary>
    [ObservableProperty]
    private bool _tickmarksMinorVisible = true;

    /// <summary>
    /// Indicates whether the axis uses a logarithmic scale.
    /// </summary>
    [ObservableProperty]
    private bool _logarithmic;

    /// <summary>
    /// Indicates whether the axis is interlaced.
    /// </summary>
    [ObservableProperty]
    private bool _interlaced;

    /// <summary>
    /// Indicates whether the axis is visible. Default is true.
    /// </summary>
    [ObservableProperty]
    private bool _isVisible = true;

    /// <summary>
    /// Indicates whether the axis is reversed.
    /// </summary>
    [ObservableProperty]
    private bool _reverse;

    /// <summary>
    /// Indicates whether the axis label is visible. Default is true.
    /// </summary>
    [ObservableProperty]
    private bool _isLabelVisible = true;

    /// <summary>
    /// Indicates whether the axis title is visible. Default is true.
    /// </summary>
    [ObservableProperty]
    private bool _titleVisible = true;

    /// <summary>
    /// Gets or sets the alignment of the axis.
    /// </summary>
    [ObservableProperty]
    private MultipaneAxisAlignment _alignment;

    /// <summary>
    /// Gets or sets the title of the axis. Default is an empty string.
    /// </summary>
    [ObservableProperty]
    private string _title = "";

    /// <summary>
    /// Gets or sets the title font of the axis.
    /// </summary>
    [ObservableProperty]
    private MultipaneFontOptions _titleFont = new();
}

/// <summary>
/// Represents a pane in a multipane chart, including its title and axis visibility.
/// </summary>
public partial class MultipanePaneModel : ObservableObject
{
    /// <summary>
    /// Gets or sets the title of the pane. Default is an empty string.
    /// </summary>
    [ObservableProperty]
    private string _title = "";

    /// <summary>
    /// Indicates whether the pane title is visible. Default is true.
    /// </summary>
    [ObservableProperty]
    private bool _titleVisible = true;

    /// <summary>
    /// Indicates whether the X-axis is visible. Default is true.
    /// </summary>
    [ObservableProperty]
    private bool _showXAxis = true;

    /// <summary>
    /// Indicates whether the Y-axis is visible. Default is true.
    /// </summary>
    [ObservableProperty]
    private bool _showYAxis = true;

    /// <summary>
    /// Gets or sets the weight of the pane. Default is 1.
    /// </summary>
    [ObservableProperty]
    private double _weight = 1;
}
