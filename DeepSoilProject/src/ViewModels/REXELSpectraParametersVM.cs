/*
 * Wraps a RexelTargetSpectrumParameters model for a property editor. Each public property converts
 * between the model's stored form and an enum or double the UI edits: strings, 1-based integers,
 * nullable doubles, year counts or probabilities. When the model holds no value, the property
 * falls back to the model's default constants. Attributes supply the label and the combo enum for
 * each property, and mark the ones that reset. buildTree then picks which properties appear, based
 * on the SeismicCode currently stored in the model.
 */
using System;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using DeepSoilProject.REXEL;
using QuasaLia;

namespace DeepSoilProject.ViewModels;

public class REXELSpectraParametersVM : ObservableObject, ISpectraParametersViewModel
{
    /// <summary>
    /// The model passed in is stored as the interface, and the model property casts it back, so
    /// that cast holds as long as _model is only set here.
    /// </summary>
    public REXELSpectraParametersVM(RexelTargetSpectrumParameters model)
    {
        _model = model;
    }

    /// <summary>
    /// Returns a fixed XAML FlowDocument string with a paragraph, a hyperlink and a citation, for
    /// display as rich text; nothing in it depends on the model.
    /// </summary>
    public string Description => "<FlowDocument xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\"><Paragraph>This feature uses the service provided by ESM REXEL-target-spectrum web-service<LineBreak /><LineBreak />Website: <Hyperlink NavigateUri=\"https://esm-db.eu/esmws/rexel-target-spectrum/1/\">https://esm-db.eu/esmws/rexel-target-spectrum/1/</Hyperlink><LineBreak /><LineBreak />Reference: Sgobba, S., Puglia, R., Pacor F., Luzi, L., Russo, E., Felicetta, C., Lanzano, G., D'Amico, M., Baraschino, R., Baltzopoulos, G., Iervolino, I. REXELweb: a tool for selection of ground-motion records from the Engineering Strong Motion database (ESM). 7th International Conference on Earthquake Geotechnical Engineering (ICEGE) 17 - 20 June 2019, Roma, Italy</Paragraph></FlowDocument>";

    private ISpectraParameters _model { get; set; }

    public RexelTargetSpectrumParameters model => (RexelTargetSpectrumParameters)_model;

    /// <summary>
    /// Returns the same model instance that every property below reads and writes.
    /// </summary>
    public ISpectraParameters GetParametersModel() { return _model; }

    [DisplayProperty("Building code")]
    [ComboProperty(typeof(eSeismicCode))]
    [ResettingProperty]
    public eSeismicCode SeismicCode
    {
        // An empty or null stored code falls back to SEISMIC_CODE_DEFAULT; either string is turned
        // into the enum through GetEnumValue.
        get
        {
            return string.IsNullOrEmpty(model.SeismicCode)
                ? RexelTargetSpectrumParameters.SEISMIC_CODE_DEFAULT.GetEnumValue<eSeismicCode>()
                : model.SeismicCode.GetEnumValue<eSeismicCode>();
        }

        // Writes the enum name only when it differs, but raises change notification on every set.
        // buildTree reads this value to choose nodes.
        set
        {
            if (model.SeismicCode != value.ToString())
            {
                model.SeismicCode = value.ToString();
            }
            OnPropertyChanged();
        }
    }

    [DisplayProperty("Spectrum type")]
    [ComboProperty(typeof(eEC8SpectrumType))]
    [ResettingProperty]
    public eEC8SpectrumType SpectrumType
    {
        // The model stores a 1-based number and the enum is 0-based, so one is subtracted; a
        // stored 2 gives enum value 1. Stored values above 2 or below 0 use the default, and so
        // does a null, through the ?? branch.
        get
        {
            return model.SpectrumType is (> 2 or < 0)
                ? (eEC8SpectrumType)(RexelTargetSpectrumParameters.SPECTRUM_TYPE_DEFAULT - 1)
                : (eEC8SpectrumType)((model.SpectrumType ?? RexelTargetSpectrumParameters.SPECTRUM_TYPE_DEFAULT) - 1);
        }
        set
        {
            // Adds one back to store the 1-based form; enum value 0 is written as 1.
            if (model.SpectrumType != (int)value + 1)
            {
                model.SpectrumType = (int)value + 1;
                OnPropertyChanged();
            }
        }
    }

