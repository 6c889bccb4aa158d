using System;
using System.ComponentModel.DataAnnotations;
using System.Globalization;

namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// Similar to RangeAttribute, with the addition that the boundaries can be exclusive or
    /// inclusive
    /// </summary>
    public class RangeClusiveAttribute : ValidationAttribute
    {
        private const string exclusivity_str = "exclusively";
        private const string inclusivity_str = "inclusively";

        /// <summary>
        /// Gets or sets the minimum allowable value
        /// </summary>
        public double Minimum { get; set; }

        /// <summary>
        /// Gets or sets whether the minimum value is exclusive.
        /// </summary>
        public bool MinimumExclusive { get; set; }

        /// <summary>
        /// Gets or sets the maximum allowable value
        /// </summary>
        public double Maximum { get; set; }

        /// <summary>
        /// Gets or sets whether the maximum value is exclusive.
        /// </summary>
        public bool MaximumExclusive { get; set; }

        /// <summary>
        /// Initializes a new instance of the RangeClusiveAttribute class.
        /// By default will have a doubleMin to doubleMax inclusive range.
        /// </summary>
        public RangeClusiveAttribute()
        {
            // The widest double range, so any convertible value passes unless the bounds are
            // changed.
            Minimum = double.MinValue;
            Maximum = double.MaxValue;
        }

        /// <summary>
        /// Initializes a new instance of the RangeClusiveAttribute class.
        /// By default will have a minimum to maximum inclusive range.
        /// </summary>
        public RangeClusiveAttribute(double min, double max)
        {
            Minimum = min;
            Maximum = max;
        }

        /// <summary>
        /// Initializes a new instance of the RangeClusiveAttribute class.
        /// </summary>
        /// <param name="min">The minimum allowable value.</param>
        /// <param name="max">The maximum allowable value.</param>
        /// <param name="MinimumExclusive">Whether the minimum value is exclusive.</param>
        /// <param name="MaximumExclusive">Whether the max value is exclusive.</param>
        public RangeClusiveAttribute(double min, double max, bool MinimumExclusive, bool MaximumExclusive)
        {
            Minimum = min;
            Maximum = max;
            this.MinimumExclusive = MinimumExclusive;
            this.MaximumExclusive = MaximumExclusive;
        }

        /// <inheritdoc/>
        public override bool IsValid(object value)
        {
            // Automatically pass if value is null or empty. RequiredAttribute should be used to
            // assert a value is not empty
            if (value == null)
            {
                return true;
            }

            double doubleValue;
            try
            {
                // Strings are parsed with the current culture, so "1,5" is 1.5 under a
                // comma-decimal culture. Any other conversion failure counts as invalid.
                doubleValue = Convert.ToDouble(value, CultureInfo.CurrentCulture);
            }
            catch (FormatException)
            {
                return false;
            }
            catch (InvalidCastException)
            {
                return false;
            }
            catch (OverflowException)
            {
                return false;
            }

            // Each exclusive flag turns its comparison into a strict one; example: range 0 to 10
            // with minimum exclusive rejects 0 and accepts 10.
            if (MinimumExclusive && MaximumExclusive)
            {
                return Minimum < doubleValue && doubleValue < Maximum;
            }
            else if (!MinimumExclusive && MaximumExclusive)
            {
                return Minimum <= doubleValue && doubleValue < Maximum;
            }
            else if (MinimumExclusive && !MaximumExclusive)
            {
                return Minimum < doubleValue && doubleValue <= Maximum;
            }
            else
            {
                return Minimum <= doubleValue && doubleValue <= Maximum;
            }
        }

        /// <inheritdoc/>
        public override string FormatErrorMessage(string name)
        {
            string min_x = (MinimumExclusive) ? exclusivity_str : inclusivity_str;
            string max_x = (MaximumExclusive) ? exclusivity_str : inclusivity_str;
            // Format arguments: {0} name, {1} minimum, {2} minimum mode word, {3} maximum, {4}
            // maximum mode word.
            return string.Format(CultureInfo.CurrentCulture, ErrorMessageString,
                                 name, Minimum, min_x, Maximum, max_x);
        }

        /// <summary>
        /// Subclass of RangeClusiveAttribute. MinMax exclusive range
        /// </summary>
        public class RangeExclusive : RangeClusiveAttribute
        {
            /// <inheritdoc/>
            public RangeExclusive(double min, double max)
            {
                // Both bounds strict; example: RangeExclusive(0, 1) accepts 0.5 and rejects 0 and
                // 1.
                Minimum = min;
                Maximum = max;
                MinimumExclusive = true;
                MaximumExclusive = true;
            }
        }
    }
}
