/*
 * Holds a profiles-viewed flag and automatic profile generation settings as settable properties.
 */
using DeepSoilFile;

namespace DeepSoilProject
{
    public class PersistentProjectData
    {
        public bool bProfilesViewed { get; set; }

        public AutoProfileGenerationSettings autoProfileGenerationSettings { get; set; }
    }
}
