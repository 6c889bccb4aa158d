/*
 * Wraps a pair of horizontal motions for display, passing names, folder, colors and selection
 * through to the two underlying motions. Selecting the pair sets the selected flag on both
 * motions. The context menu built at construction does one of two things. Some entries broadcast
 * select or deselect messages for all pairs or for this pair's folder. Others open a processing
 * dialog: the baseline, timestep and kappa dialogs first ask the user which of the two motions to
 * work on, while the pair view dialog gets the whole pair.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilProject.Helpers;
using LORRAVIA.CommonCode;
using System.Collections.Generic;

namespace DeepSoilProject.ViewModels
{
    public partial class HorizontalMotionPairVM : ObservableObject
    {
        public HorizontalMotionPairVM(HorizontalMotionPair pair)
        {
            // Every property reads through pair, so the getters throw if it is null.
            this.pair = pair;

            AddMenuCommands();
        }

        // The pair of motions
        public HorizontalMotionPair pair { get; set; }

        public MotionVM MotionH1
        {
            // A direct cast, so it throws InvalidCastException when h1 is an IMotion that is not a
            // MotionVM; MotionH2 has the same rule for h2.
            get { return (MotionVM)pair.h1; }
        }

        public MotionVM MotionH2
        {
            get { return (MotionVM)pair.h2; }
        }

        public string Name
        {
            get
            {
                // The pair's id, not the name of either motion.
                return pair.id;
            }
        }

        public string MotionH1Name
        {
            get
            {
                return pair.h1.Name;
            }
        }

        public string MotionH2Name
        {
            get
            {
                return pair.h2.Name;
            }
        }

        public string Folder
        {
            get
            {
                // Taken from h1 only; h2's folder is never read.
                return pair.h1.Folder;
            }
        }

        public System.Drawing.Color MotionH1Color
        {
            set
            {
                // Writes through to the motion and raises a change notification only when the
                // color actually differs.
                if (pair.h1.Color == value)
                    return;
                pair.h1.Color = value;
                OnPropertyChanged(nameof(MotionH1Color));
            }
            get
            {
                return pair.h1.Color;
            }
        }

        public System.Drawing.Color MotionH2Color
        {
            set
            {
                if (pair.h2.Color == value)
                    return;
                pair.h2.Color = value;
                OnPropertyChanged(nameof(MotionH2Color));
            }
            get
            {
                return pair.h2.Color;
            }
        }

        /// <summary>
        /// These result holders start empty rather than null, so readers can enumerate them before
        /// any results are assigned.
        /// </summary>
        public Dictionary<SpectralPlotOptions, IList<(double, double)>> GeoMeanMap { get; set; } = new Dictionary<SpectralPlotOptions, IList<(double, double)>>();

        public IList<(double, double)> EAS { get; set; } = new List<(double, double)>();

        public RotDResult RotDResult { get; set; } = new RotDResult();

        [ObservableProperty()]
        private bool isSelected = false;

        /// <summary>
        /// Generated hook for IsSelected that pushes the new value to both motions. isSelected is
        /// the same motion flag HamburgerMenuVM scans when deciding whether damping is enabled.
        /// </summary>
        partial void OnIsSelectedChanged(bool oldValue, bool newValue)
        {
            if (oldValue != newValue)
            {
                pair.h1.isSelected = newValue;
                pair.h2.isSelected = newValue;
            }
        }

        #region Menu functions
        public IList<ICommandAction> MenuCommands { get; private set; }
        private void AddMenuCommands()
        {
            // The first four entries open dialogs; the entries after the separators broadcast
            // selection messages.
            MenuCommands = new List<ICommandAction>
            {
                new MenuCommandAction("Baseline correction", OpenBaselineCorrection, "BaselineCorrection"),
                new MenuCommandAction("Timestep reduction", OpenTimestepReduction, "TimestepReduction"),
                new MenuCommandAction("Estimate Kappa", OpenEstimateKappa, "EstimateKappa"),
                new MenuCommandAction("Motion pair view", OpenSingleMotionView, "SingleMotionView"),
                new MenuSeparatorAction(),
            };
            MenuCommands.Add(new MenuSeparatorAction());
            MenuCommands.Add(new MenuCommandAction("Select all motion pairs", SelectAllMotions, "SelectAll"));
            MenuCommands.Add(new MenuCommandAction("Select all motion pairs in this folder", SelectAllFolderMotions, "SelectAll"));
            MenuCommands.Add(new MenuSeparatorAction());
            MenuCommands.Add(new MenuCommandAction("Deselect all motion pairs", DeselectAllMotions, "SelectNone"));
            MenuCommands.Add(new MenuCommandAction("Deselect all motions pairs in this folder", DeselectAllFolderMotions, "SelectNone"));
        }

        private void SelectAllMotions()
        {
            WeakReferenceMessenger.Default.Send(new ToggleSelectAllMotions(true));
        }

        private void DeselectAllMotions()
        {
            WeakReferenceMessenger.Default.Send(new ToggleSelectAllMotions(false));
        }

        private void SelectAllFolderMotions()
        {
            // Sends the flag together with h1's FileName for recipients to match against.
            WeakReferenceMessenger.Default.Send(new ToggleSelectAllFolderMotions(true, pair.h1.FileName));
        }

        private void DeselectAllFolderMotions()
        {
            WeakReferenceMessenger.Default.Send(new ToggleSelectAllFolderMotions(false, pair.h1.FileName));
        }

        private IMotion GetSelectedMotion(IDialogLauncher dialogLauncher)
        {
            // Offers only this pair's two motions. It returns the chosen motion when DialogResult
            // is true and null otherwise, so cancelling ends the calling action.
            SelectMotionsUCVM selectMotionVM = new SelectMotionsUCVM(new List<IMotion>() { pair.h1, pair.h2 }, pair.h1);
            dialogLauncher.ShowDialog(selectMotionVM, true);

            if (selectMotionVM.DialogResult)
                return selectMotionVM.SelectedMotion;

            return null;
        }
        
        private void OpenSingleMotionView()
        {
            IDialogLauncher  dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;

            // Needs no choice of motion: the dialog gets this whole pair view model and h1's unit
            // provider.
            MotionPairViewUCVM dialog = new MotionPairViewUCVM(this, pair.h1.unitProvider);

            dialogLauncher.ShowDialog(dialog, true);
        }

        private void OpenEstimateKappa()
        {
            IDialogLauncher dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;

            // The pattern match fails both for null (a cancelled choice) and for a motion that is
            // not a MotionVM, and the dialog is skipped in either case.
            if (!(GetSelectedMotion(dialogLauncher) is MotionVM _MotionVM))
                return;

            // Units come from the chosen motion, which may be h2, not always from h1.
            EstimateKappaUCVM dialog = new EstimateKappaUCVM(_MotionVM, _MotionVM.unitProvider);

            dialogLauncher.ShowDialog(dialog, true);
        }

        private void OpenBaselineCorrection()
        {
            IDialogLauncher dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;

            if (!(GetSelectedMotion(dialogLauncher) is MotionVM _MotionVM))
                return;
           
            // Opened on the chosen motion with that motion's own unit provider.
            BaselineCorrectionUCVM dialog = new BaselineCorrectionUCVM(_MotionVM, _MotionVM.unitProvider, 1, false);

            dialogLauncher.ShowDialog(dialog, true);
        }

        private void OpenTimestepReduction()
        {
            IDialogLauncher dialogLauncher = WeakReferenceMessenger.Default.Send<DialogLauncherRequestMessage>().Response;

            if (!(GetSelectedMotion(dialogLauncher) is MotionVM _MotionVM))
                return;
            
            // Follows the same choose-then-open sequence as the kappa and baseline actions.
            TimestepReductionUCVM dialog = new TimestepReductionUCVM(_MotionVM, _MotionVM.unitProvider);

            dialogLauncher.ShowDialog(dialog, true);
        }
        #endregion
    }

}
