using System;
using System.Collections.Generic;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;

namespace LORRAVIA.CommonCode
{
    public partial class MenuItemModel : ObservableObject, ISearchableUICommand
    {
        /// <summary>
        /// This list of strings is used when searching the menu in the search box. The menu item will be found if the
        /// search string contains any tag in the list AND contains at least one of the search tokens.
        /// </summary>
        public IList<string> tags { get; } = new List<string>();

        /// <summary>
        /// Search caption and both caption variants all come from this header.
        /// </summary>
        [ObservableProperty]
        private string header = "";

        private MenuItemModelList _children = new MenuItemModelList();

        public MenuItemModel()
        {
        }

        public MenuItemModel(string header)
        {
            Header = header;
        }

        public MenuItemModel(string header, IUICommandModel commandModel) : this(header)
        {
            uiCommand = commandModel;
        }

        /// <summary>
        /// Example: "_Open..." becomes "Open". Every underscore is removed, not only the first.
        /// </summary>
        public static string CleanHeader(string header)
        {
            if (header == null || string.IsNullOrEmpty(header))
            {
                return string.Empty;
            }

            // NOTE: remove mnemonic format and ellipsis.
            return header.Replace("...", string.Empty).Replace("_", string.Empty);
        }

        /// <summary>
        /// The default children list is never null; a null or empty assignment clears the current
        /// list in place instead of replacing it.
        /// </summary>
        public MenuItemModelList Children
        {
            get
            {
                return _children;
            }
            set
            {
                // Setting a null or an empty children list resets to the default empty children object.
                if (value == null || value.Count == 0)
                {
                    // Notification only when something was actually cleared.
                    if (_children.Count > 0)
                    {
                        _children.Clear();
                        OnPropertyChanged(nameof(Children));
                    }
                }
                // never replace the default non-null children list.
                else if (_children != value)
                {
                    // A different non-empty list replaces the current one, so outside references
                    // to the old list stop tracking this item.
                    _children = value;
                    OnPropertyChanged(nameof(Children));
                }
            }
        }

        public bool hasChildren => _children.Count > 0;

        /// <summary>
        /// A new list on each call; changes to it do not change Children.
        /// </summary>
        public IList<ISearchableUICommand> searchableChildren => Children?.Cast<ISearchableUICommand>().ToList();

        public string Caption => Header;

        public string AlternateCaption => Header;

        public string InputGestureText { get; set; }

        public virtual bool IsEnabled => true;

        public virtual bool isPopup => false;

        public IUICommandModel uiCommand { get; set; }

        /// <summary>
        /// Null when the command does not support checking.
        /// </summary>
        public ICheckableUICommandModel checkableUICommand => uiCommand as ICheckableUICommandModel;
    }
}
