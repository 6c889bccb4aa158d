/*
 * Code-behind for a user control whose content comes entirely from its XAML.
 */
using System.Windows;
using System.Windows.Controls;
using LORRAVIA.CommonCode;

namespace LORRAVIA.CommonCode_WPF
{
    public partial class DefaultsDlgUC : UserControl
  {
    public DefaultsDlgUC()
    {
      InitializeComponent();
    }
  }
}
