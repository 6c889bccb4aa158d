// Stands in for DevExpress.XtraReports.UI of the report renderer: reports, bands, styles and report controls that
// hold what the code sets, so a report outline can be built and walked. CreateDocument lays the visible controls
// out as lines of text on pages (raising the print events), and ExportToPdf writes those pages to a PDF file.
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using DevExpress.Drawing;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Drawing;

namespace DevExpress.XtraReports.UI;

public delegate void BeforePrintEventHandler(object sender, EventArgs e);

public class PrintOnPageEventArgs : EventArgs
{
    public PrintOnPageEventArgs(int pageIndex) => PageIndex = pageIndex;

    public int PageIndex { get; }
    public bool Cancel { get; set; }
}

public delegate void PrintOnPageEventHandler(object sender, PrintOnPageEventArgs e);

public enum ReportUnit { HundredthsOfAnInch, TenthsOfAMillimeter, Pixels }

public class XRControl : Component
{
    private static readonly DXFont DefaultFont = new("Times New Roman", 9.75f);
    private DXFont font;
    private XRControlCollection controls;

    public string Name { get; set; }
    public virtual string Text { get; set; } = "";
    public bool Visible { get; set; } = true;
    public bool CanGrow { get; set; }
    public bool CanShrink { get; set; }
    public bool KeepTogether { get; set; }
    public BorderSide Borders { get; set; }
    public PaddingInfo Padding { get; set; }
    /// <summary>
    /// The font set on this control, else the default report font.
    /// </summary>
    public DXFont Font { get => font ?? DefaultFont; set => font = value; }
    public Color ForeColor { get; set; } = Color.Black;
    public Color BackColor { get; set; } = Color.Transparent;
    public TextAlignment TextAlignment { get; set; } = TextAlignment.TopLeft;
    public string StyleName { get; set; }
    public string Bookmark { get; set; }
    public XRControl BookmarkParent { get; set; }
    public SizeF SizeF { get; set; }
    public PointF LocationF { get; set; }
    public float WidthF { get => SizeF.Width; set => SizeF = new SizeF(value, SizeF.Height); }
    public float HeightF { get => SizeF.Height; set => SizeF = new SizeF(SizeF.Width, value); }
    public float LeftF { get => LocationF.X; set => LocationF = new PointF(value, LocationF.Y); }
    public float TopF { get => LocationF.Y; set => LocationF = new PointF(LocationF.X, value); }
    public float RightF => LeftF + WidthF;
    public string ControlType => GetType().Name;
    public XRControlCollection Controls => controls ??= new XRControlCollection();

    public event BeforePrintEventHandler BeforePrint;
    public event EventHandler AfterPrint;
    public event PrintOnPageEventHandler PrintOnPage;

    /// <summary>
    /// The first control with this name among the children, or at any depth when deep is set.
    /// </summary>
    public XRControl FindControl(string name, bool deep)
    {
        foreach (XRControl child in Children)
        {
            XRControl found = child.Name == name ? child : deep ? child.FindControl(name, true) : null;
            if (found != null)
                return found;
        }
        return null;
    }

    internal virtual IEnumerable<XRControl> Children => Controls;

    /// <summary>
    /// The text this control prints on a page; empty for controls that print no text.
    /// </summary>
    internal virtual string PrintText(int pageIndex, int pageCount) => Text;

    internal void RaiseBeforePrint() => BeforePrint?.Invoke(this, EventArgs.Empty);
    internal void RaiseAfterPrint() => AfterPrint?.Invoke(this, EventArgs.Empty);

    internal bool RaisePrintOnPage(int pageIndex)
    {
        var e = new PrintOnPageEventArgs(pageIndex);
        PrintOnPage?.Invoke(this, e);
        return !e.Cancel;
    }
}

public class XRControlCollection : List<XRControl>
{
}

/// <summary>
/// The controls of one kind in a control collection, as the rows of a table, the cells of a row or the bands of a
/// report are.
/// </summary>
public class XRCollection<T> : IEnumerable<T> where T : XRControl
{
    private readonly XRControlCollection controls;

    internal XRCollection(XRControlCollection controls) => this.controls = controls;

    public int Count => controls.OfType<T>().Count();
    public T this[int index] => controls.OfType<T>().ElementAt(index);
    public void Add(T item) => controls.Add(item);
    public void AddRange(T[] items) => controls.AddRange(items);
    public void Clear() => controls.RemoveAll(c => c is T);
    public IEnumerator<T> GetEnumerator() => controls.OfType<T>().GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}

