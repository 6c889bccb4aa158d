/*
 * Builds the view model for a single-motion dialog. The given motion has its Fourier and
 * response-spectrum data computed and is cloned, and the clone is passed to five child view models
 * for plots and data grids. When the time-history plots apply a scale, the scaled motion they hold
 * has its derived data cleared and recomputed, and the other four children are then pointed at it.
 * A reflection-based generator also turns ISeismicData items into chart points by property name.
 */
using LORRAVIA.CommonCode;
using System.Collections.Generic;
using System.Linq;
using System;
namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// View model for SingleMotionViewUC - Gets opened when a row is clicked in the MotionTable.
    /// Holds collections of data and metadata relevant to a selected MotionVM.
    /// </summary>
    public class SingleMotionViewUCVM : DialogViewModelBase, IResizableDialogViewModel
    {
        /// <summary>
        /// The clone that all child view models show; after each scale it is replaced by the
        /// time-history plot's current motion.
        /// </summary>
        private MotionVM motion;

        public override string DefaultTitle => "Single Motion View - ";
        public bool isResizable => true;
        public double DialogWidth => 1100;
        public double DialogHeight => 1000;

        public SingleMotionViewUCVM(MotionVM motion, IProvideUnits unitProvider)
        {
            // The passed-in motion is itself prepared before cloning, so its derived data is
            // filled as a side effect; only the clone is kept here.
            this.motion = CloneAndPrepareMotions([motion]).First();
            Title = DefaultTitle + this.motion.Name;

            TimeHistoryPlots = new TimeHistoryPlotsVM(this.motion, unitProvider);
            TimeHistoryPlots.OnScaleApplied += OnScaleApplied;
            SpectralPlots = new SpectralPlotsVM(this.motion, unitProvider);
            FourierPlots = new FourierPlotsVM(this.motion, unitProvider);
            TimeHistoryData = new TimeHistoryDataVM(this.motion, unitProvider);
            SpectralData = new SpectralDataVM(this.motion, unitProvider);
        }

        private void OnScaleApplied(object sender, EventArgs e)
        {
            motion = TimeHistoryPlots.CurrentMotions[0];
            // Clearing must come before preparing: PrepareMotionData only fills series that are
            // empty, so without this the pre-scale spectra would stay beside the scaled record.
            ClearDerivedMotionData(motion);
            PrepareMotionData(motion);
            SpectralPlots.UpdateMotions([motion]);
            FourierPlots.UpdateMotions([motion]);
            TimeHistoryData.Refresh(motion);
            SpectralData.Refresh(motion);
        }

        public static void ClearDerivedMotionData(MotionVM motion)
        {
            motion.fourierAmplitudeFrequencyData.Clear();
            motion.fourierPhaseAnglePeriodData.Clear();
            // The spectral acceleration series is emptied in place only when it is a List; any
            // other collection type is left as it is.
            if (motion.spectralAccelerationPeriodData is List<(double, double)> list)
                list.Clear();

            // The five series below get new empty collections rather than being cleared, so any
            // other holder of the old collections keeps its data.
            motion.smoothedFASData = [];
            motion.duhamelData = [];
            motion.duhamelCorrectedData = [];
            motion.newmarkData = [];
            motion.newmarkCorrectedData = [];
        }

        public TimeHistoryPlotsVM TimeHistoryPlots { get; set; }
        public SpectralPlotsVM SpectralPlots { get; set; }
        public FourierPlotsVM FourierPlots { get; set; }
        public TimeHistoryDataVM TimeHistoryData { get; set; }
        public SpectralDataVM SpectralData { get; set; }

        #region prepare data

        /// <summary>
        /// Clones motions and prepares their data (FAS, RS calculations, etc.)
        /// </summary>
        public static IList<MotionVM> CloneAndPrepareMotions(IList<MotionVM> motions)
        {
            // Each source motion is prepared first, so the clones start with computed data; the
            // five derived series are then copied into new collections so that the clone and the
            // source do not share them.
            IList<MotionVM> ret = new List<MotionVM>(motions.Count);
            foreach (var motion in motions)
            {
                PrepareMotionData(motion);
                var clone = (MotionVM)motion.Clone();
                clone.smoothedFASData = [.. motion.smoothedFASData];
                clone.duhamelData = [.. motion.duhamelData];
                clone.duhamelCorrectedData = [.. motion.duhamelCorrectedData];
                clone.newmarkData = [.. motion.newmarkData];
                clone.newmarkCorrectedData = [.. motion.newmarkCorrectedData];
                ret.Add(clone);
            }
            return ret;
        }

        public static void PrepareMotionData(MotionVM motion)
        {
            // Leaves two processors free for the calculations; with 8 logical processors this
            // passes 6.
            int threads = Environment.ProcessorCount - 2;
            Helpers.MotionHelpers.CalculateFASAndRS(motion, Calculators.DSHelper.defaultDamping, true, true, threads);
            Helpers.FourierSpectrumHelpers.FasWithPhase(motion);


            double[] accelaration = [.. motion.accelerationData];
            var count = motion.accelerationData.Count;
            var timeStep = motion.timeStep;
            // Each series is computed only when it is empty, so a motion prepared earlier keeps
            // its results; callers that change the record must clear them first.
            if (!motion.smoothedFASData.Any())
            {
                motion.smoothedFASData = Helpers.FourierSpectrumHelpers.SmoothFourierSpectrum(motion);
            }

            if (!motion.duhamelData.Any())
            {
                // A false flag fills the plain Duhamel series, and true, below, fills the
                // corrected one; all four runs use the default damping.
                motion.duhamelData = Calculators.DSHelper.RsDuhamel(accelaration, count, timeStep,
                    Calculators.DSHelper.defaultDamping, false, threads);
            }

            if (!motion.duhamelCorrectedData.Any())
            {
                motion.duhamelCorrectedData = Calculators.DSHelper.RsDuhamel(accelaration, count, timeStep,
                    Calculators.DSHelper.defaultDamping, true, threads);
            }

            if (!motion.newmarkData.Any())
            {
                motion.newmarkData = Calculators.DSHelper.RsNewmark(accelaration, count, timeStep,
                    Calculators.DSHelper.defaultDamping, false, threads);
            }

            if (!motion.newmarkCorrectedData.Any())
            {
                motion.newmarkCorrectedData = Calculators.DSHelper.RsNewmark(accelaration, count, timeStep,
                    Calculators.DSHelper.defaultDamping, true, threads);
            }
        }

        #endregion
    }
    /// <summary>
    /// Holds chart points built once at construction from two ISeismicData properties chosen by
    /// name; GetData returns that same list each time.
    /// </summary>
    public class SeismicChartDoulbeDataGenerator : IRetrieveChartData
    {
        private IList<ChartDoubleData> data;

        public SeismicChartDoulbeDataGenerator(IList<ISeismicData> seismicData, string argumentName,
            string valueName)
        {
            // Names are looked up on the interface type; if either name is not found, the data
            // stays an empty list. Values are unboxed as double.
            var argPropertyInfo = typeof(ISeismicData).GetProperty(argumentName);
            var valPropertyInfo = typeof(ISeismicData).GetProperty(valueName);
            data = new List<ChartDoubleData>();
            if (argPropertyInfo != null && valPropertyInfo != null)
                data = seismicData.Select(
                        x => new ChartDoubleData((double)(argPropertyInfo.GetValue(x) ?? 0),
                            (double)(valPropertyInfo.GetValue(x) ?? 0))).ToList();
        }

        public IList<ChartDoubleData> GetData()
        {
            return data;
        }
    }
}
