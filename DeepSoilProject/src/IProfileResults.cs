/*
 * Pairs one profile with an individual profile results provider.
 */
namespace DeepSoilProject
{
    public interface IProfileResults
    {
        IProfile profile { get; }

        IIndividualProfileResultsProvider results { get; }
    }
}
