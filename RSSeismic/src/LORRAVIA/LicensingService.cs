/*
 * Declares the enumerations used by licence checking: the kind of HASP protection key in use
 * (local hardware, local software or remote software) and the integer feature identifiers a key
 * can grant. Both carry the HASP Envelope protection attribute and hold no logic of their own.
 */
using Aladdin.HASP.Envelope;

namespace LORRAVIA
{
    [EnvelopeMethodProtectionAttributes(
     SymbolObfuscation = EnvelopeSymbolObfuscation.FullAndFormat
     )]

    internal enum eHaspKeyType
    {
        /// <summary>
        /// Values are set explicitly from zero, so LOCAL_HL_KEY is also the default of an
        /// unassigned eHaspKeyType.
        /// </summary>
        LOCAL_HL_KEY = 0,
        LOCAL_SL_KEY = 1,
        REMOTE_SL_KEY = 2,
        /// <summary>
        /// Has no explicit value, so it takes the next one, 3, which equals the count of real key
        /// types and fits as an array size or loop bound.
        /// </summary>
        NUM_KEY_TYPES
    }

    /// <summary>
    /// Every member has an explicit value, so adding or reordering members leaves existing numbers
    /// unchanged; the number, not the position, identifies a feature.
    /// </summary>
    [EnvelopeMethodProtectionAttributes(
     SymbolObfuscation = EnvelopeSymbolObfuscation.FullAndFormat
     )]
    internal enum eSafenetFeatures
    {
        /// <summary>
        /// Zero is the enum default, so an unset feature field reads as this invalid value.
        /// </summary>
        ROC_INVALID_FEATURE = 0,
        ROC_FEATURE_DIPS_6 = 1,
        ROC_FEATURE_ROCTOPPLE_1 = 2,
        ROC_FEATURE_RS3_1 = 3,
        ROC_FEATURE_ROCFALL_5 = 4,
        ROC_FEATURE_SETTLE3D_3 = 5,
        ROC_FEATURE_ROCDATA_5 = 6,
        ROC_FEATURE_SWEDGE_6 = 7,
        ROC_FEATURE_ROCPLANE_3 = 8,
        ROC_FEATURE_PHASE2_9 = 9,
        ROC_FEATURE_SLIDE_7 = 10,
        ROC_FEATURE_UNWEDGE_4 = 11,
        ROC_FEATURE_ROCSUPPORT_4 = 12,
        ROC_FEATURE_EXAMINE3D_4 = 13,
        ROC_FEATURE_SLIDE_6 = 14,
        ROC_FEATURE_PHASE2_8 = 15,
        ROC_FEATURE_UNWEDGE_3 = 16,
        ROC_FEATURE_ROCSUPPORT_3 = 17,
        ROC_FEATURE_CPILLAR_4 = 18,
        ROC_FEATURE_RSPILE_1 = 19,
        ROC_FEATURE_DIPS_7 = 20,
        ROC_FEATURE_RSTEST_1 = 21,
        ROC_FEATURE_RS3_2 = 22,
        ROC_FEATURE_ROCFALL_6 = 23,
        ROC_FEATURE_SETTLE3D_4 = 24,
        ROC_FEATURE_SLIDE3 = 25,
        ROC_FEATURE_RSPILE_2 = 26,
        ROC_FEATURE_SLIDE_8 = 27,
        ROC_FEATURE_ROCFALL_7 = 28,
        ROC_FEATURE_RS2_2019 = 29,
        ROC_FEATURE_SLIDE3_2019 = 30,
        ROC_FEATURE_RS3_2019 = 31,
        ROC_FEATURE_EXAMINE3_2019 = 32,
        ROC_MPLUS_FEATURE_ROCPLANE = 33,
        ROC_MPLUS_FEATURE_ROCTOPPLE = 34,
        ROC_MPLUS_FEATURE_SWEDGE = 35,
        ROC_MPLUS_FEATURE_UNWEDGE = 36,
        ROC_MPLUS_FEATURE_ROCFALL = 37,
        ROC_MPLUS_FEATURE_ROCSUPPORT = 38,
        ROC_MPLUS_FEATURE_SLIDE2 = 39,
        ROC_MPLUS_FEATURE_RSPILE = 40,
        ROC_MPLUS_FEATURE_DIPS = 41,
        ROC_MPLUS_FEATURE_CPILLAR = 42,
        ROC_MPLUS_FEATURE_RS3 = 43,
        ROC_MPLUS_FEATURE_SLIDE3 = 44,
        ROC_MPLUS_FEATURE_RS2 = 45,
        ROC_MPLUS_FEATURE_SETTLE = 46,
        ROC_MPLUS_FEATURE_EX3 = 47,
        ROC_MPLUS_FEATURE_RSDATA = 48,
        ROC_MPLUS_FEATURE_ROCFALL3 = 49,
        ROC_MPLUS_FEATURE_ROCSLOPE = 50,
        ROC_MPLUS_FEATURE_RSLOG_OFFLINE = 51,
        ROC_MPLUS_FEATURE_ROCSLOPE2 = 52,
        ROC_MPLUS_FEATURE_ROCTUNNEL3 = 53,
        ROC_MPLUS_FEATURE_RSWALL = 54,
        ROC_MPLUS_FEATURE_RSSEISMIC = 55,
        /// <summary>
        /// Values 56 to 59 are skipped; casting one of them to this enum yields an unnamed value
        /// for which Enum.IsDefined returns false.
        /// </summary>
        ROC_MPLUS_FEATURE_SHAPEMETRIX = 60,
        ROC_MPLUS_FEATURE_BLASTMETRIX = 61,
        ROC_MPLUS_FEATURE_FRAGMENTER = 62
    }
}
