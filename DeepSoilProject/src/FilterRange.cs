/*
 * Turns an optional numeric range into a filter text fragment for a named property. Numbers are
 * written with the invariant culture, so a decimal always uses a dot. IsValid gates ToString: an
 * empty or inverted range yields an empty string.
 */
using System.Globalization;
using DeepSoilProject.ViewModels;

namespace DeepSoilProject
{
    public class FilterRange : IFilterRange
    {
        private string minPrefix = string.Empty;
        private string maxPrefix = string.Empty;
        /// <summary>
        /// This field is never reassigned in this class, so the upper bound part always comes
        /// first.
        /// </summary>
        private bool revert = true;

        public FilterRange()
        {
        }

        /// <summary>
        /// Only the bounds are copied; the prefixes stay empty, so a copy always writes the &gt;=
        /// and &lt;= forms even if the source used prefixes.
        /// </summary>
        public FilterRange(FilterRange other)
        {
            this.From = other.From;
            this.To = other.To;
        }

        public FilterRange(string minPrefix, string maxPrefix)
        {
            this.minPrefix = minPrefix;
            this.maxPrefix = maxPrefix;
        }

        public double? From { get; set; } = null;
        public double? To { get; set; } = null;

        /// <summary>
        /// True when at least one bound is set and, if both are, From is at or below To; for
        /// example From 7 with To 5 gives false.
        /// </summary>
        public bool IsValid()
        {
            if(this.From == null && this.To == null)
            {
                return false;
            }

            if(From != null && To != null)
            {
                return this.From <= this.To;
            }

            return true;
        }

        public string ToString(string propStr)
        {
            if (!this.IsValid())
                return string.Empty;

            string fromStr = string.Empty;
            if(this.From != null)
            {
                if (string.IsNullOrWhiteSpace(this.minPrefix))
                {
                    // For propStr mag, From 5.5 and To 7 with no prefixes, ToString gives mag<=7,
                    // then the AND keyword, then mag>=5.5.
                    fromStr = $"{propStr}>={this.From?.ToString(CultureInfo.InvariantCulture)}";
                }
                else
                {
                    // With a prefix, the bound is written as prefix plus property name, then = and
                    // the value, with no >= sign.
                    fromStr = $"{this.minPrefix}{propStr}={this.From?.ToString(CultureInfo.InvariantCulture)}";
                }
            }
            else
            {
                fromStr = string.Empty;
            }

            string toStr = string.Empty;
            if (this.To != null)
            {
                if (string.IsNullOrWhiteSpace(this.maxPrefix))
                {
                    toStr = $"{propStr}<={this.To?.ToString(CultureInfo.InvariantCulture)}";
                }
                else
                {
                    toStr = $"{this.maxPrefix}{propStr}={this.To?.ToString(CultureInfo.InvariantCulture)}";
                }
            }
            else
            {
                toStr = string.Empty;
            }

            // The keyword is added only when both bounds are set, so a one-sided range is a single
            // comparison.
            var andStr = (this.From != null && this.To != null) ? DatabaseMetadataFiltersVM.AND_KEYWORD : string.Empty;

            if (this.revert)
            {
                return toStr + andStr + fromStr;
            }

            return fromStr + andStr + toStr;
        }
    }
}
