/*
 * Code-behind for a support panel that passes each clicked hyperlink's URI to
 * ProcessHelper.StartProcess and marks the request handled.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using LORRAVIA.CommonCode;

namespace LORRAVIA.CommonCode_WPF
{
  public partial class TechnicalSupportWindow : UserControl
  {
    public TechnicalSupportWindow()
    {
      InitializeComponent();
    }

    private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
    {
      ProcessHelper.StartProcess(e.Uri);
      e.Handled = true;
    }
  }
}
