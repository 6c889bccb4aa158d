/*
 * Picks a persister for each load by asking them in list order whether they accept the file, and
 * always saves through the first one in the list. It also answers messenger requests with itself,
 * so other code can reach this same instance.
 */
using AppAPI;
using CommunityToolkit.Mvvm.Messaging;
using DeepSoilFile;
using Dallatix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace DeepSoilProject
{
    public class ModelCompatibilityHandler
    {
        private IPersister savePersister
        {
            get { return this.persisters.First(); }
        }
        
        /// <summary>
        /// The first persister whose check passes opens the file, and the first entry sets the save
        /// format. Creating the handler constructs all three, so the preferences responder must
        /// already exist.
        /// </summary>
        private List<IPersister> persisters = new List<IPersister>(){new DataSharingPersister(), new LegacyPersister(), new BlobPersister()};

        public ModelCompatibilityHandler()
        {
            WeakReferenceMessenger.Default.Register<ModelCompatibilityHandlerRequestMessage>(this, (r, m) =>
            {
                m.Reply(this);
            });
        }

        public Model LoadFileModel(string fileName)
        {
            Model newModel = new Model();
            Boolean hasBeenSet = false;
            foreach (IPersister persister in persisters)
            {
                if (persister.IsFileSupported(fileName))
                {
                    newModel = persister.OpenFile(fileName);

                    hasBeenSet = true;
                    break;
                }
            }

            // If no persister accepts the file, a fresh empty Model is returned instead of an
            // error.
            return newModel;
        }

        public void SaveModelToFile(Model model, string fileName)
        {
            this.savePersister.SaveFile(model, fileName);
        }

        /// <summary>
        /// Checks the extension only and does not read the file's contents.
        /// </summary>
        public static bool IsSupportedFileType(string filePath)
        {
            string ext = Helpers.FileNameHelper.GetExtensionWithoutDot(filePath);
            return (ext == PersisterConstants.ProjectFileExtensions.RSSESIMIC_FILE_EXT)
                || (ext == PersisterConstants.ProjectFileExtensions.DEEPSOIL_FILE_EXT)
                || (ext == PersisterConstants.ProjectFileExtensions.DEEPSOIL_ZIP_FILE_EXT);
        }
    }
}
