/*
 * Describes a reference curve: its model and soil type, Ggmax and damping coefficients, soil
 * properties, and the strain, Ggmax and damping lists it exposes. Effective stress and modulus
 * have no setters, so from outside they change only through UpdateEffectiveStress and
 * UpdateModulus. GenerateReferenceCurve returns RefCurveData points, and CopyProperties takes
 * settings from another curve.
 */
using DeepSoilFile;
using DeepSoilProject.ViewModels;
using System.Collections.Generic;

namespace DeepSoilProject
{
    public interface IReferenceCurve
    {
        eCurveModel CurveModel { get; set; }

        eSoilType SoilType { get; set; }

        /// <summary>
        /// There are two separate coefficient sets: four for Ggmax, here b1 to b4, and five for
        /// damping, Damping_b1 to b5.
        /// </summary>
        double Ggmax_b1 { get; set; }
        double Ggmax_b2 { get; set; }
        double Ggmax_b3 { get; set; }
        double Ggmax_b4 { get; set; }

        double Damping_b1 { get; set; }
        double Damping_b2 { get; set; }
        double Damping_b3 { get; set; }
        double Damping_b4 { get; set; }
        double Damping_b5 { get; set; }

        double Ko { get; set; }

        double Yr1 { get; set; }

        double alpha { get; set; }

        double k { get; set; }

        double Dmin1 { get; set; }

        double OCR { get; set; }

        double N { get; set; }

        double Frequency { get; set; }

        double PI { get; set; }

        double Cu { get; set; }

        double D50 { get; set; }

        double ReferenceStrain { get; set; }

        double a { get; set; }

        double B { get; set; }

        double Dmin { get; set; }

        double FC { get; set; }

        IList<ISoilDynamics> curveDynamics { get; set; }

        void CopyProperties(IReferenceCurve other);

        void UpdateEffectiveStress(double stress);

        double effectiveStress { get; }

        void UpdateModulus(double modulus);

        double modulus { get; }

        IList<RefCurveData> GenerateReferenceCurve();

        IList<double> Strains { get; }

        IList<double> Ggmax { get; }

        IList<double> Damping { get; }

        /// <summary>
        /// This is settable, unlike Strains, Ggmax and Damping, which are get-only.
        /// </summary>
        IList<RandomizedDynamicCurve> RandomizedDynamicCurvePoints { get; set; }
    }
}
