/*
 * Reads fixed-width .smc acceleration records into one channel of tab-separated time and
 * acceleration rows in g. Validate needs more than 27 lines and "ACCEL" on the first line. The
 * sampling rate is the second 15-character field of line index 17, and the point count is the
 * first 10-character field of line index 13. ExtractAccelData cuts each data line into eight
 * 10-character fields. The static layout constants at the end of the class fix all these
 * positions.
 */
using EngineeringUnits;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace DeepSoilProject.Clients
{
    public class SMCParser : BaseRawRecordParser
    {
        private const int REAL_FIELD_WIDTH = 15;
        /// <summary>
        /// Real header fields at or above 1e38 are taken as unset rather than as values.
        /// </summary>
        private const double NULL_THRESHOLD = 1e38;

        public SMCParser()
        {
            this.Extensions = new List<string>(1)
                                  {
                                      EXT,
                                  };
            this.accelPattern = string.Empty;
        }

        protected override bool Validate(List<string> lines)
        {
            if (lines.Count <= HEADER_LINES)
            {
                return false;
            }

            // Only the first line is checked for "ACCEL", in any case.
            if (!lines.First().Contains("ACCEL", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            return true;
        }

        protected override bool IsHeaderMatch(string line)
        {
            // The blank check keeps First() from throwing on an empty line.
            return !string.IsNullOrWhiteSpace(line) && line.First() == '|';
        }

        /// <summary>
        /// The fallback header is the last of the 27 header lines, at index 26.
        /// </summary>
        protected override string FallbackExtractAccelHeader(List<string> line)
        {
            return line[HEADER_LINES - 1];
        }

        protected override double ExtractAccelUnitFactor(string accelHeader)
        {
            // Convert from cm/s² to g
            // 1 g = 980.665 cm/s²
            return 1.0 / Acceleration.FromStandardGravity(1).CentimeterPerSecondSquared;
        }

        protected override double ExtractTimeStep(List<string> lines)
        {
            try
            {
                // The rate sits in characters 15–29 of line index 17, so 200 there gives 0.005 s.
                // A line too short for Substring throws, and the catch turns that into 0.
                if (double.TryParse(lines[REAL_HEADER_INDEX].Substring(REAL_FIELD_WIDTH, REAL_FIELD_WIDTH).Trim(),
                                    NumberStyles.Any,
                                    CultureInfo.InvariantCulture,
                                    out var samplingRate))
                {
                    // An unset field gives 0 instead of a near-zero step.
                    if (samplingRate >= NULL_THRESHOLD)
                    {
                        return 0;
                    }

                    if (samplingRate > 0)
                    {
                        return 1.0 / samplingRate;
                    }
                }

                return 0;
            }
            catch
            {
                return 0;
            }
        }

        private int ExtractTotalValuesCount(List<string> lines)
        {
            try
            {
                // The point count is two lines below the integer header start, at index 13, in its
                // first 10 characters.
                var nptsIndex = INT_HEADER_INDEX + 2;
                if (lines.Count > nptsIndex &&
                    int.TryParse(lines[nptsIndex].Substring(0, INT_FIELD_WIDTH).Trim(), out var npoints))
                {
                    return npoints;
                }
                return 0;
            }
            catch
            {
                return 0;
            }
        }

        protected override List<List<string>> ExtractAccelData(int startIndex, List<string> lines, double timeStep, double unitFactor)
        {
            var numberOfValues = this.ExtractTotalValuesCount(lines);

            if (numberOfValues == 0)
            {
                return new List<List<string>>();
            }

            var accelData = new List<string>();
            var time = 0.0;
            var nd = InputMotionUCVM.GetDecimalsFromDtToken(timeStep.ToString());

            for (var lineIndex = startIndex; lineIndex < lines.Count; lineIndex++)
            {
                var line = lines[lineIndex];

                // Field k covers characters k×10 to k×10+9, so the eighth field needs a line of at
                // least 80 characters. On shorter lines the missing fields are skipped with
                // continue, and the scan does not end.
                for (var valIndex = 0; valIndex < VALUES_PER_LINE; valIndex++)
                {
                    // The count is checked before each field, so the method returns as soon as the
                    // declared count is reached and ignores everything after it.
                    if (accelData.Count >= numberOfValues)
                    {
                        return new List<List<string>>(1)
                               {
                                   accelData,
                               };
                    }

                    var startPos = valIndex * DATA_FIELD_WIDTH;
                    if (startPos + DATA_FIELD_WIDTH > line.Length)
                    {
                        continue;
                    }

                    var valueStr = line.Substring(startPos, DATA_FIELD_WIDTH).Trim();
                    // Blank or unparsable fields take no time slot, so only parsed values are
                    // numbered in time.
                    if (!string.IsNullOrWhiteSpace(valueStr) &&
                        double.TryParse(valueStr, NumberStyles.Any, CultureInfo.InvariantCulture, out var value))
                    {
                        value *= unitFactor;
                        accelData.Add($"{Math.Round(time, nd).ToString(CultureInfo.InvariantCulture)}\t{value.ToString(CultureInfo.InvariantCulture)}");
                        time += timeStep;
                    }
                }
            }

            // This is reached when the lines run out before the count is reached, and the list is
            // then shorter.
            return new List<List<string>>(1)
            {
                accelData,
            };
        }

        protected override string ExtractFileChannelOrientation(List<string> fileLines)
        {
            var componentLine = fileLines.FirstOrDefault(x => x.Contains("component", StringComparison.OrdinalIgnoreCase));
            if (string.IsNullOrWhiteSpace(componentLine))
            {
                return string.Empty;
            }

            // "component = hn2" gives "HN2"; \w+ stops at the first non-word character.
            var match = Regex.Match(componentLine, @"(?i)component\s*=\s*(\w+)");
            if (match.Success)
            {
                return match.Groups[1].Value.ToUpper();
            }

            return string.Empty;
        }

        private static string EXT = ".smc";
        /// <summary>
        /// Static fields are set in textual order, so 11 leads to 17 and then to 27. Moving this
        /// field below the ones that use it would make them read 0.
        /// </summary>
        private static int INT_HEADER_INDEX = 11;
        private static int REAL_HEADER_INDEX = (INT_HEADER_INDEX) + 6;
        private static int HEADER_LINES = (REAL_HEADER_INDEX) + 10;
        private static int INT_FIELD_WIDTH = 10;
        private static int DATA_FIELD_WIDTH = 10;
        private static int VALUES_PER_LINE = 8;
    }
}
