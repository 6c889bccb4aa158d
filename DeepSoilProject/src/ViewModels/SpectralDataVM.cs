/*
 * Turns a motion's Fourier and response-spectrum series into rows for two grids and defines their
 * columns. The constructor stores the unit provider, fills both row collections through Refresh,
 * and then builds the column lists, whose headers take unit labels from the provider. Refresh can
 * be called again for another motion; it clears and refills the same collection instances,
 * matching each series to the others by index.
 */
using LORRAVIA.CommonCode;
using System.Collections.Generic;
using System.Linq;

namespace DeepSoilProject.ViewModels
{
    public class SpectralDataVM
    {
        public SpectralDataVM(MotionVM motion, IProvideUnits unitProvider)
        {
            // Must be set before CreateAllColumns, which reads units from it for every header.
            this.unitProvider = unitProvider;

            // Initialize Columns collections
            FourierColumns = new List<GridColumnVM>();
            AccelerationColumns = new List<GridColumnVM>();

            // Initialize Sources collections
            Refresh(motion);

            // Create all columns
            CreateAllColumns();
        }

        #region Data

        /// <summary>
        /// Get-only and created once, so Refresh refills this same instance rather than replacing
        /// it.
        /// </summary>
        public BatchObservableCollection<FourierRecord> FourierSource { get; } = new BatchObservableCollection<FourierRecord>();

        public BatchObservableCollection<SpectralAccelerationRecord> AccelerationSource { get; } = new BatchObservableCollection<SpectralAccelerationRecord>();

        #endregion

        #region Helper Method

        public static void AddColumn(IList<GridColumnVM> Columns, string fieldName, string header, string displayformat = "")
        {
            // A field name that is already present is skipped, so calling CreateAllColumns again
            // adds no duplicates.
            if (Columns.Any(x => x.FieldName == fieldName)) return;
            var VM = new GridColumnVM(fieldName, header);
            // The default empty format is passed through unchanged; Frequency and Period use
            // "{0:0.#####}", which keeps up to five decimals, so 0.123456789 shows as 0.12346.
            VM.DisplayFormat = displayformat;
            Columns.Add(VM);
        }

        /// <summary>
        /// Created all the columns that appear in each grid
        /// </summary>
        public void CreateAllColumns()
        {
            // Fourier columns
            AddColumn(FourierColumns, $"Frequency", unitProvider.addUnitString($"Frequency", unitProvider.frequency), "{0:0.#####}");
            AddColumn(FourierColumns, $"Amplitude", unitProvider.addUnitString($"Fourier Amplitude", unitProvider.AmplitudeString));
            AddColumn(FourierColumns, $"PhaseAngle", unitProvider.addUnitString($"Fourier Phase Angle", EngineeringUnits.Units.AngleUnit.Radian));
            AddColumn(FourierColumns, $"SmoothedAmplitude", unitProvider.addUnitString($"Smoothed Fourier Amplitude", unitProvider.AmplitudeString));

            // Acceleration columns
            AddColumn(AccelerationColumns, $"Period", unitProvider.addUnitString($"Period", unitProvider.TimeString), "{0:0.#####}");
            // Each field name here matches a SpectralAccelerationRecord property name.
            AddColumn(AccelerationColumns, $"FrequencyDomain", unitProvider.addUnitString($"Frequency DomainSpectral Acceleration", unitProvider.acceleration));
            AddColumn(AccelerationColumns, $"DuhamelIntergral", unitProvider.addUnitString($"Duhamel IntegralSpectral Acceleration", unitProvider.acceleration));
            AddColumn(AccelerationColumns, $"DuhamelIntergralTimestepCorrection", unitProvider.addUnitString($"Duhamel Integral (with timestep correction)Spectral Acceleration", unitProvider.acceleration));
            AddColumn(AccelerationColumns, $"NewmarkBeta", unitProvider.addUnitString($"Newmark Beta MethodSpectral Acceleration", unitProvider.acceleration));
            AddColumn(AccelerationColumns, $"NewmarkBetaTimestepCorrection", unitProvider.addUnitString($"Newmark Beta Method (with timestep correction)Spectral Acceleration", unitProvider.acceleration));
        }

        public void Refresh(MotionVM motion)
        {
            FourierSource.Clear();
            // The Fourier amplitude list sets the row count; the phase and smoothed lists are read
            // at the same index, so they must be at least as long, and only their second items are
            // used.
            FourierSource.AddRange(motion.fourierAmplitudeFrequencyData.Select((value, index) => new FourierRecord
            {
                Frequency = value.Item1,
                Amplitude = value.Item2,
                PhaseAngle = motion.fourierPhaseAnglePeriodData[index].Item2,
                SmoothedAmplitude = motion.smoothedFASData[index].Item2,
            }));

            AccelerationSource.Clear();
            // Rows follow spectralAccelerationPeriodData: row i takes its period and
            // frequency-domain value from item i, plus the second item of item i in each of the
            // four Duhamel and Newmark series, which therefore must be at least as long.
            AccelerationSource.AddRange(motion.spectralAccelerationPeriodData.Select((value, index) => new SpectralAccelerationRecord
            {
                Period = value.Item1,
                FrequencyDomain = value.Item2,
                DuhamelIntergral = motion.duhamelData[index].Item2,
                DuhamelIntergralTimestepCorrection = motion.duhamelCorrectedData[index].Item2,
                NewmarkBeta = motion.newmarkData[index].Item2,
                NewmarkBetaTimestepCorrection = motion.newmarkCorrectedData[index].Item2
            }));
        }

        #endregion

        #region Columns

        public IList<GridColumnVM> FourierColumns { get; set; }
        public IList<GridColumnVM> AccelerationColumns { get; set; }

        #endregion

        private IProvideUnits unitProvider { get; }

        #region Helper Classes

        /// <summary>
        /// One row of the acceleration grid: a period with its five spectral acceleration values.
        /// </summary>
        public class SpectralAccelerationRecord
        {
            public double Period { get; set; }
            public double FrequencyDomain { get; set; }
            public double DuhamelIntergral { get; set; }
            public double DuhamelIntergralTimestepCorrection { get; set; }
            public double NewmarkBeta { get; set; }
            public double NewmarkBetaTimestepCorrection { get; set; }
        }

        /// <summary>
        /// One row of the Fourier grid at a single frequency.
        /// </summary>
        public class FourierRecord
        {
            public double Frequency { get; set; }
            public double Amplitude { get; set; }
            public double PhaseAngle { get; set; }
            public double SmoothedAmplitude { get; set; }
        }

        #endregion
    }
}
