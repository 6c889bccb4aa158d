/*
 * Bundles what a calculation reads into one contract: project settings, units, profiles, the input
 * motion, the analysis mode, and the layer list with its bedrock. Only the boolean switches and
 * the paired data slots have setters, so those are the only members a caller can change through
 * this interface.
 */
using System.Collections.Generic;
using DeepSoilProject.ViewModels;

namespace DeepSoilProject.Calculators
{
    public interface ICalculationDataProvider
    {
        IProjectSettings projectSettings { get; }

        IProvideUnits unitProvider { get; }

        IProfilesProvider profilesProvider { get; }

        IMotion inputMotion { get; }

        /// <summary>
        /// This is get-only, while IProjectSettings.analysisMode also has a setter.
        /// </summary>
        AnalysisMode AnalysisMode { get; }

        IList<ISoilLayer> Layers { get; }

        IBedrockLayer Bedrock { get; }

        bool OutputStrainCompatibleProfile { get; set; }

        bool ZeroPaddedRedo { get; set; }

        bool DampingMatrixUpdate { get; set; }

        bool IsRayLeighDamping { get; set; }

        bool IsRayleighModes { get; set; }

        bool RayleighOnly { get; set; }

        #region Storage for update variables in multiple calculator classes

        /// <summary>
        /// Each data kind has a current and a temp slot, and both are settable, so any holder of
        /// this provider can replace either one.
        /// </summary>
        PWPCalculationData currentPWPData { get; set; }

        PWPCalculationData tempPWPData { get; set; }

        HyperbolicCalculationData currentHyperbolicData { get; set; }

        HyperbolicCalculationData tempHyperbolicData { get; set; }

        StressStrainCalculationData currentStressStrainData { get; set; }

        StressStrainCalculationData tempStressStrainData { get; set; }

        #endregion
    }
}