public class XRLabel : XRControl
{
    public bool Multiline { get; set; }
}

public class XRTableCell : XRLabel
{
    public double Weight { get; set; }

    internal override string PrintText(int pageIndex, int pageCount) =>
        Text.Length > 0 ? Text : string.Join(" ", Controls.Select(c => c.PrintText(pageIndex, pageCount)));
}

public class XRTableRow : XRControl
{
    public XRCollection<XRTableCell> Cells => new(Controls);

    internal override string PrintText(int pageIndex, int pageCount) =>
        string.Join(" | ", Cells.Select(c => c.PrintText(pageIndex, pageCount)));

    internal override IEnumerable<XRControl> Children => Enumerable.Empty<XRControl>();
}

public class XRTable : XRControl
{
    public XRCollection<XRTableRow> Rows => new(Controls);

    /// <summary>
    /// Rows and cells are laid out when the report is printed, so there is nothing to hold back here.
    /// </summary>
    public void BeginInit() { }
    public void EndInit() { }
}

public class XRPictureBox : XRControl
{
    public string ImageUrl { get; set; }
    public ImageSource ImageSource { get; set; }
    public ImageAlignment ImageAlignment { get; set; }
    public ImageSizeMode Sizing { get; set; }

    internal override string PrintText(int pageIndex, int pageCount) =>
        string.IsNullOrEmpty(ImageUrl) ? "" : $"[{Path.GetFileName(ImageUrl)}]";
}

public class XRLine : XRControl
{
    public float LineWidth { get; set; } = 1;
}

public class XRPanel : XRControl
{
}

public class XRPageBreak : XRControl
{
}

public class XRPageInfo : XRLabel
{
    public PageInfo PageInfo { get; set; }

    internal override string PrintText(int pageIndex, int pageCount) => PageInfo switch
    {
        PageInfo.NumberOfTotal => $"Page {pageIndex + 1} of {pageCount}",
        PageInfo.DateTime => DateTime.Now.ToString(),
        _ => Text
    };
}

public class XRTableOfContentsLevel
{
    public string Text { get; set; } = "";
    public DXFont Font { get; set; }
    public Color ForeColor { get; set; } = Color.Black;
    public TextAlignment TextAlignment { get; set; } = TextAlignment.TopLeft;
}

/// <summary>
/// Prints its title and then the bookmarks of the report, each indented by its depth under its bookmark parents.
/// </summary>
public class XRTableOfContents : XRControl
{
    public XRTableOfContentsLevel LevelTitle { get; } = new();
    public XRTableOfContentsLevel LevelDefault { get; } = new();
}

public class XRControlStyle
{
    public string Name { get; set; }
    public DXFont Font { get; set; }
    public Color ForeColor { get; set; }
    public Color BackColor { get; set; }
    public TextAlignment TextAlignment { get; set; }
}

public class XRControlStyleSheet : List<XRControlStyle>
{
}

public class XRWatermark : Watermark
{
}

public class Band : XRControl
{
    public SubBandCollection SubBands { get; } = new();
    public int Height { get => (int)HeightF; set => HeightF = value; }

    internal override IEnumerable<XRControl> Children => Controls.Concat(SubBands);
}

public class SubBandCollection : List<SubBand>
{
}

public class SubBand : Band
{
}

public class DetailBand : Band
{
}

public class MarginBand : Band
{
}

public class TopMarginBand : MarginBand
{
}

public class BottomMarginBand : MarginBand
{
}

public class XtraReportBase : Band
{
    public XRCollection<Band> Bands => new(Controls);
}

public class DetailReportBand : XtraReportBase
{
}

public class XtraReport : XtraReportBase
{
    private const int LinesPerPage = 50;

    public XRControlStyleSheet StyleSheet { get; } = new();
    public DXMargins Margins { get; set; } = new(100, 100, 100, 100);
    public int PageWidth { get; set; } = 850;
    public int PageHeight { get; set; } = 1100;
    public Size PageSize
    {
        get => new(PageWidth, PageHeight);
        set { PageWidth = value.Width; PageHeight = value.Height; }
    }
    public ReportUnit ReportUnit { get; set; }
    public PrintingSystemBase PrintingSystem { get; } = new();
    public List<Page> Pages { get; } = new();
    public XRWatermark Watermark { get; } = new();
    public bool DrawWatermark { get; set; }

