using System.Windows.Controls;

namespace RSSeismic.DatabaseDownload;

public partial class DatabaseServiceSelectionUC : UserControl
{
    /// <summary>
    /// View only; behaviour comes from bindings to its data context, and the sign-in shows through
    /// the view registered for its login model.
    /// </summary>
    public DatabaseServiceSelectionUC()
    {
        InitializeComponent();
    }
}
