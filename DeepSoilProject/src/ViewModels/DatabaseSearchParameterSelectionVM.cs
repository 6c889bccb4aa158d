/*
 * Backs the wizard page where the user picks search parameters for the selected ground-motion
 * database. It owns a DatabaseMetadataFiltersVM and a FilterDefinitionViewModel built from it. It
 * mirrors whether any filter is checked into AnyParametersSelected. Assigning a different client
 * rebuilds both, discarding earlier picks, and going forward only raises OnLoadSearchResults.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DevExpress.Mvvm;
using LORRAVIA.CommonCode;
using System.Collections.Specialized;
using System.ComponentModel;

namespace DeepSoilProject.ViewModels;

public partial class DatabaseSearchParameterSelectionVM : ObservableObject,
                                                          IWizardPageBase,
                                                          ISupportWizardNextCommand
{
    public string Description => "Define a list of search parameters";
    public string Header => "Search parameters";

    public bool CanBack => true;
    public bool CanCancel => true;
    public bool CanFinish => false;

    /// <summary>
    /// A database client must be assigned before forward navigation is possible, whatever the
    /// filters hold.
    /// </summary>
    public bool CanNext => SelectedDatabase != null && FiltersVM.HasFilters(SelectedDatabase.Database);

    public bool ShowBack => true;
    public bool ShowCancel => true;
    public bool ShowFinish => false;
    public bool ShowNext => true;
    public bool CanGoForward => CanNext;
    public object GoToPage { get; set; }

    [ObservableProperty] 
    private bool anyParametersSelected;
    /// <summary>
    /// Raised by AddParameterCommand, so the host decides what adding a parameter does.
    /// </summary>
    public Action OnAddParamters;

    [ObservableProperty]
    private IGroundMotionDatabaseClient selectedDatabase;

    [ObservableProperty]
    private DatabaseMetadataFiltersVM filtersVM;

    [ObservableProperty]
    private FilterDefinitionViewModel filterDefinitionVM;

    public DatabaseSearchParameterSelectionVM()
    {
        // initialize using the selected database or eGroundMotionDatabase.Gmdatabase
        var db = selectedDatabase?.Database ?? eGroundMotionDatabase.Gmdatabase;
        FiltersVM = new DatabaseMetadataFiltersVM(db);
        FilterDefinitionVM = new FilterDefinitionViewModel(FiltersVM);
        FilterDefinitionVM.CheckedFilters.CollectionChanged += CheckedFilters_CollectionChanged;
    }

    private void CheckedFilters_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Recomputed from the whole collection on each add, remove or reset, so any kind of change
        // is covered.
        AnyParametersSelected = FilterDefinitionVM.CheckedFilters.Any();
    }

    [RelayCommand]
    private void AddParameter() { OnAddParamters?.Invoke(); }

    public Action OnLoadSearchResults;

    [RelayCommand]
    private void ClearParameters()
    {
        AnyParametersSelected = false;
        // Detach from the outgoing collection first, or the discarded view model would keep
        // driving AnyParametersSelected.
        FilterDefinitionVM.CheckedFilters.CollectionChanged -= CheckedFilters_CollectionChanged; ;
        var db = selectedDatabase?.Database ?? eGroundMotionDatabase.Gmdatabase;    // initialize using the selected database or eGroundMotionDatabase.Gmdatabase
        FiltersVM = new DatabaseMetadataFiltersVM(db);
        FilterDefinitionVM = new FilterDefinitionViewModel(FiltersVM);
        FilterDefinitionVM.CheckedFilters.CollectionChanged += CheckedFilters_CollectionChanged;
    }

    public void OnGoForward(CancelEventArgs e)
    {
        OnLoadSearchResults?.Invoke();
    }

    partial void OnSelectedDatabaseChanged(IGroundMotionDatabaseClient? oldValue, IGroundMotionDatabaseClient? newValue)
    {
        // Only a different client instance resets the filters, so the same instance keeps the
        // user's checked parameters.
        if (!ReferenceEquals(oldValue, newValue))
        {
            ClearParameters();
        }
    }
}
