using System.Globalization;
using System.Runtime.CompilerServices;

namespace DeepSoilProject.Results;

/// <summary>
/// Reads convergence result text files.
/// </summary>
public static class ConvergenceResultReader
{
    /// <summary>
    /// Both files use invariant culture with these styles, so "1.5e-3" parses the same on every
    /// machine and a comma is never taken as a decimal separator.
    /// </summary>
    private const NumberStyles IntegerParseStyles = NumberStyles.Integer;
    private const NumberStyles FloatParseStyles = NumberStyles.Float;

    /// <summary>
    /// Reads strain convergence iteration data from a file.
    /// </summary>
    /// <param name="filePath">Path to the strain convergence log file.</param>
    /// <returns>A list of iterations, with each iteration containing layerwise strain values.</returns>
    public static List<List<double>> ReadStrainConvergenceData(string filePath)
    {
        using var reader = new StreamReader(filePath);

        return ReadStrainConvergenceData(reader);
    }

    /// <summary>
    /// Reads strain convergence iteration data from a text input.
    /// </summary>
    /// <param name="input">Text input containing convergence rows and numeric values.</param>
    /// <returns>A list of iterations, with each iteration containing layerwise strain values.</returns>
    public static List<List<double>> ReadStrainConvergenceData(TextReader input)
    {
        // Each inner list is one iteration in file order, so index 0 holds iteration 1.
        var parsed = new List<List<double>>();
        var lineNumber = 0;
        var expectedIterationId = 1;
        // Peek returns -1 at end of input, so a trailing newline does not yield an extra null
        // line.
        while (input.Peek() != -1)
        {
            var line = input.ReadLine();
            if (string.IsNullOrWhiteSpace(line))
            {
                continue;
            }

            // Blank lines are skipped before counting, so the line number in error messages counts
            // only non-blank rows, not physical lines.
            lineNumber++;
            var tokens = line.Trim().Split([' ', '\t'], StringSplitOptions.RemoveEmptyEntries);
            if (tokens.Length < 2)
            {
                throw new InvalidOperationException($"Expected at least 2 columns (iteration ID + data) at line {lineNumber}, but got: \"{line}\"");
            }

            // The first column is the iteration id. It must run 1, 2, 3 with no gaps or repeats,
            // so the returned list index plus one always equals the id.
            if (!int.TryParse(tokens[0], IntegerParseStyles, CultureInfo.InvariantCulture, out var iterationId))
            {
                throw new InvalidOperationException($"Unable to parse iteration id at line {lineNumber}: \"{line}\"");
            }

            if (expectedIterationId != iterationId)
            {
                throw new InvalidOperationException($"Unexpected iteration id order at line {lineNumber}: \"{line}\"");
            }

            var values = new List<double>();

            // Every column after the id is one strain value per layer. Rows are not required to
            // have the same column count.
            for (int i = 1; i < tokens.Length; i++)
            {
                if (!double.TryParse(tokens[i], FloatParseStyles, CultureInfo.InvariantCulture, out var value))
                {
                    throw new InvalidOperationException($"Unable to parse double at line {lineNumber}, column {i + 1}: \"{line}\"");
                }

                values.Add(value);
            }

            parsed.Add(values);
            expectedIterationId++;
        }

        return parsed;
    }

    /// <summary>
    /// Reads non-convergence iteration identifiers from a file.
    /// </summary>
    /// <param name="filePath">Path to the non-convergence log file.</param>
    /// <returns>A list of non-negative iteration indices.</returns>
    public static List<int> ReadStrainNonConvergenceIdData(string filePath)
    {
        using var reader = new StreamReader(filePath);

        return ReadStrainNonConvergenceIdData(reader);
    }

    /// <summary>
    /// Reads non-convergence iteration identifiers from a text input.
    /// </summary>
    /// <param name="input">Text input containing one integer iteration index per line.</param>
    /// <returns>A list of non-negative iteration indices.</returns>
    public static List<int> ReadStrainNonConvergenceIdData(TextReader input)
    {
        var parsed = new List<int>();
        var lineNumber = 0;
        // Here the line number counts blank lines too, unlike the strain reader, so messages point
        // at physical lines.
        while (input.Peek() != -1)
        {
            lineNumber++;
            var line = input.ReadLine();
            if (string.IsNullOrWhiteSpace(line))
            {
                continue;
            }

            if (!int.TryParse(line.Trim(), IntegerParseStyles, CultureInfo.InvariantCulture, out var value))
            {
                throw new InvalidOperationException($"Unable to parse int at line {lineNumber}: \"{line}\"");
            }

            // Zero is accepted, so these ids are indices and may be zero-based. Only negative
            // values are rejected.
            if (value < 0)
            {
                throw new InvalidOperationException($"Non-converged iteration index < 0 at line {lineNumber}: {value}");
            }

            parsed.Add(value);
        }

        return parsed;
    }
}
