/*
 * Wraps one soil layer and its bedrock in an ElementTestProfile. It exposes that profile as both
 * the active profile and the only entry of the profile list, with no mean profile.
 */
using System.Collections.Generic;

namespace DeepSoilProject.ViewModels
{
    public class ElementTestDataProvider : IProfilesProvider
    {
        private IList<IProfile> _profileList;

        public ElementTestDataProvider(ISoilLayer layer, IBedrockLayer bedrock)
        {
            activeProfile = new ElementTestProfile(layer, bedrock);
            _profileList = new List<IProfile>() { activeProfile };
        }

        public IList<IProfile> profileList => _profileList;

        public IProfile activeProfile { get; set; }

        public IProfile meanProfile => null;
    }
}
