/*
 * Supplies a fixed, single-iteration, linear, frequency-domain analysis setup for plotting
 * damping. It reuses the project's damping matrix, water table, hysteretic formulation, profile
 * and motion, but replaces the solution choices with constants. Deconvolution, pore-pressure
 * generation, the extra equivalent-linear run and top-of-rock output are always off, and the
 * iteration limit comes from the numIterations constant rather than the project. Soil layers,
 * bedrock, viscous damping and the time history are built the same way as in AnalysisControl, so
 * keeping the two in step means editing both.
 */
using DeepSoilProject.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeepSoilProject {
    public class DampingPlotFrequencyAnalysisControl : ComputeFileWriter.IAnalysisControl {
        #region Fields and Properties
        private readonly DeepSoilFile.ProjectSettings projectSettings;
        private readonly DeepSoilFile.Damping dampingSettings;
        private readonly IProfile profile;
        private readonly IMotion motion;
        private readonly IProvideUnits units;
        /// <summary>
        /// Passed to ConvergenceSettings as maxIterations; the time-domain damping plot uses 5
        /// instead.
        /// </summary>
        private const int numIterations = 1;
        #endregion
        public DampingPlotFrequencyAnalysisControl(DeepSoilFile.ProjectSettings projectSettings, DeepSoilFile.Damping dampingSettings, IProfile profile, IMotion motion, IProvideUnits units) {
            this.projectSettings = projectSettings;
            this.dampingSettings = dampingSettings;
            this.profile = profile;
            this.motion = motion;
            this.units = units;
        }

        #region Solution Parameters Tab
        public ComputeFileWriter.AnalysisDomain analysisDomain => ComputeFileWriter.AnalysisDomain.Frequency;

        public bool isDeconvolution => false;

        public ComputeFileWriter.IDeconvolutionSettings deconvolutionSettings => throw new NotImplementedException();

        public ComputeFileWriter.AnalysisType analysisType => ComputeFileWriter.AnalysisType.Linear; // other types not supported for freq

        public bool shouldAlsoMakeEQL => false;

        public bool isPWPGenerated => false;

        /// <summary>
        /// The arguments are dissipation off, top boundary permeable and bottom boundary permeable,
        /// independent of the project's pore-pressure settings.
        /// </summary>
        public ComputeFileWriter.IPorePressureSettings porePressureSettings => new PorePressureSettings(false, true, true); // dissipation should never be enabled

        public ComputeFileWriter.IConvergenceSettings convergenceSettings => new ConvergenceSettings(numIterations);

        public ComputeFileWriter.ComplexShearModulusType complexShearModulusType => ComputeFileWriter.ComplexShearModulusType.FrequencyIndependent; // other types not supported for freq

        /// <summary>
        /// Fixed at 0.65 instead of the project's effShearStrainRatio.
        /// </summary>
        public ComputeFileWriter.IEffectiveShearStrainSettings effectiveShearStrainSettings => new EffectiveShearStrainSettings(0.65);

        public ComputeFileWriter.IStepControl stepControl => throw new NotImplementedException();

        public ComputeFileWriter.TimeHistoryInterpolationType timeHistoryInterpolationType => throw new NotImplementedException();
        #endregion

        #region General Parameters Tab
        /// <summary>
        /// Same mapping as AnalysisControl.viscousDamping, so an unlisted matrix type throws
        /// ArgumentException on read.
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
        /// Builds a new list of new layer adapters on every read, in profile order.
        /// </summary>
        public IList<ComputeFileWriter.ISoilLayer> soilLayers => profile.soilLayers.Select(layer => new ComputeFileSoilLayer(layer, units)).Cast<ComputeFileWriter.ISoilLayer>().ToList();
        #endregion

        #region Bedrock & Output
        public bool outputTopOfRock => false; // don't need TOR output for plotting damping

        /// <summary>
        /// Unlike the solution settings above, the bedrock type still follows the profile's
        /// ElasticHalfSpace flag.
        /// </summary>
        public ComputeFileWriter.IBedrock bedrock => profile.bedrockLayer.ElasticHalfSpace ? new ElasticBedrock(profile.bedrockLayer) : new RigidBedrock(profile.bedrockLayer);
        #endregion

        /// <summary>
        /// Still follows the project's hysteretic formulation, so NonMasing turns MRDF on even in
        /// this fixed setup.
        /// </summary>
        public bool isMRDF => projectSettings.hystereticFormulation == DeepSoilFile.eHystereticFormulation.NonMasing;

        public ComputeFileWriter.IResponseSpectrum responseSpectrum => new ResponseSpectrum();

        public ComputeFileWriter.IDataHistory timeHistory => new InternalMotionTimeHistory(motion);
    }
}
