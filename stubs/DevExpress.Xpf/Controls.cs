// Stands in for DevExpress.Xpf.Controls of the DevExpress WPF controls: the wizard host, which draws nothing.
using System.Windows.Controls;

namespace DevExpress.Xpf.Controls;

public class Wizard : Control
{
}
