/*
 * Turns an optional pair of date bounds into a filter text fragment for a named property. IsValid
 * gates ToString: a range with no bounds, or with From after To, yields an empty string. Each set
 * bound becomes one comparison, written either with >= or <= or with a prefix and =. The upper
 * part comes first, then the shared AND keyword (only when both bounds are set), then the lower
 * part.
 */
using DeepSoilProject.ViewModels;
using System;

namespace DeepSoilProject
{
    public class FilterDateTimeRange : IFilterRange
    {
        /// <summary>
        /// When true, the From date gets a T00:00 suffix and the To date a T23:59 suffix, so the
        /// range covers both whole days.
        /// </summary>
        private bool useTime;
        private string minPrefix = string.Empty;
        private string maxPrefix = string.Empty;
        /// <summary>
        /// This field is never reassigned in this class, so ToString always puts the upper bound
        /// before the lower one.
        /// </summary>
        private bool revert = true;
        private string date_format = "yyyy-MM-dd";


        public FilterDateTimeRange(bool useTime = false)
        {
            this.useTime = useTime;
        }

        /// <summary>
        /// A non-blank prefix changes how that bound is written: instead of prop&gt;=date it
        /// becomes prefix followed by prop=date, so the comparison is carried by the prefix.
        /// </summary>
        public FilterDateTimeRange(string minPrefix, string maxPrefix, bool useTime = false)
        {
            this.minPrefix = minPrefix;
            this.maxPrefix = maxPrefix;
            this.useTime = useTime;
        }

        public DateTime? From { get; set; } = null;
        public DateTime? To { get; set; } = null;



        /// <summary>
        /// Valid when at least one bound is set and, if both are, From is not after To. Equal dates
        /// count as valid.
        /// </summary>
        public bool IsValid()
        {
            if (this.From == null && this.To == null)
            {
                return false;
            }

            if (From != null && To != null)
            {
                return this.From <= this.To;
            }

            return true;
        }

        public string ToString(string propStr)
        {
            if (!this.IsValid())
                return string.Empty;

            var fromStr = string.Empty;
            if (this.From != null)
            {
                // Only the date part of From is written in yyyy-MM-dd form; its time of day is
                // dropped and the fixed suffix, if any, is used instead.
                var extention = this.useTime ? "T00:00" : string.Empty;
                if (string.IsNullOrWhiteSpace(this.minPrefix))
                {
                    fromStr = $"{propStr}>={this.From?.ToString(this.date_format)}{extention}";
                }
                else
                {
                    fromStr = $"{this.minPrefix}{propStr}={this.From?.ToString(this.date_format)}{extention}";
                }
            }
            else
            {
                fromStr = string.Empty;
            }

            string toStr = string.Empty;
            if (this.To != null)
            {
                var extention = this.useTime ? "T23:59" : string.Empty;
                if (string.IsNullOrWhiteSpace(this.maxPrefix))
                {
                    toStr = $"{propStr}<={this.To?.ToString(this.date_format)}{extention}";
                }
                else
                {
                    toStr = $"{this.maxPrefix}{propStr}={this.To?.ToString(this.date_format)}{extention}";
                }
            }
            else
            {
                toStr = string.Empty;
            }

            // The joining keyword is added only when both sides produced text; with one bound the
            // result is that single comparison.
            var andStr = (this.From != null && this.To != null) ? DatabaseMetadataFiltersVM.AND_KEYWORD : string.Empty;

            if (this.revert)
            {
                return toStr + andStr + fromStr;
            }

            return fromStr + andStr + toStr;
        }
    }
}
