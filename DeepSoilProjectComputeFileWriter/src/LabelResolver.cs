/*
 * Turns analysis settings and soil layers into the label strings written to the compute file. Each
 * method compares the static FileLabel instances by reference, since FileLabel defines no equality
 * of its own, and returns a FileString or a formatted number. Some labels are derived rather than
 * copied: a frequency-domain deconvolution becomes DECONVOLUTION, and a time-domain nonlinear run
 * that also makes an equivalent-linear result becomes TIME+FREQUENCY. The iteration and tolerance
 * labels accept only the plain Frequency and Time domains and throw for any other.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DeepSoilProject.ComputeFileWriter
{
    public static class LabelResolver
    {
        /// <summary>
        /// Resolves the analysis domain label for the compute file,
        /// including deconvolution and time+frequency derived cases.
        /// </summary>
        public static string GetAnalysisDomainLabel(IAnalysisControl analysis)
        {
            // Deconvolution is checked first and only applies to the Frequency domain, so a
            // Time-domain analysis with isDeconvolution set keeps its own label.
            if (analysis.analysisDomain == AnalysisDomain.Frequency && analysis.isDeconvolution)
            {
                return AnalysisDomain.Deconvolution.FileString;
            }

            // All three conditions must hold; a Time domain with an equivalent-linear or PWP type,
            // or with shouldAlsoMakeEQL off, falls through to the plain TIME label.
            if (analysis.analysisDomain == AnalysisDomain.Time
                && analysis.analysisType == AnalysisType.Nonlinear
                && analysis.shouldAlsoMakeEQL)
            {
                return AnalysisDomain.TimeAndFrequency.FileString;
            }

            return analysis.analysisDomain.FileString;
        }

        /// <summary>
        /// Resolves the analysis type label, including nonlinear PWP.
        /// </summary>
        public static string GetAnalysisTypeLabel(IAnalysisControl analysis)
        {
            if (analysis.analysisType == null)
                throw new ArgumentNullException(nameof(analysis.analysisType), "Analysis type must be provided.");

            // NonlinearPWP is only ever produced by the branch below, so callers must store
            // Nonlinear and set isPWPGenerated instead.
            if (analysis.analysisType == AnalysisType.NonlinearPWP)
                throw new InvalidOperationException(
                    "NonlinearPWP analysis type should not be set directly. Use Nonlinear with isPWPGenerated = true instead.");

            if (analysis.analysisType == AnalysisType.Nonlinear && analysis.isPWPGenerated)
                return AnalysisType.NonlinearPWP.FileString;

            return analysis.analysisType.FileString;
        }

        /// <summary>
        /// Resolves the max iterations placeholder used in the compute file.
        /// </summary>
        public static string GetMaxIterationsLabel(
            AnalysisDomain analysisDomain,
            AnalysisType analysisType,
            int maxIterations)
        {
            // Expects the raw domain rather than the derived label, so Deconvolution or
            // TimeAndFrequency reach the throw below.
            if (analysisDomain == AnalysisDomain.Frequency)
            {
                // Linear frequency analysis does not iterate; Equivalent linear
                // models still require iteration between effective strain
                // ratio and stiffness/damping calculations.
                return (analysisType == AnalysisType.Linear) ? ConvergenceSettingDefaults.MaxIterations_FrequencyLinear.ToString(CultureInfo.InvariantCulture) : maxIterations.ToString();
            }
            else if (analysisDomain == AnalysisDomain.Time)
            {
                // The time domain ignores the maxIterations argument and always writes the
                // default.
                return ConvergenceSettingDefaults.MaxIterations_Time.ToString(CultureInfo.InvariantCulture);
            }

            throw new InvalidOperationException(
                $"Unsupported analysis domain '{analysisDomain}' for max iteration label.");
        }

        /// <summary>
        /// Resolves the error tolerance placeholder used in the compute file.
        /// </summary>
        public static string GetErrorTolLabel(AnalysisDomain analysisDomain, double errorTol)
        {
            // Frequency analyses always write the default tolerance and ignore errorTol; only Time
            // uses the caller's value.
            if (analysisDomain == AnalysisDomain.Frequency)
                return ConvergenceSettingDefaults.ErrorTol_Frequency.ToString(CultureInfo.InvariantCulture);
            else if (analysisDomain == AnalysisDomain.Time)
                return errorTol.ToString(CultureInfo.InvariantCulture);

            throw new InvalidOperationException($"Unsupported analysis domain '{analysisDomain}' for error tol label.");
        }

        public static string GetRayleighDampingTypeLabel(int numValues)
        {
            // For example, 4 values give "RAYLEIGH_4".
            return ViscousDampingType.Rayleigh.FileString + "_" + numValues;
        }

        /// <summary>
        /// Resolves the water table placeholder for the compute file.
        /// </summary>
        public static string GetWaterTableLabel(
            IList<ISoilLayer> layers,
            bool applyWaterTable)
        {
            // Zero doubles as "no water table", whether it is turned off or no layer is flagged.
            int waterTableIndex = applyWaterTable ? GetFirstLayerIndexBelowWaterTable(layers) : 0;
            return waterTableIndex.ToString();
        }

        public static int GetFirstLayerIndexBelowWaterTable(IList<ISoilLayer> layers)
        {
            if (layers == null || layers.Count == 0)
                return 0;

            var firstLayerBelowWaterTable = layers.FirstOrDefault(layer => layer.isWaterTableAtTop);
            if (firstLayerBelowWaterTable == null)
                return 0;

            // Returns a 1-based index: if the second of three layers is the first with
            // isWaterTableAtTop, IndexOf gives 1 and the label is 2.
            return (layers.IndexOf(firstLayerBelowWaterTable) + 1);
        }
    }
}
