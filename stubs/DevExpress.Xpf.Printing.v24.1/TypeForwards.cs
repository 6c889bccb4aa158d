// Stands in for the DevExpress.Xpf.Printing.v24.1 assembly that XAML names for the preview's bar items: forwards
// them to the DevExpress WPF controls stand-in, which holds them.
using System.Runtime.CompilerServices;
using DevExpress.Xpf.Printing.PreviewControl.Bars;

[assembly: TypeForwardedTo(typeof(PageSetupBarItem))]
[assembly: TypeForwardedTo(typeof(ScaleBarItem))]
[assembly: TypeForwardedTo(typeof(WatermarkBarItem))]
