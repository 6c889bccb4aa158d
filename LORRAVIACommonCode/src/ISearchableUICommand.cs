namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// A node in the menu tree. Leaves carry a uiCommand, and parents carry searchableChildren. The
    /// shortcut helper only treats nodes with hasChildren false as commands.
    /// </summary>
    public interface ISearchableUICommand
    {
        #region Information about this command

        string Caption { get; }

        string AlternateCaption { get; }

        /// <summary>
        /// The shortcut helper overwrites this with the shortcut text it builds.
        /// </summary>
        string? InputGestureText { set; get; }

        bool isPopup { get; }

        bool IsEnabled { get; } // since this adds level of complexity

        /// <summary>
        /// It can be null. The shortcut helper matches leaves by this reference or by its Name.
        /// </summary>
        public IUICommandModel uiCommand { get; }

        #endregion Information about this command

        #region Information about this command's hierarchical level and category

        IList<string> tags { get; } // all hierarchical levels/categories

        IList<ISearchableUICommand> searchableChildren { get; } // Could be one level down or all child levels - does not return itself

        bool hasChildren { get; } // Quick way to see if its the end of the line or not - TRUE IF EXISTS IN Searchable Children > 0

        #endregion Information about this command's hierarchical level and category
    }
}