    [DisplayProperty("Site")]
    [ComboProperty(typeof(eSoilClass))]
    [ResettingProperty]
    public eSoilClass SoilClass
    {
        // Same pattern as SeismicCode: an empty string means the default, otherwise the stored
        // name is parsed.
        get
        {
            return string.IsNullOrEmpty(model.SoilClass)
                ? RexelTargetSpectrumParameters.SOIL_CLASS_DEFAULT.GetEnumValue<eSoilClass>()
                : model.SoilClass.GetEnumValue<eSoilClass>();
        }

        set
        {
            if (model.SoilClass != value.ToString())
            {
                model.SoilClass = value.ToString();
                OnPropertyChanged();
            }
        }
    }

    [DisplayProperty("Topography")]
    [ComboProperty(typeof(eTopographicClass))]
    [ResettingProperty]
    public eTopographicClass TopographicClass
    {
        // Uses the same empty-or-default, then parse, rule as SoilClass.
        get
        {
            return string.IsNullOrEmpty(model.TopographicClass)
                ? RexelTargetSpectrumParameters.TOPOGRAPHIC_CLASS_DEFAULT.GetEnumValue<eTopographicClass>()
                : model.TopographicClass.GetEnumValue<eTopographicClass>();
        }

        set
        {
            if (model.TopographicClass != value.ToString())
            {
                model.TopographicClass = value.ToString();
                OnPropertyChanged();
            }
        }
    }

    [DisplayProperty("Latitude (degrees)", "angle")]
    public double Latitude
    {
        get
        {
            // A null latitude reads as LATITUDE_DEFAULT, but the model keeps null until a value is
            // set.
            return model.Latitude ?? RexelTargetSpectrumParameters.LATITUDE_DEFAULT;
        }

        set
        {
            // If the stored value is null, this comparison is true, so the first set always writes
            // and notifies.
            if (model.Latitude != value)
            {
                model.Latitude = value;
                OnPropertyChanged();
            }
        }
    }

    [DisplayProperty("Longitude (degrees)", "angle")]
    public double Longitude
    {
        get
        {
            // As with Latitude, null reads as the default without being written back.
            return model.Longitude ?? RexelTargetSpectrumParameters.LONGITUDE_DEFAULT;
        }

        set
        {
            if (model.Longitude != value)
            {
                model.Longitude = value;
                OnPropertyChanged();
            }
        }
    }

    [DisplayProperty("Base PGA (g)")]
    public double BasePGA
    {
        get
        {
            // BasePGA is shown in g units per the label; null falls back to PGA_DEFAULT.
            return model.BasePGA ?? RexelTargetSpectrumParameters.PGA_DEFAULT;
        }

        set
        {
            if (model.BasePGA != value)
            {
                model.BasePGA = value;
                OnPropertyChanged();
            }
        }
    }

    [DisplayProperty("Nominal life")]
    [ComboProperty(typeof(eNominalLife))]
    [ResettingProperty]
    public eNominalLife NominalLife
    {
        get
        {

            // The model stores the life in years. Only 10, 50 and 100 map to enum values; any
            // other stored number, including a different default, throws.
            return (model.NominalLife ?? RexelTargetSpectrumParameters.NORMAL_LIFE_DEFAULT) switch
            {
                10 => eNominalLife.Ten,
                50 => eNominalLife.Fifty,
                100 => eNominalLife.Hundred,
                _ => throw new ArgumentException("Unsupported value"),
            };
        }
        set
        {
            // Each enum case writes its year count. An enum value outside these three leaves the
            // model unchanged, yet change notification is still raised.
            switch (value)
            {
                case eNominalLife.Ten:
                    model.NominalLife = 10;
                    break;
                case eNominalLife.Fifty:
                    model.NominalLife = 50;
                    break;
                case eNominalLife.Hundred:
                    model.NominalLife = 100;
                    break;
            }
            OnPropertyChanged();
        }
    }

