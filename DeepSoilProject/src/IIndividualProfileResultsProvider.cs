/*
 * Supplies chart-ready analysis results for one soil profile. Getters that take a motion and a
 * selected layer return time histories, spectra and ratios at that layer. Getters that take only a
 * motion return results for that motion without choosing a layer. Cleanup is declared alongside
 * the getters and takes no arguments.
 */
using System.Collections.Generic;
using static Accord.Math.FourierTransform;


namespace DeepSoilProject
{
    public interface IIndividualProfileResultsProvider
    {
        IList<ChartDoubleData> GetAccelerationData(IMotion motion, ISelectableLayer layer);
        IList<ChartDoubleData> GetVelocityData(IMotion motion, ISelectableLayer layer);
        IList<ChartDoubleData> GetDisplacementData(IMotion motion, ISelectableLayer layer);
        IList<ChartDoubleData> GetAriasData(IMotion motion, ISelectableLayer layer);
        IList<ChartDoubleData> GetShearStrainData(IMotion motion, ISelectableLayer layer);
        IList<ChartDoubleData> GetShearStressRatioData(IMotion motion, ISelectableLayer layer);
        IList<ChartDoubleData> GetPWPRatioData(IMotion motion, ISelectableLayer layer);
        IList<ChartDoubleData> GetEffectiveVerticalStressHistoryData(IMotion motion, ISelectableLayer layer);
        void Cleanup();
        IList<ChartDoubleData> GetRSData(IMotion motion, ISelectableLayer layer);
        IList<ChartDoubleData> GetFASData(IMotion motion, ISelectableLayer layer);
        IList<ChartDoubleData> GetFASRatioData(IMotion motion, ISelectableLayer layer);
        /// <summary>
        /// From here on, the getters take no layer, so each one answers for the motion alone.
        /// </summary>
        IList<ChartDoubleData> GetPGAData(IMotion motion);
        IList<ChartDoubleData> GetPGDData(IMotion motion);
        IList<ChartDoubleData> GetMaxStrainData(IMotion motion);
        IList<ChartDoubleData> GetMaxStressData(IMotion motion);
        IList<ChartDoubleData> GetMaxPWPRatioData(IMotion motion);
        IList<ChartDoubleData> GetEfectiveStressData(IMotion motion);
        IList<ChartDoubleData> GetMobilizedStressData(IMotion motion);
        IList<ChartDoubleData> GetNormalizedStressData(IMotion motion);
        IList<ChartDoubleData> GetMobilizedFrictionAngleData(IMotion motion);
        /// <summary>
        /// Returns displacement data in its own chart type rather than ChartDoubleData.
        /// </summary>
        IList<IRealTimeDisplacementChartData> GetRealTimeDisplacementData(IMotion motion);
        /// <summary>
        /// Returns strain convergence as nested lists of doubles rather than chart points.
        /// </summary>
        IList<List<double>> GetStrainConvergenceData(IMotion motion);
    }
}
