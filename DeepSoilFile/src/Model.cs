/*
 * Holds the complete in-memory state that DeepSoilFileBlobber moves to and from a file.
 */
using System.Collections.Generic;

namespace DeepSoilFile
{
    public class Model
    {
        /// <summary>
        /// A new Model starts with units whose isMetric is false, one profile named "Profile 1" and
        /// an empty mean profile. The layer lists are set here because Profile has no initializer
        /// for soilLayers.
        /// </summary>
        public Model()
        {
            //initialize a new solution
            projectSettings= new ProjectSettings();
            projectSettings.units = new DeepSoilUnits();
            projectSummary= new DescriptionSettings();
            displayOptions= new DisplayOptions();
            dampingSettings= new Damping();    
            profileList = new List<Profile>();
            profileList.Add(new Profile("Profile 1"));
            profileList[0].soilLayers = new List<SoilLayer>();
            meanProfile = new Profile();
            meanProfile.soilLayers = new List<SoilLayer>();
        }
        public ProjectSettings projectSettings { get; set; }
        public DescriptionSettings projectSummary { get; set; }
        public DisplayOptions displayOptions { get; set; }

        public Damping dampingSettings { get; set; }
        public List<Profile> profileList { get; set; }
        public Profile meanProfile { get; set; } 
    }


}
