// Stand-in for Microsoft.Office.Interop.Excel: Excel is a host program and is not had here, so these
// are plain classes (no COM) with the members this program calls. Values written to cells are kept
// and can be read back through Range.Value; Workbook.SaveAs writes the cell values to an .xlsx file.
using System.Collections;
using System.IO.Compression;
using System.Xml.Linq;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks(this);
        }

        public Workbooks Workbooks { get; }
        internal Workbook ActiveWorkbook { get; set; }
        public object ActiveSheet => ActiveWorkbook?.ActiveSheet;

        public void Quit() { }
    }

    public class ApplicationClass : Application { }

    public class Workbooks
    {
        readonly Application application;

        internal Workbooks(Application application)
        {
            this.application = application;
        }

        /// <summary>
        /// A new workbook has one sheet, which is active.
        /// </summary>
        public Workbook Add(object Template)
        {
            var workbook = new Workbook();
            workbook.Worksheets.Add();
            application.ActiveWorkbook = workbook;
            return workbook;
        }
    }

    public class Workbook
    {
        public Workbook()
        {
            Worksheets = new Sheets();
        }

        public Sheets Worksheets { get; }
        public object ActiveSheet => Worksheets.ActiveSheet;

        /// <summary>
        /// Writes every sheet's cell values, in sheet order, to an .xlsx file.
        /// </summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended,
            object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage,
            object TextVisualLayout, object Local)
        {
            XNamespace ns = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
            XNamespace rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
            XNamespace pkg = "http://schemas.openxmlformats.org/package/2006/relationships";
            const string officeRel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships/";
            var sheets = Worksheets.Cast<Worksheet>().ToList();

            using var zip = ZipFile.Open((string)Filename, ZipArchiveMode.Create);
            void Write(string path, XElement root)
            {
                using var stream = zip.CreateEntry(path).Open();
                new XDocument(new XDeclaration("1.0", "UTF-8", "yes"), root).Save(stream);
            }

            XNamespace ct = "http://schemas.openxmlformats.org/package/2006/content-types";
            Write("[Content_Types].xml", new XElement(ct + "Types",
                new XElement(ct + "Default", new XAttribute("Extension", "rels"), new XAttribute("ContentType", "application/vnd.openxmlformats-package.relationships+xml")),
                new XElement(ct + "Default", new XAttribute("Extension", "xml"), new XAttribute("ContentType", "application/xml")),
                new XElement(ct + "Override", new XAttribute("PartName", "/xl/workbook.xml"), new XAttribute("ContentType", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml")),
                sheets.Select((s, i) => new XElement(ct + "Override", new XAttribute("PartName", $"/xl/worksheets/sheet{i + 1}.xml"), new XAttribute("ContentType", "application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml")))));
            Write("_rels/.rels", new XElement(pkg + "Relationships",
                new XElement(pkg + "Relationship", new XAttribute("Id", "rId1"), new XAttribute("Type", officeRel + "officeDocument"), new XAttribute("Target", "xl/workbook.xml"))));
            Write("xl/workbook.xml", new XElement(ns + "workbook", new XAttribute(XNamespace.Xmlns + "r", rel),
                new XElement(ns + "sheets", sheets.Select((s, i) => new XElement(ns + "sheet", new XAttribute("name", s.Name), new XAttribute("sheetId", i + 1), new XAttribute(rel + "id", $"rId{i + 1}"))))));
            Write("xl/_rels/workbook.xml.rels", new XElement(pkg + "Relationships",
                sheets.Select((s, i) => new XElement(pkg + "Relationship", new XAttribute("Id", $"rId{i + 1}"), new XAttribute("Type", officeRel + "worksheet"), new XAttribute("Target", $"worksheets/sheet{i + 1}.xml")))));
            for (int i = 0; i < sheets.Count; i++)
            {
                var rows = sheets[i].cells.Where(c => c.Value != null).GroupBy(c => c.Key.row).OrderBy(g => g.Key);
                Write($"xl/worksheets/sheet{i + 1}.xml", new XElement(ns + "worksheet", new XElement(ns + "sheetData",
                    rows.Select(row => new XElement(ns + "row", new XAttribute("r", row.Key),
                        row.OrderBy(c => c.Key.col).Select(c => Cell(ns, Range.Address(c.Key.row, c.Key.col), c.Value)))))));
            }
        }

        static XElement Cell(XNamespace ns, string address, object value) => value switch
        {
            double or float or int or long or decimal => new XElement(ns + "c", new XAttribute("r", address),
                new XElement(ns + "v", Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture))),
            _ => new XElement(ns + "c", new XAttribute("r", address), new XAttribute("t", "inlineStr"),
                new XElement(ns + "is", new XElement(ns + "t", value.ToString()))),
        };

        public void Close(object SaveChanges, object Filename, object RouteWorkbook) { }
    }

    public class Sheets : IEnumerable
    {
        readonly List<Worksheet> sheets = new();
        internal Worksheet ActiveSheet { get; private set; }

        /// <summary>
        /// Inserts a new sheet before the active sheet and makes it the active sheet.
        /// </summary>
        public object Add()
        {
            var sheet = new Worksheet { Name = "Sheet" + (sheets.Count + 1) };
            sheets.Insert(ActiveSheet is null ? 0 : sheets.IndexOf(ActiveSheet), sheet);
            ActiveSheet = sheet;
            return sheet;
        }

        public IEnumerator GetEnumerator() => sheets.GetEnumerator();
    }

    public class Worksheet
    {
        internal readonly Dictionary<(int row, int col), object> cells = new();
        ChartObjects chartObjects;

        public Worksheet()
        {
            Cells = new Range(this, 1, 1, int.MaxValue, int.MaxValue);
            Range = new RangeIndexer(this);
        }

        public string Name { get; set; }

        /// <summary>
        /// All cells of the sheet; Cells[row, column] is one cell, counted from 1.
        /// </summary>
        public Range Cells { get; }

        /// <summary>
        /// Range[cell1, cell2] is the block with those two cells at its corners.
        /// </summary>
        public RangeIndexer Range { get; }

        public Range get_Range(object Cell1, object Cell2)
        {
            var a = (Range)Cell1;
            var b = (Range)Cell2;
            return new Range(this, Math.Min(a.row1, b.row1), Math.Min(a.col1, b.col1), Math.Max(a.row2, b.row2), Math.Max(a.col2, b.col2));
        }

        public object ChartObjects() => chartObjects ??= new ChartObjects();
    }

    public class RangeIndexer
    {
        readonly Worksheet sheet;

        internal RangeIndexer(Worksheet sheet)
        {
            this.sheet = sheet;
        }

        public Range this[object Cell1, object Cell2] => sheet.get_Range(Cell1, Cell2);
    }

    public class Range
    {
        readonly Worksheet sheet;
        internal readonly int row1, col1, row2, col2;

        internal Range(Worksheet sheet, int row1, int col1, int row2, int col2)
        {
            this.sheet = sheet;
            this.row1 = row1;
            this.col1 = col1;
            this.row2 = row2;
            this.col2 = col2;
        }

        /// <summary>
        /// The cell at (RowIndex, ColumnIndex) counted from this range's top-left cell; setting it
        /// writes that cell's value.
        /// </summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            get
            {
                int row = row1 + Convert.ToInt32(RowIndex) - 1, col = col1 + Convert.ToInt32(ColumnIndex) - 1;
                return new Range(sheet, row, col, row, col);
            }
            set => ((Range)this[RowIndex, ColumnIndex]).Value = value;
        }

        /// <summary>
        /// One cell gives its value, a block gives an object[rows, columns] counted from 0. Setting
        /// a two-dimensional array fills the block from its top-left cell as far as both reach;
        /// setting any other value writes it into every cell of the block.
        /// </summary>
        public object Value
        {
            get
            {
                if (row1 == row2 && col1 == col2)
                    return sheet.cells.GetValueOrDefault((row1, col1));
                var values = new object[row2 - row1 + 1, col2 - col1 + 1];
                for (int r = 0; r < values.GetLength(0); r++)
                    for (int c = 0; c < values.GetLength(1); c++)
                        values[r, c] = sheet.cells.GetValueOrDefault((row1 + r, col1 + c));
                return values;
            }
            set
            {
                if (value is object[,] values)
                {
                    for (int r = 0; r < Math.Min(values.GetLength(0), row2 - row1 + 1); r++)
                        for (int c = 0; c < Math.Min(values.GetLength(1), col2 - col1 + 1); c++)
                            sheet.cells[(row1 + r, col1 + c)] = values[r, c];
                }
                else
                {
                    for (int r = row1; r <= row2; r++)
                        for (int c = col1; c <= col2; c++)
                            sheet.cells[(r, c)] = value;
                }
            }
        }

        public void set_Value(object RangeValueDataType, object value) => Value = value;

        /// <summary>
        /// A1-style address of a cell, e.g. (2, 28) gives "AB2".
        /// </summary>
        internal static string Address(int row, int col)
        {
            var letters = "";
            for (; col > 0; col = (col - 1) / 26)
                letters = (char)('A' + (col - 1) % 26) + letters;
            return letters + row;
        }
    }

    public class ChartObjects
    {
        public ChartObject Add(double Left, double Top, double Width, double Height) => new();
    }

    public class ChartObject
    {
        public Chart Chart { get; } = new();
    }

    public class Chart
    {
        readonly Dictionary<XlAxisType, Axis> axes = new();
        readonly SeriesCollection seriesCollection = new();

        public ChartTitle ChartTitle { get; } = new();

        public object Axes(object Type, object AxisGroup)
        {
            var type = (XlAxisType)Type;
            return axes.TryGetValue(type, out var axis) ? axis : axes[type] = new Axis();
        }

        public object SeriesCollection(object Index) => seriesCollection;
    }

    public class ChartTitle
    {
        public string Text { get; set; }
    }

    public class Axis
    {
        public bool ReversePlotOrder { get; set; }
        public bool HasTitle { get; set; }
        public AxisTitle AxisTitle { get; } = new();
    }

    public class AxisTitle
    {
        public string Text { get; set; }
        public object Orientation { get; set; }
    }

    public class SeriesCollection
    {
        public Series NewSeries() => new();
    }

    public class Series
    {
        public string Name { get; set; }
        public XlChartType ChartType { get; set; }
        public object XValues { get; set; }
        public object Values { get; set; }
    }

    /// <summary>
    /// Named by a using alias only; none of its members are called.
    /// </summary>
    public class Point { }

    /// <summary>
    /// Stands in for Marshal's COM release, which the callers name through a using alias
    /// (Marshal = ComObjects): the objects above are plain, so there is nothing to release and the
    /// reference count left is 0.
    /// </summary>
    public static class ComObjects
    {
        public static int ReleaseComObject(object o) => 0;
    }

    public enum XlChartType
    {
        xlXYScatter = -4169,
        xlLine = 4,
        xlPie = 5,
        xlColumnClustered = 51,
        xlColumnStacked = 52,
        xlBarStacked = 58,
        xlXYScatterSmoothNoMarkers = 73,
    }

    public enum XlAxisType
    {
        xlCategory = 1,
        xlValue = 2,
    }

    public enum XlAxisGroup
    {
        xlPrimary = 1,
    }

    public enum XlOrientation
    {
        xlUpward = -4171,
    }

    public enum XlSaveAsAccessMode
    {
        xlNoChange = 1,
        xlExclusive = 3,
    }
}
