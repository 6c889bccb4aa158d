using ProtoBuf;
using System.Collections.Generic;
using System.Linq;
using DeepSoilFile;


namespace DeepSoilFile
{
    /// <summary>
    /// Field numbers are the persisted contract: they need not follow declaration order, but each
    /// must stay unique and unchanged, and a retired number should not be reused.
    /// </summary>
    [ProtoContract]
    public class SoilLayer
    {
        /// <summary>
        /// Never null on a fresh instance, but CopyProperties leaves it untouched, so a copied
        /// layer keeps its own empty output rather than the source's results.
        /// </summary>
        [ProtoMember(54)]
        public LayerOutput output { get; set; } = new LayerOutput();

        public SoilLayer() { }

        public SoilLayer(SoilLayer other)
        {
            CopyProperties(other);
        }

        [ProtoMember(1)]
        public string Name { set; get; }

        [ProtoMember(2)]
        public int Index1Based { set; get; }

        [ProtoMember(3)]
        public System.Drawing.Color Color { set; get; }



        /// <summary>
        /// Stored as an enum under field 4; renaming or reordering its members changes what old
        /// files decode to.
        /// </summary>
        [ProtoMember(4)]
        public DeepSoilFile.eSoilModel soilModel { get; set; }
        /// <summary>
        /// Thickness [m]
        /// </summary>
        [ProtoMember(5)]
        public double Thickness { get; set; }
        /// <summary>
        /// Unit weight [kN/m^3]
        /// </summary>
        [ProtoMember(6)]
        public double UnitWeight { get; set; }
        /// <summary>
        /// Shear modulus [kPa]
        /// </summary>
        [ProtoMember(7)]
        public double ShearModulus { get; set; }
        /// <summary>
        /// Shear wave velocity [m/s]
        /// </summary>
        [ProtoMember(8)]
        public double ShearWaveVelocity { get; set; }
        /// <summary>
        /// Shear strength [kPa]
        /// </summary>
        [ProtoMember(9)]
        public double ShearStrength { set; get; }



        /// <summary>
        /// 'vo', initial effective vertical stress at the center of the layer [kPa]
        /// </summary>
        [ProtoMember(10)]
        public double EffectiveVerticalStress { get; set; }
        /// <summary>
        /// Minimum damping ratio [fraction]
        /// </summary>
        [ProtoMember(11)]
        public double DMin { get; set; }
        /// <summary>
        /// Reference strain [fraction]
        /// </summary>
        [ProtoMember(12)]
        public double ReferenceStrain { get; set; }
        /// <summary>
        /// Reference stress [kPa], only used in Modified Hyperbolic model
        /// </summary>
        [ProtoMember(13)]
        public double ReferenceStress { get; set; }




        /// <summary>
        /// Curvature factor
        /// </summary>
        [ProtoMember(14)]
        public double Beta { set; get; }
        /// <summary>
        /// Normalized maximum shear modulus
        /// </summary>
        [ProtoMember(15)]
        public double S { set; get; }
        /// <summary>
        /// Field 16 holds A; CopyProperties copies it along with the other scalars.
        /// </summary>
        [ProtoMember(16)]
        public double A { set; get; }
        /// <summary>
        /// Plasticity Index
        /// </summary>
        [ProtoMember(17)]
        public double b { set; get; }
        /// <summary>
        /// Coefficient of Uniformity/ eta
        /// </summary>
        [ProtoMember(18)]
        public double d { set; get; }
        /// <summary>
        /// Over-consolidation ratio
        /// </summary>
        [ProtoMember(19)]
        public double gamma1 { set; get; }
        /// <summary>
        /// Number of Loading Cycles
        /// </summary>
        [ProtoMember(20)]
        public double Theta1 { set; get; }
        /// <summary>
        /// Frequency (Hz)
        /// </summary>
        [ProtoMember(21)]
        public double Theta2 { set; get; }
        /// <summary>
        /// Youngest Modulus
        /// </summary>
        [ProtoMember(22)]
        public double Theta3 { set; get; }
        /// <summary>
        /// Cu
        /// </summary>
        [ProtoMember(23)]
        public double Theta4 { set; get; }
        /// <summary>
        /// D50
        /// </summary>
        [ProtoMember(24)]
        public double Theta5 { set; get; }

