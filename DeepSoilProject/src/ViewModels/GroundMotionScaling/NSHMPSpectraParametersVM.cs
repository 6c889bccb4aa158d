/*
 * Wraps a response spectra parameter model for an editor, passing each property straight through
 * to a nullable field on the model. Most numeric getters substitute a class default when the field
 * is null, so the editor always shows a number. Z1p0, Z2p5 and ZSed surface null as is. Damping is
 * translated between a nullable double and an enum of fixed percentages, rounded to one decimal in
 * both directions. buildTree lists every property by name, and GetParametersModel returns the
 * wrapped model.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DeepSoilProject.NSHMP;
using QuasaLia;
using System;
using System.Globalization;

namespace DeepSoilProject.ViewModels.GroundMotionScaling
{
    public class NSHMPSpectraParametersVM : ObservableObject, ISpectraParametersViewModel, IQuasaLia
    {
        /// <summary>
        /// Stored as the interface so GetParametersModel can return it; the model property casts it
        /// to the concrete type.
        /// </summary>
        private ISpectraParameters _model { get; set; }

        public NSHMPSpectraParametersVM(NSHMPResponseSpectraParameters model)
        {
            _model = model;
        }

        public string Description =>
            "<FlowDocument xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\">" +
            "<Paragraph>Dynamic hazard curves produced by the U.S. Geological Survey" +
            "<LineBreak />" + "<LineBreak />" +
            @"Website: <Hyperlink NavigateUri=""https://earthquake.usgs.gov/nshmp/hazard/dynamic"">https://earthquake.usgs.gov/nshmp/hazard/dynamic</Hyperlink>" +
            "</Paragraph>" +
            "</FlowDocument>";

        public NSHMPResponseSpectraParameters model => (NSHMPResponseSpectraParameters)_model;

        public ISpectraParameters GetParametersModel()
        {
            return _model;
        }

        [DisplayProperty("Mw", "[-2, 9.7]", "")]
        public double Mw
        {
            // A null Mw reads as MW_DEFAULT. The setter compares against the raw nullable field,
            // so entering the default while the field is null still stores it and raises a change.
            // Rake through Vs30 behave the same way with their own defaults.
            get { return model.Mw ?? NSHMPResponseSpectraParameters.MW_DEFAULT; }
            set
            {
                if (model.Mw != value)
                {
                    model.Mw = value;
                    OnPropertyChanged(nameof(Mw));
                }
            }
        }

        [DisplayProperty("Rake", "[-180, 180]", "angle")]
        public double Rake
        {
            get { return model.rake ?? NSHMPResponseSpectraParameters.RAKE_DEFAULT; }
            set
            {
                if (model.rake != value)
                {
                    model.rake = value;
                    OnPropertyChanged(nameof(Rake));
                }
            }
        }

        [DisplayProperty("Rjb (km)", "[0, 1000]", "Kilometer")]
        public double Rjb
        {
            get { return model.rJB ?? NSHMPResponseSpectraParameters.RJB_DEFAULT; }
            set
            {
                if (model.rJB != value)
                {
                    model.rJB = value;
                    OnPropertyChanged(nameof(Rjb));
                }
            }
        }

        [DisplayProperty("Rrup (km)")]
        public double Rrup
        {
            get { return model.rRup ?? NSHMPResponseSpectraParameters.RRUP_DEFAULT; }
            set
            {
                if (model.rRup != value)
                {
                    model.rRup = value;
                    OnPropertyChanged(nameof(Rrup));
                }
            }
        }

        [DisplayProperty("Rx (km)")]
        public double Rx
        {
            get { return model.rX ?? NSHMPResponseSpectraParameters.RX_DEFAULT; }
            set
            {
                if (model.rX != value)
                {
                    model.rX = value;
                    OnPropertyChanged(nameof(Rx));
                }
            }
        }

        [DisplayProperty("Dip (deg)")]
        public double Dip
        {
            get { return model.dip ?? NSHMPResponseSpectraParameters.DIP_DEFAULT; }
            set
            {
                if (model.dip != value)
                {
                    model.dip = value;
                    OnPropertyChanged(nameof(Dip));
                }
            }
        }

        [DisplayProperty("Width (km)")]
        public double Width
        {
            get { return model.width ?? NSHMPResponseSpectraParameters.WIDTH_DEFAULT; }
            set
            {
                if (model.width != value)
                {
                    model.width = value;
                    OnPropertyChanged(nameof(Width));
                }
            }
        }

        [DisplayProperty("Ztop (km)")]
        public double ZTop
        {
            get { return model.zTop ?? NSHMPResponseSpectraParameters.ZTOP_DEFAULT; }
            set
            {
                if (model.zTop != value)
                {
                    model.zTop = value;
                    OnPropertyChanged(nameof(ZTop));
                }
            }
        }

        [DisplayProperty("Zhyp (km)")]
        public double ZHyp
        {
            get { return model.zHyp ?? NSHMPResponseSpectraParameters.ZHYP_DEFAULT; }
            set
            {
                if (model.zHyp != value)
                {
                    model.zHyp = value;
                    OnPropertyChanged(nameof(ZHyp));
                }
            }
        }

        [DisplayProperty("Vs30 (m/s)")]
        public double Vs30
        {
            get { return model.vs30 ?? NSHMPResponseSpectraParameters.VS30_DEFAULT; }
            set
            {
                if (model.vs30 != value)
                {
                    model.vs30 = value;
                    OnPropertyChanged(nameof(Vs30));
                }
            }
        }

        [DisplayProperty("Z1.0 (m)")]
        public double? Z1p0
        {
            // No default substitution here: null passes through to the editor and back, and the
            // lifted != comparison treats null against null as unchanged. Z2p5 and ZSed work the
            // same way.
            get { return model.z1p0; }
            set
            {
                if (model.z1p0 != value)
                {
                    model.z1p0 = value;
                    OnPropertyChanged(nameof(Z1p0));
                }
            }
        }

        [DisplayProperty("Z2.5 (m)")]
        public double? Z2p5
        {
            get { return model.z2p5; }
            set
            {
                if (model.z2p5 != value)
                {
                    model.z2p5 = value;
                    OnPropertyChanged(nameof(Z2p5));
                }
            }
        }

        [DisplayProperty("Zsed (m)")]
        public double? ZSed
        {
            get { return model.zSed; }
            set
            {
                if (model.zSed != value)
                {
                    model.zSed = value;
                    OnPropertyChanged(nameof(ZSed));
                }
            }
        }

        [DisplayProperty("Damping (%)")]
        [ComboProperty(typeof(ePercentDamping))]
        [ResettingProperty]
        public ePercentDamping Damping
        {
            get 
            {
                // Null damping reads as None without any rounding.
                if (model.damping == null)
                {
                    return ePercentDamping.None;
                }

                // Rounding lets nearby stored values land on an option: 4.96 becomes 5.0 and reads
                // as Five, and 0.54 becomes 0.5 and reads as PointFive.
                double roundedDamping = Math.Round((double)model.damping, 1);

                if (0.5 == roundedDamping)
                {
                    return ePercentDamping.PointFive;
                }
                else if (1 == roundedDamping)
                {
                    return ePercentDamping.One;
                }
                else if (2 == roundedDamping)
                {
                    return ePercentDamping.Two;
                }
                else if (3 == roundedDamping)
                {
                    return ePercentDamping.Three;
                }
                else if (5 == roundedDamping)
                {
                    return ePercentDamping.Five;
                }
                else if (7 == roundedDamping)
                {
                    return ePercentDamping.Seven;
                }
                else if (10 == roundedDamping)
                {
                    return ePercentDamping.Ten;
                }
                else if (15 == roundedDamping)
                {
                    return ePercentDamping.Fifteen;
                }
                else if (20 == roundedDamping)
                {
                    return ePercentDamping.Twenty;
                }
                else if (25 == roundedDamping)
                {
                    return ePercentDamping.TwentyFive;
                }
                else if (30 == roundedDamping)
                {
                    return ePercentDamping.Thirty;
                }
                else
                {
                    // A rounded value outside the listed set makes the getter throw rather than
                    // report anything. Examples are 4.0, or 4.94, which rounds to 4.9. So
                    // model.damping must hold one of these percentages or null.
                    throw new ArgumentException("Unsupported value");
                }
            }
            set 
            {
                // The chosen option's description text is taken as the damping number. An empty or
                // whitespace description leaves the model untouched and raises no change.
                string stringVal = value.GetDescription();

                if (string.IsNullOrWhiteSpace(stringVal))
                {
                    return;
                }

                // Float plus AllowThousands accepts a sign, decimals, an exponent and group
                // separators. The result is rounded to one decimal so that it matches the getter's
                // exact comparisons.
                if (double.TryParse(stringVal, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var result))
                {
                    // Parsing uses the invariant culture, so a description such as "0.5" reads the
                    // same whatever the machine's decimal separator is.
                    model.damping = Math.Round(result, 1);
                }
                else
                {
                    // A description that is not a number clears damping, which the getter then
                    // reports as None.
                    model.damping = null;
                }
                // Raised on every parsed or cleared assignment, even when the stored damping did
                // not change.
                OnPropertyChanged(nameof(Damping));
            }
        }

        /// <summary>
        /// One root node per property, named with nameof so node names follow any property rename.
        /// </summary>
        public IQuasaLiaTree buildTree()
        {
            QuasaLiaTree tree = new QuasaLiaTree(this);

            tree.AddNodeToRoot(nameof(Mw));
            tree.AddNodeToRoot(nameof(Rake));
            tree.AddNodeToRoot(nameof(Rjb));
            tree.AddNodeToRoot(nameof(Rrup));
            tree.AddNodeToRoot(nameof(Rx));
            tree.AddNodeToRoot(nameof(Dip));
            tree.AddNodeToRoot(nameof(Width));
            tree.AddNodeToRoot(nameof(ZTop));
            tree.AddNodeToRoot(nameof(ZHyp));
            tree.AddNodeToRoot(nameof(Vs30));
            tree.AddNodeToRoot(nameof(Z1p0));
            tree.AddNodeToRoot(nameof(Z2p5));
            tree.AddNodeToRoot(nameof(ZSed));
            tree.AddNodeToRoot(nameof(Damping));

            return tree;
        }
    }
}
