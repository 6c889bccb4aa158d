/*
 * Exposes a dynamic hazard curve parameter model to an editor, writing each edit straight through
 * to the model and raising change notifications. The Vs30 value and a site-class preset are
 * linked. Choosing a preset parses its Vs30 number out of the enum description and writes it to
 * the model. The constructor runs the same parse the other way to pick the preset that matches the
 * stored Vs30. Only the UserDefined preset leaves Vs30 open for direct editing, and buildTree
 * lists the editable properties by name.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DeepSoilProject.NSHMP;
using QuasaLia;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace DeepSoilProject.ViewModels.GroundMotionScaling
{
    public class NSHMPDynamicHazardCurveParametersVM : ObservableObject, ISpectraParametersViewModel, IQuasaLia
    {
        /// <summary>
        /// Held as the interface so GetParametersModel can hand it back as is; the model property
        /// casts it to the concrete type for field access.
        /// </summary>
        private ISpectraParameters _model { get; set; }

        public NSHMPDynamicHazardCurveParametersVM(NSHMPDynamicHazardCurveParameters model)
        {
            _model = model;
            // Picks the first preset whose parsed Vs30 equals the stored value, so 760 gives BC. A
            // value such as 400 matches nothing, and FirstOrDefault falls back to UserDefined, the
            // enum's first member. The backing fields are set directly because the Vs30Preset
            // setter would write a preset value over model.vs30.
            _vs30Preset = Enum.GetValues<eVs30Preset>()
                .FirstOrDefault((x) => TryGetVs30FromPreset(x, out var result) && result == model.vs30);
            _allowEditVs30 = (_vs30Preset == eVs30Preset.UserDefined);
        }

        public NSHMPDynamicHazardCurveParameters model => (NSHMPDynamicHazardCurveParameters)_model;

        public string Description =>
            "<FlowDocument xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">" +
            "<Paragraph>Dynamic hazard curves produced by the U.S. Geological Survey" +
            "<LineBreak />" + "<LineBreak />" +
            @"Website: <Hyperlink NavigateUri=""https://earthquake.usgs.gov/nshmp/hazard/dynamic"">https://earthquake.usgs.gov/nshmp/hazard/dynamic</Hyperlink>" +
            "</Paragraph>" +
            "</FlowDocument>";

        [DisplayProperty("Model")]
        [ComboProperty(typeof(eHazardModel))]
        [ResettingProperty]
        public eHazardModel HazardModel
        {
            get { return this.model.HazardModel; }
            set
            {
                if (this.model.HazardModel != value)
                {
                    this.model.HazardModel = value;
                    OnPropertyChanged(nameof(HazardModel));
                }
            }
        }

        [DisplayProperty("Longitude (degrees)", "[-360, 360]", "angle")]
        public double Longitude
        {
            get { return this.model.longitude; }
            set
            {
                if (this.model.longitude != value)
                {
                    this.model.longitude = value;
                    OnPropertyChanged(nameof(Longitude));
                }
            }
        }

        [DisplayProperty("Latitude (degrees)", "[-90, 90]", "angle")]
        public double Latitude
        {
            get { return this.model.latitude; }
            set
            {
                if (this.model.latitude != value)
                {
                    this.model.latitude = value;
                    OnPropertyChanged(nameof(Latitude));
                }
            }
        }

        [DisplayProperty("Vs30 (m/s)", "[150, 3000]", "")]
        [ToggleEnable(nameof(AllowEditVs30))]
        public int Vs30
        {
            get { return this.model.vs30; }
            set
            {
                if (this.model.vs30 != value)
                {
                    this.model.vs30 = value;
                    OnPropertyChanged(nameof(Vs30));
                    // Vs30Preset is announced too so bound preset displays refresh, but the preset
                    // field changes only through the Vs30Preset setter, so a typed 760 leaves the
                    // preset at UserDefined.
                    OnPropertyChanged(nameof(Vs30Preset));
                }
            }
        }

        private bool _allowEditVs30;

        /// <summary>
        /// True only while the preset is UserDefined; after construction only the Vs30Preset setter
        /// assigns it.
        /// </summary>
        public bool AllowEditVs30
        {
            get { return _allowEditVs30; }
            private set
            {
                if (_allowEditVs30 != value)
                {
                    _allowEditVs30 = value;
                    OnPropertyChanged(nameof(AllowEditVs30));
                }
            }
        }

        private eVs30Preset _vs30Preset;

        [DisplayProperty("Vs30 preset")]
        [ComboProperty(typeof(eVs30Preset))]
        [ResettingProperty]
        public eVs30Preset Vs30Preset
        {
            get { return _vs30Preset; }
            set
            {
                if (_vs30Preset != value)
                {
                    // The field is stored before Vs30 is assigned, so the Vs30Preset notification
                    // raised inside the Vs30 setter already reports the new preset.
                    _vs30Preset = value;
                    if (value != eVs30Preset.UserDefined)
                    {
                        // For a named preset, the number is read from its description; CD gives
                        // 365 and writes it to the model. UserDefined skips this and keeps the
                        // stored Vs30.
                        if (TryGetVs30FromPreset(value, out var result))
                        {
                            Vs30 = result;
                        }
                    }
                    AllowEditVs30 = (value == eVs30Preset.UserDefined);
                    // Raised here as well because assigning Vs30 raises it only when the stored
                    // Vs30 actually changed.
                    OnPropertyChanged(nameof(Vs30Preset));
                }
            }
        }

        /// <summary>
        /// For BC the pattern captures 760 from "BC (Vs30 760)". UserDefined has no such number, so
        /// the method returns false with result 0. Parentheses are not required, only "Vs30",
        /// optional whitespace and digits.
        /// </summary>
        private bool TryGetVs30FromPreset(eVs30Preset enumVal, out int result)
        {
            result = 0;
            string stringVal = enumVal.GetDescription();

            // Use regex to find the digits inside the parentheses
            var match = Regex.Match(stringVal, @"Vs30\s*(\d+)");

            if (match.Success && int.TryParse(match.Groups[1].Value, out result))
            {
                return true;
            }

            return false;
        }

        [DisplayProperty("Truncate curves")]
        public bool Truncate
        {
            get { return this.model.truncate; }
            set
            {
                if (this.model.truncate != value)
                {
                    this.model.truncate = value;
                }
                // Raised even when the value was already equal, unlike the properties above;
                // Maxdir and AFE do the same.
                OnPropertyChanged(nameof(Truncate));
            }
        }

        [DisplayProperty("Scale to max direction")]
        public bool Maxdir
        {
            get { return this.model.maxdir; }
            set
            {
                if (this.model.maxdir != value)
                {
                    this.model.maxdir = value;
                }
                OnPropertyChanged(nameof(Maxdir));
            }
        }

        [DisplayProperty("Annual frequency of exceedance")]
        [ComboProperty(typeof(eAnnualFrequencyOfExceedance))]
        public eAnnualFrequencyOfExceedance AFE
        {
            get { return this.model.AnnualFrequencyOfExceedance; }
            set
            {
                if (this.model.AnnualFrequencyOfExceedance != value)
                {
                    this.model.AnnualFrequencyOfExceedance = value;
                }
                OnPropertyChanged(nameof(AFE));
            }
        }

        public IQuasaLiaTree buildTree()
        {
            QuasaLiaTree tree = new QuasaLiaTree(this);

            tree.AddNodeToRoot(nameof(HazardModel));
            tree.AddNodeToRoot(nameof(Latitude));
            tree.AddNodeToRoot(nameof(Longitude));
            tree.AddNodeToRoot(nameof(Vs30));
            tree.AddNodeToRoot(nameof(Vs30Preset));
            tree.AddNodeToRoot(nameof(Truncate));
            tree.AddNodeToRoot(nameof(Maxdir));
            tree.AddNodeToRoot(nameof(AFE));

            return tree;
        }

        public ISpectraParameters GetParametersModel()
        {
            return _model;
        }

        /// <summary>
        /// UserDefined must stay first because it is the default value the constructor's
        /// FirstOrDefault falls back to. Every other description needs "Vs30" followed by an
        /// integer.
        /// </summary>
        public enum eVs30Preset
        {
            [Description("User defined")] UserDefined,
            [Description("A (Vs30 1500)")] A,
            [Description("B (Vs30 1080)")] B,
            [Description("BC (Vs30 760)")] BC,
            [Description("C (Vs30 530)")] C,
            [Description("CD (Vs30 365)")] CD,
            [Description("D (Vs30 260)")] D,
            [Description("DE (Vs30 185)")] DE,
            [Description("E (Vs30 150)")] E,
        }
    }
}
