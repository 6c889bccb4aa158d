/*
 * Enum combo row with a dialog button. The button is enabled either always or only while the combo
 * shows one given description, and it can show a tooltip while disabled. Pressing it opens a
 * sub-dialog for the same property and then runs the regeneration action. The two constructors
 * match the two base constructors; the second passes skipBottom and skipTop through to narrow the
 * combo entries.
 */
using System;
using System.Reflection;
using System.Windows.Input;

namespace QuasaLia
{
    public class DataGridEnumComboWithButtonDisplayProperty : DataGridEnumComboDisplayProperty, IButtonProperty
    {
        private string _stringToEnableButton;
        private IQuasaLiaSubDialogLauncher _launcher;

        /// <summary>
        /// Null or empty enabling text means always enabled. Otherwise the displayed description
        /// must equal it exactly, including case, so a forced null disables the button.
        /// </summary>
        public bool? BoolValue => string.IsNullOrEmpty(_stringToEnableButton) || StringValue == _stringToEnableButton;

        private string _disabledTooltipText = string.Empty;

        public DataGridEnumComboWithButtonDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, Type comboEnum, IHaveThemeIconLookup themeIconLookup, string disabledTooltipText, IQuasaLiaSubDialogLauncher lorraviaLauncher, IRFCTreeNode treeNode, string stringToEnableButton = null)
            : base(quasaLia, name, pi, regenerationAction, comboEnum,treeNode)
        {
            _launcher = lorraviaLauncher;
            _stringToEnableButton = stringToEnableButton;
            this.themeIconLookup = themeIconLookup;
            _disabledTooltipText = disabledTooltipText;
        }

        public DataGridEnumComboWithButtonDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, Type comboEnum, int skipBottom, int skipTop, IHaveThemeIconLookup themeIconLookup, string disabledTooltipText, IQuasaLiaSubDialogLauncher lorraviaLauncher, IRFCTreeNode treeNode, string stringToEnableButton = null)
            : base(quasaLia, name, pi, regenerationAction, comboEnum, treeNode, skipBottom, skipTop)
        {
            _launcher = lorraviaLauncher;
            _stringToEnableButton = stringToEnableButton;
            this.themeIconLookup = themeIconLookup;
            _disabledTooltipText = disabledTooltipText;
        }
        private ICommand _launchDialog;
        public ICommand LaunchDialog
        {
            get
            {
                if (_launchDialog == null)
                {
                    // Built once on first read, with CanExecute always true.
                    _launchDialog = new RelayCommand(param => this.launchDialog(), param => true);
                }

                return _launchDialog;
            }
        }
        public void launchDialog()
        {
            _launcher?.LaunchSubDialog(_property, PropertyClass, null);
            // Runs on every launch, even when the launcher is null.
            _regenerateAction?.Invoke();
        }


        public string DisabledTooltipText => _disabledTooltipText;

        /// <summary>
        /// Only an exact string.Empty hides the tooltip; a null text passed to a constructor shows
        /// it.
        /// </summary>
        public bool ShowTooltipOnDisabled => _disabledTooltipText != string.Empty;
    }
}
