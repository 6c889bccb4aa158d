/*
 * Presents one soil layer's data for editing. Nearly every property forwards to the wrapped
 * SoilLayer model and writes back through SetProperty, so bound views get change notifications
 * while the model stays the single store of values. The constructor also wraps the layer's output
 * and reference curve in their own view models. Project-wide settings are not held here: Validate,
 * buildTree and several static predicates fetch them on each call by sending a
 * ProjectSettingsRequestMessage on the default WeakReferenceMessenger, so some recipient must
 * answer that request. buildTree picks which properties appear from the analysis mode, solver,
 * soil model, reduction factor formulation and PWP model, and the static predicates test a layer
 * or the settings against those same choices.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using QuasaLia;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace DeepSoilProject.ViewModels
{
    public partial class SoilLayerVM : ObservableObject, ISoilLayer, ILayer, ISoilDynamicsProvider, IQuasaLia
    {
        /// <summary>
        /// Returned by Title, so every layer reports this same title rather than its own name.
        /// </summary>
        public const string SoilLayerTitle = "Layers";

        /// <summary>
        /// The constructor changes the passed model: a null DiscretePointsData is replaced by an
        /// empty list, so DiscretePoints does not return null right after construction.
        /// </summary>
        public SoilLayerVM(SoilLayer model)
        {
            this.model = model;
            if (this.model.DiscretePointsData == null)
                this.model.DiscretePointsData = new List<DiscretePoint>();
            // A fresh ID for each instance, so a Clone or a second wrapper of the same model gets
            // a different ID.
            ID = Guid.NewGuid();
            output = new SoilLayerOutputVM(this.model.output);
            // The reference-curve wrapper is created only here; the ReferenceCurve setter later
            // copies into this instance instead of replacing it, so bindings to it stay valid.
            referenceCurve = new ReferenceCurveVM(model.ReferenceCurve);
        }

        /// <summary>
        /// Get-only and set once in the constructor; all forwarding properties read it.
        /// </summary>
        public SoilLayer model { get; }
        public ILayerOutput output { get; }

        public ISoilLayer Clone()
        {
            // Wraps the model's clone in a new view model, so the constructor runs again: the
            // clone gets a new ID and new output and reference-curve wrappers.
            return new SoilLayerVM(model.Clone());
        }

        public void CopyProperties(ISoilLayer other)
        {
            // Copies only from another SoilLayerVM; any other ISoilLayer, including null, leaves
            // this layer unchanged without an error. The copy goes to the model directly, so this
            // method raises no change notification of its own.
            if (other is SoilLayerVM viewModel)
            {
                model.CopyProperties(viewModel.model);
            }
        }

        /// <summary>
        /// Fails, with a message in error, for exactly one combination: nonlinear analysis, excess
        /// PWP generation on, a solver other than finite elements, and pwpModel None. Example:
        /// Nonlinear, PWP on, LumpedMassModel and None on a layer named Clay give "PWP model is set
        /// to 'None' for Clay. Select a valid PWP model."; switching the solver to
        /// FiniteElementMethod makes the same layer valid. On success error stays empty.
        /// </summary>
        public bool Validate(out string error)
        {
            error = string.Empty;
            //validate PWP model depends on analysis mode
            var settingsVM = WeakReferenceMessenger.Default.Send(new ProjectSettingsRequestMessage()).Response;
            // Reading Response on a RequestMessage throws if no recipient replied, so a settings
            // provider must be registered before this runs.
            var analysisMode = settingsVM.analysisMode;
            var generateExcessPWP = settingsVM.generateExcessPWP;
            var solverType = settingsVM.solverType;
            if (analysisMode == AnalysisMode.Nonlinear && generateExcessPWP && solverType != SolverType.FiniteElementMethod &&
                pwpModel == ePWPModel.None)
            {
                error = "PWP model is set to 'None' for " + Name + ". Select a valid PWP model.";
                return false;
            }
            return true;
        }

        //a list of new callout colors as a list of Colors we can use to return a new color for each layer, cycling through the list if 
        //we have more layers than colors
        public static IList<System.Drawing.Color> soilColors = new List<System.Drawing.Color>()
        { ColorTranslator.FromHtml("#C9AD85"),
        ColorTranslator.FromHtml("#BD783A"),
        ColorTranslator.FromHtml("#F8D17D"),
        ColorTranslator.FromHtml("#9DC361"),
        ColorTranslator.FromHtml("#E68127"),
        ColorTranslator.FromHtml("#F4D8B5"),
        ColorTranslator.FromHtml("#EAD117"),
        ColorTranslator.FromHtml("#35874B"),
        ColorTranslator.FromHtml("#EB7B4F"),
        ColorTranslator.FromHtml("#A48F07")
        };
        /// <summary>
        /// Picks a colour by remainder so the list repeats: with the ten colours above, index 0
        /// gives the first and index 12 gives 12 % 10 = 2, the third. A negative index leaves a
        /// negative remainder, and the list lookup throws.
        /// </summary>
        public static System.Drawing.Color GetNewSoilColor(int index)
        {
            return soilColors[index % soilColors.Count];
        }

        #region LORRAVIA Properties

        public string Title => SoilLayerTitle;

        /// <summary>
        /// Assigned only in the constructor and read-only afterwards.
        /// </summary>
        public Guid ID { get; }

        /// <summary>
        /// Also shown in NameWithIndex, which reads it when it is evaluated.
        /// </summary>
        [DisplayProperty("Layer index")]
        public int Index1Based
        {
            get => model.Index1Based;
            set => SetProperty(model.Index1Based, value, model, (m, v) => m.Index1Based = v);
        }

        [DisplayProperty("Name")]
        public string Name
        {
            get => model.Name;
            set
            {
                // NameWithIndex is computed from Name and has no setter to raise its own
                // notification, so it is raised here after the name changes.
                SetProperty(model.Name, value, model, (m, v) => m.Name = v);
                OnPropertyChanged("NameWithIndex");
            }
        }

        /// <summary>
        /// Example: Index1Based 3 and name Sand give "3 - Sand".
        /// </summary>
        public string NameWithIndex => $"{Index1Based} - {model.Name}";

        [DisplayProperty("Color")]
        public System.Drawing.Color Color
        {
            get => model.Color;
            set => SetProperty(model.Color, value, model, (m, v) => m.Color = v);
        }

        /// <summary>
        /// The single stored model choice; the four list properties below read it through mapping
        /// methods and write to it, and buildTree and the static predicates branch on it.
        /// </summary>
        [ResettingProperty]
        [ComboProperty(typeof(eSoilModel))]
        [DisplayProperty("Soil model")]
        public eSoilModel soilModel
        {
            get => model.soilModel;
            set => SetProperty(model.soilModel, value, model, (m, v) => m.soilModel = v);
        }

        [ResettingProperty]
        [ComboProperty(typeof(eLinearModel))]
        [DisplayProperty("Soil model")]
        public eLinearModel soilModelListLinear
        {
            // The getter always shows Linear, and whatever value arrives, the setter stores
            // eSoilModel.Linear, raising soilModelListLinear only if the stored model was
            // something else.
            get => eLinearModel.Linear;
            set => SetProperty(model.soilModel, eSoilModel.Linear, model, (m, v) => m.soilModel = eSoilModel.Linear);
        }

        [ResettingProperty]
        [ComboProperty(typeof(eEquivalentLinearModel))]
        [DisplayProperty("Soil model")]
        public eEquivalentLinearModel soilModelListEquivalentLinear
        {
            // A stored model with no equivalent-linear counterpart, such as Linear, is shown as
            // GQ_H but not written back until a value is set.
            get => toEquivalentLinear(model.soilModel);
            // Writing through soilModel means the change notification carries the name soilModel,
            // not this list property.
            set => soilModel = fromEquivalentLinear(value);
        }

        [ResettingProperty]
        [ComboProperty(typeof(eNonLinearModel))]
        [DisplayProperty("Soil model")]
        public eNonLinearModel soilModelListNonLinear
        {
            // A layer stored as Points, which has no nonlinear counterpart, shows GQ_H here while
            // the model still holds Points.
            get => toNonLinear(model.soilModel);
            set => soilModel = fromNonLinear(value);
        }

        //for FEM, don't need to implement the get, since the set forces the value to be GQ/H
        //and the model should be created with a valid GQ/H
        [ResettingProperty]
        [ComboProperty(typeof(eNonLinearFEMModel))]
        [DisplayProperty("Soil model")]
        public eNonLinearFEMModel soilModelListNonLinearFEM
        {
            // The setter raises the change under soilModel, since it writes through that property.
            get => eNonLinearFEMModel.GQ_H;
            set => soilModel = eSoilModel.GQ_H;
        }


        /// <summary>
        /// Maps the four shared models one-to-one; any other value, for example Linear, falls back
        /// to GQ_H.
        /// </summary>
        public eEquivalentLinearModel toEquivalentLinear(eSoilModel model)
        {
            switch (model)
            {
                case eSoilModel.GQ_H:
                    return eEquivalentLinearModel.GQ_H;
                case eSoilModel.MKZ:
                    return eEquivalentLinearModel.MKZ;
                case eSoilModel.Points:
                    return eEquivalentLinearModel.Points;
                case eSoilModel.Yee:
                    return eEquivalentLinearModel.Yee;
                default:
                    return eEquivalentLinearModel.GQ_H;
            }
        }

        /// <summary>
        /// Inverse of toEquivalentLinear; a value outside the four named cases yields GQ_H.
        /// </summary>
        public eSoilModel fromEquivalentLinear(eEquivalentLinearModel model)
        {
            switch (model)
            {
                case eEquivalentLinearModel.GQ_H:
                    return eSoilModel.GQ_H;
                case eEquivalentLinearModel.MKZ:
                    return eSoilModel.MKZ;
                case eEquivalentLinearModel.Points:
                    return eSoilModel.Points;
                case eEquivalentLinearModel.Yee:
                    return eSoilModel.Yee;
                default:
                    return eSoilModel.GQ_H;
            }
        }

        /// <summary>
        /// Maps only GQ_H, MKZ and Yee; Points and any other value fall back to GQ_H.
        /// </summary>
        public eNonLinearModel toNonLinear(eSoilModel model)
        {
            switch (model)
            {
                case eSoilModel.GQ_H:
                    return eNonLinearModel.GQ_H;
                case eSoilModel.MKZ:
                    return eNonLinearModel.MKZ;
                case eSoilModel.Yee:
                    return eNonLinearModel.Yee;
                default:
                    return eNonLinearModel.GQ_H;
            }
        }

        /// <summary>
        /// Inverse of toNonLinear; a value outside the three named cases yields GQ_H.
        /// </summary>
        public eSoilModel fromNonLinear(eNonLinearModel model)
        {
            switch (model)
            {
                case eNonLinearModel.GQ_H:
                    return eSoilModel.GQ_H;
                case eNonLinearModel.MKZ:
                    return eSoilModel.MKZ;
                case eNonLinearModel.Yee:
                    return eSoilModel.Yee;
                default:
                    return eSoilModel.GQ_H;
            }
        }


        [DisplayProperty("Thickness", "[0,10000]", "length")]
        //bypass the resetting attribute as the project data sets thickness after other props (causing a bug...)
        public double Thickness
        {
            get => model.Thickness;
            set => SetProperty(model.Thickness, value, model, (m, v) => m.Thickness = v);
        }

        [DisplayProperty("Unit weight", "unit_weight")]
        public double UnitWeight
        {
            get => model.UnitWeight;
            set => SetProperty(model.UnitWeight, value, model, (m, v) => m.UnitWeight = v);
        }

        [DisplayProperty("Shear modulus", "pressure")]
        public double ShearModulus
        {
            get => model.ShearModulus;
            set => SetProperty(model.ShearModulus, value, model, (m, v) => m.ShearModulus = v);
        }

        [DisplayProperty("Shear wave velocity", "VelocityString")]
        public double ShearWaveVelocity
        {
            get => model.ShearWaveVelocity;
            set => SetProperty(model.ShearWaveVelocity, value, model, (m, v) => m.ShearWaveVelocity = v);
        }

        /// <summary>
        /// ReadOnlyAttribute from System.ComponentModel marks the property read-only for property
        /// grids, but the setter still works when called from code.
        /// </summary>
        [DisplayProperty("Effective vertical stress", "pressure")]
        [ReadOnly(true)]
        public double EffectiveVerticalStress
        {
            get => model.EffectiveVerticalStress;
            set => SetProperty(model.EffectiveVerticalStress, value, model, (m, v) => m.EffectiveVerticalStress = v);
        }


        [DisplayProperty("Shear strength", "pressure")]
        public double ShearStrength
        {
            get => model.ShearStrength;
            set => SetProperty(model.ShearStrength, value, model, (m, v) => m.ShearStrength = v);
        }

        /// <summary>
        /// Added under the soil model group by buildTree in every analysis mode and for every soil
        /// model.
        /// </summary>
        [DisplayProperty("Dmin (%)", "[0,inf)")]
        public double DMin
        {
            get => model.DMin;
            set => SetProperty(model.DMin, value, model, (m, v) => m.DMin = v);
        }

        /// <summary>
        /// Listed by buildTree for both MKZ and Yee, so both models share this one stored value.
        /// </summary>
        [DisplayProperty("Ref. Strain (%)")]
        public double ReferenceStrain
        {
            get => model.ReferenceStrain;
            set => SetProperty(model.ReferenceStrain, value, model, (m, v) => m.ReferenceStrain = v);
        }

        [DisplayProperty("Ref. Stress", "pressure")]
        public double ReferenceStress
        {
            get => model.ReferenceStress;
            set => SetProperty(model.ReferenceStress, value, model, (m, v) => m.ReferenceStress = v);
        }

        /// <summary>
        /// Beta, S, b and d appear in buildTree only when the soil model is MKZ and the analysis is
        /// not linear.
        /// </summary>
        [DisplayProperty("β")]
        public double Beta
        {
            get => model.Beta;
            set => SetProperty(model.Beta, value, model, (m, v) => m.Beta = v);
        }

        [DisplayProperty("A")]
        public double A
        {
            get => model.A;
            set => SetProperty(model.A, value, model, (m, v) => m.A = v);
        }

        [DisplayProperty("s")]
        public double S
        {
            get => model.S;
            set => SetProperty(model.S, value, model, (m, v) => m.S = v);
        }

        [DisplayProperty("b")]
        public double b
        {
            get => model.b;
            set => SetProperty(model.b, value, model, (m, v) => m.b = v);
        }

        [DisplayProperty("d")]
        public double d
        {
            get => model.d;
            set => SetProperty(model.d, value, model, (m, v) => m.d = v);
        }

        [DisplayProperty("alpha")]
        public double alpha
        {
            get => model.S;
            set => SetProperty(model.S, value, model, (m, v) => m.S = v);
        }

        [DisplayProperty("γ1")]
        public double gamma1
        {
            get => model.gamma1;
            set => SetProperty(model.gamma1, value, model, (m, v) => m.gamma1 = v);
        }

        /// <summary>
        /// Theta1 to Theta5 appear in buildTree, together with ShearStrength and A, only for GQ_H
        /// outside linear analysis.
        /// </summary>
        [DisplayProperty("Θ1")]
        public double Theta1
        {
            get => model.Theta1;
            set => SetProperty(model.Theta1, value, model, (m, v) => m.Theta1 = v);
        }
        [DisplayProperty("Θ2")]
        public double Theta2
        {
            get => model.Theta2;
            set => SetProperty(model.Theta2, value, model, (m, v) => m.Theta2 = v);
        }
        [DisplayProperty("Θ3")]
        public double Theta3
        {
            get => model.Theta3;
            set => SetProperty(model.Theta3, value, model, (m, v) => m.Theta3 = v);
        }
        [DisplayProperty("Θ4")]
        public double Theta4
        {
            get => model.Theta4;
            set => SetProperty(model.Theta4, value, model, (m, v) => m.Theta4 = v);
        }
        [DisplayProperty("Θ5")]
        public double Theta5
        {
            get => model.Theta5;
            set => SetProperty(model.Theta5, value, model, (m, v) => m.Theta5 = v);
        }

        /// <summary>
        /// The getter hands out the model's own list, so adding or removing points edits the model
        /// without any notification; only assigning a different list raises a change.
        /// </summary>
        [SubDialogProperty]
        [DisplayProperty("Discrete points")]
        public IList<DiscretePoint> DiscretePoints
        {
            get => model.DiscretePointsData;
            set => SetProperty(model.DiscretePointsData, value, model, (m, v) => m.DiscretePointsData = v);
        }

        /// <summary>
        /// Decides which of P1 to P3 buildTree lists: MRDF_UIUC adds P1, P2 and P3, MRDF_Darendeli
        /// adds P1 and P2, and any other formulation adds only this combo.
        /// </summary>
        [ResettingProperty]
        [ComboProperty(typeof(eReductionFactorFormulation))]
        [DisplayProperty("Reduction factor formulation")]
        public eReductionFactorFormulation reductionFactorFormulation
        {
            get => model.reductionFactorFormulation;
            set => SetProperty(model.reductionFactorFormulation, value, model, (m, v) => m.reductionFactorFormulation = v);
        }

        [DisplayProperty("P1")]
        public double P1
        {
            get => model.P1;
            set => SetProperty(model.P1, value, model, (m, v) => m.P1 = v);
        }

        [DisplayProperty("P2")]
        public double P2
        {
            get => model.P2;
            set => SetProperty(model.P2, value, model, (m, v) => m.P2 = v);
        }

        [DisplayProperty("P3")]
        public double P3
        {
            get => model.P3;
            set => SetProperty(model.P3, value, model, (m, v) => m.P3 = v);
        }

        /// <summary>
        /// Validate rejects None in one settings combination, and buildTree adds model-specific
        /// parameter nodes under the PWP group from this value.
        /// </summary>
        [ResettingProperty]
        [ComboProperty(typeof(ePWPModel))]
        [DisplayProperty("PWP model")]
        public ePWPModel pwpModel
        {
            get => model.pwpModel;
            set => SetProperty(model.pwpModel, value, model, (m, v) => m.pwpModel = v);
        }

        /// <summary>
        /// MaxRu, Cv and Cv_Exponent are listed in the scalar PWP group whatever pwpModel is
        /// chosen, even None.
        /// </summary>
        [DisplayProperty("MaxRu")]
        public double MaxRu
        {
            get => model.MaxRu;
            set => SetProperty(model.MaxRu, value, model, (m, v) => m.MaxRu = v);
        }
        [DisplayProperty("Cv")]
        public double Cv
        {
            get => model.Cv;
            set => SetProperty(model.Cv, value, model, (m, v) => m.Cv = v);
        }
        [DisplayProperty("Cv_Exponent")]
        public double Cv_Exponent
        {
            get => model.Cv_Exponent;
            set => SetProperty(model.Cv_Exponent, value, model, (m, v) => m.Cv_Exponent = v);
        }
        /// <summary>
        /// The pwp_ parameters are shared among PWP models: a field listed for several models, such
        /// as pwp_v for four of them, keeps one stored value across those models.
        /// </summary>
        [DisplayProperty("f")]
        public double pwp_f
        {
            get => model.pwp_f;
            set => SetProperty(model.pwp_f, value, model, (m, v) => m.pwp_f = v);
        }
        [DisplayProperty("s")]
        public double pwp_s
        {
            get => model.pwp_s;
            set => SetProperty(model.pwp_s, value, model, (m, v) => m.pwp_s = v);
        }
        [DisplayProperty("r")]
        public double pwp_r
        {
            get => model.pwp_r;
            set => SetProperty(model.pwp_r, value, model, (m, v) => m.pwp_r = v);
        }
        [DisplayProperty("A")]
        public double pwp_A
        {
            get => model.pwp_A;
            set => SetProperty(model.pwp_A, value, model, (m, v) => m.pwp_A = v);
        }
        [DisplayProperty("B")]
        public double pwp_B
        {
            get => model.pwp_B;
            set => SetProperty(model.pwp_B, value, model, (m, v) => m.pwp_B = v);
        }
        [DisplayProperty("C")]
        public double pwp_C
        {
            get => model.pwp_C;
            set => SetProperty(model.pwp_C, value, model, (m, v) => m.pwp_C = v);
        }
        [DisplayProperty("D")]
        public double pwp_D
        {
            get => model.pwp_D;
            set => SetProperty(model.pwp_D, value, model, (m, v) => m.pwp_D = v);
        }
        [DisplayProperty("γ_tvp")]
        public double pwp_gamma_tvp
        {
            get => model.pwp_gamma_tvp;
            set => SetProperty(model.pwp_gamma_tvp, value, model, (m, v) => m.pwp_gamma_tvp = v);
        }
        [DisplayProperty("alpha")]
        public double pwp_alpha
        {
            get => model.pwp_alpha;
            set => SetProperty(model.pwp_alpha, value, model, (m, v) => m.pwp_alpha = v);
        }
        [DisplayProperty("β")]
        public double pwp_beta
        {
            get => model.pwp_beta;
            set => SetProperty(model.pwp_beta, value, model, (m, v) => m.pwp_beta = v);
        }
        [DisplayProperty("v")]
        public double pwp_v
        {
            get => model.pwp_v;
            set => SetProperty(model.pwp_v, value, model, (m, v) => m.pwp_v = v);
        }
        [DisplayProperty("D_r (%)")]
        public double pwp_D_r
        {
            get => model.pwp_D_r;
            set => SetProperty(model.pwp_D_r, value, model, (m, v) => m.pwp_D_r = v);
        }
        [DisplayProperty("FC (%)")]
        public double pwp_FC
        {
            get => model.pwp_FC;
            set => SetProperty(model.pwp_FC, value, model, (m, v) => m.pwp_FC = v);
        }
        [DisplayProperty("p")]
        public double pwp_p
        {
            get => model.pwp_p;
            set => SetProperty(model.pwp_p, value, model, (m, v) => m.pwp_p = v);
        }
        [DisplayProperty("F")]
        public double pwp_F
        {
            get => model.pwp_F;
            set => SetProperty(model.pwp_F, value, model, (m, v) => m.pwp_F = v);
        }
        [DisplayProperty("D_ru=1.0")]
        public double pwp_D_ru
        {
            get => model.pwp_D_ru;
            set => SetProperty(model.pwp_D_ru, value, model, (m, v) => m.pwp_D_ru = v);
        }
        [DisplayProperty("CSRt")]
        public double pwp_CSRt
        {
            get => model.pwp_CSRt;
            set => SetProperty(model.pwp_CSRt, value, model, (m, v) => m.pwp_CSRt = v);
        }

        /// <summary>
        /// K0_FEM and PoissonRatio are listed at the root of the tree only when the solver is
        /// FiniteElementMethod.
        /// </summary>
        [DisplayProperty("K₀")]
        public double K0_FEM
        {
            get => model.K0_FEM;
            set => SetProperty(model.K0_FEM, value, model, (m, v) => m.K0_FEM = v);
        }

        [DisplayProperty("Poisson's ratio (ν)")]
        public double PoissonRatio
        {
            get => model.PoissonRatio;
            set => SetProperty(model.PoissonRatio, value, model, (m, v) => m.PoissonRatio = v);
        }

        [DisplayProperty("P-wave velocity", "[0,inf)", "VelocityString")]
        public double PWaveVelocity
        {
            get => model.PWaveVelocity;
            set => SetProperty(model.PWaveVelocity, value, model, (m, v) => m.PWaveVelocity = v);
        }


        [DisplayProperty("Dmin volumetric (%)", "[0,inf)")]
        public double Dmin_volumetric
        {
            get => model.Dmin_volumetric;
            set => SetProperty(model.Dmin_volumetric, value, model, (m, v) => m.Dmin_volumetric = v);
        }

        /// <summary>
        /// Listed in the Volumetric Response group only when the solver is finite elements and
        /// dissipation is enabled.
        /// </summary>
        [DisplayProperty("A₀")]
        public double A0_VolumetricResponse
        {
            get => model.A0_VolumetricResponse;
            set => SetProperty(model.A0_VolumetricResponse, value, model, (m, v) => m.A0_VolumetricResponse = v);
        }
        [DisplayProperty("η_dsr")]
        public double Eta_dsr
        {
            get => model.Eta_dsr;
            set => SetProperty(model.Eta_dsr, value, model, (m, v) => m.Eta_dsr = v);
        }

        /// <summary>
        /// Permeability and porosity replace the scalar PWP parameters in buildTree when the FEM
        /// solver has dissipation enabled and excess PWP generation is on.
        /// </summary>
        [DisplayProperty("Permeability", "velocity")]
        public double Permeability_FEM
        {
            get => model.Permeability_FEM;
            set => SetProperty(model.Permeability_FEM, value, model, (m, v) => m.Permeability_FEM = v);
        }

        [DisplayProperty("Porosity")]
        public double Porosity_FEM
        {
            get => model.Porosity_FEM;
            set => SetProperty(model.Porosity_FEM, value, model, (m, v) => m.Porosity_FEM = v);
        }


        /// <summary>
        /// a0 to a2 and b_exp form the Pressure dependence group, listed only for the FEM solver.
        /// </summary>
        [DisplayProperty("a0")]
        public double a0_FEM
        {
            get => model.a0_FEM;
            set => SetProperty(model.a0_FEM, value, model, (m, v) => m.a0_FEM = v);
        }

        [DisplayProperty("a1")]
        public double a1_FEM
        {
            get => model.a1_FEM;
            set => SetProperty(model.a1_FEM, value, model, (m, v) => m.a1_FEM = v);
        }

        [DisplayProperty("a2")]
        public double a2_FEM
        {
            get => model.a2_FEM;
            set => SetProperty(model.a2_FEM, value, model, (m, v) => m.a2_FEM = v);
        }


        [DisplayProperty("b_exp")]
        public double b_exp
        {
            get => model.b_exp;
            set => SetProperty(model.b_exp, value, model, (m, v) => m.b_exp = v);
        }
        public bool waterTableAtTop
        {
            get => model.waterTableAtTop;
            set => SetProperty(model.waterTableAtTop, value, model, (m, v) => m.waterTableAtTop = v);
        }

        public bool isBelowGroundwater
        {
            get => model.isBelowGroundwater;
            set => SetProperty(model.isBelowGroundwater, value, model, (m, v) => m.isBelowGroundwater = v);
        }


        /// <summary>
        /// Created once in the constructor from the model's reference curve; nothing here reassigns
        /// it.
        /// </summary>
        private IReferenceCurve referenceCurve;

        public IReferenceCurve ReferenceCurve
        {
            get => referenceCurve;
            set
            {
                // Copies the incoming curve's values into the existing wrapper instead of storing
                // the new object, so anything holding the old wrapper sees the new data.
                // SetProperty is not used, so the notification is raised by hand.
                referenceCurve.CopyProperties(value);
                OnPropertyChanged("ReferenceCurve");
            }
        }

        //temporary storage for reference curve data, which is used to fit the reference curve
        //note: temp data saved in the profile, not the soil layer, as the reference curve is fit to the profile as a whole
        //so TempReferenceCurve is unused for soil layers
        public Tuple<double[], double[], double[]> TempReferenceCurve { get; set; }


        //method to remove fitting data from soil layer, usually when converting from fit type to MKZ
        //doesn't remove data like DMin or nonlinearity
        public void RemoveFittingData()
        {
            // NaN marks a parameter as unset. Each assignment goes through its property setter, so
            // a notification is raised for every parameter that was not already NaN;
            // EqualityComparer for double treats NaN as equal to NaN, so a second call raises
            // nothing.
            double n = Double.NaN;
            ReferenceStrain = n;
            ReferenceStress = n;
            Beta = n;
            S = n;
            b = n;
            d = n;
            P1 = n;
            P2 = n;
            P3 = n;
            Theta1 = n;
            Theta2 = n;
            Theta3 = n;
            Theta4 = n;
            Theta5 = n;
            A = n;
            gamma1 = n;
        }

        public IList<ISoilDynamics> soilLayerDynamics
        {
            // Builds a new list on every read, wrapping each model entry in a SoilLayerDynamicsVM;
            // a null or empty model list gives an empty list. Adding to or removing from the
            // returned list leaves the model unchanged, so new data must be assigned back through
            // this property.
            get =>  model.soilLayerDynamics?.Any() == true ?
            new List<ISoilDynamics>(model.soilLayerDynamics.Select(x => new SoilLayerDynamicsVM(x))) :
            new List<ISoilDynamics>();
            set
            {
                // A null assignment is ignored and keeps the existing data; any other list
                // replaces the model's entries completely.
                if (value != null)
                {
                    // The null-conditional Clear covers a model with no list yet, which the next
                    // check then creates.
                    model.soilLayerDynamics?.Clear();

                    if (model.soilLayerDynamics == null)
                    {
                        model.soilLayerDynamics = new List<SoilLayerDynamics>();
                    }

                    foreach (var dynamic in value)
                    {
                        // Copies the four values into new SoilLayerDynamics objects, so the model
                        // keeps no reference to the passed items. This setter raises no change
                        // notification.
                        model.soilLayerDynamics.Add(new SoilLayerDynamics(dynamic.Strain, dynamic.Ggmax, dynamic.Damping, dynamic.Strength));
                    }
                }
            }
        }

        public IList<ISoilDynamics> GetDynamicsData()
        {
            // Returns the same fresh copy as the soilLayerDynamics getter, so changes to it are
            // not stored.
            return soilLayerDynamics;
        }

        public bool wantResultOutput
        {
            get => model.wantResultOutput;
            set => SetProperty(model.wantResultOutput, value, model, (m, v) => m.wantResultOutput = v);
        }

        /// <summary>
        /// Every soil layer reports that it can be removed.
        /// </summary>
        public bool canRemove => true;

        public virtual IQuasaLiaTree buildTree()
        {
            // The settings are fetched once at the start, so the whole tree reflects one snapshot
            // of them; reading Response throws if no recipient replied.
            var settingsVM = WeakReferenceMessenger.Default.Send(new ProjectSettingsRequestMessage()).Response;
            var analysisMode = settingsVM.analysisMode;
            var generateExcessPWP = settingsVM.generateExcessPWP;
            var solverType = settingsVM.solverType;
            bool isFEM = solverType == SolverType.FiniteElementMethod;
            // Every mode other than Linear gets the soil-model-specific parameters below.
            bool includeDynamics = analysisMode != AnalysisMode.Linear;
            var tree = new QuasaLiaTree(this);

            //one-dimensional properties
            tree.AddNodeToRoot("Name");
            // Root nodes come first in this fixed order, with K0 and Poisson's ratio after them
            // only for the finite element solver.
            tree.AddNodeToRoot("Thickness");
            tree.AddNodeToRoot("UnitWeight");
            tree.AddNodeToRoot("ShearWaveVelocity");
            tree.AddNodeToRoot("EffectiveVerticalStress");

            if (isFEM)
            {
                tree.AddNodeToRoot("K0_FEM");
                tree.AddNodeToRoot("PoissonRatio");
            }

            //actual soil model properties -- this are subprops off of conceptual models, so we filter
            var parent = tree.AddNodeToRoot("Soil model properties");
            // Only one of the soil model lists is shown, chosen by mode: Linear shows
            // soilModelListLinear, EquivalentLinear shows the equivalent-linear list, and any
            // other mode shows the nonlinear list.
            if (analysisMode == AnalysisMode.Linear)
                tree.AddNodeAsChild(parent, "soilModelListLinear");
            else if (analysisMode == AnalysisMode.EquivalentLinear)
                tree.AddNodeAsChild(parent, "soilModelListEquivalentLinear");
            else
                tree.AddNodeAsChild(parent, "soilModelListNonLinear");

            // DMin follows the model list in every mode.
            tree.AddNodeAsChild(parent, nameof(DMin));

            //not linear, soil model is needed
            if(includeDynamics)
            {
                // Example: EquivalentLinear with MKZ adds ReferenceStrain, ReferenceStress, Beta,
                // S, b and d after DMin. A soil model with no case here, such as Linear, adds
                // nothing more.
                switch (soilModel)
                {
                    case eSoilModel.MKZ:
                        tree.AddNodeAsChild(parent, nameof(ReferenceStrain));
                        tree.AddNodeAsChild(parent, nameof(ReferenceStress));
                        tree.AddNodeAsChild(parent, nameof(Beta));
                        tree.AddNodeAsChild(parent, nameof(S));
                        tree.AddNodeAsChild(parent, nameof(b));
                        tree.AddNodeAsChild(parent, nameof(d));
                        break;
                    case eSoilModel.GQ_H:
                        tree.AddNodeAsChild(parent, nameof(ShearStrength));
                        tree.AddNodeAsChild(parent, nameof(Theta1));
                        tree.AddNodeAsChild(parent, nameof(Theta2));
                        tree.AddNodeAsChild(parent, nameof(Theta3));
                        tree.AddNodeAsChild(parent, nameof(Theta4));
                        tree.AddNodeAsChild(parent, nameof(Theta5));
                        tree.AddNodeAsChild(parent, nameof(A));
                        break;
                    case eSoilModel.Points:
                        tree.AddNodeAsChild(parent, nameof(DiscretePoints));
                        break;
                    case eSoilModel.Yee:
                        tree.AddNodeAsChild(parent, nameof(ShearStrength));
                        tree.AddNodeAsChild(parent, nameof(ReferenceStrain));
                        tree.AddNodeAsChild(parent, nameof(alpha));
                        tree.AddNodeAsChild(parent, nameof(gamma1));
                        break;
                    default:
                        break;
                }


            }
            // The reduction factor group is added for every soil model except Points, in linear
            // mode as well.
            if (soilModel != eSoilModel.Points)
            {
                parent = tree.AddNodeToRoot("Reduction Factor Formulation");
                tree.AddNodeAsChild(parent, nameof(reductionFactorFormulation));

                // Matches IsP3Active and IsP1P2Active: P3 only for MRDF_UIUC, and P1 and P2 for
                // both MRDF formulations.
                if (reductionFactorFormulation == eReductionFactorFormulation.MRDF_UIUC)
                {
                    tree.AddNodeAsChild(parent, nameof(P1));
                    tree.AddNodeAsChild(parent, nameof(P2));
                    tree.AddNodeAsChild(parent, nameof(P3));
                }
                else if (reductionFactorFormulation == eReductionFactorFormulation.MRDF_Darendeli)
                {
                    tree.AddNodeAsChild(parent, nameof(P1));
                    tree.AddNodeAsChild(parent, nameof(P2));
                }
            }

            // FEM PWP needs the finite element solver with dissipation enabled. The PWP group
            // below also needs excess PWP generation, while the Volumetric Response group further
            // down needs only this flag.
            bool includeFEM_PWP = isFEM && settingsVM.enableDissipation;
            if (includeFEM_PWP && generateExcessPWP) //include FEM pwp
            {
                parent = tree.AddNodeToRoot("Pore Water Pressure");
                tree.AddNodeAsChild(parent, nameof(Permeability_FEM));
                tree.AddNodeAsChild(parent, nameof(Porosity_FEM));
            }

            else if (generateExcessPWP) //include scalar PWP
            {
                // Reached when generating excess PWP without FEM dissipation, which includes the
                // finite element solver with dissipation off.
                parent = tree.AddNodeToRoot("Pore Water Pressure");
                tree.AddNodeAsChild(parent, nameof(pwpModel));
                tree.AddNodeAsChild(parent, nameof(MaxRu));
                tree.AddNodeAsChild(parent, nameof(Cv));
                tree.AddNodeAsChild(parent, nameof(Cv_Exponent));

                // None, or any model without a case here, leaves only the four common nodes in the
                // group. Example: Sand_GMP adds pwp_alpha, pwp_D_r, pwp_FC and pwp_v.
                switch (pwpModel)
                {
                    case ePWPModel.None:
                        break;
                    case ePWPModel.Sand_Vucetic_Dobry:
                        tree.AddNodeAsChild(parent, nameof(pwp_f));
                        tree.AddNodeAsChild(parent, nameof(pwp_p));
                        tree.AddNodeAsChild(parent, nameof(pwp_F));
                        tree.AddNodeAsChild(parent, nameof(pwp_s));
                        tree.AddNodeAsChild(parent, nameof(pwp_gamma_tvp));
                        tree.AddNodeAsChild(parent, nameof(pwp_v));
                        break;
                    case ePWPModel.Clay_Matasovic:
                        tree.AddNodeAsChild(parent, nameof(pwp_s));
                        tree.AddNodeAsChild(parent, nameof(pwp_r));
                        tree.AddNodeAsChild(parent, nameof(pwp_A));
                        tree.AddNodeAsChild(parent, nameof(pwp_B));
                        tree.AddNodeAsChild(parent, nameof(pwp_C));
                        tree.AddNodeAsChild(parent, nameof(pwp_D));
                        tree.AddNodeAsChild(parent, nameof(pwp_gamma_tvp));
                        break;
                    case ePWPModel.Sand_GMP:
                        tree.AddNodeAsChild(parent, nameof(pwp_alpha));
                        tree.AddNodeAsChild(parent, nameof(pwp_D_r));
                        tree.AddNodeAsChild(parent, nameof(pwp_FC));
                        tree.AddNodeAsChild(parent, nameof(pwp_v));
                        break;
                    case ePWPModel.Sand_Park_Ahn:
                        tree.AddNodeAsChild(parent, nameof(pwp_alpha));
                        tree.AddNodeAsChild(parent, nameof(pwp_beta));
                        tree.AddNodeAsChild(parent, nameof(pwp_D_ru));
                        tree.AddNodeAsChild(parent, nameof(pwp_CSRt));
                        tree.AddNodeAsChild(parent, nameof(pwp_v));
                        break;
                    case ePWPModel.General_Berrill_Davis:
                        tree.AddNodeAsChild(parent, nameof(pwp_alpha));
                        tree.AddNodeAsChild(parent, nameof(pwp_beta));
                        tree.AddNodeAsChild(parent, nameof(pwp_v));
                        break;

                }
            }

            // Pressure dependence depends only on the solver, not on PWP or dissipation.
            if (isFEM)
            {
                parent = tree.AddNodeToRoot("Pressure dependence");
                tree.AddNodeAsChild(parent, nameof(a0_FEM));
                tree.AddNodeAsChild(parent, nameof(a1_FEM));
                tree.AddNodeAsChild(parent, nameof(a2_FEM));
                tree.AddNodeAsChild(parent, nameof(b_exp));
            }

            // Added even when excess PWP generation is off, as long as FEM dissipation is on.
            if (includeFEM_PWP)
            {
                parent = tree.AddNodeToRoot("Volumetric Response");
                tree.AddNodeAsChild(parent, nameof(A0_VolumetricResponse));
                tree.AddNodeAsChild(parent, nameof(Eta_dsr));
            }

            return tree;
        }

        /// <summary>
        /// Individual notification methods, called by the profile VM
        /// </summary>
        public bool IsEnabled { get; set; }
        /// <summary>
        /// IsEnabled is a plain auto-property whose setter raises nothing, so a caller sets it and
        /// then calls this to notify bindings.
        /// </summary>
        public void RaiseIsEnabled() => OnPropertyChanged("IsEnabled");

        /// <summary>
        /// Raises property changed for all properties
        /// </summary>
        public void RaiseAll() => OnPropertyChanged(String.Empty);


        /// <summary>
        /// PROPERTY DISABLED METHODS
        /// </summary>
        public static bool IsMKZ(object soilLayer) =>
            soilLayer is SoilLayerVM layer && layer.soilModel == eSoilModel.MKZ;
        /// <summary>
        /// Each layer predicate accepts any object and returns false for anything that is not a
        /// SoilLayerVM, null included.
        /// </summary>
        public static bool IsGQH(object soilLayer) =>
            soilLayer is SoilLayerVM layer && layer.soilModel == eSoilModel.GQ_H;
        public static bool IsYee(object soilLayer) =>
            soilLayer is SoilLayerVM layer && layer.soilModel == eSoilModel.Yee;
        /// <summary>
        /// True for the two models whose buildTree lists both include ReferenceStrain.
        /// </summary>
        public static bool IsMKZOrYee(object soilLayer) => //is non linearity-based dynamics
            soilLayer is SoilLayerVM layer && (layer.soilModel == eSoilModel.MKZ || layer.soilModel == eSoilModel.Yee);

        /// <summary>
        /// True for the two models whose buildTree lists both include ShearStrength.
        /// </summary>
        public static bool IsGQHOrYee(object soilLayer) => //is non linearity-based dynamics
            soilLayer is SoilLayerVM layer && (layer.soilModel == eSoilModel.GQ_H || layer.soilModel == eSoilModel.Yee);
        /// <summary>
        /// True for every formulation other than None, which covers both MRDF formulations that
        /// list P1 and P2 in buildTree.
        /// </summary>
        public static bool IsP1P2Active(object soilLayer) => //P1 and P2 only in some
            soilLayer is SoilLayerVM layer && layer.reductionFactorFormulation != eReductionFactorFormulation.None;
        public static bool IsP3Active(object soilLayer) => //P3 only for clay
            soilLayer is SoilLayerVM layer && layer.reductionFactorFormulation == eReductionFactorFormulation.MRDF_UIUC;
        public static bool IsClayMatsovicOrSandDobry(object soilLayer) => //clay or sand PWP
            soilLayer is SoilLayerVM layer && (layer.pwpModel == ePWPModel.Clay_Matasovic || layer.pwpModel == ePWPModel.Sand_Vucetic_Dobry);
        public static bool IsClayMatsovic(object soilLayer) => //clay only PWP
            soilLayer is SoilLayerVM layer && layer.pwpModel == ePWPModel.Clay_Matasovic;
        public static bool IsSandDobry(object soilLayer) => //sand only PWP
            soilLayer is SoilLayerVM layer && layer.pwpModel == ePWPModel.Sand_Vucetic_Dobry;
        public static bool IsSandParkAhn(object soilLayer) => //sand only PWP
            soilLayer is SoilLayerVM layer && layer.pwpModel == ePWPModel.Sand_Park_Ahn;
        public static bool IsSandGMP(object soilLayer) => //sand only PWP
            soilLayer is SoilLayerVM layer && layer.pwpModel == ePWPModel.Sand_GMP;
        public static bool IsGeneralBD(object soilLayer) =>
            soilLayer is SoilLayerVM layer && layer.pwpModel == ePWPModel.General_Berrill_Davis;
        /// <summary>
        /// Same model set that buildTree gives pwp_alpha: Sand_GMP, Sand_Park_Ahn and
        /// General_Berrill_Davis.
        /// </summary>
        public static bool IsPWPAlphaActive(object soilLayer) => //any PWP model that has alpha
            soilLayer is SoilLayerVM layer && (layer.pwpModel == ePWPModel.General_Berrill_Davis || layer.pwpModel == ePWPModel.Sand_GMP || layer.pwpModel == ePWPModel.Sand_Park_Ahn);
        public static bool IsPWPBetaActive(object soilLayer) => //any PWP model that has beta
            soilLayer is SoilLayerVM layer && (layer.pwpModel == ePWPModel.General_Berrill_Davis || layer.pwpModel == ePWPModel.Sand_Park_Ahn);
        /// <summary>
        /// Same four models that list pwp_v in buildTree; Clay_Matasovic is the only named model
        /// without it.
        /// </summary>
        public static bool IsPWPvActive(object soilLayer) => //any PWP model that has v
            soilLayer is SoilLayerVM layer && (layer.pwpModel == ePWPModel.General_Berrill_Davis || layer.pwpModel == ePWPModel.Sand_Park_Ahn ||
            layer.pwpModel == ePWPModel.Sand_Vucetic_Dobry || layer.pwpModel == ePWPModel.Sand_GMP);
        /// <summary>
        /// Ignores its argument and sends a new settings request on every call, so it throws if no
        /// recipient answers.
        /// </summary>
        public static bool IsFEMActive(object soilLayer) => //just FEM Mode
            WeakReferenceMessenger.Default.Send(new ProjectSettingsRequestMessage()).Response.solverType == SolverType.FiniteElementMethod;

        /// <summary>
        /// The is var pattern always matches; it only binds the response to a name so both
        /// conditions read the same settings object.
        /// </summary>
        public static bool IsTriDirectionalFEMActive(object soilLayer) =>
            WeakReferenceMessenger.Default.Send(new ProjectSettingsRequestMessage()).Response is var projectSettings &&
            projectSettings.solverType == SolverType.FiniteElementMethod &&
            projectSettings.inputMotionConfiguration == InputMotionConfiguration.Triirectional;
        /// <summary>
        /// Requires the LumpedMassModel solver specifically, not just any solver other than finite
        /// elements.
        /// </summary>
        public static bool IsPWPActive(object soilLayer) => //just PWP ON AND SHAKE MODE
            WeakReferenceMessenger.Default.Send(new ProjectSettingsRequestMessage()).Response is var projectSettings &&
            projectSettings.generateExcessPWP && projectSettings.solverType == SolverType.LumpedMassModel;
        /// <summary>
        /// Same conditions under which buildTree adds the FEM permeability and porosity group.
        /// </summary>
        public static bool IsFEMPWPActive(object soilLayer) => //just PWP for FEM
            WeakReferenceMessenger.Default.Send(new ProjectSettingsRequestMessage()).Response is var projectSettings &&
            projectSettings.generateExcessPWP &&
            projectSettings.solverType == SolverType.FiniteElementMethod && projectSettings.enableDissipation;

        /// <summary>
        /// Ignores the layer and checks only the analysis mode, sending a new request on each call.
        /// </summary>
        public static bool IsNotLinear(object soilLayer) =>
            WeakReferenceMessenger.Default.Send(new ProjectSettingsRequestMessage()).Response.analysisMode != AnalysisMode.Linear;

        /// <summary>
        /// IS VISIBLE PROPERTY
        /// </summary>
        public bool IsVisible { get; set; }
        /// <summary>
        /// IsVisible has no notifying setter either, so bindings learn of a change only when this
        /// is called.
        /// </summary>
        public void RaiseIsVisible() => OnPropertyChanged("IsVisible");


        /// <summary>
        /// IS SELECTED PROPERTY
        /// </summary>
        [ObservableProperty]
        private bool isSelected;

        #endregion
    }
}