        /// <summary>
        /// Chooses the reduction factor formulation; it is copied as a plain enum value.
        /// </summary>
        [ProtoMember(25)]
        public DeepSoilFile.eReductionFactorFormulation reductionFactorFormulation { set; get; }

        /// <summary>
        /// Fraction finer
        /// </summary>
        [ProtoMember(26)]
        public double P1 { set; get; }

        /// <summary>
        /// Plasticity index
        /// </summary>
        [ProtoMember(27)]
        public double P2 { set; get; }

        /// <summary>
        /// Liquid limit
        /// </summary>
        [ProtoMember(28)]
        public double P3 { set; get; }

        /// <summary>
        /// Null after the parameterless constructor; CopyProperties always replaces it with a new
        /// list, empty when the source has none.
        /// </summary>
        [ProtoMember(29)]
        public IList<DiscretePoint> DiscretePointsData { set; get; }


        [ProtoMember(30)]
        public DeepSoilFile.ePWPModel pwpModel { get; set; }

        [ProtoMember(31)]
        public double MaxRu { get; set; }
        [ProtoMember(32)]
        public double Cv { get; set; }
        [ProtoMember(33)]
        public double Cv_Exponent { get; set; }
        [ProtoMember(34)]
        public double pwp_f { get; set; }
        [ProtoMember(35)]
        public double pwp_s { get; set; }
        [ProtoMember(36)]
        public double pwp_r { get; set; }
        [ProtoMember(37)]
        public double pwp_A { get; set; }
        [ProtoMember(38)]
        public double pwp_B { get; set; }
        [ProtoMember(39)]
        public double pwp_C { get; set; }
        [ProtoMember(40)]
        public double pwp_D { get; set; }
        [ProtoMember(41)]
        public double pwp_gamma_tvp { get; set; }
        /// <summary>
        /// Index for loose soils, strain-dependent excess pwp param
        /// </summary>
        [ProtoMember(42)]
        public double pwp_alpha { get; set; }
        /// <summary>
        /// Index for loose soils, strain-dependent excess pwp param
        /// </summary>
        [ProtoMember(43)]
        public double pwp_beta { get; set; }
        /// <summary>
        /// Index for loose soils, strain-dependent excess pwp param
        /// </summary>
        [ProtoMember(44)]
        public double pwp_v { get; set; }
        /// <summary>
        /// Index for mod. den soils, strain-dependent excess pwp param
        /// </summary>
        [ProtoMember(45)]
        public double pwp_D_r { get; set; }
        /// <summary>
        /// Index for mod. den soils, strain-dependent excess pwp param
        /// </summary>
        [ProtoMember(46)]
        public double pwp_FC { get; set; }
        /// <summary>
        /// Index for mod. den soils, strain-dependent excess pwp param
        /// </summary>
        [ProtoMember(47)]
        public double pwp_p { get; set; }
        /// <summary>
        /// Index for mod. den soils, strain-dependent excess pwp param
        /// </summary>
        [ProtoMember(48)]
        public double pwp_F { get; set; }
        /// <summary>
        /// Index for mod. den soils, strain-dependent excess pwp param
        /// </summary>
        [ProtoMember(49)]
        public double pwp_D_ru { get; set; }
        /// <summary>
        /// Index for mod. den soils, strain-dependent excess pwp param
        /// </summary>
        [ProtoMember(50)]
        public double pwp_CSRt { get; set; }

        [ProtoMember(51)]
        public bool waterTableAtTop { get; set; }

        /// <summary>
        /// Not copied by CopyProperties either; a clone starts with false here.
        /// </summary>
        [ProtoMember(52)]
        public bool isBelowGroundwater { get; set; }