    /// <summary>
    /// Lays the visible controls of the bands out as lines on pages, a page break or a full page starting the next
    /// page, and then prints the margin bands' controls at the top and bottom of each page.
    /// </summary>
    public void CreateDocument()
    {
        PrintingSystem.PageMargins = Margins?.Clone();
        Pages.Clear();
        Pages.Add(new Page());
        List<XRControl> all = new();
        Collect(this, all);
        foreach (Band band in Bands.Where(b => b is not MarginBand))
            Lay(band, all);

        for (int i = 0; i < Pages.Count; i++)
            foreach (MarginBand band in Bands.OfType<MarginBand>())
                foreach (XRControl c in band.Controls.Where(c => c.Visible && c.RaisePrintOnPage(i)))
                {
                    string text = c.PrintText(i, Pages.Count);
                    if (!string.IsNullOrEmpty(text))
                        Pages[i].Lines.Insert(band is TopMarginBand ? 0 : Pages[i].Lines.Count, text);
                }
    }

    private static void Collect(XRControl c, List<XRControl> all)
    {
        all.Add(c);
        foreach (XRControl child in c.Children)
            Collect(child, all);
    }

    private void Lay(XRControl c, List<XRControl> all)
    {
        if (!c.Visible)
            return;
        if (c is XRPageBreak)
        {
            Pages.Add(new Page());
            return;
        }
        c.RaiseBeforePrint();
        if (c.RaisePrintOnPage(Pages.Count - 1))
        {
            AddLine(c.PrintText(Pages.Count - 1, 0));
            if (c is XRTableOfContents toc)
            {
                AddLine(toc.LevelTitle.Text);
                foreach (XRControl marked in all.Where(x => x != this && !string.IsNullOrEmpty(x.Bookmark)))
                {
                    int depth = 0;
                    for (XRControl p = marked.BookmarkParent; p != null; p = p.BookmarkParent)
                        depth++;
                    AddLine(new string(' ', 2 * depth) + marked.Bookmark);
                }
            }
        }
        foreach (XRControl child in c.Children.ToList())
            Lay(child, all);
        c.RaiseAfterPrint();
    }

    private void AddLine(string text)
    {
        if (string.IsNullOrEmpty(text))
            return;
        if (Pages[^1].Lines.Count == LinesPerPage)
            Pages.Add(new Page());
        Pages[^1].Lines.Add(text);
    }

    /// <summary>
    /// Controls are placed when the document is created, so there is no layout to bring up to date here.
    /// </summary>
    public void UpdateLayout() { }

    public void ModifyDocument(Action<IDocumentModifier> modify) => modify(new PageInserter(Pages));

    private class PageInserter : IDocumentModifier
    {
        private readonly List<Page> pages;

        public PageInserter(List<Page> pages) => this.pages = pages;

        public void InsertPage(int index, Page page) => pages.Insert(index, page);
    }

    /// <summary>
    /// Report layout files are not read by this stand-in.
    /// </summary>
    public void LoadLayout(string path) => throw new NotSupportedException("Report layout files cannot be read: " + path);

    /// <summary>
    /// Writes the pages (made first when there are none) to a PDF file, one PDF page per page, each line in
    /// Helvetica; characters outside Latin-1 are written as '?'.
    /// </summary>
    public void ExportToPdf(string path)
    {
        if (Pages.Count == 0)
            CreateDocument();
        List<string> objects = new() { "<< /Type /Catalog /Pages 2 0 R >>", "", "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>" };
        List<string> kids = new();
        foreach (Page page in Pages)
        {
            StringBuilder content = new("BT /F1 10 Tf 14 TL 50 780 Td");
            foreach (string line in page.Lines)
                content.Append(" (").Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") '");
            content.Append(" ET");
            objects.Add($"<< /Length {Encoding.Latin1.GetByteCount(content.ToString())} >>\nstream\n{content}\nendstream");
            objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 3 0 R >> >> /Contents {objects.Count} 0 R >>");
            kids.Add($"{objects.Count} 0 R");
        }
        objects[1] = $"<< /Type /Pages /Kids [{string.Join(" ", kids)}] /Count {kids.Count} >>";

        StringBuilder pdf = new("%PDF-1.4\n");
        List<int> offsets = new();
        for (int i = 0; i < objects.Count; i++)
        {
            offsets.Add(Encoding.Latin1.GetByteCount(pdf.ToString()));
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        int xref = Encoding.Latin1.GetByteCount(pdf.ToString());
        pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
        foreach (int offset in offsets)
            pdf.Append($"{offset:D10} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        File.WriteAllBytes(path, Encoding.Latin1.GetBytes(pdf.ToString()));
    }
}
