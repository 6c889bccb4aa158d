using AppAPI;
using DeepSoilFile;
using System;
using System.IO;
using System.Linq;

namespace DeepSoilProject
{
    // Read and write a Model to/from a protobuf binary file format
    public class BlobPersister : IPersister
    {
        DeepSoilFileBlobber blobber = new DeepSoilFileBlobber();
        /// <summary>
        /// Only files whose header says exactly the version this persister saves are read through it.
        /// </summary>
        public FileHeader Header { get; } = PersisterConstants.Header;

        public Model OpenFile(string fileName)
        {
            try
            {
                Model model = new Model();
                // The blobber is an instance field and is filled by the read. It holds state
                // between calls, so one persister instance should not be used for overlapping
                // loads.
                using (FileStream openFileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var blobbedReader = new BlobbedFileReader(blobber);

                    blobbedReader.Read(openFileStream);
                }

                blobber.SetToModel(model);
                return model;

            }
            catch (Exception ex)
            {
                // Wraps any failure with the file name while keeping the original as the inner
                // exception.
                throw new Exception($"Failed to open file '{fileName}': {ex.Message}", ex);
            }
        }

        //Save model to file
        public void SaveFile(Model model, string fileName)
        {
            blobber.SetFromModel(model);
            BlobbedFileWriter w = new BlobbedFileWriter(PersisterConstants.Header, blobber);
            using (FileStream writeStream = new FileStream(fileName, FileMode.Create))
            {
                w.Write(writeStream);
            }
        }

        public bool IsFileSupported(string fileName)
        {
            // The file is opened here outside the try block, so a missing or locked file throws
            // instead of returning false.
            using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                try
                {
                    // The header is a Base128 length-prefixed protobuf message at the start of the
                    // stream. Junk data makes deserialisation throw, and that is mapped to false.
                    AppAPI.FileHeader? fileHeader = ProtoBuf.Serializer.DeserializeWithLengthPrefix<AppAPI.FileHeader?>(stream, ProtoBuf.PrefixStyle.Base128);

                    if (fileHeader == null)
                        return false;
                    // Type and all three version parts must match exactly.
                    return ((fileHeader.fileType == this.Header.fileType)
                        && (fileHeader.fileVersion.major == this.Header.fileVersion.major)
                        && (fileHeader.fileVersion.minor == this.Header.fileVersion.minor)
                        && (fileHeader.fileVersion.patch == this.Header.fileVersion.patch));
                }
                catch
                {
                    return false;
                }
            }
        }
    }
}