    [DisplayProperty("Functional type")]
    [ComboProperty(typeof(eBuildingFunctional))]
    [ResettingProperty]
    public eBuildingFunctional BuildingFunctional
    {
        get
        {
            // Same 1-based storage as SpectrumType, with a range up to 4; a stored 3 gives enum
            // value 2, and out-of-range or null values use BUILDING_FUNCTIONAL_DEFAULT.
            return model.BuildingFunctional is (> 4 or < 0)
            ? (eBuildingFunctional)(RexelTargetSpectrumParameters.BUILDING_FUNCTIONAL_DEFAULT - 1)
            : (eBuildingFunctional)((model.BuildingFunctional ?? RexelTargetSpectrumParameters.BUILDING_FUNCTIONAL_DEFAULT) - 1);
        }

        set
        {
            if (model.BuildingFunctional != (int)value + 1)
            {
                model.BuildingFunctional = (int)value + 1;
                OnPropertyChanged();
            }
        }
    }

    [DisplayProperty("Limit state")]
    [ComboProperty(typeof(eLimitState))]
    [ResettingProperty]
    public eLimitState LimitState
    {
        get
        {
            // The same empty-or-default, then parse, rule as the other string-backed enums.
            return string.IsNullOrEmpty(model.LimitState)
                ? RexelTargetSpectrumParameters.LIMIT_STATE_DEFAULT.GetEnumValue<eLimitState>()
                : model.LimitState.GetEnumValue<eLimitState>();
        }

        set
        {
            if (model.LimitState != value.ToString())
            {
                model.LimitState = value.ToString();
                OnPropertyChanged();
            }
        }
    }

    [DisplayProperty("Aggregation level")]
    [ComboProperty(typeof(eAggregationLevel))]
    [ResettingProperty]
    public eAggregationLevel AggregationLevel
    {
        get
        {
            // The model stores the enum's description in lower case, not its name, so the default
            // constant must be in that same form to match.
            string valueToCompare = string.IsNullOrEmpty(model.AggregationLevel)
                ? RexelTargetSpectrumParameters.AGGREGATION_LEVEL_DEFAULT
                : model.AggregationLevel;
            // Scans every enum value and returns the first whose lower-cased description equals
            // the stored text; if none matches, the loop ends and the getter throws.
            foreach (eAggregationLevel value in Enum.GetValues<eAggregationLevel>())
            {
                if (value.GetDescription().ToLower() == valueToCompare)
                {
                    return value;
                }
            }
            throw new ArgumentException("Unsupported value");
        }

        set
        {
            // The comparison uses the description as is, while the stored text is lower-cased, so
            // a description with capitals is written and notified again on each set.
            if (model.AggregationLevel != value.GetDescription())
            {
                model.AggregationLevel = value.GetDescription().ToLower();
                OnPropertyChanged();
            }
        }
    }

