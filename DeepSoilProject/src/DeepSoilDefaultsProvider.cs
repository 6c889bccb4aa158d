/*
 * Builds default instances of the project file's model types and registers each builder with a
 * DefaultFactory, tagged by the type it produces. The constructor wraps every Get method in a
 * DefaultHelper<T>, so the factory can hand out a default for whichever type is requested. Several
 * builders compose others: project settings embed auto profile generation settings, a soil layer
 * embeds a reference curve, and a profile embeds a bedrock layer. The only shared state is the
 * optional preferences object, read only to choose metric or imperial units. Every Get method
 * creates new objects on each call.
 */
using DeepSoilFile;
using LORRAVIA.CommonCode;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace DeepSoilProject
{
    public class DeepSoilDefaultsProvider
    {
        protected const string defaultFontName = "Segoe UI";

        //private member variables
        private IDeepsoilPreferences preferences { get; }

        //public member variables
        public DefaultFactory DefaultsFactory { get; }

        /// <summary>
        /// Preferences may be null; in that case only the units choice changes, falling back to
        /// metric.
        /// </summary>
        public DeepSoilDefaultsProvider(IDeepsoilPreferences? preferences = null)
        {
            this.preferences = preferences;

            // Each helper pairs a model type with the method group that builds it; the methods
            // read this.preferences when they run, and preferences is assigned before this array
            // is built, so any call the factory makes sees it.
            var helpers = new DefaultFactory.IDefaultProviderHelper[]
            {
                new DefaultFactory.DefaultHelper<DeepSoilFile.ProjectSettings>(GetDefaultProjectSettings),
                new DefaultFactory.DefaultHelper<DeepSoilFile.DisplayOptions>(GetDefaultDisplayOptions),
                new DefaultFactory.DefaultHelper<Damping>(GetDefaultDampingSettings),
                new DefaultFactory.DefaultHelper<DescriptionSettings>(GetDefaultDescriptionSettings),
                new DefaultFactory.DefaultHelper<DocumentViewDisplayOptions>(GetDefaultDocumentViewDisplayOptions),
                new DefaultFactory.DefaultHelper<SoilLayer>(GetDefaultSoilLayer),
                new DefaultFactory.DefaultHelper<BedrockLayer>(GetDefaultBedrockLayer),
                new DefaultFactory.DefaultHelper<Profile>(GetDefaultProfile),
                new DefaultFactory.DefaultHelper<ReferenceCurve>(GetDefaultReferenceCurve),
                new DefaultFactory.DefaultHelper<AutoProfileGenerationSettings>(GetDefaultAutoProfileGenerationSettings)
            };

            // DefaultsFactory is set only here, so the set of supported default types is fixed for
            // the life of this provider.
            DefaultsFactory = new DefaultFactory(helpers);
        }

        /// <summary>
        /// Defaults to an equivalent linear, frequency domain analysis with 15 iterations and an
        /// effective shear strain ratio of 0.65; excess pore pressure generation and dissipation
        /// are off, and both profile boundaries are permeable.
        /// </summary>
        public ProjectSettings GetDefaultProjectSettings()
        {
            // The equivalentLinear flag is set true to agree with analysisMode; units use
            // preferences?.isMetric ?? true, so null preferences give metric, while preferences
            // with isMetric false give imperial.
            ProjectSettings ps = new ProjectSettings
            {
                solverType = eSolverType.LumpedMassModel,
                inputMotionConfiguration = eInputMotionConfiguration.UniDirectional,
                analysisMode = eAnalysisMode.EquivalentLinear,
                solutionType = eSolutionType.FrequencyDomain,
                hystereticFormulation = eHystereticFormulation.NonMasing,
                deconvolutionOutputType = eDeconvolutionOutputType.Outcrop,
                defaultSoilModel = eSoilModel.GQ_H,
                generateExcessPWP = false,
                enableDissipation = false,
                topProfilePermeable = true,
                bottomProfilePermeable = true,
                multipleProfiles = false,
                equivalentLinear = true,
                nonlinearTotalStress = false,
                applyWaterTable = false,
                numIterations = 15,
                effShearStrainRatio = 0.65,
                complexShearModulusFormulation = eComplexShearModulusFormulation.FREQUENCY_INDEPENDENT,
                stepControl = eStepControl.FLEXIBLE,
                integrationScheme = eIntegrationScheme.IMPLICIT_NEWMARK,
                timeHistoryInterpolationMethod = eTimeHistoryInterpolationMethod.LINEAR,
                layerOutputSetting = eLayerOutputSetting.ALL_LAYERS,
                maxStrainIncrement = 0.005,
                numSubIncrements = 1,
                femCflFactor = 0.9,
                bedrockOutputDeconvolution = false,
                displacementAnimation = true,
                profileGenerationSettings = GetDefaultAutoProfileGenerationSettings(),
                units = new DeepSoilUnits() { isMetric = preferences?.isMetric ?? true }
            };

            return ps;

        }

        /// <summary>
        /// Only the default chart series colour is set; every other display option keeps the value
        /// its own type gives it.
        /// </summary>
        public DisplayOptions GetDefaultDisplayOptions()
        {
            var displayOptions = new DisplayOptions()
            {
                defaultChartDisplayOptions = new ChartDefaultDisplayOptions()
                {
                    DefaultSeriesColor = Color.Blue
                }
            };
            return displayOptions;
        }

        /// <summary>
        /// Frequency independent damping matrix with both solution views shown; all four mode
        /// frequencies start at zero.
        /// </summary>
        public Damping GetDefaultDampingSettings()
        {
            return new Damping()
            {
                dampingMatrixType = Damping.eDampingMatrixType.FrequencyIndependent,
                rayleighDampingType = Damping.eRayleighDampingType.Frequencies,
                matrixUpdateOption = Damping.eMatrixUpdateOption.Update,
                modeFrequencyOption = Damping.eModeFrequencyOption.Two,
                showFreqDomainSolution = true,
                showTimeDomainSolution = true,
                modeFreq1 = 0,
                modeFreq2 = 0,
                modeFreq3 = 0,
                modeFreq4 = 0
            };
        }

        /// <summary>
        /// Every text field starts empty except DateCreated, stamped at call time with the local
        /// time in the current culture's format, so two calls made at different moments give
        /// different stamps.
        /// </summary>
        public DescriptionSettings GetDefaultDescriptionSettings()
        {
            return new DescriptionSettings()
            {
                ProjectTitle = "",
                Analysis = "",
                Author = "",
                Company = "",
                DateCreated = "Created on " + DateTime.Now.ToString(),
                Comment1 = "",
                Comment2 = "",
                Comment3 = "",
                Comment4 = "",
                Comment5 = ""
            };
        }

        /// <summary>
        /// No fields are set here; the object keeps the defaults its own constructor gives.
        /// </summary>
        public DocumentViewDisplayOptions GetDefaultDocumentViewDisplayOptions()
        {
            return new DocumentViewDisplayOptions();
        }

        /// <summary>
        /// A 1-unit-thick layer whose lists start empty rather than null, so callers can add points
        /// and dynamics directly; it gets its own reference curve from GetDefaultReferenceCurve.
        /// </summary>
        public SoilLayer GetDefaultSoilLayer()
        {
            return new SoilLayer()
            {
                Thickness = 1,
                DiscretePointsData = new List<DiscretePoint>(),
                output = new LayerOutput(),
                soilLayerDynamics = new List<SoilLayerDynamics>(),
                ReferenceCurve = GetDefaultReferenceCurve(),
                Cv = 0,
                Cv_Exponent = 0,
                pwpModel = ePWPModel.None,
                reductionFactorFormulation = eReductionFactorFormulation.None,
                A0_VolumetricResponse = 0.4,
                Eta_dsr = 0.51,
                K0_FEM = 0,
                PoissonRatio = 0,
                Permeability_FEM = 1e-7,
                Porosity_FEM = 1.0,
                a0_FEM = 1.0,
                a1_FEM = 0.0,
                a2_FEM = 0.0,
                b_exp = 0.5,
                PWaveVelocity = 0,
                Dmin_volumetric = 0
            };
        }

        /// <summary>
        /// Named "Bedrock" and coloured light gray; every numeric property, including velocities,
        /// unit weight and indexes, starts at zero for the caller to set.
        /// </summary>
        public BedrockLayer GetDefaultBedrockLayer()
        {
            return new BedrockLayer()
            {
                Name = "Bedrock",
                Color = System.Drawing.Color.LightGray,
                ShearWaveVelocity = 0,
                UnitWeight = 0,
                DampingRatio = 0,
                HalfspaceCV = 0,
                MotionRecordedSoilLayerIndex = 0,
                Index1Based = 0,
                PWaveVelocity = 0,

            };
        }

        /// <summary>
        /// A profile with no soil layers or output depths; its bedrock comes from
        /// GetDefaultBedrockLayer, so each profile gets a separate bedrock instance.
        /// </summary>
        public Profile GetDefaultProfile()
        {
            return new Profile()
            {
                soilLayers = new List<SoilLayer>(),
                outputDepths = new List<double>(),
                bedrockLayer = GetDefaultBedrockLayer()

            };
        }

        /// <summary>
        /// Reference curve inputs: N 10, OCR 1, Frequency 1, PI 0 and FC 90, with an empty list of
        /// curve dynamics.
        /// </summary>
        public ReferenceCurve GetDefaultReferenceCurve()
        {
            return new ReferenceCurve()
            {
                N = 10,
                OCR = 1,
                Frequency = 1,
                PI = 0,
                FC = 90,
                curveDynamics = new List<SoilLayerDynamics>()
            };
        }

        /// <summary>
        /// One profile with a 50 Hz maximum frequency; generated layer thicknesses are bounded
        /// between 1 and 10, and HasBeenGenerated starts false.
        /// </summary>
        public AutoProfileGenerationSettings GetDefaultAutoProfileGenerationSettings()
        {
            return new AutoProfileGenerationSettings()
            {
                //General settings
                numProfiles = 1,
                MaximumFrequency = 50,   //50 Hz

                // dynamic curve randomness settings
                DynamicCurveRand_p1 = -1,
                DynamicCurveRand_p2 = 0,
                DynamicCurveRand_SigmaBound = 1.5,

                //thickness randomness
                ThicknessRand_MinThickness = 1,
                ThicknessRand_MaxThickness = 10,
                ThicknessRand_C1 = 10.86,
                ThicknessRand_C2 = 0.89,
                ThicknessRand_C3 = 1.98,

                HasBeenGenerated = false
            };
        }

    }
}
