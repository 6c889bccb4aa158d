namespace DeepSoilProject.ComputeFileWriter
{
    /// <summary>
    /// Base for string-backed labels. Each subclass has a private constructor, so the only
    /// instances are its static fields. Since == is not overloaded, labels compare by reference,
    /// not by FileString.
    /// </summary>
    public abstract class FileLabel
    {
        public string FileString { get; }

        protected FileLabel(string fileString)
        {
            // FileString is the exact token written to the compute file. Changing it changes the
            // file format.
            FileString = fileString;
        }
    }

    #region In File Meta Data - All Files
    public class FileMetaDataPropertyIdentifiers : FileLabel
    {
        private FileMetaDataPropertyIdentifiers(string fileString) : base(fileString) { }

        public static readonly FileMetaDataPropertyIdentifiers FileVersion = new FileMetaDataPropertyIdentifiers("FILE_VERSION");

    }
    #endregion

    #region Analysis Domain - All files
    /// <summary>
    /// Deconvolution and TimeAndFrequency are produced by LabelResolver from other settings.
    /// Callers set Frequency or Time.
    /// </summary>
    public class AnalysisDomain : FileLabel
    {
        private AnalysisDomain(string fileString) : base(fileString) { }

        /// <summary>
        /// The file string that identifies the section of the file where the analysis domain is specified.
        /// </summary>
        public static readonly string SectionFileString = "ANALYSIS_DOMAIN";

        public static readonly AnalysisDomain Frequency = new AnalysisDomain("FREQUENCY");
        public static readonly AnalysisDomain Time = new AnalysisDomain("TIME");
        public static readonly AnalysisDomain StrainControlled = new AnalysisDomain("STRAIN");
        public static readonly AnalysisDomain Deconvolution = new AnalysisDomain("DECONVOLUTION");
        /// <summary>
        /// The "+" is part of the token. This is the label for a time-domain nonlinear run that
        /// also produces an equivalent-linear result.
        /// </summary>
        public static readonly AnalysisDomain TimeAndFrequency = new AnalysisDomain("TIME+FREQUENCY");
    }

    /// <summary>
    /// The keys for the layer indices and output type used when analysisDomain is Deconvolution.
    /// </summary>
    public class DeconvolutionSettingIdentifiers : FileLabel
    {
        DeconvolutionSettingIdentifiers(string fileString) : base(fileString) { }

        public static readonly DeconvolutionSettingIdentifiers InputLayerIndex = new DeconvolutionSettingIdentifiers("DECON_IN");
        public static readonly DeconvolutionSettingIdentifiers OutputLayerIndex = new DeconvolutionSettingIdentifiers("DECON_OUT");
        public static readonly DeconvolutionSettingIdentifiers OutputType = new DeconvolutionSettingIdentifiers("DECON_OUT_TYPE");
    }

    public class DeconvolutionOutputType : FileLabel
    {
        DeconvolutionOutputType(string fileString) : base(fileString) { }

        public static readonly DeconvolutionOutputType Outcrop = new DeconvolutionOutputType("OUTCROP");
        public static readonly DeconvolutionOutputType Within = new DeconvolutionOutputType("WITHIN");
    }

    #endregion

    #region Analysis Type - All files

    /// <summary>
    /// Linear here is a different instance from SoilModelType.Linear and
    /// TimeHistoryInterpolationType.Linear, even though all three write "LINEAR". Compare only
    /// within the same type.
    /// </summary>
    public class AnalysisType : FileLabel
    {
        private AnalysisType(string fileString) : base(fileString) { }

        /// <summary>
        /// The file string that identifies the section of the file where the analysis type is specified.
        /// </summary>
        public static readonly string SectionFileString = "ANALYSIS_TYPE";

        public static readonly AnalysisType Linear = new AnalysisType("LINEAR");
        public static readonly AnalysisType EquivalentLinear = new AnalysisType("EQUIVALENT_LINEAR");
        public static readonly AnalysisType Nonlinear = new AnalysisType("NONLINEAR");
        /// <summary>
        /// This is not a valid input setting. GetAnalysisTypeLabel throws when it is set directly
        /// and writes it only for Nonlinear with isPWPGenerated.
        /// </summary>
        public static readonly AnalysisType NonlinearPWP = new AnalysisType("NONLINEAR+PWP");
    }

    #endregion

    #region Pore Pressure Settings - Nonlinear PWP

    /// <summary>
    /// DissipationTimeStep writes "TIME_STEP", the same token as
    /// InternalTimeHistoryPropertyIdentifiers.TimeStep. Which one is meant depends on the section
    /// it appears in.
    /// </summary>
    public class PorePressureSettingIdentifiers : FileLabel
    {
        private PorePressureSettingIdentifiers(string fileString) : base(fileString) { }
        public static readonly PorePressureSettingIdentifiers Dissipation = new PorePressureSettingIdentifiers("DISSIPATION");
        public static readonly PorePressureSettingIdentifiers TopBoundaryPermeable = new PorePressureSettingIdentifiers("TOP_BOUNDARY_PERMEABLE");
        public static readonly PorePressureSettingIdentifiers BottomBoundaryPermeable = new PorePressureSettingIdentifiers("BOTTOM_BOUNDARY_PERMEABLE");
        public static readonly PorePressureSettingIdentifiers DissipationTimeStep = new PorePressureSettingIdentifiers("TIME_STEP");
    }

    #endregion

    #region Shear Type (For Control EQL Only)

    /// <summary>
    /// These are only meaningful in equivalent-linear control. They choose whether layer stiffness
    /// is given as a modulus or as a velocity.
    /// </summary>
    public class ShearType : FileLabel
    {
        private ShearType(string fileString) : base(fileString) { }

        /// <summary>
        /// The file string that identifies the section of the file where the shear type is specified.
        /// </summary>
        public static readonly string SectionFileString = "SHEAR_TYPE";

        public static readonly ShearType Modulus = new ShearType("MODULUS");
        public static readonly ShearType Velocity = new ShearType("VELOCITY");
    }

    #endregion

    #region Complex Shear Modulus Type

    public class ComplexShearModulusType : FileLabel
    {
        private ComplexShearModulusType(string fileString) : base(fileString) { }

        /// <summary>
        /// The file string that identifies the section of the file where the complex shear modulus type is specified.
        /// </summary>
        public static readonly string SectionFileString = "COMPLEX_MOD";

        /// <summary>
        /// The tokens do not follow the member names. Keep each pairing exactly as written here.
        /// </summary>
        public static readonly ComplexShearModulusType FrequencyIndependent = new ComplexShearModulusType("SHAKE_FI");
        public static readonly ComplexShearModulusType FrequencyDependent = new ComplexShearModulusType("SHAKE_FD");
        public static readonly ComplexShearModulusType Simplified = new ComplexShearModulusType("KRAMER");
    }

    #endregion

    #region Effective Shear Strain Settings

    public class EffectiveShearStrainSettingIdentifiers : FileLabel
    {
        private EffectiveShearStrainSettingIdentifiers(string fileString) : base(fileString) { }

        public static readonly EffectiveShearStrainSettingIdentifiers EffectiveShearStrainRatio = new EffectiveShearStrainSettingIdentifiers("EFFECTIVE_SSR");
    }

    #endregion

    #region Convergence Settings

    /// <summary>
    /// LabelResolver fills these keys with domain-dependent values. In the frequency domain the
    /// tolerance is fixed and the iteration count is 1 for a linear analysis.
    /// </summary>
    public class ConvergenceSettingIdentifiers : FileLabel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConvergenceSettingIdentifiers"/> class.
        /// </summary>
        /// <param name="fileString"></param>
        private ConvergenceSettingIdentifiers(string fileString) : base(fileString) { }

        public static readonly ConvergenceSettingIdentifiers MaxIterations = new ConvergenceSettingIdentifiers("MAX_ITERATIONS");
        public static readonly ConvergenceSettingIdentifiers ErrorTol = new ConvergenceSettingIdentifiers("ERROR_TOL");
    }

    #endregion

    #region Step Control

    /// <summary>
    /// Fixed control goes with NUM_INC, and flexible control goes with MAX_STRAIN_INC. Each step
    /// type has its own property class below.
    /// </summary>
    public class StepControlType : FileLabel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StepControlType"/> class.
        /// </summary>
        private StepControlType(string fileString) : base(fileString) { }

        /// <summary>
        /// The file string that identifies the section of the file where the step control type is specified.
        /// </summary>
        public static readonly string SectionFileString = "STEP_CONTROL";

        public static readonly StepControlType Fixed = new StepControlType("FIXED");
        public static readonly StepControlType Flexible = new StepControlType("FLEXIBLE");
    }

    public class FixedStepControlPropertyIdentifiers : FileLabel
    {
        private FixedStepControlPropertyIdentifiers(string fileString) : base(fileString) { }

        public static readonly FixedStepControlPropertyIdentifiers NumIncrements = new FixedStepControlPropertyIdentifiers("NUM_INC");
    }

    public class FlexibleStepControlPropertyIdentifiers : FileLabel
    {
        private FlexibleStepControlPropertyIdentifiers(string fileString) : base(fileString) { }

        public static readonly FlexibleStepControlPropertyIdentifiers MaxStrainIncrement = new FlexibleStepControlPropertyIdentifiers("MAX_STRAIN_INC");
    }

    #endregion

    #region Data Sources and History Types

    /// <summary>
    /// External data is written to the fixed file name from ExternalTimeHistoryLabelResolver.
    /// Internal data is written inline using the internal-history keys.
    /// </summary>
    public class DataSourceType : FileLabel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceType"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private DataSourceType(string fileString) : base(fileString) { }

        public static readonly DataSourceType External = new DataSourceType("EXTERNAL");
        public static readonly DataSourceType Internal = new DataSourceType("INTERNAL");
    }

    public class DataHistoryType : FileLabel
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="DataHistoryType"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private DataHistoryType(string fileString) : base(fileString) { }

        /// <summary>
        /// The type of time history data; this is used in the InputFile
        /// </summary>
        /// <value>
        ///   <c>AccelerationHistory</c> if the time history data is an acceleration history. <br/>
        ///   <c>StrainHistory</c> if the time history data is a strain history. <br/>
        /// </value>
        public static readonly DataHistoryType AccelerationHistory = new DataHistoryType("ACCELERATION_HISTORY");
        /// <summary>
        /// A strain history is a companion to the STRAIN analysis domain.
        /// </summary>
        public static readonly DataHistoryType StrainHistory = new DataHistoryType("STRAIN_HISTORY");
    }

    #region Internal Data History

    /// <summary>
    /// NUM_POINTS and STRAIN are also used by DiscretePointsModelPropertyIdentifiers. The enclosing
    /// section decides what each one means.
    /// </summary>
    public class InternalDataHistoryPropertyIdentifiers : FileLabel
    {
        private InternalDataHistoryPropertyIdentifiers(string fileString) : base(fileString) { }

        public static readonly InternalDataHistoryPropertyIdentifiers NumPoints = new InternalDataHistoryPropertyIdentifiers("NUM_POINTS");
        public static readonly InternalDataHistoryPropertyIdentifiers Acceleration = new InternalDataHistoryPropertyIdentifiers("ACCEL");
        public static readonly InternalDataHistoryPropertyIdentifiers Strain = new InternalDataHistoryPropertyIdentifiers("STRAIN");
    }

    #endregion

    #region Internal Time History

    public class InternalTimeHistoryPropertyIdentifiers : FileLabel
    {
        private InternalTimeHistoryPropertyIdentifiers(string fileString) : base(fileString) { }

        public static readonly InternalTimeHistoryPropertyIdentifiers TimeStep = new InternalTimeHistoryPropertyIdentifiers("TIME_STEP");
    }

    public class TimeHistoryInterpolationType : FileLabel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TimeHistoryInterpolationType"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private TimeHistoryInterpolationType(string fileString) : base(fileString) { }

        /// <summary>
        /// The file string that identifies the section of the file where the interpolation type is specified.
        /// </summary>
        public static readonly string SectionFileString = "INTERPOLATION";

        /// <summary>
        /// This is the same "LINEAR" token as the analysis and soil-model labels, but in the
        /// INTERPOLATION section.
        /// </summary>
        public static readonly TimeHistoryInterpolationType Linear = new TimeHistoryInterpolationType("LINEAR");

        /// <summary>
        /// This is not recommended: it may not follow the time history well, non-physically increases the energy flow through the system, and changes the frequency content of the signal dramatically.
        /// </summary>
        public static readonly TimeHistoryInterpolationType ZeroPadded = new TimeHistoryInterpolationType("ZERO_PADDED");
    }

    #endregion

    #endregion
    #region Damping

    #region Viscous Damping

    /// <summary>
    /// Rayleigh is never written on its own. GetRayleighDampingTypeLabel adds "_" and the number of
    /// values to it.
    /// </summary>
    public class ViscousDampingType : FileLabel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViscousDampingType"/> class.
        /// Purpose: Since the Rayleigh Damping type can result in a suffix after the prefix, we need a public field.
        /// </summary>
        /// <param name="fileString"></param>
        private ViscousDampingType(string fileString) : base(fileString) { }

        public static readonly string SectionFileString = "VISCOUS_DAMPING";

        public static readonly ViscousDampingType FrequencyIndependent = new ViscousDampingType("FREQ_IND");
        public static readonly ViscousDampingType Rayleigh = new ViscousDampingType("RAYLEIGH");
    }

    #endregion

    #region Rayleigh Damping

    public class RayleighDampingType : FileLabel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RayleighDampingType"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private RayleighDampingType(string fileString) : base(fileString) { }

        /// <summary>
        /// The file string that identifies the section of the file where the Rayleigh damping type is specified.
        /// </summary>
        public static readonly string SectionFileString = "RAYLEIGH_TYPE";

        /// <summary>
        /// This selects whether the Rayleigh values are given as mode numbers or as frequencies.
        /// </summary>
        public static readonly RayleighDampingType Modes = new RayleighDampingType("MODES");
        public static readonly RayleighDampingType Frequencies = new RayleighDampingType("FREQUENCIES");
    }

    public class DampingMatrixUpdatePropertyIdentifiers : FileLabel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DampingMatrixUpdatePropertyIdentifiers"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private DampingMatrixUpdatePropertyIdentifiers(string fileString) : base(fileString) { }

        public static readonly DampingMatrixUpdatePropertyIdentifiers dampingUpdate = new DampingMatrixUpdatePropertyIdentifiers("DAMPING_UPDATE");
    }

    #endregion

    #endregion

    #region Soil Layer and Properties

    #region Soil Layers

    /// <summary>
    /// DiscretePoints here supplies the token that SoilModelType.DiscretePoints reuses.
    /// </summary>
    public class SoilDynamicCurvesType : FileLabel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SoilDynamicCurvesType"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private SoilDynamicCurvesType(string fileString) : base(fileString) { }

        public static readonly string SectionFileString = "DYNAMIC_CURVES";

        public static readonly SoilDynamicCurvesType NonlinearParameters = new SoilDynamicCurvesType("NL_PARAMETERS");
        public static readonly SoilDynamicCurvesType DiscretePoints = new SoilDynamicCurvesType("DISCRETE_POINTS");
    }


    /// <summary>
    /// NUM_LAYERS and WATER_TABLE are profile-wide values. LAYER, OUTPUT and TOP_OF_ROCK describe
    /// an individual layer.
    /// </summary>
    public class SoilLayerPropertyIdentifiers : FileLabel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SoilLayerPropertyIdentifiers"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private SoilLayerPropertyIdentifiers(string fileString) : base(fileString) { }

        public static readonly SoilLayerPropertyIdentifiers numLayers = new SoilLayerPropertyIdentifiers("NUM_LAYERS");
        /// <summary>
        /// The value written under this key comes from GetWaterTableLabel. It is a 1-based layer
        /// number, with 0 meaning none.
        /// </summary>
        public static readonly SoilLayerPropertyIdentifiers WaterTable = new SoilLayerPropertyIdentifiers("WATER_TABLE");

        public static readonly SoilLayerPropertyIdentifiers LayerIndex = new SoilLayerPropertyIdentifiers("LAYER");
        public static readonly SoilLayerPropertyIdentifiers WantOutput = new SoilLayerPropertyIdentifiers("OUTPUT");
        public static readonly SoilLayerPropertyIdentifiers TopOfRock = new SoilLayerPropertyIdentifiers("TOP_OF_ROCK");
    }

    public class SoilModelType : FileLabel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SoilModelType"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private SoilModelType(string fileString) : base(fileString) { }

        public static readonly string SectionFileString = "MODEL";

        /// <summary>
        /// Note: Use the default models, since they are already setup to work together.
        /// </summary>
        public static readonly SoilModelType MKZ = new SoilModelType("MKZ");
        public static readonly SoilModelType GQH = new SoilModelType("GQ");
        public static readonly SoilModelType Linear = new SoilModelType("LINEAR");
        public static readonly SoilModelType Yee = new SoilModelType("YEE");
        /// <summary>
        /// UserDefined and UserDefinedPython are chosen by file extension in
        /// UserDefinedModelLabelResolver. Neither is meant to be picked by hand.
        /// </summary>
        public static readonly SoilModelType UserDefined = new SoilModelType("USER");
        public static readonly SoilModelType UserDefinedPython = new SoilModelType("USER_PYTHON");
        /// <summary>
        /// This takes its string from SoilDynamicCurvesType, so the two always write the same
        /// token. Change it in that class only.
        /// </summary>
        public static readonly SoilModelType DiscretePoints = new SoilModelType(SoilDynamicCurvesType.DiscretePoints.FileString);
    }

    /// <summary>
    /// The property identifiers for a base <see cref="SoilModelType"/> layer only.
    /// </summary>
    public class BaseSoilModelPropertyIdentifiers : FileLabel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseSoilModelPropertyIdentifiers"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private BaseSoilModelPropertyIdentifiers(string fileString) : base(fileString) { }

        public static readonly BaseSoilModelPropertyIdentifiers Thickness = new BaseSoilModelPropertyIdentifiers("THICKNESS");
        /// <summary>
        /// Ordinary layers use "WEIGHT". Strain-controlled analyses use the separate "UNIT_WEIGHT"
        /// key, which is the same token as the elastic halfspace unit weight.
        /// </summary>
        public static readonly BaseSoilModelPropertyIdentifiers UnitWeight = new BaseSoilModelPropertyIdentifiers("WEIGHT");
        public static readonly BaseSoilModelPropertyIdentifiers ShearWaveVelocity = new BaseSoilModelPropertyIdentifiers("SHEAR");
        public static readonly BaseSoilModelPropertyIdentifiers SmallStrainDampingRatio = new BaseSoilModelPropertyIdentifiers("SS_DAMP");
        public static readonly BaseSoilModelPropertyIdentifiers UnitWeightStrainControlled = new BaseSoilModelPropertyIdentifiers("UNIT_WEIGHT");
        public static readonly BaseSoilModelPropertyIdentifiers EffectiveVerticalStress = new BaseSoilModelPropertyIdentifiers("EFFECTIVE_STRESS");
    }
    public class MKZModelPropertyIdentifiers : FileLabel
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="MKZModelPropertyIdentifiers"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private MKZModelPropertyIdentifiers(string fileString) : base(fileString) { }

        /// <summary>
        /// "REFERENCE_STRAIN" is also used by the Yee model. The MODEL section decides which model
        /// reads it.
        /// </summary>
        public static readonly MKZModelPropertyIdentifiers ReferenceStrain = new MKZModelPropertyIdentifiers("REFERENCE_STRAIN");
        public static readonly MKZModelPropertyIdentifiers ReferenceStress = new MKZModelPropertyIdentifiers("REFERENCE_STRESS");
        public static readonly MKZModelPropertyIdentifiers Beta = new MKZModelPropertyIdentifiers("BETA");
        public static readonly MKZModelPropertyIdentifiers S = new MKZModelPropertyIdentifiers("S");
        public static readonly MKZModelPropertyIdentifiers B = new MKZModelPropertyIdentifiers("B");
        public static readonly MKZModelPropertyIdentifiers D = new MKZModelPropertyIdentifiers("D");

    }

    public class GQHModelPropertyIdentifiers : FileLabel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GQHModelPropertyIdentifiers"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private GQHModelPropertyIdentifiers(string fileString) : base(fileString) { }

        public static readonly GQHModelPropertyIdentifiers ShearStrength = new GQHModelPropertyIdentifiers("STRENGTH");
        public static readonly GQHModelPropertyIdentifiers Theta1 = new GQHModelPropertyIdentifiers("THETA1");
        public static readonly GQHModelPropertyIdentifiers Theta2 = new GQHModelPropertyIdentifiers("THETA2");
        public static readonly GQHModelPropertyIdentifiers Theta3 = new GQHModelPropertyIdentifiers("THETA3");
        public static readonly GQHModelPropertyIdentifiers Theta4 = new GQHModelPropertyIdentifiers("THETA4");
        public static readonly GQHModelPropertyIdentifiers Theta5 = new GQHModelPropertyIdentifiers("THETA5");
        public static readonly GQHModelPropertyIdentifiers A = new GQHModelPropertyIdentifiers("A");
    }

    /// <summary>
    /// Has no keys of its own. A linear layer is written with the base properties only.
    /// </summary>
    public class LinearModelPropertyIdentifiers : FileLabel
    {
        private LinearModelPropertyIdentifiers(string fileString) : base(fileString) { }

    }

    public class DiscretePointsModelPropertyIdentifiers : FileLabel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DiscretePointsModelPropertyIdentifiers"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private DiscretePointsModelPropertyIdentifiers(string fileString) : base(fileString) { }

        /// <summary>
        /// This header opens each curve block within a discrete-points layer. It is separate from
        /// the "DYNAMIC_CURVES" section string.
        /// </summary>
        public static readonly string DynamicCurveSectionFileString = "DYNAMIC_CURVE";

        public static readonly DiscretePointsModelPropertyIdentifiers NumPoints = new DiscretePointsModelPropertyIdentifiers("NUM_POINTS");
        public static readonly DiscretePointsModelPropertyIdentifiers Strain = new DiscretePointsModelPropertyIdentifiers("STRAIN");
        public static readonly DiscretePointsModelPropertyIdentifiers Modulus = new DiscretePointsModelPropertyIdentifiers("MODULUS");
        public static readonly DiscretePointsModelPropertyIdentifiers Damping = new DiscretePointsModelPropertyIdentifiers("DAMPING");
    }

    public class YeeModelPropertyIdentifiers : FileLabel
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="YeeModelPropertyIdentifiers"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private YeeModelPropertyIdentifiers(string fileString) : base(fileString) { }

        public static readonly YeeModelPropertyIdentifiers ReferenceStrain = new YeeModelPropertyIdentifiers("REFERENCE_STRAIN");
        public static readonly YeeModelPropertyIdentifiers Alpha = new YeeModelPropertyIdentifiers("ALPHA");
        public static readonly YeeModelPropertyIdentifiers Gamma1 = new YeeModelPropertyIdentifiers("GAMMA_1");
        public static readonly YeeModelPropertyIdentifiers ShearStrength = new YeeModelPropertyIdentifiers("STRENGTH");
    }

    public class UserDefinedModelPropertyIdentifiers : FileLabel
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="UserDefinedModelPropertyIdentifiers"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private UserDefinedModelPropertyIdentifiers(string fileString) : base(fileString) { }

        /// <summary>
        /// For a Python model, DLL_PATH holds the bridging DLL and MODULE holds the script name
        /// without its extension. For a native DLL, MODULE is empty.
        /// </summary>
        public static readonly UserDefinedModelPropertyIdentifiers DllPath = new UserDefinedModelPropertyIdentifiers("DLL_PATH");
        public static readonly UserDefinedModelPropertyIdentifiers Module = new UserDefinedModelPropertyIdentifiers("MODULE");
        public static readonly UserDefinedModelPropertyIdentifiers Parameters = new UserDefinedModelPropertyIdentifiers("PARAMETERS");
    }


    #region MRDF

    public class MRDFType : FileLabel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MRDFType"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private MRDFType(string fileString) : base(fileString) { }

        /// <summary>
        /// The file string that identifies the section of the file where the MRDF type is specified.
        /// </summary>
        public static readonly string SectionFileString = "MRDF";

        /// <summary>
        /// NONE means no modulus-reduction/damping correction is applied. P1 to P3 accompany the
        /// other choices.
        /// </summary>
        public static readonly MRDFType None = new MRDFType("NONE");
        public static readonly MRDFType Darendeli = new MRDFType("DARENDELI");
        public static readonly MRDFType UIUC = new MRDFType("UIUC"); // UIUC-PMR
    }

    public class MRDFPropertyIdentifiers : FileLabel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MRDFPropertyIdentifiers"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private MRDFPropertyIdentifiers(string fileString) : base(fileString) { }

        public static readonly MRDFPropertyIdentifiers P1 = new MRDFPropertyIdentifiers("P1");
        public static readonly MRDFPropertyIdentifiers P2 = new MRDFPropertyIdentifiers("P2");
        public static readonly MRDFPropertyIdentifiers P3 = new MRDFPropertyIdentifiers("P3");


    }
    #endregion

    #region PWP

    public class PWPModelType : FileLabel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PWPModelType"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private PWPModelType(string fileString) : base(fileString) { }

        /// <summary>
        /// The file string that identifies the section of the file where the PWP model type is specified.
        /// </summary>
        public static readonly string SectionFileString = "PWP_MODEL";

        /// <summary>
        /// The prefix letter on these tokens is part of the engine's token, and the tokens do not
        /// always follow the member names. Keep each pairing exactly as written.
        /// </summary>
        public static readonly PWPModelType SandVuceticDobry = new PWPModelType("S_VD"); // Furthermore, each model has a designated class (Clay or Sand indicated by C_ and S_).
        public static readonly PWPModelType ClayMatasovic = new PWPModelType("C_M");
        public static readonly PWPModelType SandGMP = new PWPModelType("S_GMP");
        public static readonly PWPModelType SandParkAhn = new PWPModelType("G_PA");
        public static readonly PWPModelType GeneralBerrillDavis = new PWPModelType("S_BD");
    }

    public class BasePWPModelPropertyIdentifiers : FileLabel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BasePWPModelPropertyIdentifiers"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private BasePWPModelPropertyIdentifiers(string fileString) : base(fileString) { }
        /// <summary>
        /// These keys are written for every PWP model, in addition to that model's own keys.
        /// </summary>
        public static readonly BasePWPModelPropertyIdentifiers MaxRu = new BasePWPModelPropertyIdentifiers("RU");
        public static readonly BasePWPModelPropertyIdentifiers Cv = new BasePWPModelPropertyIdentifiers("CV");
        public static readonly BasePWPModelPropertyIdentifiers CvExponent = new BasePWPModelPropertyIdentifiers("CV_EXPONENT");
        // Note that start iteration (Ru fraction) will also be used for all models.
    }

    public class SandVuceticDobryPWPModelPropertyIdentifiers : FileLabel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SandVuceticDobryPWPModelPropertyIdentifiers"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private SandVuceticDobryPWPModelPropertyIdentifiers(string fileString) : base(fileString) { }
        public static readonly SandVuceticDobryPWPModelPropertyIdentifiers F1 = new SandVuceticDobryPWPModelPropertyIdentifiers("PWP_F1");
        public static readonly SandVuceticDobryPWPModelPropertyIdentifiers S = new SandVuceticDobryPWPModelPropertyIdentifiers("PWP_S");
        public static readonly SandVuceticDobryPWPModelPropertyIdentifiers P = new SandVuceticDobryPWPModelPropertyIdentifiers("PWP_P");
        public static readonly SandVuceticDobryPWPModelPropertyIdentifiers F2 = new SandVuceticDobryPWPModelPropertyIdentifiers("PWP_F2");
        /// <summary>
        /// "PWP_G" is shared with the clay model, and "PWP_V" is shared with several sand and
        /// general models. The keys are read under the chosen PWP_MODEL.
        /// </summary>
        public static readonly SandVuceticDobryPWPModelPropertyIdentifiers ThresholdStrain = new SandVuceticDobryPWPModelPropertyIdentifiers("PWP_G");
        public static readonly SandVuceticDobryPWPModelPropertyIdentifiers DegradationParameter = new SandVuceticDobryPWPModelPropertyIdentifiers("PWP_V");
    }

    public class ClayMatasovicPWPModelPropertyIdentifiers : FileLabel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ClayMatasovicPWPModelPropertyIdentifiers"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private ClayMatasovicPWPModelPropertyIdentifiers(string fileString) : base(fileString) { }
        public static readonly ClayMatasovicPWPModelPropertyIdentifiers A = new ClayMatasovicPWPModelPropertyIdentifiers("PWP_A");
        public static readonly ClayMatasovicPWPModelPropertyIdentifiers B = new ClayMatasovicPWPModelPropertyIdentifiers("PWP_B");
        public static readonly ClayMatasovicPWPModelPropertyIdentifiers C = new ClayMatasovicPWPModelPropertyIdentifiers("PWP_C");
        public static readonly ClayMatasovicPWPModelPropertyIdentifiers D = new ClayMatasovicPWPModelPropertyIdentifiers("PWP_D");
        public static readonly ClayMatasovicPWPModelPropertyIdentifiers S = new ClayMatasovicPWPModelPropertyIdentifiers("PWP_S");
        public static readonly ClayMatasovicPWPModelPropertyIdentifiers R = new ClayMatasovicPWPModelPropertyIdentifiers("PWP_R");
        public static readonly ClayMatasovicPWPModelPropertyIdentifiers ThresholdStrain = new ClayMatasovicPWPModelPropertyIdentifiers("PWP_G");
    }

    public class SandGMPPWPModelPropertyIdentifiers : FileLabel
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="SandGMPPWPModelPropertyIdentifiers"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private SandGMPPWPModelPropertyIdentifiers(string fileString) : base(fileString) { }
        public static readonly SandGMPPWPModelPropertyIdentifiers Alpha = new SandGMPPWPModelPropertyIdentifiers("PWP_ALPHA");
        public static readonly SandGMPPWPModelPropertyIdentifiers RelativeDensity = new SandGMPPWPModelPropertyIdentifiers("PWP_DR");
        public static readonly SandGMPPWPModelPropertyIdentifiers FinesContent = new SandGMPPWPModelPropertyIdentifiers("PWP_FC"); // Fines content in %
        public static readonly SandGMPPWPModelPropertyIdentifiers DegradationParameter = new SandGMPPWPModelPropertyIdentifiers("PWP_V");

    }

    public class SandParkAhnPWPModelPropertyIdentifiers : FileLabel
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="SandParkAhnPWPModelPropertyIdentifiers"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private SandParkAhnPWPModelPropertyIdentifiers(string fileString) : base(fileString) { }
        public static readonly SandParkAhnPWPModelPropertyIdentifiers Alpha = new SandParkAhnPWPModelPropertyIdentifiers("PWP_ALPHA");
        public static readonly SandParkAhnPWPModelPropertyIdentifiers Beta = new SandParkAhnPWPModelPropertyIdentifiers("PWP_BETA");
        public static readonly SandParkAhnPWPModelPropertyIdentifiers DamageMax = new SandParkAhnPWPModelPropertyIdentifiers("PWP_DRU1");
        public static readonly SandParkAhnPWPModelPropertyIdentifiers CSRThreshold = new SandParkAhnPWPModelPropertyIdentifiers("PWP_CSRT");
        public static readonly SandParkAhnPWPModelPropertyIdentifiers DegradationParameter = new SandParkAhnPWPModelPropertyIdentifiers("PWP_V");
    }

    public class GeneralBerrillDavisPWPModelPropertyIdentifiers : FileLabel
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="GeneralBerrillDavisPWPModelPropertyIdentifiers"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private GeneralBerrillDavisPWPModelPropertyIdentifiers(string fileString) : base(fileString) { }

        public static readonly GeneralBerrillDavisPWPModelPropertyIdentifiers Alpha = new GeneralBerrillDavisPWPModelPropertyIdentifiers("PWP_ALPHA");
        public static readonly GeneralBerrillDavisPWPModelPropertyIdentifiers Beta = new GeneralBerrillDavisPWPModelPropertyIdentifiers("PWP_BETA");
        public static readonly GeneralBerrillDavisPWPModelPropertyIdentifiers DegradationParameter = new GeneralBerrillDavisPWPModelPropertyIdentifiers("PWP_V");

    }


    #endregion

    #region Halfspace

    /// <summary>
    /// ELASTIC requires the three keys in ElasticHalfSpacePropertyIdentifiers.
    /// </summary>
    public class HalfspaceType : FileLabel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HalfspaceType"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private HalfspaceType(string fileString) : base(fileString) { }
        /// <summary>
        /// The file string that identifies the section of the file where the halfspace type is specified.
        /// </summary>
        public static readonly string SectionFileString = "HALFSPACE";

        public static readonly HalfspaceType Rigid = new HalfspaceType("RIGID");
        public static readonly HalfspaceType Elastic = new HalfspaceType("ELASTIC");

    }

    public class ElasticHalfSpacePropertyIdentifiers : FileLabel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ElasticHalfSpacePropertyIdentifiers"/> class.
        /// </summary>
        /// <param name="fileString">The file string.</param>
        private ElasticHalfSpacePropertyIdentifiers(string fileString) : base(fileString) { }

        public static readonly ElasticHalfSpacePropertyIdentifiers UnitWeight = new ElasticHalfSpacePropertyIdentifiers("UNIT_WEIGHT");
        /// <summary>
        /// "SHEAR" matches the soil-layer shear wave velocity key. The halfspace section decides
        /// which one is meant.
        /// </summary>
        public static readonly ElasticHalfSpacePropertyIdentifiers ShearWaveVelocity = new ElasticHalfSpacePropertyIdentifiers("SHEAR");
        public static readonly ElasticHalfSpacePropertyIdentifiers DampingRatio = new ElasticHalfSpacePropertyIdentifiers("DAMPING");
    }

    #endregion


    #endregion

    #endregion

    #region Response Spectrum

    /// <summary>
    /// All options are frequency variants. They differ in how the spectrum is computed, not in the
    /// domain of the analysis.
    /// </summary>
    public class ResponseSpectrumType : FileLabel
    {
        private ResponseSpectrumType(string fileString) : base(fileString) { }
        /// <summary>
        /// The file string that identifies the section of the file where the response spectrum type is specified.
        /// </summary>
        public static readonly string SectionFileString = "RS_TYPE";

        public static readonly ResponseSpectrumType Frequency = new ResponseSpectrumType("FREQUENCY");

        public static readonly ResponseSpectrumType FrequencyExtended = new ResponseSpectrumType("FREQUENCY_EXTENDED");
        public static readonly ResponseSpectrumType FrequencyNGA = new ResponseSpectrumType("FREQUENCY_NGA");
        public static readonly ResponseSpectrumType FrequencyDuhamel = new ResponseSpectrumType("FREQUENCY_DUHAMEL");
        public static readonly ResponseSpectrumType FrequencyNewmark = new ResponseSpectrumType("FREQUENCY_NEWMARK");
    }

    #endregion

}
