/*
 * Converts a V2A acceleration record into a text file. The first line holds the sample count and
 * time step, and each later line holds a tab-separated time and acceleration. ParseV2A first reads
 * the file as text; if that yields no values or throws, ParseV2ABinary reads a count-and-rate
 * header followed by floats, trying both byte orders. If that header is invalid,
 * ParseV2AAlternative reads the whole file as floats. Each path scales raw values by 0.001 and
 * sets time to index times dt. ConvertToTextFile then snaps times to multiples of dt and prints
 * them with as many decimals as dt needs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace DeepSoilProject.Clients
{
    public static class V2AParser
    {
        /// <summary>
        /// Returns false for a missing input, an empty parse or any exception. On success the
        /// output file is overwritten, and its folder is created first if absent.
        /// </summary>
        public static bool ConvertToTextFile(string v2aFilePath, string outputFilePath)
        {
            try
            {
                if (!File.Exists(v2aFilePath))
                {
                    return false;
                }

                var (timeData, accelData, dt) = ParseV2A(v2aFilePath);

                if (timeData.Count == 0 || accelData.Count == 0)
                {
                    return false;
                }

                var outputDir = Path.GetDirectoryName(outputFilePath);
                if (!string.IsNullOrEmpty(outputDir) && !Directory.Exists(outputDir))
                {
                    Directory.CreateDirectory(outputDir);
                }

                using (var writer = new StreamWriter(outputFilePath))
                {
                    // For example, 12000 samples at dt 0.005 give the header "12000 0.005000".
                    writer.WriteLine($"{timeData.Count} {dt.ToString(@"F6")}");

                    // i × dt can carry float error, for example 3 × 0.005 comes out a hair above
                    // 0.015. Snapping and printing with GetDecimalPlaces(dt) decimals writes
                    // "0.015".
                    for (var i = 0; i < timeData.Count; i++)
                    {
                        // Round time to nearest interval (e.g., 0.02, 0.01)
                        var roundedTime = RoundToNearestInterval(timeData[i], dt);
                        var roundedAccel = Math.Round(accelData[i], GroundMotionConstants.ACCELERATION_DECIMAL_PLACES);

                        // Format with consistent decimal places based on dt
                        writer.WriteLine($"{roundedTime.ToString($"F{GetDecimalPlaces(dt)}")}\t{roundedAccel.ToString($"F{GroundMotionConstants.ACCELERATION_DECIMAL_PLACES}")}");
                    }
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the text reading when it yields at least one value. Otherwise, or on any
        /// exception, it returns the binary reading instead.
        /// </summary>
        private static (List<double> timeData, List<double> accelData, double dt) ParseV2A(string v2aFilePath)
        {
            var timeData = new List<double>();
            var accelData = new List<double>();
            // Kept when the text header gives no sampling rate.
            var dt = 0.02; // Default time step

            try
            {
                var lines = File.ReadAllLines(v2aFilePath);

                // Find start of data section (first line that looks like a number)
                var dataStartIndex = 0;
                // The data start is the first non-empty line whose first token is a number below
                // 0.0001 in magnitude, so header lines above it are not read as data. If no line
                // qualifies, the scan starts at index 0 and every number in the file is taken.
                for (var i = 0; i < lines.Length; i++)
                {
                    var line = lines[i].Trim();
                    if (!string.IsNullOrEmpty(line))
                    {
                        var parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                        if (parts.Length > 0 &&
                            double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var value) &&
                            Math.Abs(value) < 0.0001)
                        {
                            dataStartIndex = i;
                            break;
                        }
                    }
                }

                // Above the data, the first real-header line (line 21) starts with the sampling rate,
                // so 200 gives dt = 1/200 = 0.005 s.
                if (dataStartIndex > 20 &&
                    double.TryParse(lines[20].Trim().Split(' ', '\t')[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var sampleRate) &&
                    sampleRate > 0)
                {
                    // A rate that fails to parse, or that is 0 or negative, leaves dt at 0.02.
                    dt = 1.0 / sampleRate; // Convert sampling rate to time step
                }

                // Every numeric token from the data start onward becomes a sample, including the
                // near-zero first value. Non-numeric tokens are dropped and take no time slot.
                for (var i = dataStartIndex; i < lines.Length; i++)
                {
                    var line = lines[i].Trim();
                    if (string.IsNullOrEmpty(line))
                    {
                        continue;
                    }

                    var values = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);

                    foreach (var value in values)
                    {
                        if (double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var parsedValue))
                        {
                            // A raw 1234 is stored as 1.234.
                            accelData.Add(parsedValue * 0.001); // Scale by 0.001
                        }
                    }
                }

                for (var i = 0; i < accelData.Count; i++)
                {
                    timeData.Add(i * dt);
                }

                if (accelData.Count > 0)
                {
                    return (timeData, accelData, dt);
                }

                // Reached when the text pass parsed no values, for example in a non-text file.
                return ParseV2ABinary(v2aFilePath);
            }
            catch (Exception)
            {
                return ParseV2ABinary(v2aFilePath);
            }
        }

        /// <summary>
        /// Expects a 4-byte point count, then a 4-byte float sampling rate, then count floats
        /// starting at byte 8. Files under 8 bytes return empty lists with dt 0.02.
        /// </summary>
        private static (List<double> timeData, List<double> accelData, double dt) ParseV2ABinary(string v2aFilePath)
        {
            var timeData = new List<double>();
            var accelData = new List<double>();
            var dt = 0.02;

            try
            {
                using (var fileStream = new FileStream(v2aFilePath, FileMode.Open, FileAccess.Read))
                using (var reader = new BinaryReader(fileStream))
                {
                    if (fileStream.Length < 8)
                    {
                        return (timeData, accelData, dt);
                    }

                    // Try to read header
                    var numberOfPoints = reader.ReadInt32();
                    // BinaryReader reads little-endian. A count outside 1 to 10,000,000 is taken
                    // to mean a big-endian header, so the count is re-read with its bytes
                    // reversed, and all later floats are read big-endian too.
                    var bigEndian = false;

                    // Check if it's a valid number (might be in different byte order)
                    if (numberOfPoints <= 0 || numberOfPoints > 10000000)
                    {
                        // Try reading in big-endian
                        fileStream.Position = 0;
                        var bytes = reader.ReadBytes(4);
                        Array.Reverse(bytes);
                        numberOfPoints = BitConverter.ToInt32(bytes, 0);
                        bigEndian = true;
                    }

                    // The second header value is read as a sampling rate, so 200 gives dt 0.005.
                    var timeStep = ReadFloat(reader, bigEndian);
                    if (timeStep > 0)
                    {
                        dt = 1.0 / timeStep; // Convert sampling rate to time step
                    }

                    // If still invalid, try alternative format
                    if (numberOfPoints <= 0 || numberOfPoints > 10000000 || timeStep <= 0)
                    {
                        // The position is reset so the alternative reading starts at the first
                        // byte, header included.
                        fileStream.Position = 0;
                        return ParseV2AAlternative(reader, fileStream.Length);
                    }

                    // Reads while a whole float is left, the last one ending at the file's end included.
                    for (var i = 0; i < numberOfPoints && fileStream.Position <= fileStream.Length - 4; i++)
                    {
                        // A failed read ends the loop but keeps the samples already read.
                        try
                        {
                            var accelValue = ReadFloat(reader, bigEndian);
                            var timeValue = i * dt;

                            accelData.Add(accelValue * 0.001); // Scale by 0.001
                            timeData.Add(timeValue);
                        }
                        catch
                        {
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Return what we have even if there's an error
            }

            // After an error the partial lists are returned. Empty lists make ConvertToTextFile
            // return false.
            return (timeData, accelData, dt);
        }

        /// <summary>
        /// Reads every 4 bytes from the start as a little-endian float, header bytes included, with
        /// a fixed dt of 0.02. A trailing 1–3 bytes are left unread.
        /// </summary>
        private static (List<double> timeData, List<double> accelData, double dt) ParseV2AAlternative(BinaryReader reader, long fileLength)
        {
            var timeData = new List<double>();
            var accelData = new List<double>();
            var dt = 0.02;

            try
            {
                // Try to read as raw floats
                var estimatedCount = (int)(fileLength / 4);
                for (var i = 0; i < estimatedCount; i++)
                {
                    // For a 10-byte file, floats are read at offsets 0 and 4 only.
                    if (reader.BaseStream.Position > fileLength - 4)
                    {
                        break;
                    }

                    try
                    {
                        var accelValue = reader.ReadSingle();
                        var timeValue = i * dt;

                        accelData.Add(accelValue * 0.001); // Scale by 0.001
                        timeData.Add(timeValue);
                    }
                    catch
                    {
                        break;
                    }
                }
            }
            catch (Exception)
            {
            }

            return (timeData, accelData, dt);
        }

        /// <summary>
        /// Reversing a big-endian value's bytes gives the order BitConverter reads on a
        /// little-endian machine. With fewer than 4 bytes left, ToSingle throws, and the callers
        /// catch that.
        /// </summary>
        private static float ReadFloat(BinaryReader reader, bool bigEndian)
        {
            if (!bigEndian)
            {
                return reader.ReadSingle();
            }

            var bytes = reader.ReadBytes(4);
            Array.Reverse(bytes);
            return BitConverter.ToSingle(bytes, 0);
        }

        // Helper methods to round to exact intervals
        private static double RoundToNearestInterval(double value, double interval)
        {
            // A non-positive interval returns the value unchanged rather than dividing by zero.
            if (interval <= 0)
            {
                return value;
            }

            return Math.Round(value / interval) * interval;
        }

        /// <summary>
        /// Gives the smallest k from 0 to 5 with dt ≥ 10^-k, so 0.02 gives 2 and 0.005 gives 3. A
        /// dt below 0.00001 or not positive gives 6.
        /// </summary>
        private static int GetDecimalPlaces(double dt)
        {
            if (dt <= 0)
            {
                return 6; // Default
            }

            // Calculate required decimal places based on dt magnitude
            // 1/10 = 0.1 → 1 decimal place
            // 1/100 = 0.01 → 2 decimal places
            // 1/1000 = 0.001 → 3 decimal places
            
            if (dt >= 1) return 0;
            if (dt >= 0.1) return 1;
            if (dt >= 0.01) return 2;
            if (dt >= 0.001) return 3;
            if (dt >= 0.0001) return 4;
            if (dt >= 0.00001) return 5;
            
            return 6;
        }
    }
}
