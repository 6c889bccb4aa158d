namespace DeepSoilProject.NSHMP
{
    /// <summary>
    /// Site and hazard level of a dynamic hazard-curve request. The target spectrum is read from
    /// the curves at the annual frequency of exceedance.
    /// </summary>
    public class NSHMPDynamicHazardCurveParameters : ISpectraParameters
    {
        public eHazardModel HazardModel { get; set; } = eHazardModel.Conterminous_US_2023;
        public double longitude { get; set; } = -118.25;
        public double latitude { get; set; } = 34.05;
        public int vs30 { get; set; } = 760;
        public bool truncate { get; set; } = true;
        public bool maxdir { get; set; }
        public eAnnualFrequencyOfExceedance AnnualFrequencyOfExceedance { get; set; } = eAnnualFrequencyOfExceedance.AFE2475;
    }
}
