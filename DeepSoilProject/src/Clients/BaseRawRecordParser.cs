/*
 * Defines the step order shared by the raw record parsers. ConvertToMotionFiles reads all lines
 * and checks them with Validate, then locates the acceleration header and derives a unit factor
 * and a time step. It then extracts one or more data series and writes each series to its own text
 * file. Subclasses override the virtual steps and set the extension list and unit regex in their
 * constructors. Because the default header steps find nothing, the base class on its own produces
 * no files.
 */
using DevExpress.Data.Async.Helpers;
using DevExpress.Utils;
using Google.Protobuf.WellKnownTypes;
using MathNet.Numerics.LinearAlgebra.Complex;
using NLog;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Reflection.Emit;
using System.Text.RegularExpressions;
using System.Windows.Documents;
using EngineeringUnits;

namespace DeepSoilProject.Clients
{
    public class BaseRawRecordParser : IRawRecordParser
    {
        protected string H1_PREFIX = "h1", H2_PREFIX = "h2", V_PREFIX = "v";
        protected const StringComparison cmp = StringComparison.OrdinalIgnoreCase;

        /// <summary>
        /// File name endings accepted by IsFileSupport, compared without regard to case.
        /// </summary>
        public List<string> Extensions = new List<string>();
        // The regex pattern to locate the unit string. Groups[1] should capture the unit token.
        protected string accelPattern = string.Empty;

        #region Step 1. Check if the file is supported.
        /// <summary>
        /// Returns true if the path ends with any listed extension; an empty list rejects every
        /// path.
        /// </summary>
        public virtual bool IsFileSupport(string filePath)
        {
            if (Extensions.Any())
            {
                foreach (var ext in Extensions)
                {
                    if (filePath.EndsWith(ext, cmp))
                    {
                        return true;
                    }
                }
                return false;
            }
            return false;
        }

        protected virtual bool Validate(List<string> lines)
        {
            return lines.Count >= 2;
        }

        protected virtual bool IsHeaderMatch(string line)
        {
            return false;
        }

        /// <summary>
        /// Returning null means no header was found, and ConvertToMotionFiles then returns an empty
        /// list.
        /// </summary>
        protected virtual string FallbackExtractAccelHeader(List<string> line)
        {
            return null;
        }
        #endregion

        #region Step 2. Extract unit factor from the accel header.
        /// <summary>
        /// Prefers the last line accepted by IsHeaderMatch and asks the fallback only if there is
        /// none. The index comes from IndexOf, which finds the first line equal to the header text,
        /// so identical header lines resolve to the earliest one. An index of -1 marks failure.
        /// </summary>
        private (string accelHeader, int headerIndex) ExtractAccelHeader(List<string> lines)
        {
            string accelHeader = lines.LastOrDefault(x => IsHeaderMatch(x));
            if (accelHeader == null)
            {
                var accelFallback = FallbackExtractAccelHeader(lines);
                if (accelFallback == null)
                {
                    return (string.Empty, -1);
                }
                accelHeader = accelFallback;
            }
            int headerIndex = lines.IndexOf(accelHeader);
            return (accelHeader, headerIndex);
        }

        /// <summary>
        /// Maps the unit captured by accelPattern to a factor that converts values to g. "g" gives
        /// 1. Units containing "/s" are treated as mm/s² if they contain "mm", m/s² if they start
        /// with "m", and cm/s² otherwise, so "cm/sec2" gives 1/980.665. An unmatched or unknown
        /// unit keeps 1.0, while an empty pattern returns 0.0; ASCIIParser, which sets no pattern,
        /// overrides this method.
        /// </summary>
        protected virtual double ExtractAccelUnitFactor(string accelHeader)
        {
            if (string.IsNullOrEmpty(accelPattern))
                return 0.0;

            double unitFactor = 1.0;
            var match = Regex.Match(accelHeader, accelPattern, RegexOptions.IgnoreCase);
            if (match.Success)
            {
                string unit = match.Groups[1].Value.Trim();
                if (unit.Equals("g", StringComparison.OrdinalIgnoreCase))
                {
                    unitFactor = 1.0;
                }
                else if (unit.Contains("/s", StringComparison.OrdinalIgnoreCase) || unit.Contains("/sec", StringComparison.OrdinalIgnoreCase))
                {
                    // Checked before the "m" prefix test because "mm" units also start with "m".
                    if (unit.Contains("mm", StringComparison.OrdinalIgnoreCase))
                    {
                        unitFactor = 1 / Acceleration.FromStandardGravity(1).MillimeterPerSecondSquared;
                    }
                    else if (unit.StartsWith("m", StringComparison.OrdinalIgnoreCase))
                    {
                        unitFactor = 1 / Acceleration.FromStandardGravity(1).MeterPerSecondSquared;
                    }
                    else
                    {
                        unitFactor = 1 / Acceleration.FromStandardGravity(1).CentimeterPerSecondSquared;
                    }
                }
            }
            return unitFactor;
        }
        #endregion

