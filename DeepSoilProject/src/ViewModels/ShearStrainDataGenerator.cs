/*
 * Produces the X/Y arrays for the shear-strain family of charts for one motion and layer. Generate
 * reads strain, stress ratio, pore-pressure ratio and effective vertical stress histories from a
 * results provider. From those it derives two combined curves by pairing series through
 * ZipOrderedBySortKey. Without a provider, the arrays are filled with data derived from a
 * synthetic motion instead.
 */
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilProject.Helpers;
using DeepSoilProject.Results;
using EngineeringUnits.Units;

namespace DeepSoilProject.ViewModels
{
    public class ShearStrainDataGenerator
    {
        IIndividualProfileResultsProvider? results;

        /// <summary>
        /// All arrays start empty, so callers reading them before Generate get no points rather
        /// than null.
        /// </summary>
        public double[] shearStrainArgs = [];
        public double[]  shearStrainVals = [];
        public double[] shearStressRatioArgs = [];
        public double[] shearStressRatioVals = [];
        public double[] shearStrainToShearStressRatioArgs = [];
        public double[] shearStrainToShearStressRatioVals = [];
        public double[] excessPWPRatioArgs = [];
        public double[] excessPWPRatioVals = [];
        public double[] effectiveVerticalStressToShearStressRatioArgs = [];
        public double[] effectiveVerticalStressToShearStressRatioVals = [];

        public ShearStrainDataGenerator(IIndividualProfileResultsProvider? results = null)
        {
            this.results = results;
        }
        public void Generate(IMotion motion, ISelectableLayer layer, IProvideUnits unitProvider)
        {
            if (results == null)
            {
                GenerateFakeData(motion, unitProvider);
                return;
            }

            (shearStrainArgs, shearStrainVals) = ResultsChartXyConverter.GetShearStrainXy(results, motion, layer);
            (shearStressRatioArgs, shearStressRatioVals) = ResultsChartXyConverter.GetShearStressRatioXy(results, motion, layer);
            (excessPWPRatioArgs, excessPWPRatioVals) = ResultsChartXyConverter.GetPWPRatioXy(results, motion, layer);
            (shearStrainToShearStressRatioArgs, shearStrainToShearStressRatioVals) = ResultsChartXyConverter
                .ZipOrderedBySortKey(shearStrainArgs, shearStrainVals, shearStressRatioVals);

            // The effective-stress history is kept local; only its pairing with the stress ratio
            // values is exposed.
            var (vEffectiveHArgs, vEffectiveHVals) = ResultsChartXyConverter.GetEffectiveVerticalStressHistoryXy(results, motion, layer);

            (effectiveVerticalStressToShearStressRatioArgs, effectiveVerticalStressToShearStressRatioVals) = ResultsChartXyConverter
                .ZipOrderedBySortKey(vEffectiveHArgs, vEffectiveHVals, shearStressRatioVals);
        }
        /// <summary>
        /// Both strain and stress ratio arrays come from the same acceleration history, so the
        /// combined curve plots acceleration against itself.
        /// </summary>
        void GenerateFakeData(IMotion baseMotion, IProvideUnits unitProvider)
        {
            var seriesMotion = new MotionVM(new DeepSoilFile.Motion() { Name = baseMotion.Name, Color = baseMotion.Color }, unitProvider);
            MotionHelpers.GenerateFourierAndSpectralData(seriesMotion);

            (shearStrainArgs, shearStrainVals) = DeepSoilChartViewModel.CreateXyFromSeismic(seriesMotion.seismicData, d => d.Acceleration);
            (shearStressRatioArgs, shearStressRatioVals) = DeepSoilChartViewModel.CreateXyFromSeismic(seriesMotion.seismicData, d => d.Acceleration);
            (shearStrainToShearStressRatioArgs, shearStrainToShearStressRatioVals) = ResultsChartXyConverter
                .ZipOrderedBySortKey(shearStrainArgs, shearStrainVals, shearStressRatioVals);
            // Reset to empty so that values from an earlier Generate call with results do not
            // linger.
            effectiveVerticalStressToShearStressRatioArgs = [];
            effectiveVerticalStressToShearStressRatioVals = [];
            excessPWPRatioArgs = [];
            excessPWPRatioVals = [];
        }
    }
}
