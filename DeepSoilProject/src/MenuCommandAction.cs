/*
 * Describes menu entries as data: each carries a display name, an icon file and an ICommand. The
 * checked variant reads and writes its state through delegates supplied by the caller. Sub-item
 * entries hold a child list, and separators reuse the base type with empty strings.
 */
using CommunityToolkit.Mvvm.Input;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;

namespace DeepSoilProject
{
    public class MenuCommandAction : ICommandAction
    {
        public MenuCommandAction(string name, Action action, string iconFile)
        {
            Name = name;
            // A null action leaves Command null instead of wrapping it.
            if (action != null) Command = new RelayCommand(action);
            IconFile = iconFile;
        }

        /// <summary>
        /// The icon comes before the command here, the reverse of the other constructor.
        /// </summary>
        public MenuCommandAction(string name, string iconFile, IRelayCommand command) 
        {
            Name = name;
            if (command!=null) Command = command;
            IconFile = iconFile;
        }

        public string IconFile { get; set; }

        public string Name { get; set; }
        public ICommand Command { get; set; }
    }

    public class MenuCommandCheckedAction : MenuCommandAction, INotifyPropertyChanged
    {
        private readonly Func<bool> _getter;
        private readonly Action<bool> _setter;

        /// <summary>
        /// The command defaults to null, so a checked item can work through IsChecked alone.
        /// </summary>
        public MenuCommandCheckedAction(string name, string iconFile, Func<bool> getter, Action<bool> setter, IRelayCommand command = null) : base(name, iconFile, command)
        {
            _getter = getter;
            _setter = setter;
        }

        public bool IsChecked
        {
            // Each read calls the getter, so the value follows the underlying state.
            get => _getter();
            set
            {
                // If the getter already returns the new value, both the setter and the
                // notification are skipped.
                if (_getter() != value)
                {
                    _setter(value);
                    OnPropertyChanged(nameof(IsChecked));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class MenuSubItemAction : MenuCommandAction
    {
        /// <summary>
        /// Never null and empty at first; children are added after construction.
        /// </summary>
        public IList<ICommandAction> Items { get; } = new List<ICommandAction>();

        public MenuSubItemAction(string name, Action action, string iconFile) : base(name, action, iconFile)
        {

        }
    }

    public class MenuSeparatorAction : MenuCommandAction
    {
        /// <summary>
        /// Goes through the icon-first constructor with a null command, so Command stays null.
        /// </summary>
        public MenuSeparatorAction() : base(String.Empty, String.Empty, null) 
        {
            
        }
        public MenuSeparatorAction(string name, Action action, string iconFile) : base(name, action, iconFile)
        {
        }
    }
}
