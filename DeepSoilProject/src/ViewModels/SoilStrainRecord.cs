/*
 * Holds one row of element-test data: step and input strain, plus stress, ratios and pore
 * pressures that CalculateStressAndPressure fills in. These start at 0.
 */
namespace DeepSoilProject.ViewModels
{
    public class SoilStrainRecord : ISoilStrain
    {
        public SoilStrainRecord(int step, double strain)
        {
            Step = step;
            Strain = strain;
        }

        public double Step { get; set; }

        public double Strain { get; set; }

        public double Stress { get; set; }

        public double Ratio { get; set; }

        public double BackboneRatio { get; set; }

        public double PWP { get; set; }
        public double PWP_Ratio { get; set; }
    }
}
