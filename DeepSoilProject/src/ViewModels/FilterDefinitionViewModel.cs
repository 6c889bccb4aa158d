/*
 * Keeps three views of one set of generic filters built from a DatabaseMetadataFiltersVM: the full
 * list, the subset matching SearchText and the subset the user has checked. Checked state flows in
 * through PropertyChanged handlers attached to each filter at construction. A SearchText change
 * rebuilds the visible subset.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Collections.ObjectModel;

namespace DeepSoilProject.ViewModels;

public partial class FilterDefinitionViewModel : ObservableObject
{
    [ObservableProperty] 
    private ObservableCollection<GenericFilterVM> allFilters = [];

    [ObservableProperty] 
    private ObservableCollection<GenericFilterVM> filteredFilters = [];

    [ObservableProperty] 
    private ObservableCollection<GenericFilterVM> checkedFilters = [];

    [ObservableProperty] 
    private string searchText = string.Empty;

    public FilterDefinitionViewModel(DatabaseMetadataFiltersVM filtersVM)
    {
        AllFilters = new ObservableCollection<GenericFilterVM>(GenericFilterVM.GenerateAllFilters(filtersVM));
        FilteredFilters = new ObservableCollection<GenericFilterVM>(AllFilters);

        // Bind to CheckedFilters updates
        foreach (var filter in AllFilters)
        {
            // Handlers are attached only here, so CheckedFilters fills only as IsChecked changes
            // on these filters.
            filter.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(GenericFilterVM.IsChecked))
                {
                    UpdateCheckedFilters(filter);
                }
            };
        }
    }

    // Update CheckedFilters whenever a filter is checked/unchecked
    private void UpdateCheckedFilters(GenericFilterVM filter)
    {
        if (filter.IsChecked)
        {
            // The Contains guards keep a filter from being listed twice when IsChecked is reported
            // again with the same value.
            if (!CheckedFilters.Contains(filter))
                CheckedFilters.Add(filter);
        }
        else
        {
            if (CheckedFilters.Contains(filter))
                CheckedFilters.Remove(filter);
        }
    }

    // Apply the search filter based on SearchText
    private void ApplySearchFilter()
    {
        if (string.IsNullOrWhiteSpace(SearchText))
        {
            // A new collection is assigned rather than cleared, so the property change makes
            // bindings pick it up.
            FilteredFilters = new ObservableCollection<GenericFilterVM>(AllFilters);
            return;
        }

        // Both sides are lowercased, so "dep" matches a name such as "Depth", as does a category
        // whose text contains it.
        var searchLower = SearchText.ToLowerInvariant();
        FilteredFilters = new ObservableCollection<GenericFilterVM>(
            AllFilters.Where(f =>
                f.Name.ToLowerInvariant().Contains(searchLower) ||
                f.Category.ToString().ToLowerInvariant().Contains(searchLower)));
    }

    partial void OnSearchTextChanged(string value)
    {
        ApplySearchFilter();
    }
}
