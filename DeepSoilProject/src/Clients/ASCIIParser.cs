/*
 * Converts a plain-text record into a single time–acceleration series in g. A file is accepted
 * when some line mentions both DATA and ACCELERATION. No line ever passes the header test, so the
 * base pipeline takes a fixed line as the accel header and starts reading values on the line after
 * it. Values are read one per line and paired with times built from the SAMPLING_INTERVAL_S entry.
 * The file name suffix comes from the first channel or stream line.
 */
using MathNet.Numerics.LinearAlgebra.Single;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using EngineeringUnits;

namespace DeepSoilProject.Clients
{
    public class ASCIIParser : BaseRawRecordParser
    {
        private static string EXT = ".asc";
        public ASCIIParser()
        {
            Extensions = new List<string>
            {
                EXT
            };
            // No unit pattern is needed because ExtractAccelUnitFactor is overridden with a fixed
            // factor.
            accelPattern = string.Empty;
        }

        #region Step 1
        /// <summary>
        /// Requires more than two lines, and at least one line that contains both words, in any
        /// case.
        /// </summary>
        protected override bool Validate(List<string> lines)
        {
            if (lines.Count > 2)
            {
                return lines.Any(x => x.Contains("DATA", StringComparison.OrdinalIgnoreCase) && x.Contains("ACCELERATION", StringComparison.OrdinalIgnoreCase));
            }
            return false;
        }

        private static int HEADER_LINES = 64;

        /// <summary>
        /// Always false, so the base class always falls back to FallbackExtractAccelHeader.
        /// </summary>
        protected override bool IsHeaderMatch(string line)
        {
            return false;
        }

        /// <summary>
        /// Returns the 64th line (index 63), so the base starts reading data at index 64. The list
        /// needs at least HEADER_LINES lines for this index.
        /// </summary>
        protected override string FallbackExtractAccelHeader(List<string> line)
        {
            return line[HEADER_LINES - 1];
        }
        #endregion

        #region Step 2
        /// <summary>
        /// Values are taken as cm/s² and converted to g. One g is 980.665 cm/s², so a reading of
        /// 98.0665 becomes 0.1.
        /// </summary>
        protected override double ExtractAccelUnitFactor(string accelHeader)
        {
            return (1 / Acceleration.FromStandardGravity(1).CentimeterPerSecondSquared);
        }
        #endregion

        /// <summary>
        /// Uses the last line that mentions SAMPLING_INTERVAL_S, so "SAMPLING_INTERVAL_S: 0.005"
        /// gives 0.005. Returning 0 makes the base pipeline stop without writing any files.
        /// </summary>
        protected override double ExtractTimeStep(List<string> lines)
        {
            string intervalLine = lines.LastOrDefault(x => x.Contains("SAMPLING_INTERVAL_S", StringComparison.OrdinalIgnoreCase));
            if (intervalLine != null)
            {
                var timeMatch = Regex.Match(intervalLine, @"SAMPLING_INTERVAL_S\s*:\s*([\d.]+)", RegexOptions.IgnoreCase);
                if (timeMatch.Success && double.TryParse(timeMatch.Groups[1].Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double step))
                {
                    return step;
                }
            }
            return 0;
        }

        protected override List<List<string>> ExtractAccelData(int startIndex, List<string> lines, double timeStep, double unitFactor)
        {
            List<string> accelData = new List<string>();

            double currentTime = 0;
            int dtDecimals = InputMotionUCVM.GetDecimalsFromDtToken(timeStep.ToString());
            for (int i = startIndex; i < lines.Count; i++)
            {
                var line = lines[i];
                if (string.IsNullOrWhiteSpace(line))
                {
                    continue;
                }
                // Any line that contains "end" in any case, even inside a longer word, ends the
                // data block.
                if (line.Contains("end", StringComparison.OrdinalIgnoreCase))
                {
                    break;
                }
                var trimmedLine = line.Trim();
                if (string.IsNullOrWhiteSpace(trimmedLine))
                {
                    continue;
                }
                if (double.TryParse(trimmedLine, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double value))
                {
                    value = value * unitFactor;
                    // Rounding the accumulated time hides floating-point drift from repeated
                    // addition, such as 0.30000000000000004 after adding 0.1 three times.
                    accelData.Add(Math.Round(currentTime, dtDecimals).ToString(System.Globalization.CultureInfo.InvariantCulture) + "\t" + value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    currentTime += timeStep;
                }
            }
            // Wraps the series as the only component of this record.
            return new List<List<string>> { accelData };
        }

        protected override string ExtractFileChannelOrientation(List<string> fileLines)
        {
            var channelLine = fileLines.FirstOrDefault(x => x.Contains("channel", StringComparison.OrdinalIgnoreCase) || x.Contains("stream", StringComparison.OrdinalIgnoreCase));
            if (string.IsNullOrWhiteSpace(channelLine))
            {
                return string.Empty;
            }
            // Takes the first word that follows a colon and upper-cases it, so "STREAM: hne" gives
            // "HNE".
            var match = Regex.Match(channelLine, @"(?i)\s*:\s*(\w+)");
            if (match.Success)
            {
                return match.Groups[1].Value.ToUpper();
            }
            return string.Empty;
        }
    }
}
