/*
 * Code-behind for a user control defined entirely by its XAML.
 */
using System.Windows.Controls;

namespace LORRAVIA.CommonCode_WPF
{
  public partial class UpdateOptionsWindow : UserControl
  {
    public UpdateOptionsWindow()
    {
      InitializeComponent();
    }
  }
}
