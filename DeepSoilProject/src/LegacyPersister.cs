/*
 * Opens legacy project files as read-only input. A Model is seeded with defaults built from user
 * preferences, filled by the legacy reader that the file extension selects, and then passed
 * through a final conversion step. Saving always throws.
 */
using AppAPI;
using System;
using Microsoft.Win32;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using DeepSoilLegacyFileReader;

namespace DeepSoilProject
{
    public class LegacyPersister : IPersister
    {
        /// <summary>
        /// Version 0.0.0 marks the legacy format, but support is decided by file extension, not by
        /// this header.
        /// </summary>
        public FileHeader Header { get; } = new FileHeader(PersisterConstants.ProjectFileExtensions.DEEPSOIL_FILE_EXT, new FileVersion(0, 0, 0), null);
        private DeepSoilDefaultsProvider defaultsProvider;
        public LegacyPersister()
        {
            // Preferences come from a messenger request, so a responder must already be
            // registered, because reading Response with no reply throws.
            DeepSoilPreferences prefs = WeakReferenceMessenger.Default.Send<PreferencesRequestMessage<DeepSoilPreferences>>().Response;
            defaultsProvider = new DeepSoilDefaultsProvider(prefs);
        }

        public bool IsFileSupported(string fileName)
        {
            string ext = Helpers.FileNameHelper.GetExtensionWithoutDot(fileName);
            return ((ext == PersisterConstants.ProjectFileExtensions.DEEPSOIL_FILE_EXT)
                    || (ext == PersisterConstants.ProjectFileExtensions.DEEPSOIL_ZIP_FILE_EXT));
        }

        public Model OpenFile(string fileName)
        {
            Model p = new Model();
            Project.LoadDefaults(defaultsProvider.DefaultsFactory, p);
            // A name such as site.dpz does not end with the plain extension, so it falls through
            // to the randomization branch.
            if (fileName.EndsWith(PersisterConstants.ProjectFileExtensions.DEEPSOIL_FILE_EXT))
                DeepSoilLegacyFileReader.FileIO.LoadSavedProfile(p, fileName);
            else if (fileName.EndsWith(PersisterConstants.ProjectFileExtensions.DEEPSOIL_ZIP_FILE_EXT))
            {
                AutoProfileGenerationSettings autoGenerationSettings = defaultsProvider.DefaultsFactory.GetDefault<AutoProfileGenerationSettings>();
                // The same settings instance is stored on the model and also handed to the reader.
                p.projectSettings.profileGenerationSettings = autoGenerationSettings;

                string randomSourcePath;
                DeepSoilLegacyFileReader.FileIO.LoadSavedRandomization(p, autoGenerationSettings, fileName, out randomSourcePath);
            }

            // Runs after either branch, once on every legacy open.
            Project.ConvertLegacyMkzReferenceStressFromMpa(p);

             return p;
        }

        public void SaveFile(Model model, string fileName)
        {
            throw new NotSupportedException("Saving in the legacy file format is not supported.");
        }
    }
}
