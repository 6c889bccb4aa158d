/*
 * Code-behind that only loads the XAML layout; the class derives from UserControl, not Window.
 */
using System.Windows.Controls;

namespace RSSeismic.View
{
    /// <summary>
    /// Interaction logic for ScriptingServerManagerWindow.xaml
    /// </summary>
    public partial class ScriptingServerManagerWindow : UserControl
    {
        public ScriptingServerManagerWindow()
        {
            InitializeComponent();
        }
    }
}
