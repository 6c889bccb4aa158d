/*
 * Holds the window-level state of a document-based program: open document views grouped by
 * project, the active view and project, header items and the ribbon. Views enter through
 * AddProjectView, which records each one per project and in DocumentViews and hooks its
 * CloseAction back to CloseDocumentView; CloseProject closes a project's views through that same
 * path. Setting ActiveDocumentView derives ActiveProject from the view, which raises change
 * notifications and ActiveProjectChanged, and DocTitle is rebuilt from AppString and the project
 * title. Subclasses supply the project factory, operation manager, program name, command lists and
 * help command, and call InitializeSearchBar to put a search bar in the header.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LORRAVIA.CommonCode;
using LORRAVIA.CommonCode.Ribbons;
using LORRAVIA.CommonCode.SearchBar;
using LORRAVIA.CommonCode.Themes;

using CommunityToolkit.Mvvm.ComponentModel;

namespace LORRAVIA.CommonCode
{
    public abstract class Workspace : ObservableObject, IActiveOpViewRetriever, IRaiseProjectChanged
    {
        public ObservableCollection<IPaneViewViewModel> LeftPaneItems { get; } = new();
        /// <summary>
        /// Maps each project to its views; an entry is created on the project's first view and
        /// removed only by CloseProject.
        /// </summary>
        protected Dictionary<IProject, IList<IDocumentViewModel>> projectViewsLookup { get; } = new();
        public ObservableCollection<IDocumentViewModel> DocumentViews { get; } =
            new ObservableCollection<IDocumentViewModel>();
        public ObservableCollection<BaseHeaderItemModel>HeaderItems{ get; private set; } = new ObservableCollection<BaseHeaderItemModel>();
        public RibbonViewModel ribbonViewModel { get; protected set; } = new RibbonViewModel();

        public Workspace(IDialogLauncher dialogLauncher)
        {
            this.dialogLauncher = dialogLauncher;
        }
        public IDialogLauncher dialogLauncher { get; set; }

        public EventHandler<IProject> ActiveProjectChanged { get; set; }

        private IProject activeProject_;
        public IProject ActiveProject
        {
            get => activeProject_;

            set
            {
                // Interface references compare by identity, so reassigning the same project raises
                // nothing.
                if (value != activeProject_)
                {
                    activeProject_ = value;
                    OnPropertyChanged(nameof(ActiveProject));
                    ActiveProjectChanged?.Invoke(this, value);
                    // An empty property name tells bindings that every property may have changed,
                    // so DocTitle and other values that depend on the project refresh.
                    OnPropertyChanged(string.Empty);
                }
            }
        }

        public Func<IProject, IList<IDocumentViewModel>> AddNewDocumentViews
        {
            get; set;
        }

        public void AddProjectView(IProject project, IDocumentViewModel documentViewModel)
        {
            if (!projectViewsLookup.ContainsKey(project))
            {
                projectViewsLookup.Add(project, new List<IDocumentViewModel>());
            }
            // No duplicate check: adding the same view twice lists it twice and attaches the close
            // handler twice.
            projectViewsLookup[project].Add(documentViewModel);
            DocumentViews.Add(documentViewModel);
            documentViewModel.CloseAction += CloseDocumentView;
        }

        public void CloseDocumentView(IDocumentViewModel paneViewModel)
        {
            // The type pattern also screens out null, so a null argument does nothing.
            if (paneViewModel is IDocumentViewModel documentViewModel)
            {
                if (documentViewModel.Project != null)
                {
                    if (projectViewsLookup.TryGetValue(documentViewModel.Project, out var projectViews))
                    {
                        projectViews.Remove(documentViewModel);
                    }
                }
                DocumentViews.Remove(documentViewModel);
            }
        }

        public void CloseProject(IProject project)
        {
            if (projectViewsLookup.TryGetValue(project, out var documentViews))
            {
                // Iterates a copy because CloseDocumentView removes each view from this same list,
                // and changing a List during foreach throws.
                foreach (var documentView in documentViews.ToArray())
                {
                    CloseDocumentView(documentView);
                }
                projectViewsLookup.Remove(project);
            }
        }

        protected abstract IProject CreateNewProject();

        public abstract IOperationManager OperationManager { get; }


        private IDocumentViewModel activeDocumentView;
        public IDocumentViewModel ActiveDocumentView
        {
            get => activeDocumentView;
            set
            {
                if (activeDocumentView != value)
                {
                    activeDocumentView = value;
                    OnActiveDocumentViewChanged();
                }
            }
        }

        protected virtual void OnActiveDocumentViewChanged()
        {
            // IsActive is set on the new view only. ActiveProject is updated before the
            // notifications below, so ActiveProjectChanged handlers already see the new
            // ActiveDocumentView.
            if (activeDocumentView != null)
            {
                activeDocumentView.IsActive = true;
                ActiveProject = activeDocumentView.Project;
            }
            else
            {
                ActiveProject = null;
            }
            OnPropertyChanged(nameof(ActiveDocumentView));
            OnPropertyChanged(nameof(DocTitle));
        }

        public string DocTitle
        {
            get
            {
                if (ActiveProject != null)
                {
                    // For example, AppString "App" with project title "Plan" gives "App - Plan";
                    // with no active project the result is just "App".
                    return string.Format("{0} - {1}", AppString, ActiveProject.Title);
                }
                return string.Format("{0}", AppString);
            }
        }

        public abstract string AppString { get; }

        public CommandManager commandManager { get; set; }

        public SearchBarViewModel searchBarVM {  get; set; }
        public void SearchBarFocus()
        {
            // Only the first search bar item is focused; nothing happens if InitializeSearchBar
            // hasn't run.
            if ((HeaderItems.Where(x => x is SearchBarItemModel).FirstOrDefault() is SearchBarItemModel sb))
            {
                sb.isFocused = true;
            }
        }

        public abstract void CreateCommandLists(CommandManager commandManager);
        protected abstract IUICommandModel GetHelpCommand();
        /// <summary>
        /// Each call replaces searchBarVM and appends another visible search bar item, so calling
        /// it twice leaves two search bars in the header.
        /// </summary>
        protected void InitializeSearchBar(IList<ISearchableUICommand> allItems)
        {
            searchBarVM = new SearchBarViewModel(allItems, GetHelpCommand());
            SearchBarItemModel searchBar = new SearchBarItemModel(searchBarVM);
            searchBar.IsVisible = true;
            HeaderItems.Add(searchBar);
        }
    }
}
