/*
 * View model for a resizable Project Summary dialog that holds the project's description settings
 * and offers a Defaults command. When the user confirms the defaults dialog with the restore
 * option set, the command fetches the default DescriptionSettings from a provider obtained over
 * the messenger and copies them into the existing settings object.
 */
using CommunityToolkit.Mvvm.Input;
using LORRAVIA.CommonCode;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using System.Windows.Input;

namespace DeepSoilProject.ViewModels
{
    public class ProjectSummaryDialogVM : DialogViewModelBase, IResizableDialogViewModel
    {
        public bool isResizable => true;
        public double DialogWidth => 475;
        public double DialogHeight => 375;

        public ProjectSummaryDialogVM(DescriptionSettings descriptionSettings)
        {
            this.descriptionSettings = descriptionSettings;
            // The launcher is requested once, at construction, through the weak-reference
            // messenger; the null-conditional call in Defaults shows no dialog if Response was
            // null.
            dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
            DefaultsCommand = new RelayCommand(Defaults);
            showHelpButton = true;
        }

        public override string DefaultTitle => "Project Summary";

        public DescriptionSettings descriptionSettings { get; set; }


        IDialogLauncher dialogLauncher { get; }
        public ICommand DefaultsCommand { get; }

        private void Defaults()
        {
            DefaultsDlgVM dlgVM = new DefaultsDlgVM(null);
            dialogLauncher?.ShowDialog(dlgVM, true);
            // The settings change only when the dialog ends with a positive result and
            // RestoreOriginal is also set.
            if (dlgVM.DialogResult)
            {
                if (dlgVM.RestoreOriginal)
                {

                    var provider = WeakReferenceMessenger.Default.Send<DefaultsProviderRequestMessage>().Response;
                    DescriptionSettings defaultSettings = provider.GetDefault<DescriptionSettings>();
                    // CopyFrom is called on the existing descriptionSettings instance, so the
                    // property keeps referring to the same object.
                    descriptionSettings.CopyFrom(defaultSettings);
                }
            }
        }
    }
}
