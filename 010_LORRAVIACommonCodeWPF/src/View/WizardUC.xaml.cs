namespace LORRAVIA.CommonCode_WPF.View;

using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using LORRAVIA.CommonCode;

/// <summary>
/// Interaction logic for WizardUC.xaml
/// </summary>
public partial class WizardUC : UserControl
{

    #region Construct

    /// <summary>
    /// The wizard opens on its first page; the buttons below it move between the pages, asking the
    /// page first where it implements the wizard commands.
    /// </summary>
    public WizardUC()
    {
        InitializeComponent();
        DataContextChanged += (s, e) =>
        {
            if (e.NewValue is WizardUCVM vm)
                vm.SelectedItem ??= vm.wizardPages.FirstOrDefault();
        };
    }

    #endregion

    private WizardUCVM wizard => (WizardUCVM)DataContext;

    public static readonly RoutedCommand BackCommand = new(), NextCommand = new(), FinishCommand = new(), CancelCommand = new();

    /// <summary>
    /// The buttons ask the page again on each requery (input, focus), as pages don't raise a change
    /// of their Can* values.
    /// </summary>
    private void Page_CanExecute(object sender, CanExecuteRoutedEventArgs e)
    {
        IWizardPageBase? page = (DataContext as WizardUCVM)?.SelectedItem;
        e.CanExecute = page is not null && (e.Command == BackCommand ? page.CanBack : e.Command == NextCommand ? page.CanNext
            : e.Command == FinishCommand ? page.CanFinish : page.CanCancel);
    }

    private void Back_Click(object sender, RoutedEventArgs e) =>
        wizard.SelectedItem = wizard.wizardPages[wizard.wizardPages.IndexOf(wizard.SelectedItem) - 1];

    /// <summary>
    /// A page that implements ISupportWizardNextCommand may refuse or cancel the move; otherwise the
    /// wizard goes to the page's GoToPage, or else the next page.
    /// </summary>
    private void Next_Click(object sender, RoutedEventArgs e)
    {
        CancelEventArgs args = new CancelEventArgs();
        if (wizard.SelectedItem is ISupportWizardNextCommand page)
        {
            if (!page.CanGoForward)
                return;
            page.OnGoForward(args);
        }
        if (!args.Cancel)
            wizard.SelectedItem = wizard.SelectedItem.GoToPage as IWizardPageBase ?? wizard.wizardPages[wizard.wizardPages.IndexOf(wizard.SelectedItem) + 1];
    }

    /// <summary>
    /// A page that implements ISupportWizardFinishCommand may refuse or cancel; otherwise the wizard
    /// closes with a confirmed result.
    /// </summary>
    private void Finish_Click(object sender, RoutedEventArgs e)
    {
        CancelEventArgs args = new CancelEventArgs();
        if (wizard.SelectedItem is ISupportWizardFinishCommand page)
        {
            if (!page.CanFinish)
                return;
            page.OnFinish(args);
        }
        if (!args.Cancel)
            wizard.OkayAction();
    }

    private void Cancel_Click(object sender, RoutedEventArgs e) => wizard.CancelAction();

}
