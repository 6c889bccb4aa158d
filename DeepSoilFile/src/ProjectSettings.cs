/*
 * Holds the project-wide analysis options saved in the ProjectSettings blob. These cover units,
 * analysis and solution choices, pore-pressure and permeability flags, iteration and integration
 * controls, deconvolution layer indexes, automatic profile generation and solver settings, each
 * with a fixed protobuf tag from 1 to 32. CopyProperties and Clone copy member by member but share
 * the two nested objects, units and profileGenerationSettings, with the source.
 * SerializeHelper.CopyProjectSettings gives a fully separate copy.
 */
using ProtoBuf;

namespace DeepSoilFile
{
    [ProtoContract]
    public class ProjectSettings
    {
        public ProjectSettings() { }

        public ProjectSettings(ProjectSettings other)
        {
            CopyProperties(other);
        }

        /// <summary>
        /// This is a reference type, and the parameterless constructor leaves it null, so callers
        /// such as Model must set it.
        /// </summary>
        [ProtoMember(1)]
        public DeepSoilUnits units { get; set; }

        /// <summary>
        /// Enum members are saved as numbers, so reordering an enum's members changes how existing
        /// files read back.
        /// </summary>
        [ProtoMember(2)]
        public eAnalysisMode analysisMode { get; set; }

        // In Matlab code this is linear (1), Non-Linear (2), Iterative Linear (3)
        [ProtoMember(3)]
        public eSolutionType solutionType { get; set; }

        [ProtoMember(4)]
        public eHystereticFormulation hystereticFormulation { get; set; }

        [ProtoMember(5)]
        public eDeconvolutionOutputType deconvolutionOutputType { get; set; }

        [ProtoMember(6)]
        public eSoilModel defaultSoilModel { get; set; }

        // Generate Excess Pore Water Pressure Option
        [ProtoMember(7)]
        public bool generateExcessPWP { get; set; }

        [ProtoMember(8)]
        public bool enableDissipation { get; set; }

        [ProtoMember(9)]
        public bool topProfilePermeable { get; set; }
        [ProtoMember(10)]
        public bool bottomProfilePermeable { get; set; }

        [ProtoMember(11)]
        public bool multipleProfiles { get; set; }

        [ProtoMember(12)]
        public bool equivalentLinear { get; set; }

        [ProtoMember(13)]
        public bool applyWaterTable { get; set; }

        /// <summary>
        /// A new instance leaves this at zero, as it does the other numeric members, and no range
        /// is checked here.
        /// </summary>
        [ProtoMember(14)]
        public int numIterations { get; set; }

        [ProtoMember(15)]
        public double effShearStrainRatio { get; set; }

        [ProtoMember(16)]
        public eComplexShearModulusFormulation complexShearModulusFormulation { get; set; }

        [ProtoMember(17)]
        public eStepControl stepControl { get; set; }

        [ProtoMember(18)]
        public eIntegrationScheme integrationScheme { get; set; }

        [ProtoMember(19)]
        public eTimeHistoryInterpolationMethod timeHistoryInterpolationMethod { get; set; }

        [ProtoMember(20)]
        public eLayerOutputSetting layerOutputSetting { get; set; }

        [ProtoMember(21)]
        public double maxStrainIncrement { get; set; }

        [ProtoMember(22)]
        public int numSubIncrements { get; set; }

        [ProtoMember(23)]
        public bool bedrockOutputDeconvolution { get; set; }

        [ProtoMember(24)]
        public bool displacementAnimation { get; set; }

        //For deconvolution with multiple layers
        [ProtoMember(25)]
        public int DeconInputLayerIndex { get; set; } // Soil layer # input motion is deconvolved to

        [ProtoMember(26)]
        public int DeconOutputLayerIndex { get; set; } // Soil layer # the deconvolved motion is specified for

        [ProtoMember(27)]
        public bool automaticProfileGeneration { get; set; }

        /// <summary>
        /// A nested protobuf message that may be null, since no constructor here creates it.
        /// </summary>
        [ProtoMember(28)]
        public AutoProfileGenerationSettings profileGenerationSettings { get; set; }

        [ProtoMember(29)]
        public bool nonlinearTotalStress { get; set; }

        // Solver type for total stress analysis
        [ProtoMember(30)]
        public eSolverType solverType { get; set; }

        // Input motion configuration for deconvolution
        [ProtoMember(31)]
        public eInputMotionConfiguration inputMotionConfiguration { get; set; }

        // CFL multiplier for FEM auto time step (dt = cflFactor * dx / vs)
        [ProtoMember(32)]
        public double femCflFactor { get; set; }


        /// <summary>
        /// Copies all 32 members, and other must not be null. units and profileGenerationSettings
        /// are copied as references, so changing clone.units.isMetric also changes the source's
        /// units. Any new member added to the class must also be added here.
        /// </summary>
        public void CopyProperties(ProjectSettings other)
        {
            units = other.units;
            analysisMode = other.analysisMode;
            solutionType = other.solutionType;
            hystereticFormulation = other.hystereticFormulation;
            deconvolutionOutputType = other.deconvolutionOutputType;
            defaultSoilModel = other.defaultSoilModel;
            generateExcessPWP = other.generateExcessPWP;
            enableDissipation = other.enableDissipation;
            topProfilePermeable = other.topProfilePermeable;
            bottomProfilePermeable = other.bottomProfilePermeable;
            multipleProfiles = other.multipleProfiles;
            equivalentLinear = other.equivalentLinear;
            applyWaterTable = other.applyWaterTable;
            numIterations = other.numIterations;
            effShearStrainRatio = other.effShearStrainRatio;
            complexShearModulusFormulation = other.complexShearModulusFormulation;
            stepControl = other.stepControl;
            integrationScheme = other.integrationScheme;
            timeHistoryInterpolationMethod = other.timeHistoryInterpolationMethod;
            layerOutputSetting = other.layerOutputSetting;
            maxStrainIncrement = other.maxStrainIncrement;
            numSubIncrements = other.numSubIncrements;
            bedrockOutputDeconvolution = other.bedrockOutputDeconvolution;
            displacementAnimation = other.displacementAnimation;
            DeconInputLayerIndex = other.DeconInputLayerIndex;
            DeconOutputLayerIndex = other.DeconOutputLayerIndex;
            automaticProfileGeneration = other.automaticProfileGeneration;
            profileGenerationSettings = other.profileGenerationSettings;
            nonlinearTotalStress = other.nonlinearTotalStress;
            solverType = other.solverType;
            inputMotionConfiguration = other.inputMotionConfiguration;
            femCflFactor = other.femCflFactor;
        }
        /// <summary>
        /// Shallow in the same way as CopyProperties, so use SerializeHelper.CopyProjectSettings
        /// when the nested objects must be separate too.
        /// </summary>
        public ProjectSettings Clone() => new ProjectSettings(this);

    }

}
