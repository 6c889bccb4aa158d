using DeepSoilProject.Calculators;
using DeepSoilProject.Helpers;
using LORRAVIA.CommonCode;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// VM for single motion pair view user control.
    /// </summary>
    public class MotionPairViewUCVM : DialogViewModelBase, IResizableDialogViewModel
    {
        override public string DefaultTitle => "Motion Pair View - ";
        public bool isResizable => true;
        public double DialogWidth => 1100;
        public double DialogHeight => 1000;

        HorizontalMotionPairVM _pair;
        List<MotionVM> motions;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="motionPair">The motion pair.</param>
        /// <param name="unitProvider">The unit provider.</param>
        public MotionPairViewUCVM(HorizontalMotionPairVM motionPair, IProvideUnits unitProvider)
        {
            _pair = motionPair;
            // Works on clones, so rescaling in this dialog does not alter the motions of the
            // original pair.
            this.motions = [.. SingleMotionViewUCVM.CloneAndPrepareMotions([(MotionVM)motionPair.pair.h1, (MotionVM)motionPair.pair.h2])];

            // Compute geometric mean spectra and EAS for the cloned pair
            PrepareMotionPairData();

            // The title is the fixed prefix followed by the pair name.
            base.Title = this.DefaultTitle + motionPair.Name;

            // TimeHistoryPlots owns the motion list after scaling, and OnScaleApplied reads it
            // back from CurrentMotions.
            this.TimeHistoryPlots = new(motions, unitProvider);
            // Connect the event handler to the TimeHistoryPlots' OnScaleApplied event.
            this.TimeHistoryPlots.OnScaleApplied += OnScaleApplied;
            this.SpectralPlots = new(_pair, unitProvider);
            this.FourierPlots = new(motions, unitProvider);
            this.TimeHistoryData1 = new(motionH1, unitProvider);
            this.SpectralData1 = new(motionH1, unitProvider);
            this.SpectralData2 = new(motionH2, unitProvider);
            this.TimeHistoryData2 = new(motionH2, unitProvider);
            this.DirectionIndependentData = new(_pair, unitProvider);
        }

        /// <summary>
        /// Guards GeoMeanMap against the parallel tasks in PrepareMotionPairData.
        /// </summary>
        private readonly object _geoMeanMapLock = new();

        private void OnScaleApplied(object? sender, EventArgs e)
        {
            // Each motion is cleared and then recomputed, in that order, before any geometric-mean
            // or plot update reads derived data.
            this.motions = TimeHistoryPlots.CurrentMotions.ToList();
            foreach (var m in motions)
            {
                SingleMotionViewUCVM.ClearDerivedMotionData(m);
                SingleMotionViewUCVM.PrepareMotionData(m);
            }

            // Compute geometric mean spectra and EAS for the cloned pair
            PrepareMotionPairData();

            this.SpectralPlots.UpdateMotions(motions);
            this.SpectralPlots.UpdateMotionPairData(_pair);
            this.FourierPlots.UpdateMotions(motions);
            
            this.TimeHistoryData1.Refresh(motionH1);
            this.SpectralData1.Refresh(motionH1);
            this.TimeHistoryData2.Refresh(motionH2);
            this.SpectralData2.Refresh(motionH2);
            this.DirectionIndependentData.Refresh(_pair);
        }

        void PrepareMotionPairData()
        {
            // On a machine with 2 or fewer cores this value is zero or negative.
            int maxDegreeOfParallelism = System.Environment.ProcessorCount - 2;
            // The geometric means, EAS and RotD are always computed from this dialog's motions, so
            // the ones left on the pair by an earlier scale or an earlier dialog are dropped first.
            lock (_geoMeanMapLock)
            {
                _pair.GeoMeanMap.Clear();
            }
            _pair.EAS = [];
            _pair.RotDResult = new RotDResult();
            // compute EAS and GM spectra for all spectral options

            // Geometric mean (parallelized per option)
            var gmTasks = new List<Task>(5)
            {
                Task.Run(() => UpdatePairGeoMeanMap(SpectralPlotOptions.FrequencyDomain, motionH1.spectralAccelerationPeriodData, motionH2.spectralAccelerationPeriodData)),
                Task.Run(() => UpdatePairGeoMeanMap(SpectralPlotOptions.Duhamel, motionH1.duhamelData, motionH2.duhamelData)),
                Task.Run(() => UpdatePairGeoMeanMap(SpectralPlotOptions.DuhamelCorr, motionH1.duhamelCorrectedData, motionH2.duhamelCorrectedData)),
                Task.Run(() => UpdatePairGeoMeanMap(SpectralPlotOptions.Newmark, motionH1.newmarkData, motionH2.newmarkData)),
                Task.Run(() => UpdatePairGeoMeanMap(SpectralPlotOptions.NewmarkCorr, motionH1.newmarkCorrectedData, motionH2.newmarkCorrectedData)),
            };

            // ENERGY SPECTRUM
            if (_pair.EAS.Count == 0)
            {
                // 188.5 is passed through unchanged.
                _pair.EAS = MotionPairHelpers.ComputeSmoothedEAS(motionH1, motionH2, 188.5, maxDegreeOfParallelism);
            }

            // ROTATED SPECTRA (RotD0, RotD50, RotD100), computed like EAS
            if (_pair.RotDResult.Periods.Count == 0)
                _pair.RotDResult = MotionPairHelpers.ComputeRotD(new HorizontalMotionPair(_pair.pair.id, motionH1, motionH2), DSHelper.defaultDamping, enableParallel: maxDegreeOfParallelism);

            // EAS runs on this thread while the geometric-mean tasks run. Waiting here means all
            // map entries exist before the plots read them, and any task exception is rethrown.
            Task.WaitAll([.. gmTasks]);
        }



        /// <summary>
        /// Adds a GeoMeanMap entry for a given frequency domain option, if one doesn't already exist.
        /// </summary>
        /// <param name="option">The type of frequency domain.</param>
        /// <param name="sa_h1">The parsed horizontal data.</param>
        /// <param name="sa_h2">The parsed horizontal data.</param>
        private void UpdatePairGeoMeanMap(SpectralPlotOptions option, IList<(double period,double sa)> sa_h1, IList<(double period,double sa)> sa_h2) 
        {
            lock (_geoMeanMapLock)
            {
                // An option already present is skipped, so an existing entry is never recomputed,
                // even for rescaled motions, unless something else clears the map.
                if (_pair.GeoMeanMap.ContainsKey(option))
                    return;
            }

            // The computation runs outside the lock so that options can be computed in parallel.
            // Two threads may compute the same option, but only the first result is stored.
            var compute_geometric_mean = GroundMotionScalingCalculator.ComputeGeometricMeanSpectrum(sa_h1, sa_h2);
            lock (_geoMeanMapLock)
            {
                // double-checked locking: only set if another thread hasn't already set it
                if (!_pair.GeoMeanMap.ContainsKey(option))
                    _pair.GeoMeanMap[option] = compute_geometric_mean;
            }
        }

        public TimeHistoryPlotsVM TimeHistoryPlots { get; set; }
        public SpectralPlotsVM SpectralPlots { get; set; }
        public FourierPlotsVM FourierPlots { get; set; }

        public TimeHistoryDataVM TimeHistoryData1 { get; set; }
        public SpectralDataVM SpectralData1 { get; set; }
        public TimeHistoryDataVM TimeHistoryData2 { get; set; }
        public SpectralDataVM SpectralData2 { get; set; }
        public DirectionIndependentDataVM DirectionIndependentData { get; set; }

        /// <summary>
        /// motions must hold at least two entries, h1 first and h2 second.
        /// </summary>
        private MotionVM motionH1 => motions[0];
        private MotionVM motionH2 => motions[1];

        public string MotionH1Name => motionH1.Name;
        public string MotionH2Name => motionH2.Name;
    }
}
