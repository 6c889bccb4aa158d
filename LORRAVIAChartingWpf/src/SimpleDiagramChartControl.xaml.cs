/*
 * Hosts a chart with a simple diagram. When the DataContext turns into an ISupportChartFeatures,
 * it gives that context a delegate for exporting the chart as a WMF image in a MemoryStream.
 */
using DevExpress.XtraPrinting;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using DevExpress.Drawing;

namespace LORRAVIA.Charting.Wpf
{
    /// <summary>
    /// Interaction logic for SimpleDiagramChartControl.xaml
    /// </summary>
    public partial class SimpleDiagramChartControl : UserControl
    {
        public SimpleDiagramChartControl()
        {
            InitializeComponent();
            DataContextChanged += SimpleDiagramChartControl_DataContextChanged;
        }

        private void SimpleDiagramChartControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only contexts implementing ISupportChartFeatures are wired up. For any other
            // DataContext the handler does nothing, and an earlier context keeps the delegate it
            // was given.
            if (DataContext is ISupportChartFeatures supportChartFeatures)
            {
                supportChartFeatures.ChartToImageMemoryStream = ChartToImageStream;
            }
        }

        private MemoryStream ChartToImageStream()
        {
            // Every call allocates a fresh stream, and the caller is responsible for disposing it.
            MemoryStream stream = new MemoryStream();
            ImageExportOptions exportOptions = new ImageExportOptions();
            exportOptions.Format = DXImageFormat.Wmf;
            ChartControl.ExportToImage(stream, exportOptions);
            return stream;
        }
    }
}