    [DisplayProperty("Probability of exceedance")]
    [ComboProperty(typeof(eProbabilityOfExceedance))]
    [ResettingProperty]
    public eProbabilityOfExceedance ProbabilityOfExceedance
    {
        get
        {

            // Rounding to two places lets near values match; 0.0499 rounds to 0.05 and gives
            // PointZeroFive. Any other rounded value, such as 0.2, throws.
            return Math.Round(model.ProbabilityOfExceedance ?? RexelTargetSpectrumParameters.PROBABILITY_OF_EXCEEDANCE_DEFAULT, 2) switch
            {
                0.01 => eProbabilityOfExceedance.PointZeroOne,
                0.02 => eProbabilityOfExceedance.PointZeroTwo,
                0.05 => eProbabilityOfExceedance.PointZeroFive,
                0.1 => eProbabilityOfExceedance.PointOne,
                0.39 => eProbabilityOfExceedance.PointThirtyNine,
                0.5 => eProbabilityOfExceedance.PointFive,
                _ => throw new ArgumentException("Unsupported value"),
            };
        }
        set
        {
            // Each case writes the probability that the getter maps back to the same enum value.
            // Unlisted enum values leave the model unchanged but still notify.
            switch(value)
            {
                case eProbabilityOfExceedance.PointZeroOne:
                    model.ProbabilityOfExceedance = 0.01;
                    break;
                case eProbabilityOfExceedance.PointZeroTwo:
                    model.ProbabilityOfExceedance = 0.02;
                    break;
                case eProbabilityOfExceedance.PointZeroFive:
                    model.ProbabilityOfExceedance = 0.05;
                    break;
                case eProbabilityOfExceedance.PointOne:
                    model.ProbabilityOfExceedance = 0.1;
                    break;
                case eProbabilityOfExceedance.PointThirtyNine:
                    model.ProbabilityOfExceedance = 0.39;
                    break;
                case eProbabilityOfExceedance.PointFive:
                    model.ProbabilityOfExceedance = 0.5;
                    break;
            }
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Builds a fresh tree rooted at this view model, listing only the properties that apply to the
    /// current code. It must be called again after SeismicCode changes for the node set to follow.
    /// </summary>
    public IQuasaLiaTree buildTree()
    {
        // Build the tree.
        QuasaLiaTree tree = new QuasaLiaTree(this); // Make the root.

        // These four nodes are added for every code, before the code-specific ones.
        tree.AddNodeToRoot(nameof(SeismicCode));
        tree.AddNodeToRoot(nameof(Latitude));
        tree.AddNodeToRoot(nameof(Longitude));
        tree.AddNodeToRoot(nameof(SoilClass));
        // Reads SeismicCode through its getter, so an empty stored code selects the default's
        // branch. A code not listed here gets only the four common nodes.
        switch (SeismicCode) // Add extra properties
        {
            // Unlike the EC8 branches, this branch adds neither SpectrumType nor BasePGA.
            case eSeismicCode.NTC18:
                tree.AddNodeToRoot(nameof(TopographicClass));
                tree.AddNodeToRoot(nameof(NominalLife));
                tree.AddNodeToRoot(nameof(BuildingFunctional));
                tree.AddNodeToRoot(nameof(LimitState));
                break;
            // This branch adds the most nodes: both spectrum inputs plus every building and
            // limit-state property and the exceedance probability.
            case eSeismicCode.EC8_it:
                tree.AddNodeToRoot(nameof(SpectrumType));
                tree.AddNodeToRoot(nameof(BasePGA));
                tree.AddNodeToRoot(nameof(TopographicClass));
                tree.AddNodeToRoot(nameof(NominalLife));
                tree.AddNodeToRoot(nameof(BuildingFunctional));
                tree.AddNodeToRoot(nameof(LimitState));
                tree.AddNodeToRoot(nameof(ProbabilityOfExceedance));
                break;
            case eSeismicCode.EC8_eu:
                tree.AddNodeToRoot(nameof(SpectrumType));
                tree.AddNodeToRoot(nameof(BasePGA));
                break;
            // This branch pairs SpectrumType with a probability instead of BasePGA.
            case eSeismicCode.EC8_eu_EFEHR:
                tree.AddNodeToRoot(nameof(SpectrumType));
                tree.AddNodeToRoot(nameof(ProbabilityOfExceedance));
                break;
            // Only the aggregation level is added beyond the four common nodes.
            case eSeismicCode.EFEHR_UHS:
                tree.AddNodeToRoot(nameof(AggregationLevel));
                break;
        }
        return tree;
    }
}
