using CommunityToolkit.Mvvm.Input;

namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// Generic container for command information.
    /// 
    /// Consists of a UserInterfaceCommandModel but also has UI state data (i.e. Name, Description, Icon)
    /// as well as properties to describe more of the dynamic UI state day (i.e. CommandState and DescriptionWithShortcut)
    /// </summary>
    public interface IUICommandModel
    {
        /// <summary>
        /// Holds the execution/undo/redo state of the command. Once a command is disabled, it can no longer be executed.
        /// </summary>
        IRelayCommand relayCommand { get; }

        /// <summary>
        /// The ID of the command used in XAML binding/message passing (NOT A CONCURRENCY-SAFE ID)
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The short title of the command for display in compact contexts
        /// (such a title of a window), consisting of one or two words.
        /// </summary>
        string Title { get; }

        /// <summary>
        /// Meant to return the same text as Title.
        /// </summary>
        string Caption { get; } // Meant to be an alias for Title, so you can switch which one you use. Whatever you use it WILL NOT throw an error.

        /// <summary>
        /// The actual full description of the command displayed in places such the menu or when hovering.
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Describes whether a shortcut (as defined in Keyboard shortcuts) has been assigned to the command.
        /// 
        /// If non-null, the contained string is the shortcut of the format [modifier] + key (e.x. CTRL+R)
        /// </summary>
        string InputGestureText { get; set; }

        /// <summary>
        /// Describes the description of the command as displayed in UI such as the MainMenu or hovering, with
        /// the shortcut attached.
        /// </summary>
        string DescriptionWithInputGestureText { get; }

        /// <summary>
        /// Stores the icon file name as shown in the icon browser
        /// 
        /// </summary>
        string Icon { get; }
    }
}
