/*
 * Wraps a ProjectSettings model so a property-driven editor can change it. Each property reads the
 * model field, and each setter writes it back through ObservableObject.SetProperty, which raises
 * change notifications. Enum settings appear either as EnumViewModel wrappers that pair the raw
 * enum with a display label, with setters storing value.enumValue, or as raw enums. buildTree
 * chooses which properties are shown, and in what order, from the analysis mode, excess PWP flag,
 * solver type and step control as they are at the moment of the call. Read-only flags at the end
 * combine several settings to tell which analyses a project implies.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DeepSoilFile;
using LORRAVIA.CommonCode;
using CommonCode;
using QuasaLia;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace DeepSoilProject.ViewModels
{

    /// <summary>
    /// The model is held by reference, so every edit made here changes the same ProjectSettings
    /// instance the caller passed in.
    /// </summary>
    public class ProjectSettingsVM
        : ObservableObject, IProjectSettings, IQuasaLia

    {
        /// <summary>
        /// The only state. It is never replaced after construction, and every property and
        /// GetByteCopy read it directly.
        /// </summary>
        ProjectSettings model;

        /// <summary>
        /// There is no null check, so a null model only fails on the first property access or
        /// serialization.
        /// </summary>
        public ProjectSettingsVM(ProjectSettings model) 
        { 
            this.model = model;
        }
        /// <summary>
        /// Serializes the model's current field values, so the bytes reflect every edit made
        /// through the setters up to this call.
        /// </summary>
        public byte[] GetByteCopy()
        {
            return SerializeHelper.SerializeProjectSettings(model);
        }

        /// <summary>
        /// Combines the folder holding the executing assembly with Resources\InputMotions. If no
        /// parent folder is found, the empty fallback leaves the relative path
        /// "Resources\InputMotions", which resolves against the current working directory.
        /// </summary>
        public static string GetDefaultMotionDirectory()
        {
            return Path.Combine(Directory.GetParent(System.Reflection.Assembly.GetExecutingAssembly().Location)?.FullName ?? "", "Resources\\InputMotions");
        }


        /// <summary>
        /// Builds a flat tree where every node sits directly under the root and is named by
        /// property via nameof. The order of the AddNodeToRoot calls is the order of the nodes, and
        /// conditional nodes depend on property values read during this call.
        /// </summary>
        public IQuasaLiaTree buildTree()
        {
            QuasaLiaTree analysisTree = new QuasaLiaTree(this);

            //Analysis settings , in the exact order
            analysisTree.AddNodeToRoot(nameof(analysisMode));
            // Pore-pressure options appear only in Nonlinear mode, and the three drainage options
            // only when excess PWP is also generated. In Linear mode, for example, solverType
            // directly follows analysisMode.
            if (analysisMode == AnalysisMode.Nonlinear)
            {
                analysisTree.AddNodeToRoot(nameof(generateExcessPWP));
                if (generateExcessPWP)
                {
                    analysisTree.AddNodeToRoot(nameof(enableDissipation));
                    analysisTree.AddNodeToRoot(nameof(topProfilePermeable));
                    analysisTree.AddNodeToRoot(nameof(bottomProfilePermeable));
                }
            }

            analysisTree.AddNodeToRoot(nameof(solverType));
            // Input motion configuration is offered only with the finite element solver. With the
            // lumped mass solver it is left out of the tree, but its model value stays as it is.
            if (solverType == SolverType.FiniteElementMethod)
            {
                analysisTree.AddNodeToRoot(nameof(inputMotionConfiguration));
            }


            analysisTree.AddNodeToRoot(nameof(solutionType));

            analysisTree.AddNodeToRoot(nameof(defaultSoilModel));
            analysisTree.AddNodeToRoot(nameof(hystereticFormulation));
            analysisTree.AddNodeToRoot(nameof(multipleProfiles));
            analysisTree.AddNodeToRoot(nameof(automaticProfileGeneration));

            analysisTree.AddNodeToRoot(nameof(equivalentLinear));
            analysisTree.AddNodeToRoot(nameof(nonlinearTotalStress));

            analysisTree.AddNodeToRoot(nameof(numIterations));
            analysisTree.AddNodeToRoot(nameof(effShearStrainRatio));
            analysisTree.AddNodeToRoot(nameof(complexShearModulusFormulation));

            analysisTree.AddNodeToRoot(nameof(stepControl));
            // FLEXIBLE step control shows maxStrainIncrement. Every other eStepControl value falls
            // to the else branch and shows numSubIncrements instead.
            if (stepControl == eStepControl.FLEXIBLE)
            {
                analysisTree.AddNodeToRoot(nameof(maxStrainIncrement));
            }
            else
            {
                analysisTree.AddNodeToRoot(nameof(numSubIncrements));
            }
            // This check depends only on the solver and not on step control, so the finite element
            // solver adds maxStrainIncrement even when step control chose numSubIncrements.
            if (solverType == SolverType.FiniteElementMethod)
            {
                analysisTree.AddNodeToRoot(nameof(maxStrainIncrement));
            }


            analysisTree.AddNodeToRoot(nameof(integrationScheme));
            analysisTree.AddNodeToRoot(nameof(timeHistoryInterpolationMethod));

            analysisTree.AddNodeToRoot(nameof(layerOutputSetting));

            analysisTree.AddNodeToRoot(nameof(bedrockOutputDeconvolution));
            analysisTree.AddNodeToRoot(nameof(displacementAnimation));

            // Properties never added above, such as applyWaterTable, femCflFactor and
            // profileGenerationSettings, do not appear in this tree.
            return analysisTree;
        }


        /// <summary>
        /// The getter wraps the stored enum with FromEnumValue, and the setter stores only
        /// value.enumValue, so assigning null throws. SetProperty compares the old and new raw
        /// values and runs the model callback and notifications only when they differ.
        /// </summary>
        [DisplayProperty("Solver type")]
        public SolverType solverType
        {
            get => EnumViewModel<eSolverType, SolverType>.FromEnumValue(model.solverType);
            set => SetProperty(model.solverType, value.enumValue, model, (m, v) => m.solverType = v);
        }

        [DisplayProperty("Input motion configuration")]
        public InputMotionConfiguration inputMotionConfiguration
        {
            get => EnumViewModel<eInputMotionConfiguration, InputMotionConfiguration>.FromEnumValue(model.inputMotionConfiguration);
            set => SetProperty(model.inputMotionConfiguration, value.enumValue, model, (m, v) => m.inputMotionConfiguration = v);
        }


        [DisplayProperty("Analysis method")]
        public AnalysisMode analysisMode
        {
            get => EnumViewModel<eAnalysisMode, AnalysisMode>.FromEnumValue(model.analysisMode);
            set => SetProperty(model.analysisMode, value.enumValue, model, (m, v) => m.analysisMode = v);
        }
        /// <summary>
        /// Builds a new list from AllOptions on every read, so callers get a separate list on each
        /// access.
        /// </summary>
        public IList<AnalysisMode> analysisModeList => EnumViewModel<eAnalysisMode, AnalysisMode>.AllOptions.ToList();


        [DisplayProperty("Generate excess PWP")]
        public bool generateExcessPWP
        {
            get => model.generateExcessPWP;
            set => SetProperty(model.generateExcessPWP, value, model, (m, v) => m.generateExcessPWP = v);
        }
        [DisplayProperty("Enable dissipation")]
        public bool enableDissipation
        {
            get => model.enableDissipation;
            set => SetProperty(model.enableDissipation, value, model, (m, v) => m.enableDissipation = v);
        }

        [DisplayProperty("Automatic profile generation")]
        public bool automaticProfileGeneration
        {
            get => model.automaticProfileGeneration;
            set => SetProperty(model.automaticProfileGeneration, value, model, (m, v) => m.automaticProfileGeneration = v);
        }
        /// <summary>
        /// This has no DisplayProperty and buildTree never adds it. It is reachable only through
        /// this property and not through the settings tree.
        /// </summary>
        public AutoProfileGenerationSettings profileGenerationSettings
        {
            get => model.profileGenerationSettings;
            set => SetProperty(model.profileGenerationSettings, value, model, (m, v) => m.profileGenerationSettings = v);
        }

        [DisplayProperty("Top profile permeable")]
        public bool topProfilePermeable
        {
            get => model.topProfilePermeable;
            set => SetProperty(model.topProfilePermeable, value, model, (m, v) => m.topProfilePermeable = v);
        }
        [DisplayProperty("Bottom profile permeable")]
        public bool bottomProfilePermeable
        {
            get => model.bottomProfilePermeable;
            set => SetProperty(model.bottomProfilePermeable, value, model, (m, v) => m.bottomProfilePermeable = v);
        }

        /// <summary>
        /// This has a display label but buildTree never adds it. Any editor built only from that
        /// tree will not show it.
        /// </summary>
        [DisplayProperty("Apply water table")]
        public bool applyWaterTable
        {
            get => model.applyWaterTable;
            set => SetProperty(model.applyWaterTable, value, model, (m, v) => m.applyWaterTable = v);
        }

        [DisplayProperty("Multiple profiles")]
        public bool multipleProfiles
        {
            get => model.multipleProfiles;
            set => SetProperty(model.multipleProfiles, value, model, (m, v) => m.multipleProfiles = v);
        }

        /// <summary>
        /// The labels of this property and the next one name the complementary analyses that
        /// hasComplementaryEquivalentLinearAnalysis and hasComplementaryForPWPAnalysis test for.
        /// </summary>
        [DisplayProperty("Complimentary analysis (Equivalent linear)")]
        public bool equivalentLinear
        {
            get => model.equivalentLinear;
            set => SetProperty(model.equivalentLinear, value, model, (m, v) => m.equivalentLinear = v);
        }

        [DisplayProperty("Complimentary analysis (Nonlinear total stress - Time domain)")]
        public bool nonlinearTotalStress
        {
            get => model.nonlinearTotalStress;
            set => SetProperty(model.nonlinearTotalStress, value, model, (m, v) => m.nonlinearTotalStress = v);
        }


        [DisplayProperty("Solution type")]
        public SolutionType solutionType
        {
            get => EnumViewModel<eSolutionType, SolutionType>.FromEnumValue(model.solutionType);
            set => SetProperty(model.solutionType, value.enumValue, model, (m, v) => m.solutionType = v);
        }



        /// <summary>
        /// This is exposed as the raw eSoilModel rather than an EnumViewModel wrapper, so the value
        /// is stored without any conversion.
        /// </summary>
        [DisplayProperty("Default soil model")]
        public eSoilModel defaultSoilModel
        {
            get => model.defaultSoilModel;
            set => SetProperty(model.defaultSoilModel, value, model, (m, v) => m.defaultSoilModel = v);
        }

        [DisplayProperty("Hysteretic formulation")]
        public HystereticFormulation hystereticFormulation
        {
            get => EnumViewModel<eHystereticFormulation, HystereticFormulation>.FromEnumValue(model.hystereticFormulation);
            set => SetProperty(model.hystereticFormulation, value.enumValue, model, (m, v) => m.hystereticFormulation = v);
        }

        [DisplayProperty("Number of iterations")]
        public int numIterations
        {
            get => model.numIterations;
            set => SetProperty(model.numIterations, value, model, (m, v) => m.numIterations = v);
        }

        [DisplayProperty("Effective shear strain ratio")]
        public double effShearStrainRatio
        {
            get => model.effShearStrainRatio;
            set => SetProperty(model.effShearStrainRatio, value, model, (m, v) => m.effShearStrainRatio = v);
        }



        [DisplayProperty("Complex shear modulus formulation")]
        public eComplexShearModulusFormulation  complexShearModulusFormulation
        {
            get => model.complexShearModulusFormulation;
            set => SetProperty(model.complexShearModulusFormulation, value, model, (m, v) => m.complexShearModulusFormulation = v);
        }


        [DisplayProperty("Step control")]
        public eStepControl stepControl
        {
            get => model.stepControl;
            set => SetProperty(model.stepControl, value, model, (m, v) => m.stepControl = v);
        }

        [DisplayProperty("Integration scheme")]
        public eIntegrationScheme integrationScheme
        {
            get => model.integrationScheme;
            set => SetProperty(model.integrationScheme, value, model, (m, v) => m.integrationScheme = v);
        }

        [DisplayProperty("Time history interpolation method")]
        public eTimeHistoryInterpolationMethod timeHistoryInterpolationMethod
        {
            get => model.timeHistoryInterpolationMethod;
            set => SetProperty(model.timeHistoryInterpolationMethod, value, model, (m, v) => m.timeHistoryInterpolationMethod = v);
        }

        [DisplayProperty("Layer output setting")]
        public eLayerOutputSetting layerOutputSetting
        {
            get => model.layerOutputSetting;
            set => SetProperty(model.layerOutputSetting, value, model, (m, v) => m.layerOutputSetting = v);
        }

        [DisplayProperty("Max strain increment")]
        public double maxStrainIncrement
        {
            get => model.maxStrainIncrement;
            set => SetProperty(model.maxStrainIncrement, value, model, (m, v) => m.maxStrainIncrement = v);
        }
        [DisplayProperty("Number of sub-increments")]
        public int numSubIncrements
        {
            get => model.numSubIncrements;
            set => SetProperty(model.numSubIncrements, value, model, (m, v) => m.numSubIncrements = v);
        }

        /// <summary>
        /// The label differs from the property name, and buildTree does not add this property.
        /// </summary>
        [DisplayProperty("Timestep reduction factor")]
        public double femCflFactor
        {
            get => model.femCflFactor;
            set => SetProperty(model.femCflFactor, value, model, (m, v) => m.femCflFactor = v);
        }

        [DisplayProperty("Bedrock output deconvolution")]
        public bool bedrockOutputDeconvolution
        {
            get => model.bedrockOutputDeconvolution;
            set => SetProperty(model.bedrockOutputDeconvolution, value, model, (m, v) => m.bedrockOutputDeconvolution = v);
        }

        [DisplayProperty("Displacement animation")]
        public bool displacementAnimation
        {
            get => model.displacementAnimation;
            set => SetProperty(model.displacementAnimation, value, model, (m, v) => m.displacementAnimation = v);
        }


        /// <summary>
        /// This is true only when all three conditions hold, matching the nesting in buildTree
        /// where the drainage options appear only under Nonlinear mode with excess PWP generated.
        /// </summary>
        public bool areHalfspaceOptionsEnabled => analysisMode == AnalysisMode.Nonlinear && generateExcessPWP && enableDissipation;
        /// <summary>
        /// The primary equivalent linear analysis needs the frequency domain together with
        /// EquivalentLinear mode. The comparison uses the unwrapped enum values, not wrapper
        /// instances.
        /// </summary>
        public bool hasPrimaryEquivalentLinearAnalysis => solutionType.enumValue == eSolutionType.FrequencyDomain &&
           analysisMode.enumValue == eAnalysisMode.EquivalentLinear;
        /// <summary>
        /// The complementary equivalent linear analysis needs the time domain, Nonlinear mode and
        /// the equivalentLinear flag. For example, the frequency domain with Nonlinear mode and the
        /// flag set gives false.
        /// </summary>
        public bool hasComplementaryEquivalentLinearAnalysis => solutionType.enumValue == eSolutionType.TimeDomain &&
            analysisMode.enumValue == eAnalysisMode.Nonlinear && equivalentLinear;

        public bool hasAnyEquivalentLinearAnalysis => hasPrimaryEquivalentLinearAnalysis || hasComplementaryEquivalentLinearAnalysis;

        /// <summary>
        /// This needs the time domain, Nonlinear mode and the nonlinearTotalStress flag, plus
        /// either excess PWP generation or the finite element solver. For example, the lumped mass
        /// solver without PWP generation gives false even with nonlinearTotalStress set.
        /// </summary>
        public bool hasComplementaryForPWPAnalysis => solutionType.enumValue == eSolutionType.TimeDomain &&
            analysisMode.enumValue == eAnalysisMode.Nonlinear && (generateExcessPWP || solverType == SolverType.FiniteElementMethod) && nonlinearTotalStress;
    }

    /// <summary>
    /// The protected constructor limits instances to these static fields and subclasses.
    /// convertToSelf returns this so the generic base can hand back the derived type.
    /// </summary>
    public class SolverType : EnumViewModel<eSolverType, SolverType>
    {

        protected SolverType(eSolverType enumValue, string displayName) : base(enumValue, displayName) { }

        protected override SolverType convertToSelf() => this;
        public static readonly SolverType LumpedMassModel = new SolverType(eSolverType.LumpedMassModel, "Lumped mass");
        public static readonly SolverType FiniteElementMethod = new SolverType(eSolverType.FiniteElementMethod, "Finite elements");
    }

    /// <summary>
    /// These three static fields are the only instances, each pairing a shaking configuration enum
    /// value with its display text.
    /// </summary>
    public class InputMotionConfiguration : EnumViewModel<eInputMotionConfiguration, InputMotionConfiguration>
    {
        protected InputMotionConfiguration(eInputMotionConfiguration enumValue, string displayName) : base(enumValue, displayName) { }

        protected override InputMotionConfiguration convertToSelf() => this;

        public static readonly InputMotionConfiguration UniDirectional = new InputMotionConfiguration(eInputMotionConfiguration.UniDirectional, "Uni-directional shaking");
        public static readonly InputMotionConfiguration BiDirectional = new InputMotionConfiguration(eInputMotionConfiguration.BiDirectional, "Bi-directional shaking");
        public static readonly InputMotionConfiguration Triirectional = new InputMotionConfiguration(eInputMotionConfiguration.TriDirectional, "Tri-directional shaking");
    }

    public class AnalysisMode : EnumViewModel<eAnalysisMode, AnalysisMode>
    {
        /// <summary>
        /// This lazily yields Linear and Nonlinear in that order and leaves out EquivalentLinear.
        /// The static fields are already set by the time this runs, so the yielded instances are
        /// not null.
        /// </summary>
        public static IEnumerable<AnalysisMode> ListNoEL()
        {
            yield return Linear;
            yield return Nonlinear;
        }
        protected AnalysisMode(eAnalysisMode enumValue, string displayName) : base(enumValue, displayName) { }

        protected override AnalysisMode convertToSelf() => this;

        /// <summary>
        /// These static readonly fields are the only AnalysisMode instances. The getters above
        /// compare against them, such as Nonlinear in buildTree and areHalfspaceOptionsEnabled.
        /// </summary>
        public static readonly AnalysisMode Linear = new AnalysisMode(eAnalysisMode.Linear, "Linear");
        public static readonly AnalysisMode EquivalentLinear = new AnalysisMode(eAnalysisMode.EquivalentLinear, "Equivalent linear");
        public static readonly AnalysisMode Nonlinear = new AnalysisMode(eAnalysisMode.Nonlinear, "Nonlinear");

    }
}
