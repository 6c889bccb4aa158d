/*
 * Small immutable adapters, each exposing one group of solution settings to ComputeFileWriter.
 * Most can be built either from the project settings object or from explicit values supplied by
 * the damping-plot controls. Values taken from the project are copied once in the constructor,
 * except in DeconvolutionSettings, which keeps the bedrock layer and reads it on each access.
 */
using System;

namespace DeepSoilProject {
    public class DeconvolutionSettings : ComputeFileWriter.IDeconvolutionSettings {
        private readonly IBedrockLayer br;

        public DeconvolutionSettings(IBedrockLayer br) {
            this.br = br;
        }

        public int inputLayerIndex => br.MotionRecordedSoilLayerIndex;

        /// <summary>
        /// The output goes to the bedrock layer's own 1-based index, while the input index is the
        /// layer where the motion was recorded.
        /// </summary>
        public int outputLayerIndex => br.Index1Based;

        /// <summary>
        /// OutputMotionWithin selects Within; otherwise the output is Outcrop.
        /// </summary>
        public ComputeFileWriter.DeconvolutionOutputType outputType => br.OutputMotionWithin ? ComputeFileWriter.DeconvolutionOutputType.Within : ComputeFileWriter.DeconvolutionOutputType.Outcrop;
    }

    public class PorePressureSettings : ComputeFileWriter.IPorePressureSettings {
        public PorePressureSettings(DeepSoilFile.ProjectSettings ps) {
            this.isDissipationEnabled = ps.enableDissipation;
            this.isTopBoundaryPermeable = ps.topProfilePermeable;
            this.isBottomBoundaryPermeable = ps.bottomProfilePermeable;
        }

        public PorePressureSettings(bool isDissipationEnabled, bool isTopBoundaryPermeable, bool isBottomBoundaryPermeable) {
            this.isDissipationEnabled = isDissipationEnabled;
            this.isTopBoundaryPermeable = isTopBoundaryPermeable;
            this.isBottomBoundaryPermeable = isBottomBoundaryPermeable;
        }

        public bool isDissipationEnabled { get; }

        public bool isTopBoundaryPermeable { get; }

        public bool isBottomBoundaryPermeable { get; }

        /// <summary>
        /// Reading this always throws, with a message limiting it to the strain-controlled single
        /// element test.
        /// </summary>
        public double dissipationTimeStep => throw new NotImplementedException("Only required for strain-controlled (single element) test");
    }

    public class ConvergenceSettings : ComputeFileWriter.IConvergenceSettings {
        /// <summary>
        /// Used by every instance whichever constructor runs; only maxIterations varies.
        /// </summary>
        private const double errorTolConvergence = 0.00001; // hardcoded, NOT allowing input

        public ConvergenceSettings(DeepSoilFile.ProjectSettings ps) {
            this.maxIterations = ps.numIterations;
        }

        public ConvergenceSettings(int maxIterations) {
            this.maxIterations = maxIterations;
        }

        public int maxIterations { get; }

        public double errorTol => errorTolConvergence;
    }

    public class EffectiveShearStrainSettings : ComputeFileWriter.IEffectiveShearStrainSettings {
        public EffectiveShearStrainSettings(DeepSoilFile.ProjectSettings ps) {
            this.effectiveShearStrainRatio = ps.effShearStrainRatio;
        }

        public EffectiveShearStrainSettings(double effectiveShearStrainRatio) {
            this.effectiveShearStrainRatio = effectiveShearStrainRatio;
        }

        public double effectiveShearStrainRatio { get; }
    }

    public class FixedStepControl : ComputeFileWriter.IFixedStepControl {
        public FixedStepControl(DeepSoilFile.ProjectSettings ps) {
            // Copied as is with no lower bound; the time-domain damping plot applies its own
            // default of 2 before calling the int constructor.
            this.numIncrements = ps.numSubIncrements;
        }

        public FixedStepControl(int numIncrements) {
            this.numIncrements = numIncrements;
        }

        public int numIncrements { get; }
    }

    public class FlexibleStepControl : ComputeFileWriter.IFlexibleStepControl {
        public FlexibleStepControl(DeepSoilFile.ProjectSettings ps) {
            // Both constructors treat their input as a percentage and store the PercentToRatio
            // result, so callers must pass values in the same form the project stores.
            this.maxStrainInc = Helpers.ComputeFileHelpers.PercentToRatio(ps.maxStrainIncrement);
        }

        public FlexibleStepControl(double maxStrainIncPercent) {
            this.maxStrainInc = Helpers.ComputeFileHelpers.PercentToRatio(maxStrainIncPercent);
        }

        public double maxStrainInc { get; }
    }
}
