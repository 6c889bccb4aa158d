/*
 * One curve point: strain with its Ggmax, damping and strength.
 */
namespace DeepSoilProject
{
    public interface ISoilDynamics
    {
        double Strain { get; set; }

        double Ggmax { get; set; }

        double Damping { get; set; }

        double Strength { get; set; }
    }
}
