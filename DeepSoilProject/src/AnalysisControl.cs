/*
 * Adapts the project's stored settings, damping choices, soil profile and input motion to the
 * ComputeFileWriter.IAnalysisControl contract used to produce a compute file. Each property reads
 * the references captured by the constructor at the moment it is accessed. It either maps a
 * project enum one-to-one onto a ComputeFileWriter enum or wraps the data in a small adapter such
 * as ComputeFileSoilLayer, DeconvolutionSettings or a step-control class. Nothing is cached, so
 * every read reflects the current settings, and properties that return adapters build new
 * instances on each read. An enum value without a mapping makes its getter throw rather than fall
 * back to a default.
 */
using DeepSoilFile;
using DeepSoilProject.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeepSoilProject {
    public class AnalysisControl : ComputeFileWriter.IAnalysisControl {
        /// <summary>
        /// All five references are stored as given with no null check, so a null only fails once a
        /// property that reads it is accessed.
        /// </summary>
        private readonly ProjectSettings projectSettings;
        private readonly Damping dampingSettings;
        private readonly IProfile profile;
        private readonly IMotion motion;
        private readonly IProvideUnits units;

        public AnalysisControl(ProjectSettings projectSettings, Damping dampingSettings, IProfile profile, IMotion motion, IProvideUnits units) {
            this.projectSettings = projectSettings;
            this.dampingSettings = dampingSettings;
            this.profile = profile;
            this.motion = motion;
            this.units = units;
        }

        public ComputeFileWriter.AnalysisDomain analysisDomain {
            get {
                // Unlike analysisType below, an unmapped solution type here throws
                // ArgumentException rather than InvalidOperationException.
                return projectSettings.solutionType switch {
                    eSolutionType.FrequencyDomain => ComputeFileWriter.AnalysisDomain.Frequency,
                    eSolutionType.TimeDomain => ComputeFileWriter.AnalysisDomain.Time,
                    eSolutionType.StrainDomain => ComputeFileWriter.AnalysisDomain.StrainControlled,
                    _ => throw new ArgumentException($"Unsupported solution type: {projectSettings.solutionType}")
                };
            }
        }

        /// <summary>
        /// Reads the bedrock layer's flag live, so it agrees with deconvolutionSettings, which
        /// wraps the same bedrockLayer object.
        /// </summary>
        public bool isDeconvolution => profile.bedrockLayer.Deconvolution;

        public ComputeFileWriter.IDeconvolutionSettings deconvolutionSettings => new DeconvolutionSettings(profile.bedrockLayer);

        public ComputeFileWriter.AnalysisType analysisType {
            get {
                return projectSettings.analysisMode switch {
                    eAnalysisMode.Linear => ComputeFileWriter.AnalysisType.Linear,
                    eAnalysisMode.EquivalentLinear => ComputeFileWriter.AnalysisType.EquivalentLinear,
                    eAnalysisMode.Nonlinear => ComputeFileWriter.AnalysisType.Nonlinear,
                    _ => throw new InvalidOperationException($"Unknown analysis mode: {projectSettings.analysisMode}")
                };
            }
        }

        public bool shouldAlsoMakeEQL => projectSettings.equivalentLinear;

        /// <summary>
        /// True only when both conditions hold, so generateExcessPWP is ignored in the other modes;
        /// for example Linear with generateExcessPWP set still gives false.
        /// </summary>
        public bool isPWPGenerated => projectSettings.analysisMode == eAnalysisMode.Nonlinear && projectSettings.generateExcessPWP;

        public ComputeFileWriter.IPorePressureSettings porePressureSettings => new PorePressureSettings(projectSettings);

        public ComputeFileWriter.IConvergenceSettings convergenceSettings => new ConvergenceSettings(projectSettings);

        public ComputeFileWriter.ComplexShearModulusType complexShearModulusType {
            get {
                return projectSettings.complexShearModulusFormulation switch {
                    eComplexShearModulusFormulation.FREQUENCY_INDEPENDENT => ComputeFileWriter.ComplexShearModulusType.FrequencyIndependent,
                    eComplexShearModulusFormulation.FREQUENCY_DEPENDENT => ComputeFileWriter.ComplexShearModulusType.FrequencyDependent,
                    eComplexShearModulusFormulation.SIMPLIFIED => ComputeFileWriter.ComplexShearModulusType.Simplified,
                    _ => throw new ArgumentException($"Unsupported complex shear modulus formulation: {projectSettings.complexShearModulusFormulation}")
                };
            }
        }

        public ComputeFileWriter.IEffectiveShearStrainSettings effectiveShearStrainSettings => new EffectiveShearStrainSettings(projectSettings);

        public ComputeFileWriter.IStepControl stepControl {
            get {
                // Both step-control classes take the whole settings object. FlexibleStepControl
                // converts maxStrainIncrement through PercentToRatio and FixedStepControl copies
                // numSubIncrements, and neither substitutes a default for zero or negative values
                // on this path.
                return projectSettings.stepControl switch {
                    eStepControl.FLEXIBLE => new FlexibleStepControl(projectSettings),
                    eStepControl.FIXED => new FixedStepControl(projectSettings),
                    _ => throw new ArgumentException($"Unsupported step control type: {projectSettings.stepControl}")
                };
            }
        }

        public ComputeFileWriter.TimeHistoryInterpolationType timeHistoryInterpolationType {
            get {
                return projectSettings.timeHistoryInterpolationMethod switch {
                    eTimeHistoryInterpolationMethod.LINEAR => ComputeFileWriter.TimeHistoryInterpolationType.Linear,
                    eTimeHistoryInterpolationMethod.ZERO_PADDED => ComputeFileWriter.TimeHistoryInterpolationType.ZeroPadded,
                    _ => throw new ArgumentException($"Unsupported time history interpolation type: {projectSettings.timeHistoryInterpolationMethod}")
                };
            }
        }

        public ComputeFileWriter.IViscousDamping viscousDamping {
            get {
                return dampingSettings.dampingMatrixType switch {
                    Damping.eDampingMatrixType.FrequencyIndependent => new FrequencyIndependentDamping(dampingSettings),
                    Damping.eDampingMatrixType.RayleighDamping => new RayleighDamping(dampingSettings),
                    _ => throw new ArgumentException($"Unsupported damping matrix type: {dampingSettings.dampingMatrixType}")
                };
            }
        }

        public bool shouldUpdateDampingMatrix => dampingSettings.matrixUpdateOption == Damping.eMatrixUpdateOption.Update;

        public bool applyWaterTable => projectSettings.applyWaterTable;

        /// <summary>
        /// Each read wraps every profile layer, in profile order, in a fresh ComputeFileSoilLayer
        /// sharing this instance's units, and returns a new list, so edits to the returned list do
        /// not reach the profile.
        /// </summary>
        public IList<ComputeFileWriter.ISoilLayer> soilLayers => profile.soilLayers.Select(layer => new ComputeFileSoilLayer(layer, units)).Cast<ComputeFileWriter.ISoilLayer>().ToList();

        /// <summary>
        /// Needs bedrockOutputDeconvolution and then either a deconvolution bedrock or a layer
        /// output setting other than SURFACE_ONLY. For example, with the flag set, no deconvolution
        /// and SURFACE_ONLY the result is false, while any other layer setting makes it true.
        /// </summary>
        public bool outputTopOfRock => projectSettings.bedrockOutputDeconvolution && (profile.bedrockLayer.Deconvolution ||
            projectSettings.layerOutputSetting != eLayerOutputSetting.SURFACE_ONLY);

        /// <summary>
        /// ElasticHalfSpace selects ElasticBedrock and otherwise RigidBedrock; both wrap the same
        /// bedrock layer.
        /// </summary>
        public ComputeFileWriter.IBedrock bedrock => profile.bedrockLayer.ElasticHalfSpace ? new ElasticBedrock(profile.bedrockLayer) : new RigidBedrock(profile.bedrockLayer);

        /// <summary>
        /// MRDF is requested only for the NonMasing hysteretic formulation; every other formulation
        /// gives false.
        /// </summary>
        public bool isMRDF => projectSettings.hystereticFormulation == eHystereticFormulation.NonMasing;

        public ComputeFileWriter.IResponseSpectrum responseSpectrum => new ResponseSpectrum();

        public ComputeFileWriter.IDataHistory timeHistory => new InternalMotionTimeHistory(motion);
    }
}
