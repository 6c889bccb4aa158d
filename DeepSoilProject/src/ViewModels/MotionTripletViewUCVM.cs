/*
 * Dialog view model that shows three motions, two horizontal and one vertical, side by side in
 * time history, spectral and Fourier plots, plus per-motion data tables. The constructor prepares
 * the motions and builds every child view model from one shared list. When the time history plots
 * report that a scale was applied, the scaled motions are taken back from them, their derived data
 * is rebuilt, and every child view is updated or refreshed from that new list.
 */
using LORRAVIA.CommonCode;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// VM for triplet motion view ucs.
    /// </summary>
    public class MotionTripletViewUCVM : DialogViewModelBase, IResizableDialogViewModel
    {
        override public string DefaultTitle => "Motion Triplet View - ";
        public bool isResizable => true;
        public double DialogWidth => 1100;
        public double DialogHeight => 1000;

        /// <summary>
        /// Replaced on each scale; the motionH1, motionH2 and motionV getters always read whichever
        /// list is current.
        /// </summary>
        List<MotionVM> motions;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="motionTriplet">The motion triplet.</param>
        /// <param name="unitProvider">The unit provider.</param>
        public MotionTripletViewUCVM(MotionTripletVM motionTriplet, IProvideUnits unitProvider)
        {
            // The order h1, h2, v in this list fixes the indexes read by motionH1, motionH2 and
            // motionV.
            this.motions = [.. SingleMotionViewUCVM.CloneAndPrepareMotions([(MotionVM)motionTriplet.triplet.h1, (MotionVM)motionTriplet.triplet.h2, (MotionVM)motionTriplet.triplet.v])];
            base.Title = this.DefaultTitle + motionTriplet.Name;

            // This plot is the source of scaled motions, so it must exist before its
            // OnScaleApplied event is subscribed.
            this.TimeHistoryPlots = new(motions, unitProvider);
            // Connect the event handler to the TimeHistoryPlots' OnScaleApplied event.
            this.TimeHistoryPlots.OnScaleApplied += OnScaleApplied;
            this.SpectralPlots = new(motions, unitProvider, true);
            this.FourierPlots = new(motions, unitProvider);
            this.TimeHistoryData1 = new(motionH1, unitProvider);
            this.TimeHistoryData2 = new(motionH2, unitProvider);
            this.TimeHistoryData3 = new(motionV, unitProvider);
            this.SpectralData1 = new(motionH1, unitProvider);
            this.SpectralData2 = new(motionH2, unitProvider);
            this.SpectralData3 = new(motionV, unitProvider);
        }

        private void OnScaleApplied(object? sender, EventArgs e)
        {
            // Each motion's derived data is cleared and then prepared again before any plot or
            // table reads it.
            this.motions = TimeHistoryPlots.CurrentMotions.ToList();
            foreach (var m in motions)
            {
                SingleMotionViewUCVM.ClearDerivedMotionData(m);
                SingleMotionViewUCVM.PrepareMotionData(m);
            }
            // Plots are updated first, then the data tables are refreshed from the same motions.
            this.SpectralPlots.UpdateMotions(motions);
            this.FourierPlots.UpdateMotions(motions);
            
            this.TimeHistoryData1.Refresh(motionH1);
            this.TimeHistoryData2.Refresh(motionH2);
            this.TimeHistoryData3.Refresh(motionV);
            this.SpectralData1.Refresh(motionH1);
            this.SpectralData2.Refresh(motionH2);
            this.SpectralData3.Refresh(motionV);

        }

        public TimeHistoryPlotsVM TimeHistoryPlots { get; set; }
        public SpectralPlotsVM SpectralPlots { get; set; }
        public FourierPlotsVM FourierPlots { get; set; }

        public TimeHistoryDataVM TimeHistoryData1 { get; set; }
        public TimeHistoryDataVM TimeHistoryData2 { get; set; }
        public TimeHistoryDataVM TimeHistoryData3 { get; set; }
        public SpectralDataVM SpectralData1 { get; set; }
        public SpectralDataVM SpectralData2 { get; set; }
        public SpectralDataVM SpectralData3 { get; set; }

        /// <summary>
        /// These indexes assume the list holds at least three motions; a shorter list makes the
        /// getters throw.
        /// </summary>
        private MotionVM motionH1 => motions[0];
        private MotionVM motionH2 => motions[1];
        private MotionVM motionV => motions[2];

        public string MotionH1Name => motionH1.Name;
        public string MotionH2Name => motionH2.Name;
        public string MotionVName => motionV.Name;

    }
}
