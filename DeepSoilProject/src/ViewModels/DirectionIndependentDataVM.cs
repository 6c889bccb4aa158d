/*
 * Builds two grid tables for a horizontal motion pair: Fourier effective-amplitude points, and
 * geometric-mean spectral accelerations from several methods, each with its own column
 * definitions. The constructor stores the unit provider, fills both row collections from the pair
 * through Refresh, then builds the column headers from the provider's unit strings. Refresh can be
 * called again to reload the rows. The columns are built only once, and AddColumn skips any field
 * name that is already present.
 */
using System.Collections.ObjectModel;

namespace DeepSoilProject.ViewModels
{
    public class DirectionIndependentDataVM
    {
        public ObservableCollection<SpectralDataVM.FourierRecord> FourierSource { get; } = [];
        public ObservableCollection<SpectralDataVM.SpectralAccelerationRecord> AccelerationSource { get; } = [];

        public DirectionIndependentDataVM(HorizontalMotionPairVM pair, IProvideUnits unitProvider)
        {
            this.unitProvider = unitProvider;
            FourierColumns = [];
            AccelerationColumns = [];
            Refresh(pair);
            CreateAllColumns();
        }

        /// <summary>
        /// Adds the column only when no existing column has the same field name, so repeated calls
        /// do not duplicate headers. The display format is empty unless one is given.
        /// </summary>
        public static void AddColumn(IList<GridColumnVM> Columns, string fieldName, string header, string displayformat = "")
        {
            if (!Columns.Any(x => x.FieldName == fieldName))
            {
                GridColumnVM column = new(fieldName, header)
                {
                    DisplayFormat = displayformat
                };
                Columns.Add(column);
            }
        }

        public void CreateAllColumns()
        {
            AddColumn(FourierColumns, "Frequency", unitProvider.addUnitString("Frequency", unitProvider.frequency), "{0:0.#####}");
            AddColumn(FourierColumns, "Amplitude", unitProvider.addUnitString("Effective Amplitude", unitProvider.AmplitudeString));

            AddColumn(AccelerationColumns, "Period", unitProvider.addUnitString("Period", unitProvider.TimeString), "{0:0.#####}");
            // These field names match the SpectralAccelerationRecord properties set in Refresh,
            // which is how each column finds its values.
            AddColumn(AccelerationColumns, "FrequencyDomain", "Geometric mean - " + unitProvider.addUnitString("Frequency DomainSpectral Acceleration", unitProvider.acceleration));
            AddColumn(AccelerationColumns, "DuhamelIntergral", "Geometric mean - " + unitProvider.addUnitString("Duhamel IntegralSpectral Acceleration", unitProvider.acceleration));
            AddColumn(AccelerationColumns, "DuhamelIntergralTimestepCorrection", "Geometric mean - " + unitProvider.addUnitString("Duhamel Integral (with timestep correction)Spectral Acceleration", unitProvider.acceleration));
            AddColumn(AccelerationColumns, "NewmarkBeta", "Geometric mean - " + unitProvider.addUnitString("Newmark Beta MethodSpectral Acceleration", unitProvider.acceleration));
            AddColumn(AccelerationColumns, "NewmarkBetaTimestepCorrection", "Geometric mean - " + unitProvider.addUnitString("Newmark Beta Method (with timestep correction)Spectral Acceleration", unitProvider.acceleration));
        }

        public void Refresh(HorizontalMotionPairVM pair)
        {
            FourierSource.Clear();
            // The index from Select is discarded, so each (Freq, Amp) pair in EAS becomes one row,
            // in the same order.
            foreach (((double Freq, double Amp) value, _) in
                              pair.EAS.Select((value, index) => (value, index)))
            {
                SpectralDataVM.FourierRecord record = new()
                {
                    Frequency = value.Freq,
                    Amplitude = value.Amp
                };
                FourierSource.Add(record);
            }

            AccelerationSource.Clear();
            // The frequency-domain list sets the row count and supplies the periods. The other
            // four lists are read at the same index, and only their second item is used, so each
            // must have at least as many entries as the frequency-domain list or the indexer
            // throws. For example, row 3 takes its period from FrequencyDomain[3] and its Duhamel
            // value from Duhamel[3].Item2.
            foreach (((double Period, double FrequencyDomain) value, int index) in
                pair.GeoMeanMap[SpectralPlotOptions.FrequencyDomain].Select((value, index) => (value, index)))
            {
                SpectralDataVM.SpectralAccelerationRecord record = new()
                {
                    Period = value.Period,
                    FrequencyDomain = value.FrequencyDomain,
                    DuhamelIntergral = pair.GeoMeanMap[SpectralPlotOptions.Duhamel][index].Item2,
                    DuhamelIntergralTimestepCorrection = pair.GeoMeanMap[SpectralPlotOptions.DuhamelCorr][index].Item2,
                    NewmarkBeta = pair.GeoMeanMap[SpectralPlotOptions.Newmark][index].Item2,
                    NewmarkBetaTimestepCorrection = pair.GeoMeanMap[SpectralPlotOptions.NewmarkCorr][index].Item2
                };
                AccelerationSource.Add(record);
            }
        }

        public IList<GridColumnVM> FourierColumns { get; set; }

        public IList<GridColumnVM> AccelerationColumns { get; set; }

        /// <summary>
        /// Read only while building column headers.
        /// </summary>
        private IProvideUnits unitProvider { get; }
    }
}
