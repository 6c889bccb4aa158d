/*
 * Holds the arguments of a response-spectra request as one property per argument. Each property is
 * initialized from a matching public static default when an instance is constructed.
 */
namespace DeepSoilProject.NSHMP
{
    /// <summary>
    /// Concrete <see cref="ISpectraParameters"/> carrying the parameters of a
    /// NSHMP response-spectra request, initialized with default values.
    /// </summary>
    public class NSHMPResponseSpectraParameters : ISpectraParameters
    {
        #region DEFAULTS
        /// <summary>
        /// These defaults are writable statics that the property initializers read at construction,
        /// so changing one affects only instances created afterwards and leaves existing ones
        /// unchanged.
        /// </summary>
        public static string GMM_DEFAULT = "MA_03";
        public static double MW_DEFAULT = 7.5;
        public static double RJB_DEFAULT = 10;
        public static double RRUP_DEFAULT = 10.3;
        public static double RX_DEFAULT = 10;
        public static double DIP_DEFAULT = 90;
        public static double WIDTH_DEFAULT = 14;
        public static double ZTOP_DEFAULT = 0.5;
        public static double ZHYP_DEFAULT = 7.5;
        public static double RAKE_DEFAULT = 0;
        public static double VS30_DEFAULT = 760;
        /// <summary>
        /// The three depth defaults are null, so z1p0, z2p5 and zSed start unset on every new
        /// instance.
        /// </summary>
        public static double? Z1P0_DEFAULT = null;
        public static double? Z2P5_DEFAULT = null;
        public static double? ZSED_DEFAULT = null;
        public static double DAMPING_DEFAULT = 5;
        #endregion
        #region ARGUMENT_PROPERTIES
        public string gmm { get; set; } = GMM_DEFAULT;
        /// <summary>
        /// Every argument except gmm is double?, so a caller can clear any of them to null after
        /// construction.
        /// </summary>
        public double? Mw { get; set; } = MW_DEFAULT;
        public double? rJB { get; set; } = RJB_DEFAULT;
        public double? rRup { get; set; } = RRUP_DEFAULT;
        public double? rX { get; set; } =RX_DEFAULT;
        public double? dip { get; set; } = DIP_DEFAULT;
        public double? width { get; set; } = WIDTH_DEFAULT;
        public double? zTop { get; set; } = ZTOP_DEFAULT;
        public double? zHyp { get; set; } = ZHYP_DEFAULT;
        public double? rake { get; set; } = RAKE_DEFAULT;
        public double? vs30 { get; set; } = VS30_DEFAULT;
        public double? z1p0 { get; set; } = Z1P0_DEFAULT;
        public double? z2p5 { get; set; } = Z2P5_DEFAULT;
        public double? zSed { get; set; } = ZSED_DEFAULT;
        public double? damping { get; set; } =DAMPING_DEFAULT;
        #endregion
    }
}
