/*
 * Reads fixed-width acceleration records holding one or more component blocks, each a 26-line
 * header followed by values ten to a line in 8-character fields. The time step and the value count
 * come from fixed rows of the first header, and values are scaled from mm/s² to g.
 * ExtractAccelData walks the blocks into tab-separated time and value rows. It also stores each
 * block's label line in _componentLines, which DetermineFilePrefix reads afterwards.
 */
using EngineeringUnits;

namespace DeepSoilProject.Clients;
public class GNSParser : BaseRawRecordParser
{
    private const int REAL_FIELD_WIDTH = 8;
    /// <summary>
    /// One entry per block from the last ExtractAccelData call: the block's label line, or empty
    /// when none was found.
    /// </summary>
    private List<string> _componentLines = [];

    public GNSParser() : base()
    {
        Extensions = [EXT];
        accelPattern = string.Empty;
    }

    protected override bool Validate(List<string> lines)
    {
        return lines.Count > HEADER_LINES && lines[0].Contains("ACCEL", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Matches no line, so header detection by content never succeeds here.
    /// </summary>
    protected override bool IsHeaderMatch(string line) => false;

    protected override string FallbackExtractAccelHeader(List<string> line) => line[HEADER_LINES - 1];

    /// <summary>
    /// One standard gravity is 9806.65 mm/s², so a stored 980.665 becomes 0.1.
    /// </summary>
    protected override double ExtractAccelUnitFactor(string accelHeader)
    {
        return 1 / Acceleration.FromStandardGravity(1).MillimeterPerSecondSquared;
    }

    /// <summary>
    /// The first field of lines[20] is samples per second, so 200 gives 0.005. Failing that, the
    /// sixth field of lines[22] is taken as the step itself. A short or missing line lands in the
    /// catch and gives 0.
    /// </summary>
    protected override double ExtractTimeStep(List<string> lines)
    {
        try
        {
            if (double.TryParse(lines[REAL_HEADER_INDEX].Substring(0, REAL_FIELD_WIDTH).Trim(),
                System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double sampleRate)
                && sampleRate > 0)
            {
                return 1.0 / sampleRate; // Convert samples per second to time step
            }

            if (double.TryParse(lines[REAL_HEADER_INDEX + 2].Substring(REAL_FIELD_WIDTH * 5, REAL_FIELD_WIDTH).Trim(),
                System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double dt)
                && dt > 0)
                return dt;

            return 0;
        }
        catch { return 0; }
    }

    /// <summary>
    /// Only the first header's count, the fourth field of lines[19], is read, so every block is
    /// taken to hold that many values. Any failure gives 0.
    /// </summary>
    private int ExtractTotalValuesCount(List<string> lines)
    {
        try
        {
            int totalIndex = INT_HEADER_INDEX + 3;
            if (int.TryParse(lines[totalIndex].Substring(INT_FIELD_WIDTH * 3, INT_FIELD_WIDTH).Trim(),
                out int totalValues))
            {
                return totalValues;
            }
            return 0;
        }
        catch { return 0; }
    }

    /// <summary>
    /// Stops once totalValues are read, which is before the next block's header. Skipped fields do
    /// not advance the clock: with a step of 0.005, the third value read is stamped 0.01.
    /// </summary>
    private List<string> ExtractAccelDataForSingleComponent(int startIndex, List<string> lines,
        double timeStep, double unitFactor)
    {
        int totalValues = ExtractTotalValuesCount(lines);

        if (totalValues == 0) return [];

        var accelData = new List<string>();
        double currentTime = 0.0;

        var decimals = InputMotionUCVM.GetDecimalsFromDtToken(timeStep.ToString());

        for (int idx = startIndex; idx < lines.Count; idx++)
        {
            string line = lines[idx];
            if (string.IsNullOrWhiteSpace(line)) continue;

            for (int i = 0; i < VALUES_PER_LINE; i++)
            {
                if (accelData.Count >= totalValues)
                    return accelData;

                int startPos = i * DATA_FIELD_WIDTH;
                if (startPos + DATA_FIELD_WIDTH > line.Length) continue;

                string valueStr = line.Substring(startPos, DATA_FIELD_WIDTH).Trim();
                if (string.IsNullOrWhiteSpace(valueStr)) continue;

                if (double.TryParse(valueStr, System.Globalization.NumberStyles.Any,
                    System.Globalization.CultureInfo.InvariantCulture, out double value))
                {
                    value *= unitFactor;

                    // Rounding to the step's decimal count hides the drift from repeatedly adding
                    // timeStep below.
                    accelData.Add(Math.Round(currentTime, decimals).ToString(System.Globalization.CultureInfo.InvariantCulture)
                        + "\t" + value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    currentTime += timeStep;
                }
            }
        }

        return accelData;
    }

    protected override List<List<string>> ExtractAccelData(int startIndex, List<string> lines, double timeStep, double unitFactor)
    {
        _componentLines.Clear();

        var listAccelData = new List<List<string>>();
        int totalValues = ExtractTotalValuesCount(lines);

        var totalLines = (int)Math.Ceiling(totalValues / (VALUES_PER_LINE * 1.0));

        int currentStart = startIndex;
        // do if 1 - 3 components
        do
        {
            // Searches header lines 0 to 15 of the current block for the component label. Only the
            // first match is kept, and a block without one adds an empty entry.
            var labelsBefore = _componentLines.Count;
            for (var i = currentStart - HEADER_LINES; i < currentStart - 10; i++)
            {
                if (lines[i].Contains("component", StringComparison.OrdinalIgnoreCase))
                {
                    _componentLines.Add(lines[i]);
                    break;
                }
            }
            if (_componentLines.Count == labelsBefore)
            {
                _componentLines.Add(string.Empty);
            }
            var component = ExtractAccelDataForSingleComponent(currentStart, lines, timeStep, unitFactor);
            listAccelData.Add(component);
            // Blocks are taken to be three runs of data lines plus a header apart. For example,
            // 1234 values fill 124 lines, so the next block starts 3 × 124 + 26 = 398 lines on.
            currentStart += (totalLines * 3) + HEADER_LINES;

        } while (currentStart < lines.Count && (currentStart < lines.Count && !string.IsNullOrWhiteSpace(lines[currentStart])));

        return listAccelData;
    }

    protected override string DetermineFilePrefix(int index)
    {
        if (index >= _componentLines.Count)
            return string.Empty;

        // (?i) also lets lowercase match, so component hnz gives HNZ. An empty label gives an
        // empty prefix.
        var matchResult = System.Text.RegularExpressions.Regex.Match(_componentLines[index], "(?i)Component\\s+([A-Z0-9]+)");
        if (matchResult.Success)
        {
            return matchResult.Groups[1].Value.ToUpper();
        }
        return string.Empty;
    }

    private static string EXT = ".v2a";
    /// <summary>
    /// Static fields initialise in textual order, so this field must stay above the fields derived
    /// from it, which here come to 20 and 26.
    /// </summary>
    private static int INT_HEADER_INDEX = 16;
    private static int REAL_HEADER_INDEX = INT_HEADER_INDEX + 4;
    private static int HEADER_LINES = REAL_HEADER_INDEX + 6;
    private static int INT_FIELD_WIDTH = 8;
    private static int DATA_FIELD_WIDTH = 8;
    private static int VALUES_PER_LINE = 10;
}
