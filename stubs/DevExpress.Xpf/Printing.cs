// Stands in for DevExpress.Xpf.Printing and DevExpress.Xpf.DocumentViewer of the DevExpress WPF controls: the
// report preview, which builds the document of the report it is given and reports its page count, and the
// bar items of its ribbon. It draws no pages.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.DocumentViewer;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace DevExpress.Xpf.DocumentViewer
{
    public enum CommandBarStyle { None, Bars, Ribbon }
}

namespace DevExpress.Xpf.Printing
{
    public static class DefaultPreviewBarItemNames
    {
        public const string MainPage = "MainPage";
    }

    public class DocumentPreviewControl : Control
    {
        public static readonly DependencyProperty DocumentSourceProperty = DependencyProperty.Register(nameof(DocumentSource),
            typeof(object), typeof(DocumentPreviewControl), new PropertyMetadata((d, e) =>
            {
                if (e.NewValue is XtraReport report && report.Pages.Count == 0)
                    report.CreateDocument();
            }));

        public object DocumentSource
        {
            get => GetValue(DocumentSourceProperty);
            set => SetValue(DocumentSourceProperty, value);
        }

        public CommandBarStyle CommandBarStyle { get; set; }
        public ObservableCollection<object> RibbonCustomizationActions { get; } = new();
        public int CurrentPageNumber { get; set; } = 1;

        public int PageCount => (DocumentSource as XtraReport)?.Pages.Count ?? 0;

        public PreviewControl.DocumentViewModel Document =>
            DocumentSource is XtraReport report ? new PreviewControl.DocumentViewModel(report.PrintingSystem) : null;
    }
}

namespace DevExpress.Xpf.Printing.PreviewControl
{
    /// <summary>
    /// The document the preview shows.
    /// </summary>
    public class DocumentViewModel
    {
        public DocumentViewModel(PrintingSystemBase printingSystem) => PrintingSystem = printingSystem;

        public PrintingSystemBase PrintingSystem { get; }
    }
}

namespace DevExpress.Xpf.Printing.PreviewControl.Bars
{
    public class PageSetupBarItem : BarButtonItem
    {
    }

    public class ScaleBarItem : BarButtonItem
    {
    }

    public class WatermarkBarItem : BarButtonItem
    {
    }
}
