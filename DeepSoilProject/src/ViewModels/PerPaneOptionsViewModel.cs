using LORRAVIA.Charting;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Reflection;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// Options view model for one pane of a multi-pane chart. General options are copied from the
    /// main chart's options, axis options are linked to the pane's own axes, and edits to shared
    /// categories are written back to the main chart's options.
    /// </summary>
    public class PerPaneOptionsViewModel : XYChartOptionsViewModel
    {
        // ---------
        // Private fields
        // ---------
        private IChartPane chartPane { get; }

        public IAxis paneXAxis { get; private set; }
        public IAxis paneYAxis { get; private set; }

        /// <summary>
        /// Kept so that InitAxes can resolve the pane's axes again whenever the chart's series
        /// change.
        /// </summary>
        private IMultiPaneChart multiPaneChart { get; }
        private XYChartOptionsViewModel originalChartOptions { get; }

        // ---------
        // Constructor(s)
        // ---------

        public PerPaneOptionsViewModel(XYChartOptions model,
            IChartPane Pane, IMultiPaneChart multiPaneChart, XYChartOptionsViewModel originalChartOptions) : base(model)
        {
            this.chartPane = Pane;
            this.multiPaneChart = multiPaneChart;
            this.originalChartOptions = originalChartOptions;

            // Resolve the axes used by this pane
            (paneXAxis, paneYAxis) = GetPaneAxes(multiPaneChart, chartPane, originalChartOptions);

            // Runs before the axis options are linked, so the General values come from the main
            // chart and not from the model passed to the base constructor.
            LoadGeneralOptions();

            // Copy axis options (shallow-link), so edits update charts
            XAxisVM.axisOptions = paneXAxis.axisOptions;
            YAxisVM.axisOptions = paneYAxis.axisOptions;

            // Must run after the axis options are assigned, because the font editors are read from
            // the newly linked axis options.
            AlignFontEditorsWithPaneAxes();

            // --- Subscribe ONCE so the property grid updates when series/axes change ---
            if (multiPaneChart.seriesDataSource is BatchObservableCollection<IChartSeries> dataSource)
            {
                // Only a BatchObservableCollection gets this handler. With any other collection
                // type, the pane axes stay as they were resolved at construction.
                dataSource.CollectionChanged += InitAxes;
            }

            PropertyChanged += PropertyChanged_UpdateGeneralChartOptions;
        }

        /// <summary>
        /// The pane's axes depend on which series sits in the pane. A series with a secondary axis
        /// can appear or disappear, so the axes are resolved and linked again here.
        /// </summary>
        private void InitAxes(object sender, NotifyCollectionChangedEventArgs e)
        {
            (paneXAxis, paneYAxis) = GetPaneAxes(multiPaneChart, chartPane, originalChartOptions);
            // Now re-copy options if our pane assignment changed
            LoadGeneralOptions();
            XAxisVM.axisOptions = paneXAxis.axisOptions;
            YAxisVM.axisOptions = paneYAxis.axisOptions;
            AlignFontEditorsWithPaneAxes();
            // An empty property name tells bindings that every property may have changed, so the
            // property grid reloads everything.
            NotifyPropertyChanged(string.Empty);
        }

        /// <summary>
        /// When per-pane axis options create a new FontOptionsViewModel, the property grid
        /// binds to the old XFontOptions / YFontOptions instances. Point them at the new objects
        /// so the grid edits the fonts of the pane's axes.
        /// </summary>
        private void AlignFontEditorsWithPaneAxes()
        {
            if (XAxisVM.axisOptions?.TitleFont is FontOptionsViewModel xFont)
            {
                XFontOptions = xFont;
            }

            if (YAxisVM.axisOptions?.TitleFont is FontOptionsViewModel yFont)
            {
                YFontOptions = yFont;
            }
        }


        // ---------
        // Event Handlers
        // ---------

        private void PropertyChanged_UpdateGeneralChartOptions(object sender, PropertyChangedEventArgs e)
        {
            // Get the name of the property that has changed
            string propertyName = e.PropertyName;
            // A null name carries no single property to push back to the main chart.
            if (propertyName == null)
            {
                return;
            }

            // Handle custom Axis min/max options for shared axes
            if (TryApplyCustomAxisRange(propertyName))
            {
                // A min/max edit for a pane-owned axis is handled here and never reaches the
                // shared-category copy below.
                return;
            }

            // Get the PropertyInfo for the property
            PropertyInfo propertyInfo = typeof(XYChartOptionsViewModel).GetProperty(propertyName);
            if (propertyInfo == null)
            {
                // The property does not exist
                return;
            }

            // The categories whose edits are copied back to the main chart's options. X Axis and Y
            // Axis are dropped below when the pane has its own axis.
            List<string> categories = new List<string>
            { "General", "X Axis", "Y Axis" };

            // If this pane's XAxis differs from the original chart's XAxis, exclude the X Axis category
            if (!ReferenceEquals(paneXAxis, originalChartOptions.XAxisVM))
            {
                categories.Remove("X Axis");
            }
            // If this pane's YAxis differs from the original chart's YAxis, exclude the Y Axis category
            if (!ReferenceEquals(paneYAxis, originalChartOptions.YAxisVM))
            {
                categories.Remove("Y Axis");
            }

            // Check if the category of the property is one of the shared categories
            CategoryAttribute pane = propertyInfo.GetCustomAttribute<CategoryAttribute>();
            // Only properties with a public getter and setter are copied. A property with no
            // Category attribute is never copied.
            if (categories.Contains(pane?.Category ?? string.Empty) && propertyInfo.GetMethod != null && propertyInfo.GetMethod.IsPublic && propertyInfo.SetMethod != null && propertyInfo.SetMethod.IsPublic)
            {
                // Get the new value of the property
                object newValue = propertyInfo.GetValue(this);

                // Update the matching property in XYChartOptions
                propertyInfo.SetValue(originalChartOptions, newValue);
            }
        }

        /// <summary>
        /// Returns true only when the pane's axis is not the main chart's axis. In that case the
        /// range goes straight onto the pane axis instead of being copied to the main chart's
        /// options.
        /// </summary>
        private bool TryApplyCustomAxisRange(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(MinX):
                    if (ReferenceEquals(paneXAxis, originalChartOptions.XAxisVM)) return false;
                    paneXAxis.Min = MinX;
                    return true;
                case nameof(MaxX):
                    if (ReferenceEquals(paneXAxis, originalChartOptions.XAxisVM)) return false;
                    paneXAxis.Max = MaxX;
                    return true;
                case nameof(MinY):
                    if (ReferenceEquals(paneYAxis, originalChartOptions.YAxisVM)) return false;
                    paneYAxis.Min = MinY;
                    return true;
                case nameof(MaxY):
                    if (ReferenceEquals(paneYAxis, originalChartOptions.YAxisVM)) return false;
                    paneYAxis.Max = MaxY;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Copies every public, settable General-category property from the main chart's options
        /// onto this pane, so each pane starts with the main chart's titles and legend settings.
        /// </summary>
        private void LoadGeneralOptions()
        {
            foreach (PropertyInfo propertyInfo in typeof(XYChartOptionsViewModel).GetProperties())
            {
                // Check if the category of the property is "General"
                CategoryAttribute category = propertyInfo.GetCustomAttribute<CategoryAttribute>();
                if (category?.Category == "General" && propertyInfo.GetMethod != null && propertyInfo.GetMethod.IsPublic && propertyInfo.SetMethod != null && propertyInfo.SetMethod.IsPublic)
                {
                    // Get the value of the property in chartOptions
                    object value = propertyInfo.GetValue(originalChartOptions);

                    // Set the value of the property in this 
                    propertyInfo.SetValue(this, value);
                }
            }
        }


        /// <summary>
        /// The first series found in the pane decides its axes, and each missing secondary axis
        /// falls back to the chart's primary axis. A pane with no series uses both primary axes.
        /// </summary>
        public static (IAxis, IAxis) GetPaneAxes(IMultiPaneChart multiPaneChart, IChartPane pane, XYChartOptionsViewModel options)
        {
            IAxis resultYAxis = null;
            var series = multiPaneChart.seriesDataSource.FirstOrDefault(x => x.Pane == pane);

            if (series != null)
            {
                var xAxis = series.secondaryXAxis ?? options.XAxisVM;
                var yAxis = series.secondaryYAxis ?? options.YAxisVM;

                resultYAxis = yAxis;
                return (xAxis, resultYAxis);
            }
            else
            {
                return (options.XAxisVM, options.YAxisVM);
            }
        }
    }
}
