/*
 * Builds the project-level command set (undo/redo, project summary and settings, compute, clearing
 * results, import of test holes, the motion tools and the exports) and registers each one with its
 * label, tooltip and icon in a shared lookup. The CommunityToolkit RelayCommand attribute turns
 * each private method into a generated command property, such as ComputeCommand, and its
 * CanExecute names one of the Can* methods at the bottom. Most commands read the project from the
 * active document view through avr and open their dialog through a dialog launcher. Results and
 * profile changes go out as WeakReferenceMessenger broadcasts. Commands marked with IsIdleState
 * are disabled while an operation is in progress; ProjectSummary and ProjectSettings start such an
 * operation themselves and end it when their dialog closes.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilProject.Helpers;
using DeepSoilProject.ViewModels;
using LORRAVIA.CommonCode;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace DeepSoilProject
{
    public sealed partial class ProjectCommands : CommandList
    {
        /// <summary>
        /// Object that will be used to launch an info dialog box
        /// </summary>
        private IDialogLauncher dialogLauncher;

        /// <summary>
        /// avr is handed to the base class and read later through this.avr. The launcher passed
        /// here is stored for ProjectSummary, ProjectSettings, ImportRSLog and GroundMotionScaling;
        /// the other commands ask the messenger for a launcher with a DialogLauncherRequestMessage.
        /// </summary>
        public ProjectCommands(IActiveOpViewRetriever avr, IDialogLauncher dialogLauncher) : base(avr)
        {
            this.dialogLauncher = dialogLauncher;
        }

        #region Implementation of CommandList
        /// <summary>
        /// Each entry is keyed by the name of the generated command property, such as
        /// "UndoCommand", and wraps that same command object in a UICommandModel. The model's own
        /// id, however, is sometimes the short form, such as "ProjectSummary". Code that looks
        /// commands up in this dictionary must use the nameof keys.
        /// </summary>
        public override void CreateCommands(Dictionary<string, IUICommandModel> lookup)
        {
            CommandManager.AddCommandToLookup(nameof(this.UndoCommand),
                new UICommandModel(nameof(this.UndoCommand), "Undo", "Undo last operation", "Undo last operation",
                LORRAVIA.IconLibrary.IconLibraryMap.EditUndo.Name, this.UndoCommand), lookup);
            CommandManager.AddCommandToLookup(nameof(this.RedoCommand),
                new UICommandModel(nameof(this.RedoCommand), "Redo", "Redo last undone operation", "Redo last undone operation",
                LORRAVIA.IconLibrary.IconLibraryMap.EditRedo.Name, this.RedoCommand), lookup);
            CommandManager.AddCommandToLookup(nameof(this.ProjectSummaryCommand),
                new UICommandModel("ProjectSummary", "Project Summary", "Change project summary", "Change project summary",
                LORRAVIA.IconLibrary.IconLibraryMap.FileProjectSummary.Name, this.ProjectSummaryCommand), lookup);
            CommandManager.AddCommandToLookup(nameof(this.ReportGeneratorCommand),
                new UICommandModel("ReportGenerator", "Report Generator", "Open report generator", "Open report generator",
                LORRAVIA.IconLibrary.IconLibraryMap.FileReportGenerator.Name, this.ReportGeneratorCommand), lookup);
            // The label for this entry comes from the document view model's settings view name
            // instead of a literal, so the button text matches that view's title.
            CommandManager.AddCommandToLookup(nameof(this.ProjectSettingsCommand),
                new UICommandModel("ProjectSettings", DeepSoilDocumentViewModel.PROJECTSETTINGS_VIEW_NAME,
                "Change project setup", "Change project setup", LORRAVIA.IconLibrary.IconLibraryMap.FileProjectSettings.Name, this.ProjectSettingsCommand), lookup);
            CommandManager.AddCommandToLookup(nameof(this.ResetGeneratedProfilesCommand),
                new UICommandModel("ResetProfiles", "Reset Generated Profiles", "Reset the generated profiles", "Reset the generated profiles",
                LORRAVIA.IconLibrary.IconLibraryMap.EditRefresh.Name, this.ResetGeneratedProfilesCommand), lookup);
            CommandManager.AddCommandToLookup(nameof(this.GenerateProfilesCommand),
                new UICommandModel("GenerateProfiles", "Generate Profiles", "Generated new profile(s)", "Generated new profile(s)",
                DeepSoilIconLibraryMap.AutoProfile.Name, this.GenerateProfilesCommand), lookup);

            // Toolbar Commands
            CommandManager.AddCommandToLookup(nameof(this.ComputeCommand),
                new UICommandModel("Compute", "Compute", "Compute results", "Compute results",
                LORRAVIA.IconLibrary.IconLibraryMap.ToolCompute.Name, this.ComputeCommand), lookup);
            CommandManager.AddCommandToLookup(nameof(this.ClearResultsCommand),
                new UICommandModel("ClearResults", "Clear Results", "Clear existing results", "Clear existing results",
                DeepSoilIconLibraryMap.ResultsClear.Name, this.ClearResultsCommand), lookup);
            CommandManager.AddCommandToLookup(nameof(this.ImportRSLogCommand),
                new UICommandModel("ImportRSLog", "Import from RSLog", "Import test holes from RSLog", "Import test holes from RSLog",
                DeepSoilIconLibraryMap.ImportRSLog.Name, this.ImportRSLogCommand), lookup);
            CommandManager.AddCommandToLookup(nameof(this.BaselineCorrectionCommand),
                new UICommandModel("BaselineCorrection", "Baseline Correction", "Open the baseline correction tool", "Open the baseline correction tool",
                DeepSoilIconLibraryMap.BaselineCorrection.Name, this.BaselineCorrectionCommand), lookup);
            CommandManager.AddCommandToLookup(nameof(this.EstimateKappaCommand),
                new UICommandModel("EstimateKappa", "Estimate Kappa", "Open the estimate kappa tool", "Open the estimate kappa tool",
                DeepSoilIconLibraryMap.EstimateKappa.Name, this.EstimateKappaCommand), lookup);
            CommandManager.AddCommandToLookup(nameof(this.TimestepReductionCommand),
                new UICommandModel("TimestepReduction", "Timestep Reduction", "Open the timestep reduction tool", "Open the timestep reduction tool",
                DeepSoilIconLibraryMap.TimestepReduction.Name, this.TimestepReductionCommand), lookup);
            CommandManager.AddCommandToLookup(nameof(this.SingleMotionViewCommand),
                new UICommandModel("SingleMotionView", "Single Motion View", "Open the single motion view", "Open the single motion view",
                DeepSoilIconLibraryMap.SingleMotionView.Name, this.SingleMotionViewCommand), lookup);
            CommandManager.AddCommandToLookup(nameof(this.MotionPairViewCommand),
                new UICommandModel("MotionPairView", "Motion Pair View", "Open the motion pair view", "Open the motion pair view",
                DeepSoilIconLibraryMap.SingleMotionView.Name, this.MotionPairViewCommand), lookup);
            CommandManager.AddCommandToLookup(nameof(this.MotionTripletViewCommand),
                new UICommandModel("MotionTripletView", "Motion Triplet View", "Open the motion triplet view", "Open the motion triplet view",
                DeepSoilIconLibraryMap.SingleMotionView.Name, this.MotionTripletViewCommand), lookup);
            CommandManager.AddCommandToLookup(nameof(this.GroundMotionScalingCommand),
                new UICommandModel("GroundMotionScaling", "Match Ground Motions To Target Spectra", "Open the ground motion matching tool", "Open the ground motion matching tool",
                DeepSoilIconLibraryMap.GroundMotionScaling.Name, this.GroundMotionScalingCommand), lookup);

            CommandManager.AddCommandToLookup(nameof(this.ExportResultsToExcelCommand),
                new UICommandModel("ExportResults", "Export results", "Export results", "Export results",
                DeepSoilIconLibraryMap.RSSeismicResults.Name, this.ExportResultsToExcelCommand), lookup);
            CommandManager.AddCommandToLookup(nameof(this.ExportToMAT79LSDYNACommand),
                new UICommandModel("ExportToMAT79LSDYNA", "Export to MAT79/LS-DYNA", "Export current results to MAT79/LS-DYNA", "Export current results to MAT79/LS-DYNA",
                DeepSoilIconLibraryMap.RSSeismicResults.Name, this.ExportToMAT79LSDYNACommand), lookup);
            // Only this entry has a longer second tooltip string. It describes the condition that
            // CanExportIsoilLSDYNA checks before the command is enabled.
            CommandManager.AddCommandToLookup(nameof(this.ExportToIsoilLSDYNACommand),
                new UICommandModel("ExportToIsoilLSDYNA", "Export to I-soil/LS-DYNA", "Export current results to I-soil/LS-DYNA", "Export current results to I-soil/LS-DYNA\n(Only available if default soil model is GQ\\H)",
                DeepSoilIconLibraryMap.RSSeismicResults.Name, this.ExportToIsoilLSDYNACommand), lookup);
            CommandManager.AddCommandToLookup(nameof(this.ExportMeanSpectrumCommand),
                new UICommandModel("ExportMeanSpectrum", "Export mean spectrum", "Export mean spectrum at a specified layer depth for selected motions.", "Export mean spectrum at a specified layer depth for selected motions.",
                DeepSoilIconLibraryMap.ProSap.Name, this.ExportMeanSpectrumCommand), lookup);
        }
        #endregion

        #region Commands

        /// <summary>
        /// Validation runs in three stages, and any failure stops the run before PreCompute: first
        /// the layer set as a whole against the project units, then the motion provider against the
        /// project settings, then each layer on its own.
        /// </summary>
        [RelayCommand(CanExecute = nameof(IsIdleState))]
        private void Compute()
        {
            string errorMessage = string.Empty;

            // If the active view has no Project, or either of the first two checks fails, control
            // falls through to the single error box at the end, which shows whatever message the
            // last check returned.
            if ((this.avr?.ActiveDocumentView?.Project as Project) is Project p)
            {
                if (SoilLayerHelpers.ValidateSoilLayers(p.SoilLayers, p.units, out errorMessage))
                {
                    if (p.motionProvider.Validate(p.projectSettings, out errorMessage))
                    {
                        // Each layer reports its own message here. The first failing layer shows
                        // its error and returns at once, so the shared error box below is not
                        // shown as well.
                        foreach (ISoilLayer sl in p.SoilLayers) 
                        {
                            string tempErrorMsg;
                            if (!sl.Validate(out tempErrorMsg))
                            {
                                WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response
                                                .ShowErrorMessageBox("Error", tempErrorMsg);
                                return;
                            }
                        }

                        // PreCompute is called before RunCompute, and only after every check above
                        // has passed.
                        p.PreCompute();
                        p.RunCompute();
                        return;
                    }
                }
            }

            WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response.ShowErrorMessageBox("Error", errorMessage);
        }

        /// <summary>
        /// This command does not touch the project. It only broadcasts a ResultsClearedMessage, and
        /// whoever is registered for that message does the clearing.
        /// </summary>
        [RelayCommand(CanExecute = nameof(IsIdleState))]
        private void ClearResults()
        {
            WeakReferenceMessenger.Default.Send(new ResultsClearedMessage());
        }

        /// <summary>
        /// This always returns false, so any command that uses it as its CanExecute can never run
        /// and its button stays disabled.
        /// </summary>
        public bool NoExecute()
        {
            return false;
        }

        /// <summary>
        /// Undo and Redo are registered in CreateCommands with empty bodies and gated by NoExecute.
        /// </summary>
        [RelayCommand(CanExecute = nameof(NoExecute))]
        private void Undo() { }

        [RelayCommand(CanExecute = nameof(NoExecute))]
        private void Redo() { }

        /// <summary>
        /// Runs only when the active view's Project is a Project with a DescriptionSettings
        /// summary; otherwise nothing happens and no operation is started.
        /// </summary>
        [RelayCommand(CanExecute = nameof(IsIdleState))]
        private void ProjectSummary()
        {
            if ((this.avr?.ActiveDocumentView?.Project as Project)?.summary is DeepSoilFile.DescriptionSettings summary)
            {
                // SetOperation is called before the dialog opens. The Closing handler below is the
                // only place in this method that returns the manager to idle, so without it every
                // IsIdleState command would stay disabled after the dialog closes.
                this.avr?.OperationManager?.SetOperation(new Operation("Edit project summary"));
                var projectSummaryVm = new ProjectSummaryDialogVM(summary);
                // A new handler is attached to a new dialog view model each time the command runs,
                // so handlers do not build up across runs.
                projectSummaryVm.Closing += (object o, EventArgs e) =>
                {
                    this.avr?.OperationManager?.SetIdleState();
                };
                this.dialogLauncher.ShowDialog(projectSummaryVm, true, false);
            }
        }

        [RelayCommand(CanExecute = nameof(IsIdleState))]
        private void ReportGenerator()
        {
            WeakReferenceMessenger.Default.Send(new ReportGeneratorMessage());
        }

        /// <summary>
        /// The generated command for this method takes a parameter because the method has one.
        /// </summary>
        [RelayCommand(CanExecute = nameof(IsIdleState))]
        private void ProjectSettings(object? dataObjectForUndo)
        {
            if (!(this.avr?.ActiveDocumentView?.Project as Project is Project p))
            {
                return;
            }

            // This brackets the settings dialog between SetOperation and SetIdleState the same way
            // ProjectSummary brackets its dialog. The settings and units are handed straight to
            // the dialog view model.
            this.avr?.OperationManager?.SetOperation(new Operation("Edit analysis setup"));
            var projectSettingsVm = new ProjectSettingsDialogVM(p.projectSettings, p.units);
            projectSettingsVm.Closing += (object? o, EventArgs e) =>
            {
                this.avr?.OperationManager?.SetIdleState();
            };
            this.dialogLauncher.ShowDialog(projectSettingsVm, true, false);
        }
        
        /// <summary>
        /// A three-page wizard picks the import source, then a project, then test holes. After it
        /// finishes, the checked holes are converted into profiles, sorted by name and broadcast.
        /// Cancelling at any prompt leaves the project unchanged.
        /// </summary>
        [RelayCommand(CanExecute = nameof(IsIdleState))]
        private void ImportRSLog()
        {
            if (!(this.avr?.ActiveDocumentView?.Project as Project is Project p))
            {
                return;
            }

            var importMethodVM = new ImportRSLogImportMethodVM();
            var projectSelectionVM = new ImportRSLogProjectSelectionVM();
            var testHoleSelectionVM = new ImportRSLogTestHoleSelectionVM();

            // The first page chooses the source. If ImportFromRSLogAccount is set, the project
            // list is loaded from the web with the server and login; otherwise it is loaded from
            // the chosen file. The handler returns whatever the loader returns.
            importMethodVM.OnLoadProjects += () =>
            {
                if (importMethodVM.ImportFromRSLogAccount)
                {
                    return projectSelectionVM.UpdateProjectListFromWeb(importMethodVM.CustomServer, importMethodVM.Login);
                }
                else
                {
                    return projectSelectionVM.UpdateProjectListFromFile(importMethodVM.Filename);
                }
            };

            // The test-hole list is filled for the project picked on the second page, from the
            // same source that the first page chose. Both handlers read the other page view models
            // when they fire, not when they are attached.
            projectSelectionVM.OnLoadTestHoles += () =>
            {
                if (importMethodVM.ImportFromRSLogAccount)
                {
                    testHoleSelectionVM.UpdateTestHoleListFromWeb(importMethodVM.CustomServer, importMethodVM.Login, projectSelectionVM.SelectedProject);
                }
                else
                {
                    testHoleSelectionVM.UpdateTestHoleListFromFile(importMethodVM.Filename, projectSelectionVM.SelectedProject);
                }
            };

            // The page order in this collection is the wizard order. The handlers above assume the
            // method page comes before project selection, which comes before test-hole selection.
            var vm = new WizardUCVM("Import RSLog", new ObservableCollection<IWizardPageBase>
                {
                    importMethodVM,
                    projectSelectionVM,
                    testHoleSelectionVM,
                })
            {
                DialogWidth = 900,
                DialogHeight = 700,
            };
            // waitForClose makes this call return only after the wizard closes, so the checks
            // below see the pages' final state.
            dialogLauncher.ShowDialog(vm, waitForClose: true);

            // DidFinish on the last page decides whether anything is imported. If the wizard was
            // closed early, the method ends here with no change.
            if (testHoleSelectionVM.DidFinish)
            {
                // The units are switched only if the user confirms. If they decline, the import
                // goes on under the current units.
                if (projectSelectionVM.SelectedProject is not null
                    && projectSelectionVM.SelectedProject.IsMetric != p.units.isMetric)
                {
                    var answer = dialogLauncher.ShowOkCancelErrorMessageBox("Units",
                        $"The selected project uses different units ({(projectSelectionVM.SelectedProject.IsMetric ? "metric" : "imperial")}) " +
                        $"than the current project. Change to the RSLog project units?");
                    if (answer)
                    {
                        p.units.isMetric = projectSelectionVM.SelectedProject.IsMetric;
                    }                    
                }

                // The capacity is the full list size, while the number actually added is only the
                // checked holes whose conversion succeeds.
                var profilesToAdd = new List<DeepSoilFile.Profile>(testHoleSelectionVM.TestHoleList.Count);
                // This counts checked holes before any conversion. With 3 checked holes, automatic
                // generation on and multipleProfiles off, both prompts below appear in turn, and
                // cancelling either one returns without importing.
                int numSelectedHoles = testHoleSelectionVM.TestHoleList.Where(x => x.IsChecked).Count();

                // With automatic profile generation on, the loop below stops after the first
                // checked hole that converts, so only that profile is imported and used as the
                // mean profile.
                if (numSelectedHoles > 1 && p.projectSettings.automaticProfileGeneration)
                {
                    if (!dialogLauncher.ShowOkCancelErrorMessageBox("Warning: Multiple profiles selected",
                        "Only the first profile selected will be used as the mean profile. Continue?"))
                        return;
                }

                // This prompt only asks for consent. Nothing in this method changes the
                // multipleProfiles setting; the profiles are just broadcast below.
                if (numSelectedHoles > 1 && !p.projectSettings.multipleProfiles)
                {
                    if (!dialogLauncher.ShowOkCancelErrorMessageBox("Warning: Multiple profiles",
                        "Multiple profiles will be turned on because you've imported more than one test hole. Continue?"))
                        return;
                }

                bool stopAtFirstTestHole = false;

                // This static flag on DeepSoilRSLog is reset before each import so that values
                // from a previous run do not carry over into this batch of conversions.
                DeepSoilRSLog.autoProfileWarning = false;

                // Unchecked holes, and holes whose conversion returns false, are skipped. The
                // conversion gets the dialog launcher so it can show its own messages.
                foreach (TestHoleChecklistItemVM th in testHoleSelectionVM.TestHoleList)
                {
                    if (th.IsChecked
                        && DeepSoilRSLog.ConvertRSLogBoreholeToProfile(th.TestHole,
                                p.DefaultDataFactory,
                                p.settings,
                                out var prof,
                                dialogLauncher))
                    {
                        profilesToAdd.Add(prof);
                        // break leaves the loop after the first success, and stopAtFirstTestHole
                        // records why, for the mean-profile message sent below.
                        if (p.projectSettings.automaticProfileGeneration)
                        {
                            stopAtFirstTestHole = true;
                            break;
                        }
                    }
                }

                // If no hole converted, nothing is broadcast and no message is shown.
                if (profilesToAdd.Any())
                {
                    // The profiles are sorted by name before they are broadcast. When
                    // stopAtFirstTestHole is set there is exactly one profile, so profilesToAdd[0]
                    // below is that profile whatever the sort order.
                    profilesToAdd = profilesToAdd.OrderBy(p => p.Name).ToList();

                    string infoMessage = $"Successfully imported {profilesToAdd.Count} boreholes from RSLog";

                    if (!p.projectSettings.automaticProfileGeneration)
                    {
                        infoMessage += "\n\nImported RSlog layers may need to be subdivided into smaller sub-layers in RSSeismic " +
                            "to meet the required maximum frequency in an analysis. ";
                    }

                    // The new profiles reach the project only through this message, with this
                    // object as sender. The mean-profile message after it depends on this one
                    // being sent first.
                    WeakReferenceMessenger.Default.Send(new ProfilesChangedMessage(profilesToAdd, this));

                    if (stopAtFirstTestHole)
                    {
                        WeakReferenceMessenger.Default.Send(new MeanProfileChangedMessage(profilesToAdd[0], this));
                    }

                    dialogLauncher.ShowErrorMessageBox("Import Success", infoMessage);
                }
            }
        }

        /// <summary>
        /// The dialog opens on the first motion marked isSelected, or on the first motion if none
        /// is marked. For example, with motions A, B and C where only B and C are selected, it
        /// opens on B. With an empty list, motionToUse is null. The method returns the chosen
        /// motion on confirm and null on cancel.
        /// </summary>
        public IMotion? LaunchMotionChooser(IProvideUnits units, IMotionProvider motionProvider)
        {
            var motionToUse = motionProvider.motionList.FirstOrDefault();
            var selectedMotionRecord = from x in motionProvider.motionList
                                       where x.isSelected
                                       select x;
            // Count() >= 1 followed by First() picks the same motion that FirstOrDefault on the
            // filtered query would pick when a match exists.
            if (selectedMotionRecord.Count() >= 1)
            {
                motionToUse = selectedMotionRecord.First();
            }

            // This local launcher hides the field of the same name and is taken from the messenger
            // instead.
            var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
            SelectMotionsUCVM vm = new SelectMotionsUCVM(motionProvider.motionList, motionToUse);
            dialogLauncher.ShowDialog(vm, waitForClose: true);
            // DialogResult is read only after the dialog closes, because waitForClose blocks until
            // then.
            return vm.DialogResult ? vm.SelectedMotion : null;
        }

        /// <summary>
        /// This follows the same selection rule as LaunchMotionChooser, applied to the provider's
        /// motion pairs. IsSelected == true also treats a null flag, if the property is nullable,
        /// as not selected.
        /// </summary>
        public HorizontalMotionPairVM? LaunchMotionPairChooser(IProvideUnits units, IMotionProvider motionProvider)
        {
            var motionToUse = motionProvider.MotionPairs.FirstOrDefault();
            var selectedMotionRecord = from x in motionProvider.MotionPairs
                                       where x.IsSelected == true
                                       select x;
            if (selectedMotionRecord.Count() >= 1)
            {
                motionToUse = selectedMotionRecord.First();
            }

            var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
            // The pairs are passed to the view model as a new list built with ToList().
            SelectMotionPairsUCVM vm = new SelectMotionPairsUCVM(motionProvider.MotionPairs.ToList(), motionToUse);
            dialogLauncher.ShowDialog(vm, waitForClose: true);
            return vm.DialogResult ? vm.SelectedMotion : null;
        }

        /// <summary>
        /// UpdateMotionTriplets is called first, so the default pick and the dialog both work on a
        /// freshly rebuilt triplet list.
        /// </summary>
        public MotionTripletVM? LaunchMotionTripletChooser(IProvideUnits units, IMotionProvider motionProvider)
        {
            motionProvider.UpdateMotionTriplets();
            var motionToUse = motionProvider.MotionTriplets.FirstOrDefault();
            var selectedMotionRecord = from x in motionProvider.MotionTriplets
                                       where x.IsSelected == true
                                       select x;
            if (selectedMotionRecord.Count() >= 1)
            {
                motionToUse = selectedMotionRecord.First();
            }

            var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
            SelectMotionTripletsUCVM vm = new SelectMotionTripletsUCVM(motionProvider.MotionTriplets.ToList(), motionToUse);
            dialogLauncher.ShowDialog(vm, waitForClose: true);
            return vm.DialogResult ? vm.SelectedMotion : null;
        }

        /// <summary>
        /// An active view that is an IDeepsoilModule takes priority and supplies its own units and
        /// motions. Otherwise the project's units and motion provider are used. Both out values are
        /// null whenever the method returns false.
        /// </summary>
        public bool GetUnitsAndMotions(out IProvideUnits? units, out IMotionProvider? motions)
        {
            // On the module path, true is returned even if the module's units or motionProvider is
            // null. That is why every caller below also checks both values for null.
            if (this.avr?.ActiveDocumentView is IDeepsoilModule idm)
            {
                units = idm.units;
                motions = idm.motionProvider;
                return true;
            }

            // Any exception raised while reading the project is swallowed, and the method then
            // reports false with null outputs.
            try
            {
                if ((this.avr?.ActiveDocumentView?.Project as Project) is Project p)
                {
                    units = p.units;
                    motions = p.motionProvider;
                    return true;
                }
            }
            catch { }

            units = null;
            motions = null;
            return false;
        }

        /// <summary>
        /// This tool and the others below have no CanExecute, so unlike the IsIdleState commands
        /// they stay enabled during an operation. Each one gets units and motions, lets the user
        /// pick a motion, then opens its tool dialog.
        /// </summary>
        [RelayCommand]
        private void EstimateKappa()
        {
            if (!this.GetUnitsAndMotions(out var units, out var motions))
            {
                return;
            }

            // This second guard covers the module path of GetUnitsAndMotions, which can return
            // true with null members.
            if (units is null || motions is null)
                return; 

            // The is MotionVM pattern skips both a cancelled chooser, which returns null, and any
            // chosen IMotion that is not a MotionVM.
            if (this.LaunchMotionChooser(units, motions) is MotionVM selectedMotion)
            {
                var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
                EstimateKappaUCVM vm = new EstimateKappaUCVM(selectedMotion, units);
                dialogLauncher.ShowDialog(vm, waitForClose: true);
            }
        }

        /// <summary>
        /// This follows the same flow as EstimateKappa. The extra arguments 1 and false are passed
        /// to the baseline correction view model as given.
        /// </summary>
        [RelayCommand]
        private void BaselineCorrection()
        {
            if (!GetUnitsAndMotions(out var units, out var motions))
            {
                return;
            }

            if (units is null || motions is null)
                return;

            if (LaunchMotionChooser(units, motions) is MotionVM selectedMotion)
            {
                var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
                BaselineCorrectionUCVM vm = new BaselineCorrectionUCVM(selectedMotion, units, 1, false);
                dialogLauncher.ShowDialog(vm, waitForClose: true);
            }
        }

        [RelayCommand]
        private void TimestepReduction()
        {
            if (!GetUnitsAndMotions(out var units, out var motions))
            {
                return;
            }

            if (units is null || motions is null)
                return;

            if (LaunchMotionChooser(units, motions) is MotionVM selectedMotion)
            {
                var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
                TimestepReductionUCVM vm = new TimestepReductionUCVM(selectedMotion, units);
                dialogLauncher.ShowDialog(vm, waitForClose: true);
            }
        }

        [RelayCommand]
        private void SingleMotionView()
        {
            if (!GetUnitsAndMotions(out var units, out var motions))
            {
                return;
            }

            if (units is null || motions is null)
                return;

            if (LaunchMotionChooser(units, motions) is MotionVM selectedMotion)
            {
                var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
                SingleMotionViewUCVM vm = new SingleMotionViewUCVM(selectedMotion, units);
                dialogLauncher.ShowDialog(vm, waitForClose: true);
            }
        }

        [RelayCommand]
        private void MotionPairView()
        {
            if (!GetUnitsAndMotions(out var units, out var motions))
            {
                return;
            }

            if (units is null || motions is null)
                return;

            // The is var pattern matches every value, including null, so this outer test always
            // passes. The null check inside is what actually skips a cancelled chooser.
            if (LaunchMotionPairChooser(units, motions) is var selectedMotionPair)
            {
                if (selectedMotionPair is not null)
                {
                    var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
                    MotionPairViewUCVM vm = new MotionPairViewUCVM(selectedMotionPair, units);
                    dialogLauncher.ShowDialog(vm, waitForClose: true);
                }
            }
        }

        [RelayCommand]
        private void MotionTripletView()
        {
            if (!GetUnitsAndMotions(out var units, out var motions))
            {
                return;
            }

            if (units is null || motions is null)
                return;

            // As in MotionPairView, the is var test always passes, and the inner null check
            // decides whether the triplet view opens.
            if (LaunchMotionTripletChooser(units, motions) is var selectedMotionTriplet)
            {
                if (selectedMotionTriplet is not null)
                {
                    var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
                    MotionTripletViewUCVM vm = new MotionTripletViewUCVM(selectedMotionTriplet, units);
                    dialogLauncher.ShowDialog(vm, waitForClose: true);
                }
            }
        }

        /// <summary>
        /// A four-page wizard matches ground motions to target spectra. The first three pages push
        /// their choices into resultsVM through callbacks. Setting the scaling approach triggers
        /// the computation, and resultsVM is cleaned up once the wizard has closed.
        /// </summary>
        [RelayCommand]
        private void GroundMotionScaling()
        {
            if (!GetUnitsAndMotions(out var units, out var motions))
            {
                return;
            }

            if (units is null || motions is null)
                return;

            // The preferences are fetched from the messenger and given only to the input-selection
            // page.
            DeepSoilPreferences preferences = WeakReferenceMessenger.Default.Send<PreferencesRequestMessage<DeepSoilPreferences>>().Response;
            MotionScalingInputSelectionVM intputSelectionVM = new(preferences, units);
            MotionScalingTargetSpectraVM targetSelectionVM = new(units);
            MotionScalingParametersSelectionVM parmetersSelectionVM = new();
            MotionScalingResultsVM resultsVM = new(motions, units);

            // The input pairs are copied into a new list. The output folder is read from the input
            // page at the moment the callback fires, so it is current as of that update.
            intputSelectionVM.UpdateInputMotionPairs = (IList<HorizontalMotionPair> inputMotionPairs) =>
            {
                resultsVM.InputMotionPairs = inputMotionPairs.ToList();
                resultsVM.OutputFolderPath = intputSelectionVM.OutputFolderPath;
            };

            intputSelectionVM.UpdateSelectionParmeters = (RecordSelectionOptions options) =>
            {
                resultsVM.SelectionOptions = options;
            };

            // isSelected is set on the clone, not on the motion passed in. If Clone does not
            // return a MotionVM, the results page keeps its previous target.
            targetSelectionVM.UpdateTargetSpectraMotion = (MotionVM targetSpectra) =>
            {
                if (targetSpectra.Clone() is MotionVM clone)
                {
                    clone.isSelected = true;
                    resultsVM.TargetSpectraMotion = clone;
                }
            };

            // This is the only callback that triggers a computation. Input pairs, selection
            // options and the target must already have been delivered by the other callbacks; the
            // wizard order of target, input, then parameters supplies them first.
            parmetersSelectionVM.UpdateScalingApproach = (IScalingApproach scalingApproach) =>
            {
                resultsVM.ScalingApproach = scalingApproach;
                resultsVM.ValidateAndCompute();
            };

            // The page order here differs from the callback setup: the target page comes first and
            // the input page second.
            var vm = new WizardUCVM("Match ground motions to target spectra", new ObservableCollection<IWizardPageBase>
                {
                    targetSelectionVM,
                    intputSelectionVM,
                    parmetersSelectionVM,
                    resultsVM,
                })
            {
                DialogWidth = 900,
                DialogHeight = 700,
            };
            // This call blocks until the wizard closes, so Cleanup runs only after the user is
            // done with the results page.
            dialogLauncher.ShowDialog(vm, waitForClose: true);
            resultsVM.Cleanup();
        }

        /// <summary>
        /// This clears the generated flag on the realized-profiles page and broadcasts it, which is
        /// now false. Because of that flag, CanResetProfiles turns false and CanGenerateProfiles
        /// turns true.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanResetProfiles))]
        private void ResetGeneratedProfiles()
        {
            if (this.avr?.ActiveDocumentView?.ContentViewModel is RealizedProfilesViewVM profilesPage)
            {
                profilesPage.HasBeenGenerated = false;
                WeakReferenceMessenger.Default.Send<AutomaticProfileGeneratorMessage>(new AutomaticProfileGeneratorMessage(profilesPage.HasBeenGenerated));
            }
        }

        /// <summary>
        /// The work is delegated to the realized-profiles page. CanGenerateProfiles allows it only
        /// while that page reports HasBeenGenerated as false.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanGenerateProfiles))]
        private void GenerateProfiles()
        {
            if (this.avr?.ActiveDocumentView?.ContentViewModel is RealizedProfilesViewVM profilesPage)
            {
                profilesPage.GenerateProfiles();
            }
        }

        /// <summary>
        /// The export view model gets the project's profile list and the engine's motion list.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanExportResults))]
        private void ExportResultsToExcel()
        {
            if (this.avr?.ActiveDocumentView?.Project as Project is Project p)
            {
                var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
                ExportResultsToExcelUCVM exportUcVm = new ExportResultsToExcelUCVM(p.profileList, p.DeepSoilEngine.motionList);
                dialogLauncher.ShowDialog(exportUcVm, waitForClose: true);
            }
        }

        [RelayCommand(CanExecute = nameof(CanExportResults))]
        private void ExportToMAT79LSDYNA()
        {
            if (this.avr?.ActiveDocumentView?.Project as Project is Project p)
            {
                var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
                // This export and ExportToIsoilLSDYNA build the same view model from the active
                // profile's layers, bedrock layer, motions and units, and differ only in the
                // export type they pass.
                LSDYNAExportUCVM ucVm = new LSDYNAExportUCVM(p.activeProfile.soilLayers, p.motionProvider, p.units, p.activeProfile.bedrockLayer, eDYNAExportType.MAT79);
                dialogLauncher.ShowDialog(ucVm, waitForClose: true);
            }
        }

        [RelayCommand(CanExecute = nameof(CanExportIsoilLSDYNA))]
        private void ExportToIsoilLSDYNA()
        {
            if (this.avr?.ActiveDocumentView?.Project as Project is Project p)
            {
                var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
                LSDYNAExportUCVM ucVm = new LSDYNAExportUCVM(p.activeProfile.soilLayers, p.motionProvider, p.units, p.activeProfile.bedrockLayer, eDYNAExportType.ISoil);
                dialogLauncher.ShowDialog(ucVm, waitForClose: true);
            }
        }

        /// <summary>
        /// CanExportMeanSpectrum has already checked that the active profile has an output layer
        /// and that the engine has at least one motion before this dialog opens.
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanExportMeanSpectrum))]
        private void ExportMeanSpectrum()
        {
            if (this.avr?.ActiveDocumentView?.Project as Project is Project p)
            {
                var dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;
                S2iMeanSpectrumExportUCVM ucVm = new S2iMeanSpectrumExportUCVM(p.activeProfile, p.DeepSoilEngine.motionList, p.units, p.projectSettings, p.DeepSoilEngine, p.ProfileResultDirectoryProvider);
                dialogLauncher.ShowDialog(ucVm, waitForClose: true);
            }
        }
        #endregion

        #region Can* methods
        /// <summary>
        /// This returns true only while the active content is the realized-profiles page and its
        /// profiles have been generated. CanGenerateProfiles is its exact opposite on that page,
        /// and on any other page both return false. The generated commands ask these methods again
        /// only when their CanExecuteChanged is raised.
        /// </summary>
        public bool CanResetProfiles()
        {
            return this.avr?.ActiveDocumentView?.ContentViewModel is RealizedProfilesViewVM profilesPage
                 && profilesPage.HasBeenGenerated;
        }

        public bool CanGenerateProfiles()
        {
            return this.avr?.ActiveDocumentView?.ContentViewModel is RealizedProfilesViewVM profilesPage
                 && !profilesPage.HasBeenGenerated;
        }

        /// <summary>
        /// Exports need three things together: the results view must be active, no operation may be
        /// in progress, and that view must report results as available.
        /// </summary>
        public bool CanExportResults()
        {
            return this.avr?.ActiveDocumentView?.ContentViewModel is ResultsViewVM rvm
                 && this.IsIdleState() 
                 && rvm.ResultsAvailable;
        }

        /// <summary>
        /// Besides the general export check, the project's default soil model must equal the zero
        /// value of eSoilModel, which is what default(...) gives for an enum.
        /// </summary>
        public bool CanExportIsoilLSDYNA()
        {
            return this.avr?.ActiveDocumentView?.Project is Project p
                 && this.CanExportResults()
                 && p.settings.defaultSoilModel == default(DeepSoilFile.eSoilModel);
        }

        /// <summary>
        /// Both added checks read the active profile and the engine's motion list, so the command
        /// is disabled while no layer is flagged for result output or the engine holds no motions.
        /// </summary>
        public bool CanExportMeanSpectrum()
        {
            return this.avr?.ActiveDocumentView?.Project is Project p
                 && this.CanExportResults()
                 && p.activeProfile.soilLayers.Any(x => x.wantResultOutput)
                 && p.DeepSoilEngine.motionList.Any();
        }
        #endregion
    }
}
