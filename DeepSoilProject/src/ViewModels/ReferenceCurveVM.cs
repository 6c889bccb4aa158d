/*
 * Wraps a single ReferenceCurve model so its parameters can be edited, displayed and used to
 * generate a reference curve. Every scalar property reads from and writes straight through to the
 * model, raising change notifications only when a value actually differs. The curve point
 * collections are exposed as newly built lists on each read and are copied into the model's own
 * collections on each write. buildTree chooses which parameters appear in the tree from CurveModel
 * and SoilType, and it also sets IsVisible as it does so. GenerateReferenceCurve hands this
 * instance to the generator linked to the current CurveModel.
 */
using System.Collections.Generic;
using System.Linq;
using DeepSoilFile;
using CommunityToolkit.Mvvm.ComponentModel;
using LORRAVIA.CommonCode;
using CommonCode;
using QuasaLia;


namespace DeepSoilProject.ViewModels
{
    /// <summary>
    /// Holds no parameter values of its own; the wrapped model is the single store, so several view
    /// models over one model always agree.
    /// </summary>
    public class ReferenceCurveVM: ObservableObject, IReferenceCurve, IQuasaLia
    {
        public ReferenceCurveVM(ReferenceCurve model)
        {
            this.model = model;
        }

        /// <summary>
        /// Never reassigned after construction, so every property below targets the same model
        /// instance.
        /// </summary>
        public ReferenceCurve model { get; }

        /// <summary>
        /// Assigns through this class's own setters rather than the model, so each changed value
        /// raises its notification, and curveDynamics is copied point by point into this model
        /// instead of sharing other's list. RandomizedDynamicCurvePoints, IsVisible,
        /// effectiveStress and modulus are left untouched.
        /// </summary>
        public void CopyProperties(IReferenceCurve other)
        {
            CurveModel = other.CurveModel;
            SoilType = other.SoilType;
            // If other.curveDynamics is null, the setter keeps the current points but still raises
            // a notification.
            curveDynamics = other.curveDynamics;
            Ggmax_b1 = other.Ggmax_b1;
            Ggmax_b2 = other.Ggmax_b2;
            Ggmax_b3 = other.Ggmax_b3;
            Ggmax_b4 = other.Ggmax_b4;
            Damping_b1 = other.Damping_b1;
            Damping_b2 = other.Damping_b2;
            Damping_b3 = other.Damping_b3;
            Damping_b4 = other.Damping_b4;
            Damping_b5 = other.Damping_b5;
            Ko = other.Ko;
            Yr1 = other.Yr1;
            alpha = other.alpha;
            k = other.k;
            Dmin1 = other.Dmin1;
            OCR = other.OCR;
            N = other.N;
            Frequency = other.Frequency;
            PI = other.PI;
            Cu = other.Cu;
            D50 = other.D50;
            ReferenceStrain = other.ReferenceStrain;
            a = other.a;
            B = other.B;
            Dmin = other.Dmin;
            FC = other.FC;
        }

        /// <summary>
        /// The CommunityToolkit SetProperty overload compares the model's current value with the
        /// new one; only when they differ does it run the lambda on the model and raise
        /// PropertyChanging and PropertyChanged under this property's name. Every property below
        /// follows the same pattern.
        /// </summary>
        public eCurveModel CurveModel {
            get => model.CurveModel;
            set => SetProperty(model.CurveModel, value, model, (m, v) => m.CurveModel = v);
        }

        public eSoilType SoilType {
            get => model.SoilType;
            set => SetProperty(model.SoilType, value, model, (m, v) => m.SoilType= v);
        }

        /// <summary>
        /// Ggmax_b1 through Damping_b5 are the only parameters buildTree lists for
        /// Amir_Faryar_2016.
        /// </summary>
        [DisplayProperty("G/Gmax b1")]
        public double Ggmax_b1
        {
            get => model.Ggmax_b1;
            set => SetProperty(model.Ggmax_b1, value, model, (m, v) => m.Ggmax_b1 = v);
        }

        [DisplayProperty("G/Gmax b2")]
        public double Ggmax_b2
        {
            get => model.Ggmax_b2;
            set => SetProperty(model.Ggmax_b2, value, model, (m, v) => m.Ggmax_b2 = v);
        }

        [DisplayProperty("G/Gmax b3")]
        public double Ggmax_b3
        {
            get => model.Ggmax_b3;
            set => SetProperty(model.Ggmax_b3, value, model, (m, v) => m.Ggmax_b3 = v);
        }

