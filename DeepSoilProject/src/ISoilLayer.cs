/*
 * Defines a soil layer that is both an ILayer and a dynamics provider, and adds cloning, property
 * copying, reference curve data and validation. It also holds a large block of parameters: soil
 * model constants, reduction factor settings, PWP model constants, water table flags and FEM
 * constitutive values. Every property has both a getter and a setter, so any caller can change any
 * parameter directly.
 */
using DeepSoilFile;
using System;
using System.Collections.Generic;

namespace DeepSoilProject
{
    public interface ISoilLayer : ILayer, ISoilDynamicsProvider
    {
        /// <summary>
        /// Clone returns a new layer, while CopyProperties fills this layer from another; how deep
        /// either copy goes is left to the implementation.
        /// </summary>
        ISoilLayer Clone();

        void CopyProperties(ISoilLayer other);

        /// <summary>
        /// This holds a tuple of three double arrays, and nothing here requires them to be the same
        /// length.
        /// </summary>
        Tuple<double[], double[], double[]> TempReferenceCurve { get; set; }

        IReferenceCurve ReferenceCurve { get; set; }

        void RemoveFittingData();

        /// <summary>
        /// Gives the outcome as a bool, with the message in error.
        /// </summary>
        bool Validate(out string error);

        #region //PropertyGrid
        /// <summary>
        /// This settable list stands apart from GetDynamicsData on the provider base, and the
        /// interface does not link the two.
        /// </summary>
        IList<ISoilDynamics> soilLayerDynamics { get; set; }

        eSoilModel soilModel { get; set; }

        double UnitWeight { get; set; }

        double ShearModulus { get; set; }

        double ShearWaveVelocity { get; set; }

        double EffectiveVerticalStress { get; set; }

        double ShearStrength { get; set; }

        double DMin { get; set; }

        double ReferenceStrain { get; set; }

        double ReferenceStress { get; set; }

        double Beta { get; set; }

        double A { get; set; }

        double S { get; set; }

        double alpha { get; set; }

        double b { get; set; }

        double d { get; set; }

        double gamma1 { get; set; }

        double Theta1 { get; set; }

        double Theta2 { get; set; }

        double Theta3 { get; set; }

        double Theta4 { get; set; }

        double Theta5 { get; set; }

        IList<DiscretePoint> DiscretePoints { get; set; }

        eReductionFactorFormulation reductionFactorFormulation { get; set; }

        double P1 { get; set; }

        double P2 { get; set; }

        double P3 { get; set; }

        /// <summary>
        /// The pwp_ constants are flat properties, so every layer carries all of them whichever PWP
        /// model is chosen.
        /// </summary>
        ePWPModel pwpModel { get; set; }

        double MaxRu { get; set; }

        double Cv { get; set; }

        double Cv_Exponent { get; set; }

        double pwp_f { get; set; }

        double pwp_s { get; set; }

        double pwp_r { get; set; }

        double pwp_A { get; set; }

        double pwp_B { get; set; }

        double pwp_C { get; set; }

        double pwp_D { get; set; }

        double pwp_gamma_tvp { get; set; }

        double pwp_alpha { get; set; }

        double pwp_beta { get; set; }

        double pwp_v { get; set; }

        double pwp_D_r { get; set; }

        double pwp_FC { get; set; }

        double pwp_p { get; set; }

        double pwp_F { get; set; }

        double pwp_D_ru { get; set; }

        double pwp_CSRt { get; set; }

        bool waterTableAtTop { get; set; }

        bool isBelowGroundwater { get; set; }

        // FEM constitutive parameters

        double A0_VolumetricResponse { get; set; }

        double Eta_dsr { get; set; }

        double K0_FEM { get; set; }

        double PoissonRatio { get; set; }

        double Permeability_FEM { get; set; }

        double Porosity_FEM { get; set; }

        double a0_FEM { get; set; }

        double a1_FEM { get; set; }

        double a2_FEM { get; set; }

        double b_exp { get; set; }

        double PWaveVelocity { get; set; }

        double Dmin_volumetric { get; set; }

        bool wantResultOutput { get; set; }
        #endregion
    }
}
