/*
 * Code-behind for a user control that only loads its XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;
using LORRAVIA.CommonCode;
using LORRAVIA.CommonCode_WPF.View;

namespace LORRAVIA.CommonCode_WPF
{
  public partial class AboutWindow : UserControl
  {
    public AboutWindow()
    {
      InitializeComponent();
    }
  }
}
