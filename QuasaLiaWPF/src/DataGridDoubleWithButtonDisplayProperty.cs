/*
 * Double editor row with a button. The button always stays enabled and, when pressed, opens a
 * sub-dialog for the same property and then runs the regeneration action.
 */
using System;
using System.Reflection;
using System.Windows.Input;

namespace QuasaLia
{
    public class DataGridDoubleWithButtonDisplayProperty : DataGridDoubleDisplayProperty, IButtonProperty
    {
        private IQuasaLiaSubDialogLauncher _launcher;

        /// <summary>
        /// Fixed true, so the button has no enabling condition and no disabled tooltip.
        /// </summary>
        public bool? BoolValue => true;

        public string DisabledTooltipText => "";

        public bool ShowTooltipOnDisabled => false;

        public DataGridDoubleWithButtonDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, string propertyRangeString, IHaveThemeIconLookup themeIconLookup, IQuasaLiaSubDialogLauncher lorraviaLauncher, IRFCTreeNode treeNode)
            : base(quasaLia, name, pi, regenerationAction, propertyRangeString,treeNode)
        {
            _launcher = lorraviaLauncher;
            this.themeIconLookup = themeIconLookup;
        }
        private ICommand _launchDialog;
        public ICommand LaunchDialog
        {
            get
            {
                if (_launchDialog == null)
                {
                    // The command is built once on first read; its CanExecute always returns true.
                    _launchDialog = new RelayCommand(param => this.launchDialog(), param => true);
                }

                return _launchDialog;
            }
        }
        public void launchDialog()
        {
            // A null launcher skips the dialog, but regeneration still runs.
            _launcher?.LaunchSubDialog(_property, PropertyClass, null);
            _regenerateAction?.Invoke();
        }
    }
}
