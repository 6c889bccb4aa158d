/*
 * List combo row with an always-enabled button. The button opens a sub-dialog for the list
 * property, and regeneration follows only when the target property requires it.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace QuasaLia
{
    public class DataGridListComboWithButtonDisplayProperty : DataGridListComboDisplayProperty, IButtonProperty
    {
        private IQuasaLiaSubDialogLauncher _launcher;

        public DataGridListComboWithButtonDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi , Action regenerationAction, string propToAssignTo, string propertyToDisplay, Type listObjectType, string propertyToAssignFrom,  IHaveThemeIconLookup themeIconLookup, IQuasaLiaSubDialogLauncher lorraviaLauncher)
            : base(quasaLia, name, pi, regenerationAction, propToAssignTo, propertyToDisplay, listObjectType, propertyToAssignFrom)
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
                    // Built once on first read; CanExecute always true.
                    _launchDialog = new RelayCommand(param => this.launchDialog(), param => true);
                }

                return _launchDialog;
            }
        }
        public void launchDialog()
        {
            // The dialog is given the list property pi, not the assigned-to property.
            _launcher?.LaunchSubDialog(_property, PropertyClass,null);
            // Unlike the other button rows, regeneration depends on a ResettingPropertyAttribute
            // on the assigned-to property, not on pi.
            if (propToAssignTo?.GetCustomAttributes<ResettingPropertyAttribute>().Any() == true)
            {
                _regenerateAction?.Invoke();
            }          

        }

        /// <summary>
        /// Fixed true, with no disabled tooltip.
        /// </summary>
        public bool? BoolValue => true;

        public string DisabledTooltipText => "";

        public bool ShowTooltipOnDisabled => false;
    }
}
