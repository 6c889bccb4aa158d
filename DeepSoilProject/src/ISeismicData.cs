/*
 * One time sample of a motion: acceleration, velocity, displacement, and Arias and Housner
 * intensities, all settable.
 */
using CsvHelper.Configuration;

namespace DeepSoilProject
{
    public interface ISeismicData
    {
        double Time { get; set; }

        double Acceleration { get; set; }

        double Velocity { get; set; }

        double Displacement { get; set; }

        double AriasIntensity { get; set; }

        double HousnerIntensity { get; set; }
    }

}
