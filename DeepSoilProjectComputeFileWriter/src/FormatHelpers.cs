using System;
using System.Linq;
using System.Globalization;

namespace DeepSoilProject.ComputeFileWriter
{
    /// <summary>
    /// Static helpers for writing numbers and text blocks into the compute file in the same form on
    /// every machine.
    /// </summary>
    public static class FormatHelpers
    {
        /// <summary>
        /// Shared invariant, round-trip double formatter for all writers.
        /// </summary>
        public static string FormatDouble(double value, int? decimals = null)
        {
            // Rounding happens before formatting, so "R" prints the rounded value. For example,
            // 0.125 with 2 decimals becomes "0.13", and with no decimals given it stays "0.125".
            if (decimals.HasValue)
            {
                value = FormatDoubleValue(value, decimals.Value);
            }

            // Use culture-invariant and round-trip formatting to preserve full precision
            return value.ToString("R", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// AwayFromZero sends midpoints outward, so 2.5 becomes 3 and -2.5 becomes -3. The default
        /// banker's rounding would give 2.
        /// </summary>
        public static double FormatDoubleValue(double value, int decimals)
        {
            // Round to the specified number of decimal places
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Indents each line in the provided text with the given indentation string.
        /// </summary>
        public static string IndentLines(string text, string indent = "\t")
        {
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            // The first line-ending style found, checked in this order, is used to rejoin every
            // line. Mixed endings therefore all come out in that one style.
            var newline =
                text.Contains("\r\n") ? "\r\n"
              : text.Contains("\n") ? "\n"
              : text.Contains("\r") ? "\r"
              : Environment.NewLine;

            // Lines that are empty or only whitespace are kept exactly as they were, so indenting
            // never adds trailing tabs.
            var lines = text
                .Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.None)
                .Select(line => string.IsNullOrWhiteSpace(line)
                    ? line                       // don’t indent blank lines
                    : indent + line);           // indent only non-empty lines

            return string.Join(newline, lines);
        }
    }
}
