/*
 * Tracks which data filter the active document view applies and offers the project's filter list
 * for selection. A new filter list comes either from the active project changing or from a
 * FiltersChangedMessage. Either way FilterItems is rebuilt and the selection is set to the filter
 * whose string matches the one the active view currently applies. Active-filter and active-view
 * messages only update the selection and raise notifications. Setting SelectedFilter from the UI
 * pushes the choice into the active view, which is looked up through the messenger each time it is
 * needed.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace LORRAVIA.CommonCode {
    public class ActiveFilterUCVM : ObservableObject {
        IDataFilter selectedFilter;

        public IRelayCommand ClearFilterCommand { get; set; }
        public IRelayCommand EditFiltersCommand { get; set; }

        public ActiveFilterUCVM(IRaiseProjectChanged raiseProject) {
            FilterItems = new ObservableCollection<IDataFilter>();

            // Register all the messages we care about
            WeakReferenceMessenger.Default.Register<ActiveFilterChangedMessage>(this, (r, m) => OnActiveFilterChangedMessage(m));
            WeakReferenceMessenger.Default.Register<ActiveDocumentViewChangedMessage>(this, (r, m) => OnActiveDocumentViewChangedMessage(m));
            WeakReferenceMessenger.Default.Register<FiltersChangedMessage>(this, (r, m) => OnFiltersChangedMessage(m));

            raiseProject.ActiveProjectChanged += OnActiveProjectChanged;
        }

        public void OnActiveProjectChanged(object sender, IProject newProject) {
                // A project that is not an IDataFilterRetriever yields null, which UpdateFilters
                // ignores, so the previous list stays in place.
                UpdateFilters((newProject as IDataFilterRetriever)?.filters);
        }

        void OnActiveFilterChangedMessage(ActiveFilterChangedMessage m) {
            selectedFilter = m.Value.AppliedFilter;
            RaiseFilterPropertyChanges();
        }

        void OnActiveDocumentViewChangedMessage(ActiveDocumentViewChangedMessage m) {
            // A view that does not apply filters clears the selection, so filterText falls back to
            // "Unfiltered data".
            selectedFilter = (m.Value as IAppliesFilters)?.AppliedFilter;

            RaiseFilterPropertyChanges();
        }

        void OnFiltersChangedMessage(FiltersChangedMessage m) {
            UpdateFilters(m.Value);
        }

        void UpdateFilters(IReadOnlyList<IDataFilter> filters) {
            if (filters is null) {
                return;
            }

            selectedFilter = null;
            FilterItems.Clear();

            bool foundMatch = false;

            // If the active view does not apply filters or has none applied, currentFilter is null
            // and no item can match.
            string currentFilter = (WeakReferenceMessenger.Default.Send<ActiveDocumentViewRequestMessage>().Response as IAppliesFilters)?.AppliedFilter?.FilterString;

            foreach (IDataFilter filter in filters) {
                FilterItems.Add(filter);

                // Matches by FilterString rather than by reference, because the new list may hold
                // different instances than the view's applied filter; if several share the string,
                // the last one wins.
                if (filter.FilterString?.Equals(currentFilter) ?? false) {
                    selectedFilter = filter;
                    foundMatch = true;
                }
            }

            if (!foundMatch) {
                selectedFilter = null;
            }

            // AnyFilterItems is computed from the collection, so its change must be raised by hand
            // after rebuilding.
            OnPropertyChanged(nameof(AnyFilterItems));
            RaiseFilterPropertyChanges();
        }

        public IDataFilter SelectedFilter {
            get { return selectedFilter; }
            set {
                // Reselecting the same instance returns early, so the filter is not pushed to the
                // view again.
                if (value == selectedFilter) {
                    return;
                }

                selectedFilter = value;

                IDocumentViewModel documentView = WeakReferenceMessenger.Default.Send<ActiveDocumentViewRequestMessage>().Response;

                // Setting null only clears the local selection; the view keeps whatever filter it
                // had applied.
                if (value != null) {
                    if (documentView is IAppliesFilters appliesFilters) {
                        appliesFilters.AppliedFilter = value;
                    }
                }

                RaiseFilterPropertyChanges();
            }
        }

        void RaiseFilterPropertyChanges() {
            OnPropertyChanged(nameof(SelectedFilter));
            // filterText is derived from SelectedFilter, so both are notified together.
            OnPropertyChanged(nameof(filterText));
        }

        public string filterText {
            get {
                if (SelectedFilter != null) {
                    return SelectedFilter.FilterString;
                }
                return "Unfiltered data";
            }
        }

        public ObservableCollection<IDataFilter> FilterItems { get; }

        public bool AnyFilterItems => FilterItems.Count > 0;
    }
}
