using System.Globalization;

namespace DeepSoilProject.Results;

/// <summary>
/// Reads deconvolution result input and Fourier amplitude spectra text files.
/// </summary>
public static class DeconvolutionResultReader
{
    private const NumberStyles IntegerParseStyles = NumberStyles.Integer;
    private const NumberStyles FloatParseStyles = NumberStyles.Float;

    /// <summary>
    /// Reads a DeepSoil motion input file from disk.
    /// </summary>
    /// <param name="filePath">Path to the motion input file.</param>
    /// <returns>The parsed motion data.</returns>
    public static MotionFileData ReadMotionAccelerationTimeHistoryData(string filePath)
    {
        using var reader = new StreamReader(filePath);

        return ReadMotionAccelerationTimeHistoryData(reader);
    }

    /// <summary>
    /// Reads a DeepSoil motion input file from a text input.
    /// </summary>
    /// <param name="input">Text input containing a header with the number of lines and time step, followed by time/acceleration rows.</param>
    /// <returns>The parsed motion data.</returns>
    public static MotionFileData ReadMotionAccelerationTimeHistoryData(TextReader input)
    {
        if (input == null) throw new ArgumentNullException(nameof(input), "Input text reader cannot be null.");

        double timeStep = 0;
        var motionData = new List<MotionFileTimeHistoryData>();
        var lineNumber = 0;
        string line = string.Empty;
        // Leading blank lines are skipped. Input with no non-blank line throws, because the header
        // is required.
        do { line = input.ReadLine(); lineNumber++; if (line == null) { throw new InvalidOperationException("Unexpected end of input while reading header line"); } } while (string.IsNullOrWhiteSpace(line));

        var components = line.Trim().Split([' ', '\t'], StringSplitOptions.RemoveEmptyEntries);
        // The header must be exactly "count timeStep". The count is parsed, but the number of data
        // rows read is not checked against it.
        if (components.Length != 2
            || !int.TryParse(components[0], IntegerParseStyles, CultureInfo.InvariantCulture, out var numberOfLines)
            || !double.TryParse(components[1], FloatParseStyles, CultureInfo.InvariantCulture, out timeStep))
        {
            throw new InvalidOperationException($"Invalid header format at line {lineNumber}: \"{line}\"");
        }


        // All remaining non-blank rows are read as data, whatever the header count says. NumPoints
        // reflects the rows actually read.
        while (input.Peek() != -1)
        {
            var dataLine = input.ReadLine();

            if (string.IsNullOrWhiteSpace(dataLine))
            {
                continue;
            }

            lineNumber++;
            var tokens = dataLine.Trim().Split([' ', '\t'], StringSplitOptions.RemoveEmptyEntries);

            if (tokens.Length != 2)
            {
                throw new InvalidOperationException($"Expected 2 columns (time + acceleration) at line {lineNumber}, but got: \"{dataLine}\"");
            }

            if (!double.TryParse(tokens[0], FloatParseStyles, CultureInfo.InvariantCulture, out var time) ||
                !double.TryParse(tokens[1], FloatParseStyles, CultureInfo.InvariantCulture, out var accel))
            {
                throw new InvalidOperationException($"Unable to parse time or acceleration at line {lineNumber}: \"{dataLine}\"");
            }

            motionData.Add(new MotionFileTimeHistoryData(time, accel));
        }

        // TimeStep comes from the header, not from the spacing of the time column.
        return new MotionFileData(timeStep, motionData);
    }

    /// <summary>
    /// Reads a Fourier amplitude spectra transfer-function file from disk.
    /// </summary>
    /// <param name="filePath">Path to the transfer-function file.</param>
    /// <returns>Frequency and FAS-ratio records.</returns>
    public static IList<FASTransferFunctionData> ReadFourierAmplitudeSpectraTransferFunctionData(string filePath)
    {
        using var reader = new StreamReader(filePath);

        return ReadFourierAmplitudeSpectraTransferFunctionData(reader);
    }

    /// <summary>
    /// Reads a Fourier amplitude spectra transfer-function file from a text input.
    /// </summary>
    /// <param name="input">Text input containing frequency and FAS-ratio columns.</param>
    /// <returns>Frequency and FAS-ratio records.</returns>
    public static IList<FASTransferFunctionData> ReadFourierAmplitudeSpectraTransferFunctionData(TextReader input)
    {
        if (input == null) throw new ArgumentNullException(nameof(input), "Input text reader cannot be null.");

        var transferFunctionData = new List<FASTransferFunctionData>();
        var lineNumber = 0;

        while (input.Peek() != -1)
        {
            var line = input.ReadLine();
            if (string.IsNullOrWhiteSpace(line)) continue;
            lineNumber++;

            var parts = line.Trim().Split([' ', '\t'], StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2)
            {
                throw new InvalidOperationException($"Expected 2 columns (frequency + FAS ratio) at line {lineNumber}, but got: \"{line}\"");
            }
            // Each row must have exactly two numeric columns. A third column, such as a comment,
            // is rejected.
            if (!double.TryParse(parts[0], FloatParseStyles, CultureInfo.InvariantCulture, out var frequency) || !double.TryParse(parts[1], FloatParseStyles, CultureInfo.InvariantCulture, out var FASRatio))
            {
                throw new InvalidOperationException($"Unable to parse frequency or FAS ratio at line {lineNumber}: \"{line}\"");
            }

            transferFunctionData.Add(new FASTransferFunctionData(frequency, FASRatio));
        }

        return transferFunctionData;
    }
}
