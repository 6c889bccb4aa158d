/*
 * Declares the option sets for the analysis settings, covering soil type and model, pore-water
 * pressure model, solution domain, solver, integration scheme, curve fitting, reduction factor and
 * layer output. Every member has an explicit integer value, so the number behind an option stays
 * the same if members are reordered or new ones are appended. Many members carry a
 * System.ComponentModel Description attribute whose text can be read back through reflection for
 * display, separately from the identifier.
 */
using ProtoBuf;  // https://github.com/protobuf-net/protobuf-net; Use NuGet installation in Visual Base
using ProtoBuf.Meta;
using System.ComponentModel;
using AppAPI;

namespace DeepSoilFile
{
    public enum eSoilType
    {
        [Description("Sand")]
        Sand = 0,
        [Description("Clay")]
        Clay = 1,
        [Description("User Defined")]
        UserDefined = 2
    }

    public enum eSoilModel
    {
        [Description("GQ/H")]
        GQ_H = 0,
        [Description("MKZ")]
        MKZ = 1,
        [Description("Linear")]
        Linear = 2,
        [Description("Discrete points")]
        Points = 3,
        [Description("Yee et al.")]
        Yee = 4
    }

    /// <summary>
    /// None is numbered 5 rather than 0, so a default-initialised ePWPModel field holds
    /// Sand_Vucetic_Dobry, not None.
    /// </summary>
    public enum ePWPModel
    {
        [Description("Sand - Vucetic/Dobry")]
        Sand_Vucetic_Dobry = 0,
        [Description("Clay - Matasovic")]
        Clay_Matasovic = 1,
        [Description("Sand - GMP")]
        Sand_GMP = 2,
        [Description("Sand - Park/Ahn")]
        Sand_Park_Ahn = 3,
        [Description("General - Berrill/Davis")]
        General_Berrill_Davis = 4,
        [Description("None")]
        None = 5
    }

    /// <summary>
    /// These members have no Description attribute, so any display text must come from the
    /// identifier itself.
    /// </summary>
    public enum eSolutionType
    {
        FrequencyDomain = 0,
        TimeDomain = 1,
        StrainDomain = 2
    }

    public enum eHystereticFormulation
    {
        NonMasing = 0,
        Masing = 1
    }

    public enum eInputMotionConfiguration
    {
        UniDirectional = 0,
        BiDirectional = 1,
        TriDirectional = 2
    }

    public enum eVaryWithDepthOption
    {
        [Description("Constant value")]
        Constant_Value = 0,
        [Description("Vary with depth")]
        Vary_With_Depth = 1 // if selected use depth controlled function
    }

    public enum eVelocityRandInputMethod
    {
        GeomatrixAB = 0,
        GeomatrixCD = 1,
        USGSAB = 2,
        USGSCD = 3,
        USGSA = 4,
        USGSB = 5,
        USGSC = 6,
        USGSD = 7,
        UserDefined = 8
    }

    public enum eTimeHistoryInterpolationMethod
    {
        [Description("Linear in time domain")]
        LINEAR = 0,
        [Description("Zero-padded in frequency-domain")]
        ZERO_PADDED = 1
    }

    public enum eSolverType
    {
        LumpedMassModel = 0,
        FiniteElementMethod = 1
    }

    /// <summary>
    /// Here None is 0, so an unset field of this type means no fitting.
    /// </summary>
    public enum eFittingProcedureModel
    {
        [Description("None")]
        None = 0,

        [Description("Modulus Reduction Only (MR)")]
        MRF = 1, // modulus reduction only

        [Description("Modulus Reduction and Damping (MRD)")]
        MRDF = 2, // modulus reduction & damping

        [Description("Damping Only (D)")]
        DF = 3, // damping only fitting

        /// <summary>
        /// MRDF_UIUC is 4 here but 0 in eReductionFactorFormulation, so converting between the two
        /// enums by integer cast would pick the wrong member; map them by name or case instead.
        /// </summary>
        [Description("MRDF with UIUC Reduction Factor")]
        MRDF_UIUC = 4, // for UIUC MRDF curve with MR & D containing UIUC Reduction Factor

        [Description("MRDF with Darendeli Reduction Factor")]
        MRDF_Derendeli = 5 // for UIUC MRDF curve with MR & D containing Darendeli Reduction Factor
    }

    /// <summary>
    /// None is 2 here, so a default-initialised field of this type holds MRDF_UIUC rather than
    /// None.
    /// </summary>
    public enum eReductionFactorFormulation
    {
        [Description("MRDF-UIUC")]
        MRDF_UIUC = 0,
        [Description("MRDF-Darendeli")]
        MRDF_Darendeli = 1,
        [Description("None")]
        None = 2
    }

    public enum eLayerOutputSetting
    {
        [Description("Surface only")]
        SURFACE_ONLY = 0,
        [Description("All layers")]
        ALL_LAYERS = 1,
        [Description("At specific depths")]
        SPECIFIC_DEPTH = 2,
        [Description("At specific layers")]
        SPECIFIC_LAYERS = 3
    }

    public enum eIntegrationScheme
    {
        [Description("Implicit: Newmark Beta method")]
        IMPLICIT_NEWMARK = 0,
        [Description("Explicit: Heun's method")]
        EXPLICIT_HEUN = 1
    }

    /// <summary>
    /// FLEXIBLE is 0, so it is what an unset eStepControl field holds.
    /// </summary>
    public enum eStepControl
    {
        [Description("Flexible")]
        FLEXIBLE = 0,
        [Description("Fixed")]
        FIXED = 1
    }
}
