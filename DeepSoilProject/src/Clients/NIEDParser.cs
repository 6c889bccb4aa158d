/*
 * Reads strong-motion text records with .EW, .NS or .UD endings into one channel of tab-separated
 * time and acceleration rows in g. Validate accepts a file only if it is longer than the 17 header
 * lines and has a "Scale Factor" line. ExtractAccelData takes the sample count from the Duration
 * and Sampling lines and multiplies the unit factor it is given by the record's gal scale
 * fraction. It then reads whitespace-separated numbers from the start index. The helpers share
 * nothing but the line list, and each returns 0 when its header line is missing or unreadable;
 * ExtractAccelData turns that 0 into an empty result.
 */
using EngineeringUnits;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace DeepSoilProject.Clients
{
    public class NIEDParser : BaseRawRecordParser
    {
        /// <summary>
        /// Validate rejects any file of 17 lines or fewer, so a record needs at least 18 lines.
        /// </summary>
        private const int HEADER_LINES = 17;
        private const string SCALE_FACTOR_LINE = "Scale Factor";
        /// <summary>
        /// These are instance fields, so they are already set when the constructor body copies them
        /// into Extensions.
        /// </summary>
        public string H1_EXT = ".EW";
        public string H2_EXT = ".NS";
        public string V_EXT = ".UD";
        public NIEDParser()
        {
            this.Extensions = new List<string>(3)
                                  {
                                      H1_EXT,
                                      H2_EXT,
                                      V_EXT,
                                  };
            this.accelPattern = string.Empty;
        }


        protected override bool Validate(List<string> lines)
        {
            if (lines.Count <= HEADER_LINES)
            {
                return false;
            }

            return lines.Any(x => x.Contains(SCALE_FACTOR_LINE, StringComparison.OrdinalIgnoreCase));
        }

        protected override bool IsHeaderMatch(string line)
        {
            return line.Contains("Memo", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The header text is not read, so every file gets the same factor. ExtractAccelData later
        /// multiplies it by the file's own scale fraction.
        /// </summary>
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
                // Find the line containing "Sampling"
                var samplingLine = lines.FirstOrDefault(x => x.Contains("Sampling", StringComparison.OrdinalIgnoreCase));
                // With no sampling line the step is 0 and no exception is raised.
                if (samplingLine == null)
                {
                    return 0;
                }

                // Extract the first number from the sampling line
                var match = Regex.Match(samplingLine, @"(\d+(\.\d+)?)");
                // Only the first number on the line is used, so "Sampling Freq(Hz) 100Hz" gives
                // 100 and a step of 0.01 s. A rate of 0 returns 0 instead of dividing by zero.
                if (match.Success &&
                    double.TryParse(match.Groups[1].Value,
                                    NumberStyles.Any,
                                    CultureInfo.InvariantCulture,
                                    out var samplingRate))
                {
                    return samplingRate > 0 ? 1.0 / samplingRate : 0;
                }

                return 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Reads the scale fraction, so "2000(gal)/1000" gives 2.0. Both parts must be digit runs
        /// directly around "(gal)/". A missing line, no match or a zero denominator gives 0, which
        /// ExtractAccelData rejects.
        /// </summary>
        private double ExtractScaleFactorMultiplier(List<string> lines)
        {
            try
            {
                // Find the line containing "Scale Factor"
                var scaleLine = lines.FirstOrDefault(x => x.Contains(SCALE_FACTOR_LINE, StringComparison.OrdinalIgnoreCase));
                if (scaleLine == null)
                {
                    return 0;
                }

                // Match patterns like "151(gal)/1" or similar
                var match = Regex.Match(scaleLine, @"(\d+)\(gal\)\/(\d+)");
                if (match.Success)
                {
                    var numerator = double.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture);
                    var denominator = double.Parse(match.Groups[2].Value, CultureInfo.InvariantCulture);

                    return denominator != 0 ? numerator / denominator : 0;
                }

                return 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// The sample count is duration times rate, truncated toward zero, so "120.00 SEC" with
        /// "100Hz" gives 12000. If either line is missing or has no number, the count is 0. The
        /// parses cannot fail because the regex only matched digits and a point.
        /// </summary>
        private int ExtractTotalValuesCount(List<string> lines)
        {
            // Find duration and sampling rate lines
            var durationLine = lines.FirstOrDefault(x => x.Contains("Duration", StringComparison.OrdinalIgnoreCase));
            var samplingLine = lines.FirstOrDefault(x => x.Contains("Sampling", StringComparison.OrdinalIgnoreCase));

            if (durationLine != null && samplingLine != null)
            {
                // Extract duration value (e.g., "120.00 SEC")
                var durationMatch = Regex.Match(durationLine, @"(\d+(\.\d+)?)");

                // Extract sampling rate value
                var samplingMatch = Regex.Match(samplingLine, @"(\d+(\.\d+)?)");

                if (durationMatch.Success && samplingMatch.Success)
                {
                    var duration = double.Parse(durationMatch.Groups[1].Value, CultureInfo.InvariantCulture);
                    var samplingRate = double.Parse(samplingMatch.Groups[1].Value, CultureInfo.InvariantCulture);

                    return (int)(duration * samplingRate);
                }
            }

            return 0;
        }

        protected override List<List<string>> ExtractAccelData(int startIndex, List<string> lines, double timeStep, double unitFactor)
        {
            var numberOfValues = this.ExtractTotalValuesCount(lines);

            if (numberOfValues == 0)
            {
                return new List<List<string>>();
            }

            var scaleFactorMultiplier = ExtractScaleFactorMultiplier(lines);
            // The scale fraction is folded into the unit factor. A raw 1234 with 1/980.665 and 2.0
            // becomes 1234 × 2 / 980.665, about 2.517 g.
            unitFactor *= scaleFactorMultiplier;

            // A zero from either factor would zero every sample, so the record yields no channel
            // at all.
            if (unitFactor == 0)
            {
                return new List<List<string>>();
            }

            var accelData = new List<string>();
            var time = 0.0;
            // nd is the decimal count taken from the time step's text. Rounding each time to nd
            // decimals hides the drift from adding timeStep over and over.
            var nd = InputMotionUCVM.GetDecimalsFromDtToken(timeStep.ToString());

            // Process all data lines
            foreach (var token in lines.Skip(startIndex).SelectMany(line => line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)))
            {
                // A null separator array splits on any whitespace, so values may wrap across lines
                // in any layout. Tokens that are not numbers are skipped and take no time slot.
                if (double.TryParse(token, NumberStyles.Any, CultureInfo.InvariantCulture, out var value))
                {
                    var convertedValue = value * unitFactor;
                    accelData.Add($"{Math.Round(time, nd).ToString(CultureInfo.InvariantCulture)}\t{convertedValue.ToString(CultureInfo.InvariantCulture)}");
                    time += timeStep;

                    // Reading stops at the declared count, so numbers after the samples are
                    // ignored. If the file holds fewer values, the list is simply shorter.
                    if (accelData.Count >= numberOfValues)
                    {
                        break;
                    }
                }
            }

            return new List<List<string>>(1)
            {
                accelData,
            };
        }

        protected override string ExtractFileChannelOrientation(List<string> fileLines)
        {
            // The orientation is the second whitespace token of the first line containing "dir" in
            // any case, with hyphens removed; "Dir. N-S" gives "NS". Whichever line mentions "dir"
            // first wins.
            var dirLine = fileLines.FirstOrDefault(x => x.Contains("dir", StringComparison.OrdinalIgnoreCase));
            if (string.IsNullOrWhiteSpace(dirLine))
            {
                return string.Empty;
            }

            var parts = dirLine.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length >= 2)
            {
                return parts[1].Replace("-", string.Empty);
            }

            return string.Empty;
        }
    }
}
