/*
 * Pairs a profile with an optional results provider, both fixed in the constructor; results is
 * null when none is supplied.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace DeepSoilProject.Results
{
    /// <inheritdoc />
    public class ProfileResultsVM : ObservableObject, IProfileResults
    {
        public ProfileResultsVM(IProfile profile, IIndividualProfileResultsProvider? results = null)
        {
            this.profile = profile;
            this.results = results;
        }

        public IProfile profile { get; }

        public IIndividualProfileResultsProvider? results { get; }
    }
}
