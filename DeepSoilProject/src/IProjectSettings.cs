/*
 * Holds project-wide analysis choices: solver, motion configuration, analysis and solution type,
 * hysteretic formulation, default soil model, PWP and dissipation switches, profile generation,
 * iteration and step controls, and output and FEM options. Every property has a setter except the
 * five flags at the end, which callers can only read. GetByteCopy returns the settings as a byte
 * array.
 */
using DeepSoilFile;
using DeepSoilProject.ViewModels;

namespace DeepSoilProject
{
    public interface IProjectSettings
    {
        SolverType solverType { get; set; }

        InputMotionConfiguration inputMotionConfiguration { get; set; }

        AnalysisMode analysisMode { get; set; }

        SolutionType solutionType { get; set; }

        HystereticFormulation hystereticFormulation { get; set; }

        eSoilModel defaultSoilModel { get; set; }

        bool generateExcessPWP { get; set; }

        bool enableDissipation { get; set; }

        bool topProfilePermeable { get; set; }

        bool bottomProfilePermeable { get; set; }

        bool multipleProfiles { get; set; }

        bool automaticProfileGeneration { get; set; }

        AutoProfileGenerationSettings profileGenerationSettings { get; set; }

        /// <summary>
        /// equivalentLinear and nonlinearTotalStress are separate booleans, and this interface does
        /// not rule out both being true.
        /// </summary>
        bool equivalentLinear { get; set; }

        bool nonlinearTotalStress { get; set; }

        bool applyWaterTable { get; set; }

        int numIterations { get; set; }

        double effShearStrainRatio { get; set; }

        eComplexShearModulusFormulation complexShearModulusFormulation { get; set; }

        eStepControl stepControl { get; set; }

        eIntegrationScheme integrationScheme { get; set; }

        eTimeHistoryInterpolationMethod timeHistoryInterpolationMethod { get; set; }

        eLayerOutputSetting layerOutputSetting { get; set; }

        double maxStrainIncrement { get; set; }

        int numSubIncrements { get; set; }

        double femCflFactor { get; set; }

        bool bedrockOutputDeconvolution { get; set; }

        bool displacementAnimation { get; set; }

        /// <summary>
        /// Whether halfspace options are enabled for the project
        /// </summary>
        bool areHalfspaceOptionsEnabled { get; }

        /// <summary>
        /// Whether the primary results of the output have an equivalent linear solution
        /// </summary>
        bool hasPrimaryEquivalentLinearAnalysis { get; }

        /// <summary>
        /// Whether the complementary results of the output have an equivalent linear solution
        /// </summary>
        bool hasComplementaryEquivalentLinearAnalysis { get; }

        /// <summary>
        /// This is get-only, and nothing here defines it from the primary and complementary flags
        /// above, so do not assume it is their OR.
        /// </summary>
        bool hasAnyEquivalentLinearAnalysis { get; }

        bool hasComplementaryForPWPAnalysis { get; }

        /// <summary>
        /// The layout of the returned bytes is set by the implementation.
        /// </summary>
        byte[] GetByteCopy();
    }
}
