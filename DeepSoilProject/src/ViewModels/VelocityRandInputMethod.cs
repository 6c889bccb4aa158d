/*
 * Defines a fixed set of named choices, each pairing an enum value and display name with six
 * numbers: Sigma, Delta, b, Rho0, Rho200 and h0. The static instances are built once, and the
 * protected constructor keeps other code from creating new ones except through subclasses.
 */
using DeepSoilFile;
using CommonCode;
using LORRAVIA.CommonCode;

namespace DeepSoilProject.ViewModels
{
    public class VelocityRandInputMethod : EnumViewModel<eVelocityRandInputMethod, VelocityRandInputMethod>
    {
        /// <summary>
        /// The arguments follow the order Sigma, Delta, b, Rho0, Rho200, h0. b is 0.0 in all nine
        /// instances.
        /// </summary>
        public static readonly VelocityRandInputMethod GeomatrixAB = new VelocityRandInputMethod(eVelocityRandInputMethod.GeomatrixAB, "Geomatrix A+B", 0.46, 13.1, 0.0, 0.96, 0.96, 0.1);
        public static readonly VelocityRandInputMethod GeomatrixCD = new VelocityRandInputMethod(eVelocityRandInputMethod.GeomatrixCD, "Geomatrix C+D", 0.38, 8.0, 0.0, 0.99, 1.00, 0.16);
        public static readonly VelocityRandInputMethod USGSAB = new VelocityRandInputMethod(eVelocityRandInputMethod.USGSAB, "USGS A+B", 0.35, 4.2, 0.0, 0.95, 1.00, 0.14);
        public static readonly VelocityRandInputMethod USGSCD = new VelocityRandInputMethod(eVelocityRandInputMethod.USGSCD, "USGS C+D", 0.36, 3.4, 0.0, 0.99, 1.00, 0.29);
        public static readonly VelocityRandInputMethod USGSA = new VelocityRandInputMethod(eVelocityRandInputMethod.USGSA, "USGSA", 0.36, 3.4, 0.0, 0.95, 0.42, 0.06);
        public static readonly VelocityRandInputMethod USGSB = new VelocityRandInputMethod(eVelocityRandInputMethod.USGSB, "USGSB", 0.27, 3.8, 0.0, 0.97, 1.00, 0.29);
        public static readonly VelocityRandInputMethod USGSC = new VelocityRandInputMethod(eVelocityRandInputMethod.USGSC, "USGSC", 0.31, 3.9, 0.0, 0.99, 0.98, 0.34);
        public static readonly VelocityRandInputMethod USGSD = new VelocityRandInputMethod(eVelocityRandInputMethod.USGSD, "USGSD", 0.37, 5.0, 0.0, 0.00, 0.50, 0.74);
        /// <summary>
        /// UserDefined carries zeros for all six numbers.
        /// </summary>
        public static readonly VelocityRandInputMethod UserDefined = new VelocityRandInputMethod(eVelocityRandInputMethod.UserDefined, "User defined", 0.00, 0.00, 0.0, 0.00, 0.00, 0.00);

        public double Sigma { get; }
        public double Delta { get; }
        public double b { get; }
        public double Rho0 { get; }
        public double Rho200 { get; }
        public double h0 { get; }

        protected VelocityRandInputMethod(eVelocityRandInputMethod enumValue,
                                          string name,
                                          double Sigma,
                                          double Delta,
                                          double b,
                                          double Rho0,
                                          double Rho200,
                                          double h0) : base(enumValue, name)
        {
            // this. is needed because the parameters share the property names. Without it, each
            // assignment would write a parameter to itself and leave the property at 0.
            this.Sigma = Sigma;
            this.Delta = Delta;
            this.b = b;
            this.Rho0 = Rho0;
            this.Rho200 = Rho200;
            this.h0 = h0;
        }

        /// <summary>
        /// Returns the same instance, not a copy.
        /// </summary>
        protected override VelocityRandInputMethod convertToSelf()
        {
            return this;
        }
    }
}
