/*
 * A strain path from a starting to an ending strain, split into increments.
 */
namespace DeepSoilProject
{
    public interface IStrainPath
    {
        double StartingStrain { get; set; }

        double EndingStrain { get; set; }

        int Increments { get; set; }

        bool Validate();
    }
}
