/*
 * Bundles the arguments for a message box into one mutable object, with one constructor that takes
 * no owner window and one that takes an owner window. Every optional argument defaults to an empty
 * caption, the OK button, no icon, no default result and no options.
 */
using System.Windows;

namespace Dallatix.Scripting.RPCSupport
{
    /// <summary>
    /// Contains the data need to send to MessageBox.Show, allows for centralized creation of messages
    /// </summary>
    public class MessageBoxInfo
    {
        /// <summary>
        /// Null means no owner window; the constructor without a window parameter always sets this
        /// to null.
        /// </summary>
        public Window? Window
        {
            get; set;
        }

        public string MessageBoxText
        {
            get; set;
        }

        public string Caption
        {
            get; set;
        }

        public MessageBoxButton Button
        {
            get; set;
        }

        public MessageBoxImage Icon
        {
            get; set;
        }

        public MessageBoxResult DefaultResult
        {
            get; set;
        }

        public MessageBoxOptions Options
        {
            get; set;
        }

        /// <summary>
        /// Example: new MessageBoxInfo("Saved") gives text "Saved", caption "", button OK, and None
        /// for icon, default result and options.
        /// </summary>
        public MessageBoxInfo(string messageBoxText, string caption = "", 
            MessageBoxButton button = MessageBoxButton.OK,
            MessageBoxImage icon = MessageBoxImage.None,
            MessageBoxResult defaultResult = MessageBoxResult.None,
            MessageBoxOptions options = MessageBoxOptions.None
            )
        {
            Window = null;
            MessageBoxText = messageBoxText;
            Caption = caption;
            Button = button;
            Icon = icon;
            DefaultResult = defaultResult;
            Options = options;
        }

        /// <summary>
        /// Uses the same defaults as the other constructor, so passing a null window gives the same
        /// object as leaving the window out.
        /// </summary>
        public MessageBoxInfo(Window? window, string messageBoxText, string caption = "",
            MessageBoxButton button = MessageBoxButton.OK,
            MessageBoxImage icon = MessageBoxImage.None,
            MessageBoxResult defaultResult = MessageBoxResult.None,
            MessageBoxOptions options = MessageBoxOptions.None
            )
        {
            Window = window;
            MessageBoxText = messageBoxText;
            Caption = caption;
            Button = button;
            Icon = icon;
            DefaultResult = defaultResult;
            Options = options;
        }
    }
}
