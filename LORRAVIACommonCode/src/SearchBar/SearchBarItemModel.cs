/*
 * Holds the title bar search box state: each change of SearchText asks the bound
 * SearchBarViewModel for results and publishes them. The result list decides whether the popup
 * shows. Results are swapped only when they differ, so an unchanged list raises no update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;

namespace LORRAVIA.CommonCode.SearchBar;
public class SearchBarItemModel : BaseHeaderItemModel
{
    public SearchBarItemModel(SearchBarViewModel searchBarViewModel)
    {
        this.ResourceKey = "TitleBarSearchItem";
        this.bindingSearchBarViewModel = searchBarViewModel;
    }

    public bool popupGainKeyboardFocus { get => popupGainKeyboardFocus_; set => SetProperty(ref popupGainKeyboardFocus_, value); }
    private bool popupGainKeyboardFocus_ = false;

    public string SearchText
    {
        get => searchText;
        set
        {
            // Setting the same text is ignored, so no search runs.
            if (value != searchText)
            {
                searchText = value;
                OnPropertyChanged(nameof(SearchText));
                OnPropertyChanged(nameof(isSearchTextEmpty));

                // Update the results only if the viewmodel exists
                if(bindingSearchBarViewModel is not null)
                {
                    SearchForItems(SearchText);
                }
            }
        }
    }
    private string searchText = string.Empty;

    private SearchBarViewModel bindingSearchBarViewModel;

    /// <summary>
    /// Unlike typing, this always replaces the results, even when they match the previous ones.
    /// </summary>
    public void forceSearch()
    {
        if(bindingSearchBarViewModel is not null)
        {
            SearchResultItems = bindingSearchBarViewModel.SearchForText(SearchText);
        }
    }


    public bool isKeyDownMessage { get; set; } = false;
    public void keyDownMessage()
    {
        isKeyDownMessage = true;
    }
    /// <summary>
    /// Setting the results also sets IsPopupVisible: true only for a non-empty list, false for null
    /// or empty.
    /// </summary>
    public List<ISearchableUICommand>? SearchResultItems
    {
        get => searchResultItems;
        set
        {
            searchResultItems = value;
            OnPropertyChanged(nameof(SearchResultItems));
            IsPopupVisible = searchResultItems?.Any() ?? false;
        }
    }
    private List<ISearchableUICommand>? searchResultItems;


    public bool IsPopupVisible { get => isPopupVisible_; set => SetProperty(ref isPopupVisible_, value); }
    private bool isPopupVisible_ = false;

    public bool isFocused { get => isFocused_; set => SetProperty(ref isFocused_, value); }
    private bool isFocused_= false;

    public bool isSearchTextEmpty => string.IsNullOrEmpty(SearchText);

    /// <summary>
    /// Compares old and new results pairwise by AlternateCaption; e.g. ["Open","Save"] followed by
    /// ["Open","Save"] keeps the old list, while any count change or caption mismatch replaces it.
    /// </summary>
    private void SearchForItems(string val)
    {
        List<ISearchableUICommand> priorItems;
        if (SearchResultItems is not null)
            priorItems = new List<ISearchableUICommand>(SearchResultItems);
        else
            priorItems = new List<ISearchableUICommand>();
        bool areEqual = true;
        List<ISearchableUICommand> newItems = bindingSearchBarViewModel?.SearchForText(val);
        if(newItems is not null && priorItems.Count == newItems.Count)
        {
            for(int i = 0; i < priorItems.Count; i++)
            {
                if (priorItems[i].AlternateCaption != newItems[i].AlternateCaption)
                {
                    areEqual = false;
                    break;
                }
            }
        }
        else
            areEqual = false;
        // A null result, as for whitespace text, counts as different, so the list becomes null and
        // the popup hides.
        if(!areEqual)
            SearchResultItems = newItems;
    }
}
