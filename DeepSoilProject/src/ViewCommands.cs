/*
 * Registers the theme toggle and display options commands and implements them. The toggle checks
 * whether dark mode is active and broadcasts a ChangeThemeMessage naming the opposite theme,
 * leaving the switch itself to whoever receives the message. Display options acts only when
 * IsIdleState allows it and the active document view holds a Project, opening a grouped property
 * dialog at a fixed size with a defaults button.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using LORRAVIA.IconLibrary;
using LORRAVIA.CommonCode;
using CommandManager = LORRAVIA.CommonCode.CommandManager;
using LORRAVIA.CommonCode.Themes;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Input;

namespace DeepSoilProject
{
    public sealed partial class ViewCommands : CommandList
    {
        IDialogLauncher dialogLauncher;

        public ViewCommands(IActiveOpViewRetriever avr, IDialogLauncher dialogLauncher) : base(avr) {
            this.dialogLauncher = dialogLauncher;
        }

        /// <summary>
        /// Icons here come from the shared IconLibraryMap by Name rather than from
        /// DeepSoilIconLibraryMap.
        /// </summary>
        public override void CreateCommands(Dictionary<string, IUICommandModel> lookup)
        {
            CommandManager.AddCommandToLookup("ToggleThemeCommand", new UICommandModel("ToggleThemeCommand", "Toggle Theme",
                "Toggle between light and dark theme", "Toggle between light and dark theme",
                IconLibraryMap.ViewThemes.Name, ToggleThemeCommand), lookup);
            CommandManager.AddCommandToLookup("DisplayOptionsCommand", new UICommandModel("DisplayOptionsCommand", "Display Options",
                "Open display options", "Open display options",
                IconLibraryMap.DisplayOptions.Name, DisplayOptionsCommand), lookup);
        }

        [RelayCommand]
        private void ToggleTheme(object param)
        {
            // Dark mode goes to the light theme and every other state goes to the dark theme, so
            // repeated toggles alternate.
            if (ThemeControl.IsDarkMode())
                WeakReferenceMessenger.Default.Send(new ChangeThemeMessage(ThemeControl.getLightTheme()));
            else
                WeakReferenceMessenger.Default.Send(new ChangeThemeMessage(ThemeControl.getDarkTheme()));
        }

        [RelayCommand(CanExecute = nameof(IsIdleState))]
        private void DisplayOptions()
        {
            // The pattern match skips the whole dialog when there is no active view, its Project
            // is null, or it is not a Project.
            if (avr.ActiveDocumentView?.Project is Project p)
            {
                var groupedPropVM = new List<DialogViewModelBase>();

                //the main window vm
                var mainVM = new GroupedPropertyWindowVM("Display Options");
                mainVM.DialogWidth = 750;    //set the width and height 
                mainVM.DialogHeight = 600;
                mainVM.DefaultsButtonVisible = true;

                // The dialog is opened with the list and the window view model built above.
                dialogLauncher.ShowGroupedProperties(groupedPropVM, mainVM, true, false);
            }
        }
    }
}