        [DisplayProperty("G/Gmax b4")]
        public double Ggmax_b4
        {
            get => model.Ggmax_b4;
            set => SetProperty(model.Ggmax_b4, value, model, (m, v) => m.Ggmax_b4 = v);
        }

        [DisplayProperty("Damping b1")]
        public double Damping_b1
        {
            get => model.Damping_b1;
            set => SetProperty(model.Damping_b1, value, model, (m, v) => m.Damping_b1 = v);
        }

        [DisplayProperty("Damping b2")]
        public double Damping_b2
        {
            get => model.Damping_b2;
            set => SetProperty(model.Damping_b2, value, model, (m, v) => m.Damping_b2 = v);
        }

        [DisplayProperty("Damping b3")]
        public double Damping_b3
        {
            get => model.Damping_b3;
            set => SetProperty(model.Damping_b3, value, model, (m, v) => m.Damping_b3 = v);
        }

        [DisplayProperty("Damping b4")]
        public double Damping_b4
        {
            get => model.Damping_b4;
            set => SetProperty(model.Damping_b4, value, model, (m, v) => m.Damping_b4 = v);
        }

        [DisplayProperty("Damping b5")]
        public double Damping_b5
        {
            get => model.Damping_b5;
            set => SetProperty(model.Damping_b5, value, model, (m, v) => m.Damping_b5 = v);
        }

        [DisplayProperty("Ko")]
        public double Ko
        {
            get => model.Ko;
            set => SetProperty(model.Ko, value, model, (m, v) => m.Ko = v);
        }

        /// <summary>
        /// Shared by Andrus_2003 and Zhang_2005, which list the same five parameters in buildTree.
        /// </summary>
        [DisplayProperty("Yr1 (%)")]
        public double Yr1
        {
            get => model.Yr1;
            set => SetProperty(model.Yr1, value, model, (m, v) => m.Yr1 = v);
        }

        [DisplayProperty("α")]
        public double alpha
        {
            get => model.alpha;
            set => SetProperty(model.alpha, value, model, (m, v) => m.alpha = v);
        }

        [DisplayProperty("k")]
        public double k
        {
            get => model.k;
            set => SetProperty(model.k, value, model, (m, v) => m.k = v);
        }

        [DisplayProperty("Dmin1")]
        public double Dmin1
        {
            get => model.Dmin1;
            set => SetProperty(model.Dmin1, value, model, (m, v) => m.Dmin1 = v);
        }

        [DisplayProperty("OCR")]
        public double OCR
        {
            get => model.OCR;
            set => SetProperty(model.OCR, value, model, (m, v) => m.OCR = v);
        }

        [DisplayProperty("N")]
        public double N
        {
            get => model.N;
            set => SetProperty(model.N, value, model, (m, v) => m.N = v);
        }

        [DisplayProperty("Frequency")]
        public double Frequency
        {
            get => model.Frequency;
            set => SetProperty(model.Frequency, value, model, (m, v) => m.Frequency = v);
        }

        [DisplayProperty("PI")]
        public double PI
        {
            get => model.PI;
            set => SetProperty(model.PI, value, model, (m, v) => m.PI = v);
        }

        [DisplayProperty("Cu")]
        public double Cu
        {
            get => model.Cu;
            set => SetProperty(model.Cu, value, model, (m, v) => m.Cu = v);
        }

        [DisplayProperty("D50", "very_small_length")]
        public double D50
        {
            get => model.D50;
            set => SetProperty(model.D50, value, model, (m, v) => m.D50 = v);
        }

        [DisplayProperty("Ref. Strain (%)")]
        public double ReferenceStrain
        {
            get => model.ReferenceStrain;
            set => SetProperty(model.ReferenceStrain, value, model, (m, v) => m.ReferenceStrain = v);
        }

        [DisplayProperty("a")]
        public double a
        {
            get => model.a;
            set => SetProperty(model.a, value, model, (m, v) => m.a = v);
        }

        [DisplayProperty("B")]
        public double B
        {
            get => model.B;
            set => SetProperty(model.B, value, model, (m, v) => m.B = v);
        }

        [DisplayProperty("Dmin (%)")]
        public double Dmin
        {
            get => model.Dmin;
            set => SetProperty(model.Dmin, value, model, (m, v) => m.Dmin = v);
        }

