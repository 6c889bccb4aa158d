/*
 * Grid row that shows a button instead of a value. Pressing it opens a sub-dialog for the row's
 * property on PropertyClass and then runs the regeneration action.
 */
using System;
using System.Reflection;
using System.Windows.Input;

namespace QuasaLia
{
    public class DataGridLinkDisplayProperty : DataGridDisplayProperty
    {
        private IQuasaLiaSubDialogLauncher _launcher;
        private ICommand _launchDialog;

        public ICommand LaunchDialog
        {
            get
            {
                if (_launchDialog == null)
                {
                    // Created once on first read; CanExecute always returns true.
                    _launchDialog = new RelayCommand(param => this.launchDialog(), param => true);
                }

                return _launchDialog;
            }
        }
        private void launchDialog()
        {
            _launcher?.LaunchSubDialog(_property, PropertyClass,null);
            // Runs even if no launcher was given.
            _regenerateAction?.Invoke();
        }

        /// <summary>
        /// No tree node is passed, so forceNull is always false.
        /// </summary>
        public DataGridLinkDisplayProperty(IQuasaLia quasaLia, string name, PropertyInfo pi, Action regenerationAction, IQuasaLiaSubDialogLauncher lorraviaLauncher, string buttonText, IHaveThemeIconLookup themeIconLookup)
            : base(quasaLia, name, pi, regenerationAction, null)
        {
            _launcher = lorraviaLauncher;
            ButtonText = buttonText;
            this.themeIconLookup = themeIconLookup;
        }

        public string ButtonText { get; set; }
        /// <summary>
        /// The row holds no value of its own, so export yields empty text.
        /// </summary>
        public override string GetString()
        {
            return "";
        }

        public override void SetString(string newValue)
        {
            //no op; we don't allow the setting of this property as a string...
        }

        public override void NotifyChange()
        {
            //nothing to do; this has no bound values.
        }
    }
}
