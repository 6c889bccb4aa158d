/*
 * Supplies a linear, time-domain analysis setup used when plotting damping, taking the damping
 * settings, water table, hysteretic formulation, profile and motion from the project while fixing
 * the remaining solution choices. Deconvolution, pore-pressure generation, the extra
 * equivalent-linear run and top-of-rock output are always off, interpolation is always linear, and
 * convergence uses the numIterations constant. Step control still follows the project's choice of
 * flexible or fixed stepping, but non-positive values are replaced with built-in defaults, so an
 * unset project field still yields a usable step setting.
 */
using DeepSoilProject.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeepSoilProject {
    public class DampingPlotTimeAnalysisControl : ComputeFileWriter.IAnalysisControl {
        #region Fields and Properties
        private readonly DeepSoilFile.ProjectSettings projectSettings;
        private readonly DeepSoilFile.Damping dampingSettings;
        private readonly IProfile profile;
        private readonly IMotion motion;
        private readonly IProvideUnits units;
        /// <summary>
        /// Given to ConvergenceSettings as maxIterations, against 1 in the frequency-domain damping
        /// plot.
        /// </summary>
        private const int numIterations = 5;
        #endregion
        public DampingPlotTimeAnalysisControl(DeepSoilFile.ProjectSettings projectSettings, DeepSoilFile.Damping dampingSettings, IProfile profile, IMotion motion, IProvideUnits units) {
            this.projectSettings = projectSettings;
            this.dampingSettings = dampingSettings;
            this.profile = profile;
            this.motion = motion;
            this.units = units;
        }

        #region Solution Parameters Tab
        public ComputeFileWriter.AnalysisDomain analysisDomain => ComputeFileWriter.AnalysisDomain.Time;

        public bool isDeconvolution => false;

        public ComputeFileWriter.IDeconvolutionSettings deconvolutionSettings => throw new NotImplementedException();

        public ComputeFileWriter.AnalysisType analysisType => ComputeFileWriter.AnalysisType.Linear;

        public bool shouldAlsoMakeEQL => false;

        public bool isPWPGenerated => false;

        /// <summary>
        /// Dissipation off and both boundaries permeable, regardless of the project's pore-pressure
        /// settings.
        /// </summary>
        public ComputeFileWriter.IPorePressureSettings porePressureSettings => new PorePressureSettings(false, true, true); // dissipation should never be enabled

        public ComputeFileWriter.IConvergenceSettings convergenceSettings => new ConvergenceSettings(numIterations);

        public ComputeFileWriter.ComplexShearModulusType complexShearModulusType => throw new NotImplementedException();

        public ComputeFileWriter.IEffectiveShearStrainSettings effectiveShearStrainSettings => throw new NotImplementedException();

        public ComputeFileWriter.IStepControl stepControl {
            get {
                // A maxStrainIncrement of 0 or less is replaced by 0.005, which
                // FlexibleStepControl then passes through PercentToRatio like any project value. A
                // numSubIncrements of 0 or less becomes 2, so -1 yields two increments, and
                // positive values pass through unchanged.
                return projectSettings.stepControl switch {
                    DeepSoilFile.eStepControl.FLEXIBLE => new FlexibleStepControl(projectSettings.maxStrainIncrement > 0 ? projectSettings.maxStrainIncrement : 0.005),
                    DeepSoilFile.eStepControl.FIXED => new FixedStepControl(projectSettings.numSubIncrements > 0 ? projectSettings.numSubIncrements : 2),
                    _ => throw new ArgumentException($"Unsupported step control type: {projectSettings.stepControl}")
                };
            }
        }

        /// <summary>
        /// Fixed to Linear regardless of the project's timeHistoryInterpolationMethod.
        /// </summary>
        public ComputeFileWriter.TimeHistoryInterpolationType timeHistoryInterpolationType => ComputeFileWriter.TimeHistoryInterpolationType.Linear;
        #endregion

        #region General Parameters Tab
        /// <summary>
        /// Same mapping as AnalysisControl, so an unlisted damping matrix type throws when read.
        /// </summary>
        public ComputeFileWriter.IViscousDamping viscousDamping {
            get {
                return dampingSettings.dampingMatrixType switch {
                    DeepSoilFile.Damping.eDampingMatrixType.FrequencyIndependent => new FrequencyIndependentDamping(dampingSettings),
                    DeepSoilFile.Damping.eDampingMatrixType.RayleighDamping => new RayleighDamping(dampingSettings),
                    _ => throw new ArgumentException($"Unsupported damping matrix type: {dampingSettings.dampingMatrixType}")
                };
            }
        }

        public bool shouldUpdateDampingMatrix => dampingSettings.matrixUpdateOption == DeepSoilFile.Damping.eMatrixUpdateOption.Update;

        public bool applyWaterTable => projectSettings.applyWaterTable;
        #endregion

        #region Soil
        /// <summary>
        /// A fresh list of layer adapters is built on every read.
        /// </summary>
        public IList<ComputeFileWriter.ISoilLayer> soilLayers => profile.soilLayers.Select(layer => new ComputeFileSoilLayer(layer, units)).Cast<ComputeFileWriter.ISoilLayer>().ToList();
        #endregion

        #region Bedrock & Output
        public bool outputTopOfRock => false; // don't need TOR output for plotting damping

        /// <summary>
        /// The bedrock type follows the profile's ElasticHalfSpace flag.
        /// </summary>
        public ComputeFileWriter.IBedrock bedrock => profile.bedrockLayer.ElasticHalfSpace ? new ElasticBedrock(profile.bedrockLayer) : new RigidBedrock(profile.bedrockLayer);
        #endregion

        public bool isMRDF => projectSettings.hystereticFormulation == DeepSoilFile.eHystereticFormulation.NonMasing;

        public ComputeFileWriter.IResponseSpectrum responseSpectrum => new ResponseSpectrum();

        public ComputeFileWriter.IDataHistory timeHistory => new InternalMotionTimeHistory(motion);
    }
}
