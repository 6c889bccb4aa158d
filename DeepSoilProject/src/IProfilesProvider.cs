/*
 * Lists profiles, with a settable active profile and a get-only mean profile.
 */
using System.Collections.Generic;

namespace DeepSoilProject
{
    public interface IProfilesProvider
    {
        IList<IProfile> profileList { get; }

        IProfile activeProfile { get; set; }

        IProfile meanProfile { get; }
    }
}
