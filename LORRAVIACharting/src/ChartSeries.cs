/*
 * Represents one chart series: a series type and display options paired with data. Callers supply
 * the data either as any sequence plus the names of its argument and value members, or as two
 * parallel double arrays. The two setters are alternatives: SetData clears the array properties,
 * while SetXyData replaces the data source with a wrapper over the arrays and fixes the member
 * names to "Argument" and "Value". Only SeriesName and CrosshairLabelPattern raise change
 * notifications; the other properties are plain.
 */
using System.Collections;
using System.Runtime.CompilerServices;

using System;
using System.Collections.Generic;
using System.Linq;

namespace LORRAVIA.Charting
{
    public class ChartSeries : ViewModelBase, IChartSeries
    {
        public string ArgumentMember { get; set; } = string.Empty;
        public string ValueMember { get; set; } = string.Empty;
        /// <summary>
        /// Default for CrosshairLabelPattern; the setter below replaces it and notifies.
        /// </summary>
        private string crosshairLabelPattern = "{S}: {A}, {V}";
        public ChartSeries(ISeriesType seriesType, ISeriesDisplayOptions seriesDisplayOptions)
        {
            this.seriesType = seriesType;
            this.displayOptions = seriesDisplayOptions;
        }

        public void SetData(string argumentMemberName, string valueMemberName, IEnumerable data)
        {
            ArgumentMember = argumentMemberName;
            ValueMember = valueMemberName;

            XValues = null;
            YValues = null;

            // An IList is kept as given, not copied, so later changes to it show through; any
            // other sequence is enumerated once into a new List. Null data throws
            // ArgumentNullException from Cast, and NumData keeps its old value.
            dataSource = data as IList ?? data.Cast<object>().ToList();
        }

        public void SetXyData(double[] arguments, double[] values)
        {
            if (arguments == null)
            {
                throw new ArgumentNullException(nameof(arguments));
            }

            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            // Both arrays must pair one to one; for example, lengths 5 and 4 throw before any
            // property is changed.
            if (arguments.Length != values.Length)
            {
                throw new ArgumentException("Argument and value arrays must have the same length.");
            }

            // Both arrays are stored by reference, so later writes into them by the caller change
            // the series data.
            XValues = arguments;
            YValues = values;
            NumData = arguments.Length;
            ArgumentMember = "Argument";
            ValueMember = "Value";
            dataSource = new PackedXyDataSource(arguments, values);
        }

        public IList dataSource { get; set; }
        public double[] XValues { get; private set; }
        public double[] YValues { get; private set; }
        /// <summary>
        /// The name lives in the display options, so it is shared with anything else holding that
        /// options object.
        /// </summary>
        public string SeriesName { get => displayOptions.SeriesName; set { displayOptions.SeriesName = value; NotifyPropertyChanged("SeriesName"); } }
        public int NumData { get; set; }
        public ISeriesDisplayOptions displayOptions { get; set; }

        public ISeriesType seriesType { get; set; }
        public IChartPane Pane { get; set; }
        public IAxis secondaryYAxis { get; set; }
        public IAxis secondaryXAxis { get; set; }
        public string CrosshairLabelPattern { get => crosshairLabelPattern; set { crosshairLabelPattern = value; NotifyPropertyChanged("CrosshairLabelPattern"); } }
        public object extraData { get; set; }
    }
}
