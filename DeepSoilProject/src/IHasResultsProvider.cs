/*
 * Receives a new per-profile results provider to read analysis results from.
 */
namespace DeepSoilProject
{
    public interface IHasResultsProvider
    {
        void UpdateResultsProvider(IIndividualProfileResultsProvider results);
    }
}
