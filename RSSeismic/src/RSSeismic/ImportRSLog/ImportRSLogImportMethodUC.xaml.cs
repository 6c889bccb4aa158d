/*
 * Code-behind for the import-method user control; it only loads its XAML content.
 */
using System.Windows.Controls;

namespace RSSeismic.ImportRSLog;

public partial class ImportRSLogImportMethodUC : UserControl
{
    public ImportRSLogImportMethodUC()
    {
        InitializeComponent();
    }
}
