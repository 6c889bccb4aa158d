/*
 * Imports a ground motion from a delimited text file or a PEER .AT2 record and saves it in the
 * motion text format. Browse picks a file and LoadFile fills the layout, line range and time step
 * fields through ReadFilePreview or ReadAT2FilePreview, which work on ref copies that are written
 * back in one step. Changing the delimiter reloads a text file. The Okay action runs Import, which
 * validates the fields and then calls ConvertMotion. ConvertMotion reads the chosen lines,
 * converts the values to g, writes the file with SaveSeismicData and passes the saved path to
 * MotionSaveSyncHelper. The dataType field carries the quantity found in an AT2 header from
 * LoadFile to Import.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using DeepSoilProject.Helpers;
using DeepSoilProject.ViewModels;
using LORRAVIA.CommonCode;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace DeepSoilProject
{
    /// <summary>
    /// Imports a motion from a delimited text file or a PEER .AT2 file. The motion is saved in the
    /// motion text format (a "points dt" line, then "time acceleration" rows in g) in one of the
    /// motion folders and added to the motion list.
    /// </summary>
    public partial class InputMotionUCVM : DialogViewModelBase
    {
        private const string FILE_FILTER = "Motion files (*.txt;*.csv;*.dat;*.at2)|*.txt;*.csv;*.dat;*.at2|All files (*.*)|*.*";
        private const string ERROR_TITLE = "Add Motion";
        private const string NO_DATA_ERROR = "The file contains no rows of numbers separated by the chosen delimiter.";
        private const string AT2_HEADER_ERROR = "The file is not a PEER (.AT2) record: its fourth line must give NPTS and DT.";
        private const string CONVERT_ERROR = "The motion could not be imported. Check the delimiter, the columns, the line range and the time step, or allow overwriting an existing motion of the same name.";
        /// <summary>
        /// A PEER record has four header lines. This count is also the index of the first data line
        /// and, plus one, the number of lines the AT2 preview reads.
        /// </summary>
        private const int AT2_HEADER_LINES = 4;
        /// <summary>
        /// Only this many lines of the file are shown in the preview text.
        /// </summary>
        private const int PREVIEW_LINES = 50;

        private readonly IMotionProvider motionProvider;
        private readonly IProvideUnits unitProvider;
        /// <summary>
        /// Set by ReadAT2FilePreview and passed to ConvertMotion only for AT2 imports; text files
        /// are always converted as accelerations. It keeps the value from the last AT2 file loaded.
        /// </summary>
        private eAT2DataType dataType = eAT2DataType.ACCELERATION;

        public override string DefaultTitle => "Add Motion";

        public eInputMotionConfiguration InputMotionConfiguration { get; }

        public IList<string> OutputDirectories { get; }

        public IList<string> Delimiters { get; } = new List<string> { "space", "tab", "comma", "semi-colon", "colon" };

        /// <summary>
        /// Acceleration unit names as the scripting converters pass them.
        /// </summary>
        public IList<string> AccelerationUnits { get; } = new List<string> { "StandardGravity", "MeterPerSecondSquared", "CentimeterPerSecondSquared", "FootPerSecondSquared" };

        [ObservableProperty] private string filePath = string.Empty;
        [ObservableProperty] private string motionName = string.Empty;
        [ObservableProperty] private string outputDirectory;
        [ObservableProperty] private string delimiter = "space";
        [ObservableProperty] private int headerLines;
        [ObservableProperty] private string firstLine = "1";
        [ObservableProperty] private string? lastLine;
        [ObservableProperty] private string timeStep = string.Empty;
        /// <summary>
        /// When set, the time step field is validated and used. When AccelTimeOnly is set,
        /// ConvertMotion takes the time step from a time column instead.
        /// </summary>
        [ObservableProperty] private bool timeStepOnly = true;
        [ObservableProperty] private bool accelTimeOnly;
        /// <summary>
        /// Column numbers are 1-based text and are parsed only at import.
        /// </summary>
        [ObservableProperty] private string accelerationColumn = "1";
        [ObservableProperty] private string timeColumn = "1";
        [ObservableProperty] private string accelerationUnit = "StandardGravity";
        [ObservableProperty] private bool overwrite;
        [ObservableProperty] private bool isAT2;
        [ObservableProperty] private string previewText = string.Empty;

        public InputMotionUCVM(IMotionProvider motionProvider, IProvideUnits unitProvider, DeepSoilPreferences preferences, eInputMotionConfiguration inputMotionConfiguration)
        {
            this.motionProvider = motionProvider;
            this.unitProvider = unitProvider;
            InputMotionConfiguration = inputMotionConfiguration;
            OutputDirectories = new OptionDirectoryProvider(preferences).motionDirectoryList;
            // Null when no motion folder is configured; Validate then reports "No folder".
            OutputDirectory = OutputDirectories.FirstOrDefault();
        }

        [RelayCommand]
        private void Browse()
        {
            var dialogLauncher = WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response;
            // An error box appears only when a file was chosen and could not be loaded; cancelling
            // the dialog does nothing.
            if (dialogLauncher.ShowOpenFileDialog(out var fileNames, FILE_FILTER) && fileNames.Any() && !LoadFile(fileNames[0], out var error))
                dialogLauncher.ShowErrorMessageBox(ERROR_TITLE, error);
        }

        /// <summary>
        /// Reads the file header: the layout, line range and time step fields are filled from it.
        /// </summary>
        public bool LoadFile(string path, out string error)
        {
            FilePath = path;
            MotionName = Path.GetFileNameWithoutExtension(path);
            IsAT2 = Path.GetExtension(path).Equals(".at2", StringComparison.OrdinalIgnoreCase);
            // The locals start from the current field values, so a preview that fails or leaves a
            // value untouched writes that value back. The first line is reset to "1" so the line
            // range is worked out again from each file's header.
            string step = TimeStep, first = "1", scaleFactor = null, unit = AccelerationUnit;
            string? last = null;
            bool stepOnly = TimeStepOnly, accelTime = AccelTimeOnly;
            int header = 0;
            // AT2 files are tried with every listed delimiter, while text files are split only on
            // the chosen one.
            bool loaded = IsAT2
                ? ReadAT2FilePreview(path, Delimiters.Select(ConvertToSymbol).ToArray(), ref step, ref stepOnly, ref accelTime, ref header, ref scaleFactor, ref first, ref last, ref dataType, ref unit, out error)
                : ReadFilePreview(path, new[] { ConvertToSymbol(Delimiter) }, ref step, ref stepOnly, ref accelTime, ref header, ref scaleFactor, ref first, ref last, out error);
            (TimeStep, TimeStepOnly, AccelTimeOnly, HeaderLines, FirstLine, LastLine, AccelerationUnit) = (step, stepOnly, accelTime, header, first, last, unit);
            // The preview is filled even when loading failed, so the user can see why the file was
            // rejected.
            PreviewText = string.Join(Environment.NewLine, File.ReadLines(path).Take(PREVIEW_LINES));
            return loaded;
        }

        /// <summary>
        /// Only text files depend on the delimiter; the reload's error is ignored here and comes up
        /// again at import.
        /// </summary>
        partial void OnDelimiterChanged(string value)
        {
            if (File.Exists(FilePath) && !IsAT2)
                LoadFile(FilePath, out _);
        }

        public IList<InputMotionValidationRule> Validate()
        {
            return new List<InputMotionValidationRule>
            {
                new(nameof(FilePath), File.Exists(FilePath), "No file", "Choose the motion file to import."),
                new(nameof(MotionName), !string.IsNullOrWhiteSpace(MotionName), "No name", "Enter a name for the motion."),
                new(nameof(OutputDirectory), !string.IsNullOrWhiteSpace(OutputDirectory), "No folder", "Choose the motion folder to save the motion in."),
                new(nameof(TimeStep), !TimeStepOnly || (double.TryParse(TimeStep, NumberStyles.Float, CultureInfo.InvariantCulture, out var dt) && dt > 0), "Invalid time step", "Enter a time step greater than zero."),
            };
        }

        /// <summary>
        /// Converts the chosen file with the fields as set; false with the reason when it fails.
        /// </summary>
        public bool Import(out string error)
        {
            // Rules are checked in list order, so the reported message is the first one that
            // fails: file, name, folder, then time step.
            var broken = Validate().FirstOrDefault(rule => !rule.IsValid);
            error = broken?.Message ?? string.Empty;
            if (broken != null)
                return false;
            // AT2 values are split on spaces and read as row data rather than columns, so every
            // number on a line becomes the next acceleration.
            bool converted = ConvertMotion(TimeStep, FilePath, MotionName.Trim(), AccelerationColumn, TimeColumn, FirstLine, LastLine, HeaderLines, TimeStepOnly, AccelTimeOnly,
                AccelerationUnit, IsAT2 ? " " : ConvertToSymbol(Delimiter), OutputDirectory, IsAT2 ? dataType : eAT2DataType.ACCELERATION, !IsAT2, motionProvider, unitProvider, Overwrite);
            error = converted ? string.Empty : CONVERT_ERROR;
            return converted;
        }

        public override Action OkayAction => () =>
        {
            // The dialog closes only after a successful import; otherwise it stays open behind the
            // error box.
            if (Import(out var error))
                base.OkayAction();
            else
                WeakReferenceMessenger.Default.Send(new DialogLauncherRequestMessage()).Response.ShowErrorMessageBox(ERROR_TITLE, error);
        };

        /// <summary>
        /// Turns a delimiter word ("space", "tab", "comma", "semi-colon", "colon") into its
        /// character; any other text is taken as the delimiter itself.
        /// </summary>
        public static string ConvertToSymbol(string delimiter)
        {
            return delimiter switch
            {
                "space" => " ",
                "tab" => "\t",
                "comma" => ",",
                "semi-colon" => ";",
                "colon" => ":",
                _ => delimiter
            };
        }

        /// <summary>
        /// Decimal places written in a time step, e.g. "0.005" gives 3 and "1E-05" gives 5.
        /// </summary>
        public static int GetDecimalsFromDtToken(string dtToken)
        {
            // Commas become dots so "0,005" counts like "0.005", and the text is upper-cased so
            // "e" is found too.
            string token = dtToken.Trim().Replace(',', '.').ToUpperInvariant();
            int exponent = 0, e = token.IndexOf('E');
            if (e >= 0)
            {
                exponent = int.Parse(token.Substring(e + 1), CultureInfo.InvariantCulture);
                token = token.Substring(0, e);
            }
            int dot = token.IndexOf('.');
            // The exponent shifts the count. For "1E-05" the mantissa "1" has 0 decimals, and 0 -
            // (-5) = 5. For "0.005", 5 - 1 - 1 = 3. For "2.5E+3", 1 - 3 = -2 is clamped to 0.
            return Math.Clamp((dot < 0 ? 0 : token.Length - dot - 1) - exponent, 0, 15);
        }

        /// <summary>
        /// Writes the motion text format: the point count and time step, then the given rows.
        /// </summary>
        public static void SaveSeismicData(string filePath, IList<string> lines, double timeStep)
        {
            // The header line is "count dt", e.g. three rows at 0.01 give "3 0.01"; the rows are
            // then written as given.
            File.WriteAllLines(filePath, lines.Prepend(string.Format(CultureInfo.InvariantCulture, "{0} {1}", lines.Count, timeStep)));
        }

        /// <summary>
        /// Lines before the first row of numbers are counted as header lines, and the first line
        /// moves past them. A single-column file is read as accelerations with a time step; with a
        /// time column the time step comes from its first two rows.
        /// </summary>
        public static bool ReadFilePreview(string filePath, string[] delimiters, ref string timeStep, ref bool timeStepOnly, ref bool accelTimeOnly, ref int headerLines, ref string? scaleFactor, ref string firstLine, ref string? lastLine, out string error)
        {
            var lines = File.ReadAllLines(filePath);
            // The 0-based index of the first line that parses as numbers equals the number of
            // header lines before it.
            int first = Array.FindIndex(lines, line => TryParseRow(line, delimiters, out _));
            if (first < 0)
            {
                error = NO_DATA_ERROR;
                return false;
            }

            headerLines = first;
            // A first line the user set past the header is kept. With two header lines and
            // firstLine "1", first is 2 and firstLine becomes "3".
            if (!int.TryParse(firstLine, out int firstLineNumber) || firstLineNumber <= first)
                firstLine = (first + 1).ToString(CultureInfo.InvariantCulture);
            TryParseRow(lines[first], delimiters, out var row);
            // A single value per row cannot hold a time column, so the time-step mode is forced
            // on.
            if (row.Length == 1)
                (timeStepOnly, accelTimeOnly) = (true, false);
            else if (accelTimeOnly && first + 1 < lines.Length && TryParseRow(lines[first + 1], delimiters, out var next))
                timeStep = Math.Round(next[0] - row[0], GroundMotionConstants.TIMESTEP_DECIMAL_PLACES).ToString(CultureInfo.InvariantCulture);
            scaleFactor ??= "1";
            error = string.Empty;
            return true;
        }

        /// <summary>
        /// PEER header: the third line names the quantity and its unit, the fourth gives NPTS and
        /// DT ("NPTS= 2830, DT= .0100 SEC" or "2830 0.0100 NPTS, DT"). The DT text is returned in
        /// scale; the data, several values a line, starts on the fifth line.
        /// </summary>
        public static bool ReadAT2FilePreview(string filePath, string[] delimiters, ref string scale, ref bool timeStepOnly, ref bool accelTimeOnly, ref int headerLines, ref string? scaleFactor, ref string firstLine, ref string? lastLine, ref eAT2DataType dataType, ref string accelerationUnit, out string error)
        {
            var lines = File.ReadLines(filePath).Take(AT2_HEADER_LINES + 1).ToList();
            // Group 1 takes the number after "DT=" or, in the other layout, the one after a
            // leading point count. "NPTS= 2830, DT= .0100 SEC" and "2830 0.0100 NPTS, DT" both
            // give the DT text. A file shorter than five lines gets Match.Empty, which never
            // succeeds.
            var dt = lines.Count > AT2_HEADER_LINES ? Regex.Match(lines[3], @"(?:DT\s*=\s*|^\s*\d+\s+)([0-9]*\.?[0-9]+(?:[Ee][+-]?\d+)?)", RegexOptions.IgnoreCase) : Match.Empty;
            if (!dt.Success)
            {
                error = AT2_HEADER_ERROR;
                return false;
            }
            // The fifth line must already hold numbers, or the header layout is not the expected
            // one.
            if (!TryParseRow(lines[AT2_HEADER_LINES], delimiters, out _))
            {
                error = NO_DATA_ERROR;
                return false;
            }

            string quantity = lines[2].ToUpperInvariant();
            // Acceleration is tested first, so a line naming several quantities counts as
            // acceleration. Any other quantity gives NONE, and ConvertMotion later refuses it.
            dataType = quantity.Contains("ACCELERATION") ? eAT2DataType.ACCELERATION
                : quantity.Contains("VELOCITY") ? eAT2DataType.VELOCITY
                : quantity.Contains("DISPLACEMENT") ? eAT2DataType.DISPLACEMENT
                : eAT2DataType.NONE;
            accelerationUnit = quantity.Contains("CM/S") ? "CentimeterPerSecondSquared" : "StandardGravity";
            // LoadFile passes TimeStep as scale, so the DT text becomes the time step field.
            scale = dt.Groups[1].Value;
            (timeStepOnly, accelTimeOnly) = (true, false);
            headerLines = AT2_HEADER_LINES;
            firstLine = (AT2_HEADER_LINES + 1).ToString(CultureInfo.InvariantCulture);
            lastLine = null;
            scaleFactor ??= "1";
            error = string.Empty;
            return true;
        }

        /// <summary>
        /// Reads lines firstLine to lastLine (1-based, past the header lines) and saves the motion as
        /// outputDirectory/motionName.txt. With column data the acceleration (and time) are read from
        /// the given 1-based columns; otherwise every value on a line is the next acceleration. Only
        /// acceleration records are converted. False when nothing usable is read, a column is
        /// missing, or the file exists and overwrite is off.
        /// </summary>
        public static bool ConvertMotion(string timeStep, string filePath, string motionName, string accelerationColumn, string timeColumn, string firstLine, string? lastLine, int headerLines,
            bool timeStepOnly, bool accelTimeOnly, string accelerationUnit, string delimiter, string outputDirectory, eAT2DataType dataType, bool isColumnData,
            IMotionProvider motionProvider, IProvideUnits unitProvider, bool overwrite)
        {
            string outputPath = Path.Combine(outputDirectory, motionName + ".txt");
            // These checks all come before the file is read. A non-acceleration record, an
            // existing output without overwrite, or non-numeric column or first-line text each
            // return false.
            if (dataType != eAT2DataType.ACCELERATION || (File.Exists(outputPath) && !overwrite)
                || !int.TryParse(accelerationColumn, out int accelerationIndex) || !int.TryParse(timeColumn, out int timeIndex) || !int.TryParse(firstLine, out int first))
                return false;
            int last = int.TryParse(lastLine, out int lastNumber) ? lastNumber : int.MaxValue;
            // Factors to g use standard gravity 9.80665 m/s², e.g. 980.665 cm/s² gives 1 g, and
            // one foot is 0.3048 m. An unknown unit name is taken as g.
            double toG = accelerationUnit switch
            {
                "MeterPerSecondSquared" => 1 / 9.80665,
                "CentimeterPerSecondSquared" => 1 / 980.665,
                "FootPerSecondSquared" => 0.3048 / 9.80665,
                _ => 1
            };

            var times = new List<double>();
            var accelerations = new List<double>();
            int lineNumber = 0;
            foreach (var line in File.ReadLines(filePath))
            {
                lineNumber++;
                // Line numbers are 1-based and count blank lines too. Lines outside the header and
                // the range are skipped, not treated as errors.
                if (lineNumber <= headerLines || lineNumber < first || lineNumber > last || string.IsNullOrWhiteSpace(line))
                    continue;
                // A single unparseable line inside the range fails the whole import.
                if (!TryParseRow(line, new[] { delimiter }, out var row))
                    return false;
                if (!isColumnData)
                {
                    accelerations.AddRange(row.Select(a => a * toG));
                    continue;
                }
                // The columns are checked on every row, so a short row anywhere fails the import.
                // The time column is checked only in time-column mode.
                if (accelerationIndex < 1 || accelerationIndex > row.Length || (accelTimeOnly && (timeIndex < 1 || timeIndex > row.Length)))
                    return false;
                accelerations.Add(row[accelerationIndex - 1] * toG);
                if (accelTimeOnly)
                    times.Add(row[timeIndex - 1]);
            }

            double dt = 0;
            // In time-column mode two rows are needed to derive the step; otherwise the time step
            // text must parse.
            if (accelTimeOnly ? times.Count < 2 : !double.TryParse(timeStep, NumberStyles.Float, CultureInfo.InvariantCulture, out dt))
                return false;
            if (accelTimeOnly)
                dt = Math.Round(times[1] - times[0], GroundMotionConstants.TIMESTEP_DECIMAL_PLACES);
            // Written as !(dt > 0) so that a NaN step is rejected along with zero and negative
            // steps.
            if (accelerations.Count == 0 || !(dt > 0))
                return false;

            // Times are rounded to the decimals of dt. With dt 0.005, row 3 is written as 0.015
            // rather than a long floating-point tail.
            int decimals = GetDecimalsFromDtToken(dt.ToString(CultureInfo.InvariantCulture));
            SaveSeismicData(outputPath, accelerations.Select((a, i) => Math.Round(i * dt, decimals).ToString(CultureInfo.InvariantCulture) + "\t"
                + Math.Round(a, GroundMotionConstants.ACCELERATION_DECIMAL_PLACES).ToString(CultureInfo.InvariantCulture)).ToList(), dt);
            MotionSaveSyncHelper.NotifyFromSavedFile(outputPath, motionName, motionProvider, unitProvider, new List<string> { outputDirectory });
            return true;
        }

        private static bool TryParseRow(string line, string[] delimiters, out double[] values)
        {
            // Empty entries are dropped, so runs of spaces between values act as one delimiter.
            var tokens = line.Split(delimiters, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            values = new double[tokens.Length];
            for (int i = 0; i < tokens.Length; i++)
            {
                if (!double.TryParse(tokens[i], NumberStyles.Float, CultureInfo.InvariantCulture, out values[i]))
                    return false;
            }
            // A blank line yields no tokens and counts as not a row, so it is never taken as the
            // start of the data.
            return tokens.Length > 0;
        }
    }
}
