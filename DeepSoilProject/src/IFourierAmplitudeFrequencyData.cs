/*
 * One frequency and amplitude point, also readable through the argument and value getters.
 */
namespace DeepSoilProject
{
    public interface IFourierAmplitudeFrequencyData : IHaveArgumentValue
    {
        double Frequency { get; set; }
        double Amplitude { get; set; }
    }
}