        [DisplayProperty("FC (%)")]
        public double FC
        {
            get => model.FC;
            set => SetProperty(model.FC, value, model, (m, v) => m.FC = v);
        }

        /// <summary>
        /// Each read builds a fresh list that wraps every model point in a SoilLayerDynamicsVM.
        /// Adding or removing items in the returned list therefore leaves the model unchanged; to
        /// replace the points, assign a whole list.
        /// </summary>
        public IList<ISoilDynamics> curveDynamics
        {
            // A model list that is null or empty both give a new empty list, so callers such as
            // Strains never see null.
            get =>  model.curveDynamics == null || !model.curveDynamics.Any()
                ? new List<ISoilDynamics>()
                : model.curveDynamics.Select(x => new SoilLayerDynamicsVM(x)).ToList<ISoilDynamics>();
            set
            {
                // A null value keeps the existing model points instead of clearing them.
                if (value != null)
                {
                    // Rebuilds the model list from each point's Strain, Ggmax, Damping and
                    // Strength, so the model keeps its own SoilLayerDynamics objects rather than
                    // the caller's items.
                    model.curveDynamics.Clear();
                    foreach(var sd in value)
                    {
                        model.curveDynamics.Add(new SoilLayerDynamics(sd.Strain, sd.Ggmax, sd.Damping, sd.Strength));
                    }
                }
                // Raised whether or not anything was replaced, because this setter does not go
                // through SetProperty.
                OnPropertyChanged(nameof(curveDynamics));
            }
        }

        /// <summary>
        /// Written by buildTree; it is false when the selected curve has no editable parameters.
        /// </summary>
        public bool IsVisible { get; set; }
        /// <summary>
        /// Both this value and modulus are set only through their Update methods, which assign the
        /// value directly and raise no change notification.
        /// </summary>
        public double effectiveStress { get; private set; }
        public void UpdateEffectiveStress(double stress)
        {
            effectiveStress = stress;
        }

        public double modulus { get; private set; }

        public void UpdateModulus(double mod)
        {
            modulus = mod;
        }
        /// <summary>
        /// Looks up the CurveModelVM that matches the current CurveModel and passes this instance
        /// to its generator, so the generator reads the parameter values as they are at the time of
        /// the call.
        /// </summary>
        public IList<RefCurveData> GenerateReferenceCurve()
        {
            return EnumViewModel<eCurveModel, CurveModelVM>.FromEnumValue(CurveModel).GeneratorFunction(this);
        }

        /// <summary>
        /// Strains, Ggmax and Damping each rebuild curveDynamics from the model. Read at the same
        /// moment, they are parallel lists in point order, e.g. index 2 of each describes the third
        /// point.
        /// </summary>
        public IList<double> Strains => curveDynamics.Select(x => x.Strain).ToList();

        public IList<double> Ggmax => curveDynamics.Select(x => x.Ggmax).ToList();

        public IList<double> Damping => curveDynamics.Select(x => x.Damping).ToList();
        
        /// <summary>
        /// Follows the same copy-in and copy-out pattern as curveDynamics, but over the six values
        /// of a randomized point: Strain, Modulus, SigmaMod, Damping, SigmaDamp and Strength.
        /// </summary>
        public IList<RandomizedDynamicCurve> RandomizedDynamicCurvePoints
        {
            // Only an empty model list gives the new empty list here; the null case is not
            // checked.
            get => !model.randomizedDynamicCurvePoints.Any()
                    ? new List<RandomizedDynamicCurve>()
                    : model.randomizedDynamicCurvePoints.Select(x => new RandomizedDynamicCurve(x)).ToList();
            set
            {
                // A null value keeps the existing randomized points, yet the notification below is
                // still raised.
                if (value != null)
                {
                    model.randomizedDynamicCurvePoints.Clear();
                    foreach (var sd in value)
                    {
                        model.randomizedDynamicCurvePoints.Add(new RandomizedDynamicCurve(sd.Strain, sd.Modulus, sd.SigmaMod, sd.Damping, sd.SigmaDamp, sd.Strength));
                    }
                }
                OnPropertyChanged(nameof(RandomizedDynamicCurvePoints));
            }
        }

