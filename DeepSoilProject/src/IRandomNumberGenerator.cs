/*
 * Supplies random doubles, including normal draws from a given mean and stdv.
 */
namespace DeepSoilProject
{
    public interface IRandomNumberGenerator
    {
        double GetNormalRandomNumber(double mean, double stdv);

        double NextDouble();
    }
}
