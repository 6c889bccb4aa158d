/*
 * Code-behind for a view that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace RSSeismic.ImportRSLog;

public partial class ImportRSLogMultiFactorAuthenticationUC : UserControl
{
    public ImportRSLogMultiFactorAuthenticationUC()
    {
        InitializeComponent();
    }
}
