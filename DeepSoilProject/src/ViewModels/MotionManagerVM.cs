/*
 * Builds the motion manager dialog/document by wiring a MotionViewVM content area and the two
 * selector sub-view models to the shared motion, unit and settings providers. In the constructor,
 * the mode selector's callback is hooked up, the ribbon is built from the current configuration,
 * and the current tooltip and chart-properties modes are broadcast so listeners start in step. A
 * later mode change flows from the selector to OnMotionModeUpdated, which refreshes the content
 * view and rebuilds the ribbon. When the dialog closes, the content view is unsubscribed and every
 * selection flag on the provider's motions is cleared.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using LORRAVIA.CommonCode;
using CommunityToolkit.Mvvm.Messaging;
using System;
using DeepSoilFile;
using CommunityToolkit.Mvvm.Input;
using System.Windows.Controls;
using System.Windows;
using EngineeringUnits;
using MathNet.Numerics.Distributions;
using System.Security.Cryptography;

namespace DeepSoilProject.ViewModels
{
    public class MotionManagerVM : DialogViewModelBase, IResizableDialogViewModel, IDocumentViewModel, IPaneViewViewModel, IDeepsoilModule
    {
        public MotionManagerVM(IMotionProvider motionProvider, IProvideUnits unitProvider, IProjectSettings projectSettings, IRibbonProvider ribbonProvider, ChartTooltipOptions chartTooltipOptions, ChartPropertiesApplyOptions chartPropertiesApplyOptions)
        {
            this.motionProvider = motionProvider;
            this.units = unitProvider;
            this.projectSettings = projectSettings;
            // The content view is created with allowAddMotions set to true, so motions can be
            // added from this dialog.
            ContentViewModel = new MotionViewVM(motionProvider, unitProvider, projectSettings, allowAddMotions: true);
            this.ribbonProvider = ribbonProvider;
            MotionManagerUnitSelectorVM = new MotionManagerUnitSelectorVM(unitProvider);
            MotionManagerMotionModeSelectorVM = new MotionManagerMotionModeSelectorVM(projectSettings);
            // The callback is assigned before any user interaction, so every later mode change
            // reaches the content view and the ribbon.
            MotionManagerMotionModeSelectorVM.OnMotionModeUpdated = OnMotionModeUpdated;

            // Only a ribbon provider that implements IMotionManagerRibbonProvider is rebuilt. Any
            // other ribbon is left unchanged.
            if (ribbonProvider is IMotionManagerRibbonProvider manager)
            {
                manager.Rebuild(MotionManagerMotionModeSelectorVM.InputMotionConfiguration);
            }
            this.chartTooltipOptions = chartTooltipOptions;
            this.chartPropertiesApplyOptions = chartPropertiesApplyOptions;

            // The current modes are sent as soon as the dialog is built, so tooltip and
            // chart-property listeners match the options object.
            WeakReferenceMessenger.Default.Send<ChartTooltipModeChangedMessage>(
                new ChartTooltipModeChangedMessage(chartTooltipOptions.SelectedTooltipMode)
            );

            WeakReferenceMessenger.Default.Send<ChartPropertiesModeChangedMessage>(
                new ChartPropertiesModeChangedMessage(chartPropertiesApplyOptions.SelectedPropertiesMode)
            );

            // Hooking Closing ties cleanup to the dialog's lifetime, so the content view's
            // subscriptions are released when the dialog closes.
            Closing += Unsubscribe;
        }

        /// <summary>
        /// Gets the motion provider
        /// </summary>
        public IMotionProvider motionProvider { get; }

        /// <summary>
        /// Gets the units provider
        /// </summary>
        public IProvideUnits units { get; }

        public IProjectSettings projectSettings { get; }

        /// <summary>
        /// Gets the viewmodel for the content area
        /// </summary>
        public MotionViewVM ContentViewModel { get; }

        public IRibbonProvider ribbonProvider{ get; }

        public override string DefaultTitle => "Motion manager";

        /// <summary>
        /// The dialog can be resized and opens at a fixed 800 by 600 size.
        /// </summary>
        public bool isResizable => true;

        public double DialogWidth => 800;

        public double DialogHeight => 600;

        public IProject Project { get; }

        public Action<IDocumentViewModel> CloseAction { get; set; }

        public bool IsActive { get; set; }

        /// <summary>
        /// The explicit interface member returns the strongly typed content view as an object for
        /// the pane host.
        /// </summary>
        object IPaneViewViewModel.ContentViewModel => ContentViewModel;

        //Sub view model for unit selector
        public MotionManagerUnitSelectorVM MotionManagerUnitSelectorVM { get; set; }
        //Sub view model for Motion selector
        public MotionManagerMotionModeSelectorVM MotionManagerMotionModeSelectorVM { get; set; }

        public ChartTooltipOptions chartTooltipOptions{ get; }
        public ChartPropertiesApplyOptions chartPropertiesApplyOptions{ get; }

        #region Private Methods
        
        /// <summary>
        /// Handles Closing. The content view is unsubscribed first, and then the shared motion
        /// selections are reset.
        /// </summary>
        private void Unsubscribe(object sender, EventArgs e)
        {
            ContentViewModel.Unsubscribe();
            ClearLibraryMotionSelection();
        }

        /// <summary>
        /// Pairs, triplets and single motions each carry their own flag. All three lists are reset
        /// so that a later view of the same provider starts with nothing selected.
        /// </summary>
        private void ClearLibraryMotionSelection()
        {
            foreach (var mp in motionProvider.MotionPairs)
                mp.IsSelected = false;
            foreach (var mt in motionProvider.MotionTriplets)
                mt.IsSelected = false;
            foreach (var motion in motionProvider.motionList)
                motion.isSelected = false;
        }

        /// <summary>
        /// The content view is updated before the ribbon is rebuilt for the newly chosen
        /// configuration.
        /// </summary>
        private void OnMotionModeUpdated()
        {
            ContentViewModel.OnMotionModeChanged();
            //Rebuild ribbon
            if (ribbonProvider is IMotionManagerRibbonProvider manager)
            {
                manager.Rebuild(MotionManagerMotionModeSelectorVM.InputMotionConfiguration);
            }
        }
        #endregion
    }
}
