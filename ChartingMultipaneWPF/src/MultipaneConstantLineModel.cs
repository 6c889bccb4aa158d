/*
 * Describes one line drawn at a constant value, with its label and stroke styling. It starts as
 * visible, gray, one unit thick, with its label hidden.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows.Media;

namespace ChartingMultipane.WPF
{
    public partial class MultipaneConstantLineModel : ObservableObject
    {
        [ObservableProperty]
        private double? _value;

        [ObservableProperty]
        private bool _isVisible = true;

        [ObservableProperty]
        private string _label = string.Empty;

        [ObservableProperty]
        private bool _labelVisible;

        [ObservableProperty]
        private Color _color = Colors.Gray;

        [ObservableProperty]
        private double _strokeThickness = 1;

        [ObservableProperty]
        private double[] _strokeDashArray;
    }
}
