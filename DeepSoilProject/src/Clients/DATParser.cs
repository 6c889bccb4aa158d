/*
 * Turns whitespace-separated text records into three lists of tab-separated time and scaled
 * acceleration rows, one list per acceleration column. A header row is any line naming both Time
 * and Acceleration. The time step is the reciprocal of the last token on the first line mentioning
 * Sampling. DetermineFilePrefix maps indexes 0, 1 and 2 to prefixes in the same order that
 * ExtractAccelData returns its lists.
 */
namespace DeepSoilProject.Clients;
public class DATParser : BaseRawRecordParser
{
    public DATParser() : base()
    {
        Extensions = [".dat"];
        // Captures the text inside the parentheses after Acceleration, so Acceleration(g) yields
        // g.
        accelPattern = "Acceleration\\(([^)]+)\\)";
    }

    protected override bool IsHeaderMatch(string line) =>
        line.Contains("Time", System.StringComparison.OrdinalIgnoreCase) &&
        line.Contains("Acceleration", System.StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// A line such as Sampling rate 200 gives 200 and a step of 0.005. A missing line, an
    /// unparseable last token or a rate of zero all give 0.
    /// </summary>
    protected override double ExtractTimeStep(List<string> lines)
    {
        var result = 0.0;
        try
        {
            var samplingLine = lines.FirstOrDefault(x => x.Contains("Sampling", System.StringComparison.OrdinalIgnoreCase));
            var sps = samplingLine?.Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries).Last();

            if (!double.TryParse(sps, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands,
                System.Globalization.CultureInfo.InvariantCulture, out result)) return 0;
        }
        catch { return 0; }
        if (result == 0) return 0;
        return 1 / result;
    }

    protected override List<List<string>> ExtractAccelData(int startIndex, List<string> lines, double timeStep, double unitFactor)
    {
        var h1Rows = new List<string>();
        var h2Rows = new List<string>();
        var vRows = new List<string>();
        for (int i = startIndex; i < lines.Count; i++)
        {
            var line = lines[i];
            if (string.IsNullOrEmpty(line)) continue;
            var fields = line.Trim().Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
            // Fields past the fourth are ignored, and the time in the first field is copied as
            // text without being parsed.
            if (fields.Count() < 4) continue;
            if (!double.TryParse(fields[1], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double hOneAccel)) continue;
            if (!double.TryParse(fields[2], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double hTwoAccel)) continue;
            if (!double.TryParse(fields[3], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double vAccel)) continue;
            var hOnefAccel = hOneAccel * unitFactor;
            var hTwofAccel = hTwoAccel * unitFactor;
            var vfAccel = vAccel * unitFactor;
            h1Rows.Add(fields[0].ToString(System.Globalization.CultureInfo.InvariantCulture) + "\t" + hOnefAccel.ToString(System.Globalization.CultureInfo.InvariantCulture));
            h2Rows.Add(fields[0].ToString(System.Globalization.CultureInfo.InvariantCulture) + "\t" + hTwofAccel.ToString(System.Globalization.CultureInfo.InvariantCulture));
            vRows.Add(fields[0].ToString(System.Globalization.CultureInfo.InvariantCulture) + "\t" + vfAccel.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        return [h1Rows, h2Rows, vRows];
    }

    protected override string DetermineFilePrefix(int index)
    {
        var listComponents = new List<string>() { H1_PREFIX, H2_PREFIX, V_PREFIX };
        // Index 3 or more gives an empty string.
        if (index > listComponents.Count - 1) return string.Empty;

        return listComponents[index];
    }
}
