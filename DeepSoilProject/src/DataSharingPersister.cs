/*
 * Reads and writes Model objects through the data-sharing module, which registers the Model type
 * once in the constructor and then handles load, save and index inspection by file name. A file
 * counts as supported only when it has the current project extension and its index can be read. A
 * load that yields no model surfaces as an exception rather than a null result.
 */
using AppAPI;
using DeepSoilFile;
using Dallatix.DataSharing;
using System;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Serializers;

namespace DeepSoilProject
{
    public class DataSharingPersister : IPersister
    {
        public FileHeader Header { get; } = new FileHeader(PersisterConstants.ProjectFileExtensions.RSSESIMIC_FILE_EXT, new FileVersion(PersisterConstants.MajorVersion, PersisterConstants.MinorVersion, PersisterConstants.PatchVersion), null);

        /// <summary>
        /// Sets up process-wide BSON GUID handling before the Model type is registered, so later
        /// loads and saves in the process use the standard GUID layout.
        /// </summary>
        public DataSharingPersister()
        {
            // Configure global BSON serialization to use Standard representation for Guids
            try
            {
                // Always register Standard serializer to ensure it takes precedence over Legacy
                BsonSerializer.RegisterSerializer(new GuidSerializer(GuidRepresentation.Standard));
                BsonSerializer.RegisterSerializer(new NullableSerializer<Guid>(new GuidSerializer(GuidRepresentation.Standard)));
            }
            catch
            {
                // Serializer may already be registered, ignore
            }

            Dallatix.DataSharing.DataSharingModule.Register<DeepSoilFile.Model>()
                .Register();
        }

        public bool IsFileSupported(string fileName)
        {
            string ext = Helpers.FileNameHelper.GetExtensionWithoutDot(fileName);
            bool loadable = false;
            try
            {
                DataSharingModule.GetIndexInformation(fileName);
                loadable = true;
            }
            catch { }

            // Both conditions must hold, and the index read above runs even when the extension
            // differs.
            return ((ext == PersisterConstants.ProjectFileExtensions.RSSESIMIC_FILE_EXT) & loadable);
        }

        public Model OpenFile(string fileName)
        {
            Model model = (Model) DataSharingModule.LoadObject(fileName, typeof(DeepSoilFile.Model));
            if (model == null)
            {
                throw new Exception("Failed to load the file. Please ensure the file is valid and compatible with this version of RSSeismic.");
            }

            return model;
        }

        public void SaveFile(Model model, string fileName)
        {
            DataSharingModule.SaveObject(model, fileName);
        }
    }
}
