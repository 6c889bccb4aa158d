// Stands in for SciChart's MVVM markup extensions SeriesBinding and AxesBinding, which bind a surface's
// series and axes to view-model collections.
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using SciChart.Charting.Visuals.Axes;

namespace SciChart.Charting.Model.ChartSeries;

/// <summary>Binds the series view models; the stand-in surface keeps them as given and draws nothing.</summary>
public class SeriesBinding : Binding
{
    public SeriesBinding(string path) : base(path)
    {
    }
}

/// <summary>Binds axis view models, giving the surface one axis element per view model, bound to it.</summary>
public class AxesBinding : Binding
{
    public AxesBinding(string path) : base(path)
    {
        Converter = new AxesConverter();
    }

    private sealed class AxesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var axes = new AxisCollection();
            if (value is not IEnumerable viewModels)
            {
                return axes;
            }

            void Fill()
            {
                axes.Clear();
                foreach (var viewModel in viewModels)
                {
                    axes.Add(CreateAxis(viewModel));
                }
            }

            if (viewModels is INotifyCollectionChanged changes)
            {
                changes.CollectionChanged += (_, _) => Fill();
            }

            Fill();
            return axes;
        }

        private static NumericAxis CreateAxis(object viewModel)
        {
            var axis = new NumericAxis();
            foreach (var property in new[] { AxisBase.IdProperty, AxisBase.AxisAlignmentProperty, AxisBase.AxisTitleProperty, UIElement.VisibilityProperty })
            {
                axis.SetBinding(property, new Binding(property.Name) { Source = viewModel, Mode = BindingMode.OneWay });
            }

            axis.SetBinding(AxisBase.VisibleRangeProperty, new Binding(nameof(IAxisCoreViewModel.VisibleRange)) { Source = viewModel, Mode = BindingMode.TwoWay });
            return axis;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
