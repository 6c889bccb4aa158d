/*
 * Reads .v1c and .v2c acceleration records that hold one value per line. A line containing both
 * "acceleration pts" and "secs" marks the header, and its "units=" token sets the scale to g. The
 * time step comes from a samples/sec line or, failing that, from a fixed column of the real-header
 * block. The single series is named from a degree line or an "UP" mention.
 */
using MathNet.Numerics.LinearAlgebra.Single;
using NLog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.PortableExecutable;
using System.Security.Policy;
using System.Text.RegularExpressions;
using System.Windows.Documents;
using System.Xml.Linq;

namespace DeepSoilProject.Clients
{
    public class COSMOSParser : BaseRawRecordParser
    {
        private static string RAW_EXT = ".v1c", PROCESSED_EXT = ".v2c";
        public COSMOSParser()
        {
            Extensions = new List<string>
            {
                RAW_EXT, PROCESSED_EXT
            };
            // "units=cm/sec2" captures "cm/sec2", stopping at a comma, parenthesis or whitespace,
            // and the base maps it to cm/s².
            accelPattern = @"acceleration pts.*?units=([^,(\s]+)";
        }

        #region Step 1. Check if the file is supported.
        /// <summary>
        /// Has no minimum line count; one line that mentions acceleration in any case is enough.
        /// </summary>
        protected override bool Validate(List<string> lines)
        {
            return lines.Any(x => x.Contains("acceleration", StringComparison.OrdinalIgnoreCase));
        }
        protected override bool IsHeaderMatch(string line) =>
            line.Contains("acceleration pts", StringComparison.OrdinalIgnoreCase) && line.Contains("secs", StringComparison.OrdinalIgnoreCase);
        #endregion

        #region Step 3. Extract time step from the lines. This may be derived from header or calculated based on the number of points and total duration.
        /// <summary>
        /// First tries the last line that mentions samples/sec and converts the rate after "to"
        /// into seconds, so "... to 200 samples/sec" gives 0.005.
        /// </summary>
        protected override double ExtractTimeStep(List<string> lines)
        {
            string intervalLine = lines.LastOrDefault(x => x.Contains("samples/sec", StringComparison.OrdinalIgnoreCase));
            if (intervalLine != null)
            {
                var match = Regex.Match(intervalLine, @"to\s+(\d+\.?\d*)", RegexOptions.IgnoreCase);
                if (match.Success && double.TryParse(match.Groups[1].Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double timeStep))
                {
                    return 1/timeStep;
                }
            }

            // COSMOS Format V1/V2
            try
            {
                // As a fallback, reads 15 characters from offset 45 of the seventh line after
                // "Real-header values", which is matched case-sensitively. If the line is too
                // short or lies past the end of the file, the exception is swallowed.
                int headerIdx = lines.FindIndex(x => x.Contains("Real-header values"));
                // Only a positive value is accepted; anything else falls through to 0.
                if (headerIdx != -1 && double.TryParse(lines[headerIdx + 7].Substring(45, 15).Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double timeStep) && timeStep > 0)
                {
                    return timeStep;
                }
            }
            catch
            {
            }
            return 0;
        }
        #endregion

        #region Step 4. Extract acceleration data points from the lines based on the extracted header and time step.
        /// <summary>
        /// Reads one value per line from startIndex. Blank lines and unparsable lines are skipped
        /// without advancing the time, and any line containing "end" in any case stops reading. The
        /// result always holds exactly one component.
        /// </summary>
        protected override List<List<string>> ExtractAccelData(int startIndex, List<string> lines, double timeStep, double unitFactor)
        {
            List<string> accelData = new List<string>();
            double currentTime = 0;
            int dtDecimals = InputMotionUCVM.GetDecimalsFromDtToken(timeStep.ToString());
            for (int i = startIndex; i < lines.Count; i++)
            {
                var line = lines[i];
                if (string.IsNullOrEmpty(line))
                {
                    continue;
                }
                if (line.Contains("end", StringComparison.OrdinalIgnoreCase))
                {
                    break;
                }
                var trimmed = line.Trim();
                if (string.IsNullOrWhiteSpace(trimmed))
                {
                    continue;
                }

                if (double.TryParse(trimmed, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double value))
                {
                    value = value * unitFactor;
                    accelData.Add(Math.Round(currentTime, dtDecimals).ToString(System.Globalization.CultureInfo.InvariantCulture) + "\t" + value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    currentTime += timeStep;
                }
            }
            return new List<List<string>> { accelData };
        }

        protected override string ExtractFileChannelOrientation(List<string> fileLines)
        {
            // Takes the first line containing "deg" and returns the digits after a colon, so "Chan
            // 1: 90 deg" gives "90". If no line contains "deg", it returns "UP" when any line
            // contains "up" in any case, even inside a longer word.
            var channelLine = fileLines.FirstOrDefault(x => x.Contains("deg", StringComparison.OrdinalIgnoreCase));
            if (string.IsNullOrWhiteSpace(channelLine))
            {
                string verticalPrefix = "UP";
                var verticalLine = fileLines.FirstOrDefault(x => x.Contains(verticalPrefix, StringComparison.OrdinalIgnoreCase));
                if (verticalLine != null)
                {
                    return verticalPrefix;
                }
                return string.Empty;
            }

            var match = Regex.Match(channelLine, @"(?i):\s*(\d+)");
            if (match.Success)
            {
                return match.Groups[1].Value.ToUpper();
            }
            return string.Empty;
        }
        #endregion
    }
}
