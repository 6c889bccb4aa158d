using CommunityToolkit.Mvvm.Input;
using System;

namespace LORRAVIA.CommonCode
{
    public partial class AboutWindowViewModel : DialogViewModelBase
    {
        IAppInformation appInfo;
        IClipboard clipboard;
        IDialogLauncher dialogLauncher;

        public AboutWindowViewModel(IAppInformation appInfo, IClipboard clipboard, IDialogLauncher dialogLauncher) : base()
        {
            // The flag is declared in the base class, and this dialog sets it to false after the
            // base constructor runs.
            showHelpButton = false;
            this.appInfo = appInfo;
            this.clipboard = clipboard;
            this.dialogLauncher = dialogLauncher;
        }

        #region Properties FromArgs
        public override string DefaultTitle => "";

        public string Version => appInfo.VersionForAboutDialog;

        public string BuildDate => appInfo.BuildDate;

        public string ProgramName => appInfo.ProgramName;

        public string ProgramTagLine => appInfo.ProgramTagLine;

        public string ProgramIconSource => appInfo.ProgramIconSource;

        public string DallatixIconSource => appInfo.DallatixIconSource;

        /// <summary>
        /// The clock is read on every get, so the year is the current system year and not the build
        /// date.
        /// </summary>
        public string CopyrightString => $"Copyright {DateTime.Now.Year.ToString()} Dallatix Inc.\nAll rights reserved.";
        #endregion Properties FromArgs

        /// <summary>
        /// The toolkit generates a ThirdPartyLicensesCommand property from this method, and views
        /// bind to that property.
        /// </summary>
        [RelayCommand]
        public void ThirdPartyLicenses()
        {
            ProcessHelper.StartProcess(WebURL.CREDITS);
        }

        [RelayCommand]
        public void TechSupport()
        {

            // A new view model is built on each call, and the dialog launcher is not passed to it.
            TechnicalSupportWindowViewModel settingsWindowVM = new(appInfo, clipboard);
            dialogLauncher.ShowDialog(settingsWindowVM);

        }
    }
}
