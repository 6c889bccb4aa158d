/*
 * Adds a dialog button beside the bool combo. LaunchDialog opens a sub-dialog for the same
 * property, and BoolValue decides from the current combo text whether the button is enabled, with
 * a tooltip for the disabled state.
 */
using System;
using System.Reflection;
using System.Windows.Input;

namespace QuasaLia
{
    public class DataGridBoolComboWithButtonDisplayProperty : DataGridBoolComboDisplayProperty, IButtonProperty
    {
        private readonly IQuasaLiaSubDialogLauncher _launcher;
        private readonly string _stringToEnableButton;

        public DataGridBoolComboWithButtonDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, Type comboEnum, IHaveThemeIconLookup themeIconLookup, string disabledTooltipText, IQuasaLiaSubDialogLauncher lorraviaLauncher, IRFCTreeNode treeNode, string stringToEnableButton = null)
            : base(quasaLia, name, pi, regenerationAction, comboEnum, treeNode)
        {
            _launcher = lorraviaLauncher;
            _stringToEnableButton = stringToEnableButton;
            this.themeIconLookup = themeIconLookup;
            _disabledTooltipText = disabledTooltipText;
        }

        /// <summary>
        /// With no enabling text the button is always enabled; otherwise the displayed description
        /// must equal it exactly, including case.
        /// </summary>
        public bool? BoolValue => _stringToEnableButton == null || StringValue == _stringToEnableButton;

        private ICommand _launchDialog;
        private string _disabledTooltipText = string.Empty;

        public ICommand LaunchDialog
        {
            get
            {
                if (_launchDialog == null)
                {
                    _launchDialog = new RelayCommand(param => this.launchDialog(), param => true);
                }

                return _launchDialog;
            }
        }
        public void launchDialog()
        {
            _launcher?.LaunchSubDialog(_property, PropertyClass, null);
            // Regeneration runs after every launch, whether or not the property is marked as
            // resetting.
            _regenerateAction?.Invoke();
        }


        public string DisabledTooltipText => _disabledTooltipText;

        /// <summary>
        /// A null tooltip text also differs from string.Empty, so the tooltip is shown.
        /// </summary>
        public bool ShowTooltipOnDisabled => _disabledTooltipText != string.Empty;
    }
}
