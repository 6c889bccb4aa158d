/*
 * Hosts an XY chart whose X axis always exists and has automatic side margins switched off with a
 * zero margin. When the DataContext becomes an ISupportChartFeatures, the control subscribes its
 * ZoomAll to that context's ZoomAll event. It also assigns the context a delegate that exports the
 * chart as a WMF image in memory.
 */
using DevExpress.XtraPrinting;
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using DevExpress.Drawing;

namespace LORRAVIA.Charting.Wpf
{
    /// <summary>
    /// Interaction logic for XYDiagramChartControl.xaml
    /// </summary>
    public partial class XYDiagramChartControl : UserControl
    {
        public XYDiagramChartControl()
        {
            InitializeComponent();
            DataContextChanged += XYDiagramChartControl_DataContextChanged;
            // Diagram is only available after InitializeComponent, so this axis set-up must follow
            // that call.
            if (Diagram.AxisX == null)
            {
                Diagram.AxisX = new DevExpress.Xpf.Charts.AxisX2D();    // force x axis into view
            }
            if(Diagram.AxisX.WholeRange == null)
            {
                // AutoSideMargins and SideMarginsValue below need a WholeRange object to write to,
                // so one is created if XAML supplied none.
                Diagram.AxisX.WholeRange = new DevExpress.Xpf.Charts.Range();
            }
            Diagram.AxisX.WholeRange.AutoSideMargins = false; // the purpose of creating a separate xydiagram was to exclude side margin effect on the charts like the bar chart dataset
            // With automatic margins off, this value alone sets the padding, and zero adds none
            // beyond the data range.
            Diagram.AxisX.WholeRange.SideMarginsValue = 0d;
        }

        private void XYDiagramChartControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if(DataContext is ISupportChartFeatures supportChartFeatures)
            {
                // Raising ZoomAll on the view model resets the visible range of both axes on this
                // chart.
                supportChartFeatures.ZoomAll += ZoomAll;
                supportChartFeatures.ChartToImageMemoryStream = ChartToImageStream;
            }
        }

        private void ZoomAll()
        { 
            // ActualVisualRange may be null, in which case that axis is left alone. SetAuto
            // returns the range to automatic, so the view spans the whole data again.
            Diagram.AxisY.ActualVisualRange?.SetAuto();
            Diagram.AxisX.ActualVisualRange?.SetAuto();
        }

        private MemoryStream ChartToImageStream()
        {
            // The export matches the other chart controls: WMF written into a new stream that the
            // caller owns.
            MemoryStream stream = new MemoryStream();
            ImageExportOptions exportOptions = new ImageExportOptions();
            exportOptions.Format = DXImageFormat.Wmf;
            ChartControl.ExportToImage(stream, exportOptions);
            return stream;
        }
    }
}