        /// <summary>
        /// Adds each parameter that the selected CurveModel uses as a root node of a tree over this
        /// instance. IsVisible starts as true and is switched off for cases that add no nodes.
        /// </summary>
        public IQuasaLiaTree buildTree()
        {
            QuasaLiaTree tree = new QuasaLiaTree(this);
            IsVisible = true;

            // A UserDefined soil type ends the method with an empty, hidden tree, whatever
            // CurveModel is.
            if (SoilType == eSoilType.UserDefined)
            {
                IsVisible = false;
                return tree;
            }

            // There is no default branch, so a CurveModel that matches no case returns an empty
            // tree while IsVisible stays true.
            switch (CurveModel)
            {
                case  eCurveModel.Amir_Faryar_2016:
                    tree.AddNodeToRoot(nameof(Ggmax_b1));
                    tree.AddNodeToRoot(nameof(Ggmax_b2));
                    tree.AddNodeToRoot(nameof(Ggmax_b3));
                    tree.AddNodeToRoot(nameof(Ggmax_b4));
                    tree.AddNodeToRoot(nameof(Damping_b1));
                    tree.AddNodeToRoot(nameof(Damping_b2));
                    tree.AddNodeToRoot(nameof(Damping_b3));
                    tree.AddNodeToRoot(nameof(Damping_b4));
                    tree.AddNodeToRoot(nameof(Damping_b5));
                    break;
                case eCurveModel.Andrus_2003:
                    tree.AddNodeToRoot(nameof(Ko));
                    tree.AddNodeToRoot(nameof(Yr1));
                    tree.AddNodeToRoot(nameof(alpha));
                    tree.AddNodeToRoot(nameof(k));
                    tree.AddNodeToRoot(nameof(Dmin1));
                    break;
                // Darendeli_2001 always lists OCR, Ko, N and Frequency; PI is added for Clay only.
                // For example, Sand gives four nodes and Clay gives five.
                case eCurveModel.Darendeli_2001:
                    tree.AddNodeToRoot(nameof(OCR));
                    tree.AddNodeToRoot(nameof(Ko));
                    tree.AddNodeToRoot(nameof(N));
                    tree.AddNodeToRoot(nameof(Frequency));
                    if(SoilType == eSoilType.Clay)
                    {
                        tree.AddNodeToRoot(nameof(PI));
                    }
                    break;
                case eCurveModel.Menq_2003:
                    tree.AddNodeToRoot(nameof(Cu));
                    tree.AddNodeToRoot(nameof(Ko));
                    tree.AddNodeToRoot(nameof(N));
                    tree.AddNodeToRoot(nameof(D50));
                    break;
                case eCurveModel.Roblee_Chiou_2004:
                    tree.AddNodeToRoot(nameof(ReferenceStrain));
                    tree.AddNodeToRoot(nameof(a));
                    tree.AddNodeToRoot(nameof(Dmin));
                    tree.AddNodeToRoot(nameof(B));
                    break;
                // The three Seed_Idriss variants add no nodes and hide the curve.
                case eCurveModel.Seed_Idriss_Upper_Limit:
                    IsVisible = false;
                    break;
                case eCurveModel.Seed_Idriss_Mean:
                    IsVisible = false;
                    break;
                case eCurveModel.Seed_Idriss_Lower_Limit:
                    IsVisible = false;
                    break;
                case eCurveModel.Zhang_2005:
                    tree.AddNodeToRoot(nameof(Ko));
                    tree.AddNodeToRoot(nameof(Yr1));
                    tree.AddNodeToRoot(nameof(alpha));
                    tree.AddNodeToRoot(nameof(k));
                    tree.AddNodeToRoot(nameof(Dmin1));
                    break;
                // Like the Seed_Idriss variants, this model adds no nodes and hides the curve.
                case eCurveModel.Vucetic_Dobry_1991:
                    IsVisible = false;
                    break;
                // Lists the same first three parameters as Menq_2003, but without D50.
                case eCurveModel.Rollins_2020:
                    tree.AddNodeToRoot(nameof(Cu));
                    tree.AddNodeToRoot(nameof(Ko));
                    tree.AddNodeToRoot(nameof(N));
                    break;
                // Follows the Darendeli_2001 pattern, with FC in place of N and Frequency, and PI
                // again added for Clay only.
                case eCurveModel.Alemu_2025:
                    tree.AddNodeToRoot(nameof(OCR));
                    tree.AddNodeToRoot(nameof(Ko));
                    tree.AddNodeToRoot(nameof(FC));
                    if (SoilType == eSoilType.Clay)
                    {
                        tree.AddNodeToRoot(nameof(PI));
                    }
                    break;
            }
            return tree;
        }
    }
}