        #region Step 3. Extract time step from the lines. This may be derived from header or calculated based on the number of points and total duration.
        /// <summary>
        /// A result of 0 stops ConvertToMotionFiles before any data is read.
        /// </summary>
        protected virtual double ExtractTimeStep(List<string> lines)
        {
            return 0.0;
        }
        #endregion

        #region Step 4. Extract acceleration data points from the lines based on the extracted header and time step.
        /// <summary>
        /// Each inner list is one component, made of tab-separated time and value lines.
        /// </summary>
        protected virtual List<List<string>> ExtractAccelData(int startIndex, List<string> lines, double timeStep, double unitFactor)
        {
            return new List<List<string>>();
        }
        #endregion

        /// <summary>
        /// Returns the name suffix for the component at this position in the extracted list. An
        /// empty result makes SaveAccelData use ExtractFileChannelOrientation instead.
        /// </summary>
        protected virtual string DetermineFilePrefix(int index)
        {
            return string.Empty;
        }

        protected virtual string ExtractFileChannelOrientation(List<string> fileLines)
        {
            return string.Empty;
        }

        #region Step 5. Save the extracted acceleration data to files.
        /// <summary>
        /// Writes one file per component into the output folder. If neither prefix source yields
        /// text, it stops and returns only the files already written. The index is the component's
        /// position, which is passed to DetermineFilePrefix.
        /// </summary>
        private List<string> SaveAccelData(List<List<string>> dataList, List<string> fileLines, MotionRequestInfo input, double timeStep)
        {
            List<string> motionFiles = new List<string> { };

            int index = 0;
            foreach (var data in dataList)
            {
                string prefix = DetermineFilePrefix(index);
                if (string.IsNullOrWhiteSpace(prefix))
                {
                    prefix = ExtractFileChannelOrientation(fileLines);
                    if (string.IsNullOrWhiteSpace(prefix))
                    {
                        return motionFiles;
                    }
                }

                // For example, database "DB", id 7 and prefix "H1" give "DB_motion_7_H1.txt".
                string fileName = $"{input.Database}_motion_{input.Id}_{prefix}";
                string saveFilePath = Path.Combine(input.outputFolder, fileName + ".txt");
                InputMotionUCVM.SaveSeismicData(saveFilePath, data, timeStep);

                motionFiles.Add(saveFilePath);
                index += 1;
            }

            return motionFiles;
        }
        #endregion

        /// <summary>
        /// Runs the steps in order, and any failed step returns an empty list instead of throwing.
        /// Reading the file itself can still throw.
        /// </summary>
        public List<string> ConvertToMotionFiles(string rawFilePath, MotionRequestInfo input)
        {
            var lines = File.ReadAllLines(rawFilePath).ToList();
            if (Validate(lines) == false)
            {
                return new List<string>();
            }

            (string accelHeader, int headerIndex) = ExtractAccelHeader(lines);
            if (headerIndex == -1)
            {
                return new List<string>();
            }
            // Data begins on the line after the header.
            headerIndex += 1;
            double unitFactor = ExtractAccelUnitFactor(accelHeader);

            double timeStep = ExtractTimeStep(lines);
            // Zero is the failure value that every ExtractTimeStep override returns.
            if (timeStep == 0)
            {
                return new List<string>();
            }

            List<List<string>> dataList = ExtractAccelData(headerIndex, lines, timeStep, unitFactor);

            return SaveAccelData(dataList, lines, input, timeStep);
        }
    }
}
