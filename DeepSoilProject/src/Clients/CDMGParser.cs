/*
 * Reads fixed-column acceleration records whose first line mentions ACCEL and that mention RENADIC
 * somewhere. The point count and time step come from fixed header lines at indices 15 and 16.
 * Values are parsed eight per line, each in a ten-character field. ExtractAccelData walks repeated
 * component blocks by a computed stride and stores each block's channel line in _componentLines.
 * DetermineFilePrefix later reads those lines to name the files, so the two methods must run in
 * that order on the same instance.
 */
using DevExpress.Data.Async.Helpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace DeepSoilProject.Clients
{
    public class CDMGParser : BaseRawRecordParser
    {
        private static int DATA_FIELD_WIDTH = 10;
        private const int TIME_STEP_LINE_INDEX = 16;
        private const int NUMBER_OF_POINTS_LINE_INDEX = 15;
        private static int VALUES_PER_LINE = 8;
        private static int HEADER_LINES = 46;
        private static int CHANNEL_LINE_INDEX = 7;
        /// <summary>
        /// Filled by ExtractAccelData with one entry per component, left empty when the expected
        /// line does not mention a channel. DetermineFilePrefix reads it by index.
        /// </summary>
        private List<string> _componentLines = new List<string>(); // To hold the channel components from _componentLines

        public CDMGParser()
        {
            // With no extensions the base check would reject every path, so IsFileSupport is
            // overridden to inspect the file contents instead.
            Extensions = new List<string> { };
            // Captures the unit after "in" or "UNITS:", stopping at a comma, parenthesis,
            // whitespace or period. For example, "... points of accel data ... in cm/sec2" gives
            // "cm/sec2", which the base reads as cm/s².
            accelPattern = @"(?i)points of accel data.*?(?:in\s+|UNITS:\s*)([^,)\s\.]+)";
        }

        #region Step 1. Check if the file is supported.
        /// <summary>
        /// Reads the whole file to decide support, because the extension list is empty.
        /// </summary>
        public override bool IsFileSupport(string filePath)
        {
            var lines = File.ReadAllLines(filePath).ToList();
            if (Validate(lines) == false)
            {
                return false;
            }


            if (lines.Any(line => line.Contains("RENADIC", StringComparison.OrdinalIgnoreCase)))
            {
                return true;
            }
            return false;
        }


        protected override bool Validate(List<string> lines)
        {
            return lines.Count > 2 && lines.First().Contains("ACCEL", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The base class uses the last such line as the header, so reading starts after the last
        /// matching line.
        /// </summary>
        protected override bool IsHeaderMatch(string line) => line.Contains("points of accel data", StringComparison.OrdinalIgnoreCase);
        #endregion

        #region Step 3. Extract time step from the lines. This may be derived from header or calculated based on the number of points and total duration.
        /// <summary>
        /// Expects the step on the fixed line at index 16, so "... EQUALLY-SPACED INTERVALS OF .005
        /// SEC" gives 0.005. On a file too short for that index, the exception is caught and 0 is
        /// returned.
        /// </summary>
        protected override double ExtractTimeStep(List<string> lines)
        {
            try
            {
                string pattern = @"(?i)EQUALLY-?SPACED\s+INTERVALS\s+OF\s+([0-9]*\.?[0-9]+)";
                var match = Regex.Match(lines[TIME_STEP_LINE_INDEX], pattern, RegexOptions.IgnoreCase);
                if (match.Success && double.TryParse(match.Groups[1].Value.Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double timeStep))
                {
                    return timeStep;
                }
                return 0;
            }
            catch { return 0; }
        }
        #endregion

        /// <summary>
        /// Reads the leading number from the line at index 15, so "  4000 POINTS OF ..." gives
        /// 4000. A result of 0 means failure and yields an empty component.
        /// </summary>
        private int ExtractTotalValuesCount(List<string> lines)
        {
            try
            {
                string pattern = @"(?i)^\s*(\d+)\s+POINTS\s+OF\b";
                var match = Regex.Match(lines[NUMBER_OF_POINTS_LINE_INDEX], pattern, RegexOptions.IgnoreCase);
                if (match.Success && int.TryParse(match.Groups[1].Value.Trim(), out int count))
                {
                    return count;
                }
                return 0;
            }
            catch { return 0; }
        }

        /// <summary>
        /// Reads values from startIndex until valuesCount have been collected or the lines run out,
        /// skipping blank lines. The count comes from one fixed header line, so every component is
        /// cut at the same length.
        /// </summary>
        private List<string> ExtractAccelDataForSingleComponent(int startIndex, List<string> lines, double timeStep, double unitFactor)
        {
            int valuesCount = ExtractTotalValuesCount(lines);
            if (valuesCount == 0)
            {
                return new List<string>();
            }

            #region Get the time step decimals for proper formatting and rounding of the time values.
            List<string> accelData = new List<string>();
            double currentTime = 0;
            int dtDecimals = InputMotionUCVM.GetDecimalsFromDtToken(timeStep.ToString());
            #endregion

            #region Extract the acceleration data points from the lines. Each line contains VALUES_PER_LINE values, each occupying DATA_FIELD_WIDTH characters.
            for (int i = startIndex; i < lines.Count; i++)
            {
                var line = lines[i];
                if (string.IsNullOrWhiteSpace(line))
                {
                    continue;
                }

                for (int k = 0; k < VALUES_PER_LINE; k++)
                {
                    if (accelData.Count >= valuesCount)
                    {
                        return accelData;
                    }

                    // Field k covers columns 10k to 10k+9, and a line too short for a field skips
                    // it. Blank or unparsable fields are also skipped and do not advance the time.
                    int start = k * DATA_FIELD_WIDTH;
                    if (start + DATA_FIELD_WIDTH <= line.Length)
                    {
                        string valStr = line.Substring(start, DATA_FIELD_WIDTH).Trim();

                        if (!string.IsNullOrWhiteSpace(valStr) &&
                            double.TryParse(valStr, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double value))
                        {
                            value = value * unitFactor;
                            accelData.Add(Math.Round(currentTime, dtDecimals).ToString(System.Globalization.CultureInfo.InvariantCulture) + "\t" + value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                            currentTime += timeStep;
                        }
                    }
                }
            }
            #endregion

            return accelData;
        }


        /// <summary>
        /// Each component gets one result list. The loop continues while the next start lies inside
        /// the file on a non-blank line.
        /// </summary>
        protected override List<List<string>> ExtractAccelData(int startIndex, List<string> lines, double timeStep, double unitFactor)
        {
            _componentLines.Clear();
            List<List<string>> results = new List<List<string>>();
            // Lines needed for one series at eight values per line, rounded up: 4000 points need
            // 500 lines and 4001 need 501.
            int skipLines = (int)Math.Ceiling(ExtractTotalValuesCount(lines) / (VALUES_PER_LINE * 1.0));
            int accelInd = startIndex;
            do
            {
                // The channel line sits 39 lines before the data start: 46 lines back, then 7
                // forward.
                var fileLocation = lines[accelInd - HEADER_LINES + CHANNEL_LINE_INDEX];
                if (fileLocation.Contains("chan", StringComparison.OrdinalIgnoreCase))
                {
                    _componentLines.Add(fileLocation);
                }
                else
                {
                    _componentLines.Add(string.Empty);
                }

                var accelData = ExtractAccelDataForSingleComponent(accelInd, lines, timeStep, unitFactor);
                results.Add(accelData);

                // The stride is three times skipLines plus 49. With 500 lines per series, the next
                // start is 1500 + 46 + 3 = 1549 lines later.
                accelInd = accelInd + skipLines * 3 + HEADER_LINES + 3;
            } while (accelInd < lines.Count && (accelInd < lines.Count && string.IsNullOrWhiteSpace(lines[accelInd]) == false));
            return results;
        }

        /// <summary>
        /// Positions with no stored line return "", so the base falls back to
        /// ExtractFileChannelOrientation. That method is not overridden here and returns "", which
        /// stops saving.
        /// </summary>
        protected override string DetermineFilePrefix(int index)
        {
            if (index >= _componentLines.Count)
            {
                return string.Empty;
            }

            // "Chan 2: UP" gives "UP". At least one whitespace character is required after the
            // colon.
            var match = Regex.Match(_componentLines[index], @"(?i)CHAN\s+\d+:\s+([A-Z0-9]+)");
            if (match.Success)
            {
                return match.Groups[1].Value.ToUpper();
            }
            return string.Empty;
        }
    }
}
