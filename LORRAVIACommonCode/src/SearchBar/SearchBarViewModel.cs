using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace LORRAVIA.CommonCode.SearchBar;

/// <summary>
/// Primary ViewModel for the SearchBar.
/// Create a SearchBarItemModel in the driver view model to show the search bar.
/// </summary>
public class SearchBarViewModel : ObservableObject
{
    // No action can remain disabled if we're filtering them out - this occurs
    // When we're showing only enabled actions in the limited search bar
    public bool includeDisabledItems = false;
    // Used to override the functionality above
    // If true, remove even the disabled buttons from the list
    // This allows it to be used for 'menus' that include non-toolstripmenubutton items like recent files lists
    public bool forceRemoveDisabledItems = false;

    /// <summary>
    /// Whether recent folders and recent files are added below the actions,
    /// and whether they are separated from the actions
    /// </summary>
    public bool includeRecentFilesFolders = true;
    public bool separateRecentFilesFolders = true;

    /// <summary>
    /// Parameters for limited searches mentioned above
    /// </summary>
    public int maxActions = 10, maxFiles = 3;

    /// <summary>
    /// When deciding whether to display recent files/folders, if you are
    /// searching for a command and not looking at them, don't show them
    /// </summary>
    public int searchFileLengthCutoff = 2;


    /// <summary>
    /// allItemsList is searched by reference, so later changes to that list show up in later
    /// searches. documentationUICommandModel may be null, and then no help link is added.
    /// </summary>
    public SearchBarViewModel(IList<ISearchableUICommand> allItemsList, IUICommandModel? documentationUICommandModel)
    {
        this.allItemsList = allItemsList;
        this.documentationUICommandModel = documentationUICommandModel;
    }
    private IUICommandModel? documentationUICommandModel;

    private IList<ISearchableUICommand> allItemsList;
    public void setAllItemsList(IList<ISearchableUICommand> list) => allItemsList = list;

    protected string lastSearchText = string.Empty;

    /// <summary>
    /// Searches all items for the text and adds the headers, recent files and help links to the results.
    /// </summary>
    /// <param name="text"></param>
    public List<ISearchableUICommand>? SearchForText(string text)
    {
        // Ignore constructor calls and whitespace
        if (text == null || string.IsNullOrWhiteSpace(text))
        {
            // A null result, not an empty list, tells callers there was no search at all.
            return null;
        }

        // Save this to later compare it with the recent files/folders
        lastSearchText = text;

        // Results list
        List<ISearchableUICommand> foundItems = new List<ISearchableUICommand>();

        // Filter options = skip certain strings encountered in searching
        HashSet<string> itemsToSkip = GetFilterItems();

        // The items are lower-cased inside SearchStringContains, and the query is lower-cased just
        // below, which makes matching case-insensitive.
        SearchComparisonDelegate comparer = SearchStringContains;

        // Search, ignoring certain strings
        recursiveSearch(text.ToLower(), comparer, allItemsList, foundItems, item =>
                              item is string str && itemsToSkip.Contains(str));
        // The steps here depend on order: filtering, trimming and the Actions header come before
        // the recent files and help sections are added.
        PostSearchAdditions(foundItems);
        return foundItems;
    }

    /// <summary>
    /// Defines certain strings that will skip processing.
    /// </summary>
    /// <returns>Strings that serve as headers which should never be populated</returns>
    protected HashSet<string> GetFilterItems()
    {
        // Any item whose caption or alternate caption equals this string is skipped, together with
        // its whole subtree.
        return new HashSet<string> { "Develo_per" };
    }
    /// <summary>
    /// Adds a header with the caption Actions at the very start of itemsList
    /// </summary>
    /// <param name="itemsList"></param>
    protected void AddActions(List<ISearchableUICommand> itemsList)
    {
        // With no matches no Actions header is added, so the empty case can show "No Results
        // Found" instead.
        if (itemsList.Count == 0)
            return;

        //If there are more commands found than max actions, cut the list to max size.
        if (itemsList.Count > maxActions)
        {
            // With maxActions = 10 and 14 matches, the last 4 are dropped and 10 remain, followed
            // by the header.
            itemsList.RemoveRange(maxActions, itemsList.Count - maxActions);
        }

        SearchGroupHeaderMenuItemModel actionHeader = new SearchGroupHeaderMenuItemModel("Actions");

        // The header goes in after trimming, so it does not count toward maxActions.
        itemsList.Insert(0, actionHeader);
    }
    protected void AddHelpLinks(List<ISearchableUICommand> foundItems, IUICommandModel? documentationUICommand)
    {
        // Without a title no link is added, and the Get Help header stays with nothing under it.
        if (documentationUICommand == null || documentationUICommand.Title == null)
            return;
        MenuItemModel examplesItem = new MenuItemModel(documentationUICommand.Title, documentationUICommand);
        foundItems.Add(examplesItem);
    }