        /// <summary>
        /// Not copied by CopyProperties, so a clone has this flag false whatever the source holds.
        /// </summary>
        [ProtoMember(53)]
        public bool wantResultOutput { set; get; }


        /// <summary>
        /// Deep-copied per item; a null source list stays null in the copy instead of becoming
        /// empty.
        /// </summary>
        [ProtoMember(55)]
        public IList<SoilLayerDynamics> soilLayerDynamics { set; get; }
        /// <summary>
        /// Null after construction; CopyProperties creates one when the source has a curve, so a
        /// clone of a layer keeps the source's curve.
        /// </summary>
        [ProtoMember(56)]
        public ReferenceCurve ReferenceCurve { set; get; }
        [ProtoMember(57)]
        public eVaryWithDepthOption shearWaveVelocityVariation { set; get; }
        [ProtoMember(58)]
        public eVaryWithDepthOption shearStrengthVariation { set; get; }
        /// <summary>
        /// Null until set; CopyProperties always gives a new list with item copies, empty when the
        /// source list is null.
        /// </summary>
        [ProtoMember(59)]
        public IList<VaryWithDepthValue> shearWaveValues { set; get; }
        [ProtoMember(60)]
        public IList<VaryWithDepthValue> shearStrengthValues { set; get; }

        //VOLUMETRIC RESPONSE PROPERTIES
        [ProtoMember(61)]
        public double A0_VolumetricResponse { set; get; }   // Property A0 used for the empirical relationship to plot D_min vs Dmin_volumetric
        [ProtoMember(62)]
        public double Eta_dsr { set; get; }                 // Property \eta_{dsr} used for the empirical relationship to plot D_min vs Dmin_volumetric
        [ProtoMember(63)]
        public double K0_FEM { set; get; }                  // Property K0_FEM for volumetric response in the nonlinear constitutive model
        [ProtoMember(64)]
        public double PoissonRatio { set; get; }            // Property poisson ratio for volumetric response in the nonlinear constitutive model
        [ProtoMember(65)]
        public double Permeability_FEM { set; get; }        // Property permeability for volumetric response in the nonlinear constitutive model
        [ProtoMember(66)]
        public double Porosity_FEM { set; get; }            // Property porosity for volumetric response in the nonlinear constitutive model            
        [ProtoMember(67)]
        public double a0_FEM { set; get; }                  // Property a0 for Volumetric response in the nonlinear constitutive model
        [ProtoMember(68)]
        public double a1_FEM { set; get; }                  // Property a1
        [ProtoMember(69)]
        public double a2_FEM { set; get; }                  // Property a2
        [ProtoMember(70)]
        public double b_exp { set; get; }                   // Property exponent b
        [ProtoMember(71)]
        public double PWaveVelocity { set; get; }            // Property compressibility wave velocity for volumetric response in the nonlinear constitutive model
        [ProtoMember(72)]
        public double Dmin_volumetric { set; get; }              // Property minimum damping ratio for volumetric response in the nonlinear constitutive model



