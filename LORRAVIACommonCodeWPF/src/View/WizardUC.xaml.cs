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
            if (e.OldValue is WizardUCVM old)
                old.PropertyChanged -= Wizard_PropertyChanged;
            if (e.NewValue is WizardUCVM vm)
            {
                vm.PropertyChanged += Wizard_PropertyChanged;
                vm.SelectedItem ??= vm.wizardPages.FirstOrDefault();
                FollowPage(vm.SelectedItem);
            }
        };
    }

    #endregion

    private WizardUCVM wizard => (WizardUCVM)DataContext;

    public static readonly RoutedCommand BackCommand = new(), NextCommand = new(), FinishCommand = new(), CancelCommand = new();

    private INotifyPropertyChanged? shownPage;

    private void Wizard_PropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(WizardUCVM.SelectedItem))
            FollowPage((sender as WizardUCVM)?.SelectedItem);
    }

    /// <summary>
    /// The buttons follow the shown page: any change it raises (its Can* values, or data that
    /// arrived from background work) has them ask it again, on the UI thread.
    /// </summary>
    private void FollowPage(IWizardPageBase? page)
    {
        if (shownPage is not null)
            shownPage.PropertyChanged -= Page_PropertyChanged;
        shownPage = page as INotifyPropertyChanged;
        if (shownPage is not null)
            shownPage.PropertyChanged += Page_PropertyChanged;
    }

    private void Page_PropertyChanged(object? sender, PropertyChangedEventArgs e) =>
        Dispatcher.BeginInvoke(System.Windows.Input.CommandManager.InvalidateRequerySuggested);

    /// <summary>
    /// The buttons ask the page again on each requery: input, focus, or a change the page raises.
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