    /// <summary>
    /// Adds a help category at the very end of foundItems with the caption Get Help
    /// provided that foundItems has at least once item in it.
    /// </summary>
    /// <param name="itemsList"></param>
    protected void AddHelp(List<ISearchableUICommand> itemsList, IUICommandModel? documentationUICommand)
    {
        // Only show these if at least one other item exists
        if (itemsList.Count > 0)
        {
            // itemsList is never empty here by the time PostSearchAdditions calls this, because of
            // the "No Results Found" header, so the help section always appears.
            itemsList.Add(new MenuSeparatorModel()); //Divider above get help actions
            SearchGroupHeaderMenuItemModel getHelpHeader = new SearchGroupHeaderMenuItemModel("Get Help");
            itemsList.Add(getHelpHeader); //Get Help header
            AddHelpLinks(itemsList, documentationUICommand);
        }
    }
    /// <summary>
    /// If equipped to handle searching recent folders and recent files lists,
    /// adds a heading section for them, depending on the member variables.
    /// </summary>
    protected void AddRecentFilesFolders(List<ISearchableUICommand> recentFilesFolders, List<ISearchableUICommand> itemsList)
    {
        // recentFilesFolders is trimmed in place, so with maxFiles = 3 only the first three
        // matches in search order are kept.
        if (includeRecentFilesFolders && recentFilesFolders?.Count > 0)
        {
            if (recentFilesFolders.Count > maxFiles)
            {
                recentFilesFolders.RemoveRange(maxFiles, recentFilesFolders.Count - maxFiles);
            }
            itemsList.Add(new MenuSeparatorModel());
            SearchGroupHeaderMenuItemModel recentHeader = new SearchGroupHeaderMenuItemModel("Recent Files");
            itemsList.Add(recentHeader);
            itemsList.AddRange(recentFilesFolders);
        }
    }

    protected void PostSearchAdditions(List<ISearchableUICommand> foundItems)
    {
        List<ISearchableUICommand> recentFilesFolders = new List<ISearchableUICommand>();

        // Disabled items are dropped only when the match count is above maxActions, unless
        // forceRemoveDisabledItems is set. This is decided once, before any removal.
        bool removeDisabledButtons = forceRemoveDisabledItems || (!includeDisabledItems && (foundItems.Count > maxActions));
        for (int i = 0; i < foundItems.Count; i++)
        {
            // Popups are never moved or removed here. recursiveSearch already keeps them out of
            // the results.
            if (!foundItems[i].isPopup)
            {
                // Separate Recent files/folders into distinct groups
                if (separateRecentFilesFolders && (foundItems[i].uiCommand?.Name?.Contains("OpenRecent") ?? false))
                {
                    recentFilesFolders.Add(foundItems[i]);
                    // Removing an item shifts the rest down, so i is stepped back to avoid
                    // skipping the next item.
                    foundItems.RemoveAt(i); i--;
                }
                else if (removeDisabledButtons && ((foundItems[i].uiCommand?.relayCommand?.CanExecute(foundItems[i]) == false)))
                {
                    // Remove disabled actions if we're including all actions into one list
                    if (foundItems[i].uiCommand?.relayCommand != null)
                    {
                        foundItems.RemoveAt(i); i--;
                    }
                }
            }
        }

        // Trimming to maxActions happens after recent entries are moved out, so they do not use up
        // action slots.
        AddActions(foundItems);

        // Add recent files/folders only when the search text is longer than searchFileLengthCutoff
        if (lastSearchText.Length > searchFileLengthCutoff)
            AddRecentFilesFolders(recentFilesFolders, foundItems);
        
        if(foundItems.Count == 0)
        {
            SearchGroupHeaderMenuItemModel noResultsHeader = new SearchGroupHeaderMenuItemModel("No Results Found");
            foundItems.Add(noResultsHeader);
        }
        AddHelp(foundItems, documentationUICommandModel);
    }

    /// <summary>
    /// Method that can be used to search for some specified searchText in 
    /// a specific piece of information in the searchable list. 
    /// Checks the caption, alternate caption and tags of a command, or the text of a string item.
    /// Conducts a case-insensitive comparison
    /// </summary>
    /// <param name="searchText">Text from the searchbar input</param>
    /// <param name="item">An item from the searchable list</param>
    /// <returns>True if the item contains the text to be searched</returns>
    public static bool SearchStringContains(string searchText, object item)
    {
        // searchText must already be lower case, because only the item side is lower-cased here.
        if (item is ISearchableUICommand uiAction && searchText != null)
        {
            return uiAction.Caption?.ToLower().Contains(searchText) == true
                || uiAction.AlternateCaption?.ToLower().Contains(searchText) == true
                || (uiAction.tags?.Count > 0 && uiAction.tags.Any(x => x.ToLower().Contains(searchText)));
        }
        else if (item is string name && searchText != null)
        {
            return name.ToLower().Contains(searchText);
        }
        return false;
    }

    public delegate bool SearchComparisonDelegate(string searchText, object item);
    public delegate bool FilteringDelegate(object item);
    /// <summary>
    /// Walks the item tree depth-first, adding matching non-popup items in visit order. A popup's
    /// children are still searched even though the popup itself is never added.
    /// </summary>
    private static void recursiveSearch(string searchText, SearchComparisonDelegate shouldAdd, IList<ISearchableUICommand> list, List<ISearchableUICommand> foundItems, FilteringDelegate shouldFilter)
    {
        if (list == null)
        {
            return;
        }

        foreach (ISearchableUICommand item in list)
        {
            // Filtering an item also skips all of its children.
            if (!shouldFilter(item?.Caption) && !shouldFilter(item?.AlternateCaption))
            {
                // shouldAdd runs before the null check, and SearchStringContains returns false for
                // null.
                if (shouldAdd(searchText, item) && item != null && !item.isPopup)
                {
                    foundItems.Add(item);
                }

                IList<ISearchableUICommand>? children = item?.searchableChildren;
                if (children != null && children.Count > 0)
                {
                    recursiveSearch(searchText, shouldAdd, children, foundItems, shouldFilter);
                }
            }
        }

        return;
    }
}
