/*
 * Reads .v2 acceleration records with fixed-width values, eight ten-character fields per line,
 * possibly holding several components in sequence. Validate checks the file size and an ACCEL
 * first line. When the file names a location, it also requires one of a few site phrases. The time
 * step and point count come from the first "points of accel data" line, while the base pipeline
 * starts reading after the last one. ExtractAccelData steps through component blocks and records
 * each block's channel line in _componentLines, which DetermineFilePrefix reads afterwards to name
 * each file.
 */
using DevExpress.Data.Async.Helpers;
using MathNet.Numerics.LinearAlgebra.Single;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.PortableExecutable;
using System.ServiceModel.Syndication;
using System.Text.RegularExpressions;

namespace DeepSoilProject.Clients
{
    public class CGSParser : BaseRawRecordParser
    {
        private static string EXT = ".v2";
        private static int INT_HEADER_INDEX = 25;
        /// <summary>
        /// Equals 32.
        /// </summary>
        private static int REAL_HEADER_INDEX = INT_HEADER_INDEX + 7; //RealHeaderIndex
        /// <summary>
        /// Equals 45. ExtractAccelData counts back HEADER_LINES + 1 lines from a data start to find
        /// the channel line, and adds HEADER_LINES to the stride.
        /// </summary>
        private static int HEADER_LINES = REAL_HEADER_INDEX + 13; // To skip the header and real header lines, start reading from here
        private static int DATA_FIELD_WIDTH = 10;
        private static int VALUES_PER_LINE = 8;
        private static int CHANNEL_LINE_INDEX = 0;
        private List<string> _componentLines = new List<string>(); // To hold the channel components from _componentLines

        public CGSParser()
        {
            Extensions = new List<string> { EXT };
            // Captures letters, digits and slashes after "in" or "UNITS:", so "in cm/sec/sec"
            // gives "cm/sec/sec", which the base treats as cm/s².
            accelPattern = @"(?i)points of accel data.*?(?:in\s+|UNITS:\s*)([A-Z0-9/]+)";
        }

        #region Step 1. Check if the file is supported.
        /// <summary>
        /// Needs more than 45 lines and ACCEL on the first line. If no line mentions "location",
        /// the file is accepted. Otherwise some line, not necessarily the location line, must
        /// contain one of the listed phrases in any case.
        /// </summary>
        protected override bool Validate(List<string> lines)
        {
            List<string> Locations = new List<string> { "1st floor", "first floor", "free-field", "ground" };
            if (lines.Count > HEADER_LINES &&
                lines.First().Contains("ACCEL", StringComparison.OrdinalIgnoreCase))
            {
                if (lines.Any(x => x.Contains("location", StringComparison.OrdinalIgnoreCase)) == false)
                {
                    return true;
                }
                return Locations.Any(str => lines.Any(x => x.Contains(str, StringComparison.OrdinalIgnoreCase)));
            }
            return false;
        }

        protected override bool IsHeaderMatch(string line) => line.Contains("points of accel data", StringComparison.OrdinalIgnoreCase);
        #endregion

        #region Step 3. Extract time step from the lines. This may be derived from header or calculated based on the number of points and total duration.
        protected override double ExtractTimeStep(List<string> lines)
        {
            try
            {
                // Uses the first header line even when several components follow. For example,
                // "8000 points of accel data equally spaced at .005 sec" gives 0.005.
                var headerLine = lines.FirstOrDefault(line => IsHeaderMatch(line));
                if (headerLine == null)
                {
                    return 0;
                }
                string tPattern = @"at\s+([\d\.]+)";
                var match = Regex.Match(headerLine, tPattern, RegexOptions.IgnoreCase);
                if (match.Success && double.TryParse(match.Groups[1].Value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double timeStep))
                {
                    return timeStep;
                }
                return 0;
            }
            catch { return 0; }
        }
        #endregion

        #region Step 4. Extract acceleration data points from the lines based on the extracted header and time step.
        /// <summary>
        /// Returns the leading integer of the first header line, so the same example gives 8000. A
        /// number too large for int makes int.Parse throw; the exception is caught and 0 is
        /// returned.
        /// </summary>
        private int ExtractTotalValuesCount(List<string> lines)
        {
            try
            {
                var headerLine = lines.FirstOrDefault(line => IsHeaderMatch(line));
                if (headerLine == null)
                {
                    return 0;
                }

                string pattern = @"^\s*(\d+)\s+points of accel data";
                var match = Regex.Match(headerLine, pattern, RegexOptions.IgnoreCase);
                if (match.Success)
                {
                    return int.Parse(match.Groups[1].Value);
                }

                return 0;
            }
            catch { return 0; }
        }

        /// <summary>
        /// Collects at most valuesCount values from startIndex onward. The count comes from the
        /// first header line and applies to every component.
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

                    // Field k covers columns 10k to 10k+9. Fields past the end of a short line,
                    // blank fields and unparsable text are skipped without advancing the time.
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

        protected override List<List<string>> ExtractAccelData(int startIndex, List<string> lines, double timeStep, double unitFactor)
        {
            _componentLines.Clear();
            List<List<string>> results = new List<List<string>>();
            // Lines per series, rounded up: 8000 points need 1000 lines and 8001 need 1001.
            int skipLines = (int)Math.Ceiling(ExtractTotalValuesCount(lines) / (VALUES_PER_LINE * 1.0));
            int accelInd = startIndex;
            do
            {
                var fileLocation = lines[accelInd - HEADER_LINES + CHANNEL_LINE_INDEX- 1];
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

                // The stride is three times skipLines plus 49, so with 1000 lines per series the
                // next start is 3049 lines later. The loop ends past the end of the file or on a
                // blank line.
                accelInd = accelInd + skipLines * 3 + HEADER_LINES + 4;
            } while (accelInd < lines.Count && (accelInd < lines.Count && string.IsNullOrWhiteSpace(lines[accelInd]) == false));
            return results;
        }

        /// <summary>
        /// Positions without a stored channel return "", which lets the base try
        /// ExtractFileChannelOrientation. That method returns "" here, so saving stops at that
        /// component.
        /// </summary>
        protected override string DetermineFilePrefix(int index)
        {
            if (index >= _componentLines.Count)
            {
                return string.Empty;
            }

            // Unlike CDMGParser, whitespace after the colon is optional and the token is any run
            // of word characters, so "CHAN 1:HNZ" gives "HNZ".
            var match = Regex.Match(_componentLines[index], @"(?i)CHAN\s+\d+:\s*(\w+)");
            if (match.Success)
            {
                return match.Groups[1].Value.ToUpper();
            }
            return string.Empty;
        }
        #endregion
    }
}
