/*
 * One step of a stress-strain path: strain, stress, two ratios and two PWP values.
 */
namespace DeepSoilProject
{
    public interface ISoilStrain
    {
        double Step { get; set; }

        double Strain { get; set; }

        double Stress { get; set; }

        double Ratio { get; set; }

        double BackboneRatio { get; set; }

        double PWP { get; set; }

        double PWP_Ratio { get; set; }
    }
}