        /// <summary>
        /// Copies into this instance; it throws if other is null. Collections are rebuilt item by
        /// item so edits to the copy never reach the source lists. output, isBelowGroundwater and
        /// wantResultOutput are not copied.
        /// </summary>
        public void CopyProperties(SoilLayer other)
        {
            Name = other.Name;
            Color = other.Color;
            Index1Based = other.Index1Based;
            soilModel = other.soilModel;
            Thickness = other.Thickness;
            UnitWeight = other.UnitWeight;
            ShearWaveVelocity = other.ShearWaveVelocity;
            ShearModulus = other.ShearModulus;
            ShearStrength = other.ShearStrength;
            EffectiveVerticalStress = other.EffectiveVerticalStress;
            DMin = other.DMin;
            ReferenceStrain = other.ReferenceStrain;
            ReferenceStress = other.ReferenceStress;
            Beta = other.Beta;
            S = other.S;
            A = other.A;
            b = other.b;
            d = other.d;
            gamma1 = other.gamma1;
            Theta1 = other.Theta1;
            Theta2 = other.Theta2;
            Theta3 = other.Theta3;
            Theta4 = other.Theta4;
            Theta5 = other.Theta5;
            reductionFactorFormulation = other.reductionFactorFormulation;
            P1 = other.P1;
            P2 = other.P2;
            P3 = other.P3;

            pwpModel = other.pwpModel;
            MaxRu = other.MaxRu;
            Cv = other.Cv;
            Cv_Exponent = other.Cv_Exponent;
            pwp_f = other.pwp_f;
            pwp_s = other.pwp_s;
            pwp_r = other.pwp_r;
            pwp_A = other.pwp_A;
            pwp_B = other.pwp_B;
            pwp_C = other.pwp_C;
            pwp_D = other.pwp_D;
            pwp_gamma_tvp = other.pwp_gamma_tvp;
            pwp_alpha = other.pwp_alpha;
            pwp_beta = other.pwp_beta;
            pwp_v = other.pwp_v;
            pwp_D_r = other.pwp_D_r;
            pwp_FC = other.pwp_FC;
            pwp_p = other.pwp_p;
            pwp_F = other.pwp_F;
            pwp_D_ru = other.pwp_D_ru;
            pwp_CSRt = other.pwp_CSRt;

            waterTableAtTop = other.waterTableAtTop;

            // The ?. keeps a null source as null; elsewhere a null source becomes an empty list.
            soilLayerDynamics = other.soilLayerDynamics?.Select(sld => new DeepSoilFile.SoilLayerDynamics(sld)).ToList();
            // Creates a curve first when this layer has none yet and the source has one.
            if (this.ReferenceCurve == null && other.ReferenceCurve != null)
            {
                this.ReferenceCurve = new ReferenceCurve();
            }
            this.ReferenceCurve?.CopyProperties(other.ReferenceCurve);

            shearWaveVelocityVariation = other.shearWaveVelocityVariation;
            shearStrengthVariation = other.shearStrengthVariation;
            // Replaces rather than clears, so lists shared with earlier holders are never changed.
            if (other.shearStrengthValues != null)
            {
                shearStrengthValues = new List<VaryWithDepthValue>(other.shearStrengthValues.Select(x => new VaryWithDepthValue(x)));
            }
            else
            {
                shearStrengthValues = new List<VaryWithDepthValue>();
            }
            if (other.shearWaveValues != null)
            {
                shearWaveValues = new List<VaryWithDepthValue>(other.shearWaveValues.Select(x => new VaryWithDepthValue(x)));
            }
            else
            {
                shearWaveValues = new List<VaryWithDepthValue>();
            }
            if(other.DiscretePointsData != null)
            {
                DiscretePointsData = new List<DiscretePoint>(other.DiscretePointsData.Select(x => new DiscretePoint(x)));
            }
            else
            {
                DiscretePointsData = new List<DiscretePoint>();
            }

            //VOLUMETRIC RESPONSE PROPERTIES
            A0_VolumetricResponse = other.A0_VolumetricResponse;
            Eta_dsr = other.Eta_dsr;
            K0_FEM = other.K0_FEM;
            PoissonRatio = other.PoissonRatio;
            Permeability_FEM = other.Permeability_FEM;
            Porosity_FEM = other.Porosity_FEM;
            a0_FEM = other.a0_FEM;
            a1_FEM = other.a1_FEM;
            a2_FEM = other.a2_FEM;
            b_exp = other.b_exp;
            PWaveVelocity = other.PWaveVelocity;
            Dmin_volumetric = other.Dmin_volumetric;
        }


        // Method to clone a SoilLayer instance using the copy constructor
        public SoilLayer Clone()
        {
            // Deep copy through the copy constructor, with the limits noted on CopyProperties.
            return new SoilLayer(this);
        }
    }
}
