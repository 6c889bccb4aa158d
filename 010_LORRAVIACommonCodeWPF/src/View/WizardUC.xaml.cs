namespace LORRAVIA.CommonCode_WPF.View;

using System.Windows;
using System.Windows.Controls;
using LORRAVIA.CommonCode;

/// <summary>
/// Interaction logic for WizardUC.xaml
/// </summary>
public partial class WizardUC : UserControl
{

    #region Construct

    /// <summary>
    /// The control has no code-behind logic beyond loading its XAML; the wizard is configured in
    /// XAML.
    /// </summary>
    public WizardUC()
    {
        InitializeComponent();
    }

    #endregion

}
