/*
 * Bridges the in-memory Model and the blob-based file format. The constructor registers the Color
 * surrogate and creates six protobuf blob helpers, each given a name, a version and the shared
 * map. To save, call SetFromModel and then enumerate GetAllBlobs. To load, pass every blob to
 * ReadBlobData, which hands its type, length and stream to the map, then call SetToModel to move
 * the results into a Model.
 */
using AppAPI;
using System.Collections.Generic;
using System.IO;

namespace DeepSoilFile
{
    public class DeepSoilFileBlobber : IBlobBuilder, IBlobReader
    {
        /// <summary>
        /// Shared by all six helpers; ReadBlobData depends on it to reach the helper for each
        /// incoming blob.
        /// </summary>
        BlobHelperMap map = new BlobHelperMap();

        public DeepSoilFileBlobber()
        {
            InitializeBlobHelpers();
        }


        void InitializeBlobHelpers()
        {
            // Must run before any helper serializes, since DisplayOptions holds a Color that
            // protobuf can only write through ColorSurrogate.
            ProtoHelpers.Initialize();

            ProjectSettings = new FileBlobHelperWithProtoSerialization<ProjectSettings>("ProjectSettings", new FileVersion(0,0,0), map);
            ProjectSummary = new FileBlobHelperWithProtoSerialization<DescriptionSettings>("ProjectSummary", new FileVersion(0,0,0), map);
            DisplayOptions = new FileBlobHelperWithProtoSerialization<DisplayOptions>("DisplayOptions", new FileVersion(0, 0, 0), map);
            DampingSettings = new FileBlobHelperWithProtoSerialization<Damping>("DampingSettings", new FileVersion(0,0,0), map);
            ProfileList = new FileBlobHelperWithProtoSerialization<List<Profile>>("ProfileList", new FileVersion(0,0,0), map);
            MeanProfile = new FileBlobHelperWithProtoSerialization<Profile>("MeanProfile", new FileVersion(0,0,0), map);
        }


        public FileBlobHelperWithProtoSerialization<ProjectSettings> ProjectSettings { get; private set; }
        public FileBlobHelperWithProtoSerialization<DescriptionSettings> ProjectSummary { get; private set; }
        public FileBlobHelperWithProtoSerialization<DeepSoilFile.DisplayOptions> DisplayOptions { get; private set; }
        public FileBlobHelperWithProtoSerialization<Damping> DampingSettings { get; private set; }
        public FileBlobHelperWithProtoSerialization<List<Profile>> ProfileList { get; private set; }
        public FileBlobHelperWithProtoSerialization<Profile> MeanProfile { get; private set; }

        /// <summary>
        /// This is an iterator, so each ToBlob call happens only as the sequence is enumerated, and
        /// values set after this call but before enumeration are the ones written. Blobs come out
        /// in a fixed order.
        /// </summary>
        public IEnumerable<Blob> GetAllBlobs()
        {
            yield return ProjectSettings.ToBlob();
            yield return ProjectSummary.ToBlob();
            yield return DisplayOptions.ToBlob();
            yield return DampingSettings.ToBlob();
            yield return ProfileList.ToBlob();
            yield return MeanProfile.ToBlob();
        }

        public void ReadBlobData(Stream s, BlobHeader header, FileHeader fileHeader)
        {
            map.TryReadBlob(header.blobType, header.byteLengthOfBlob, s);
        }

        public void SetFromModel(Model model)
        {
            ProjectSettings.FileBlobValue = model.projectSettings;
            ProjectSummary.FileBlobValue = model.projectSummary;
            DisplayOptions.FileBlobValue = model.displayOptions;
            DampingSettings.FileBlobValue = model.dampingSettings;
            ProfileList.FileBlobValue = model.profileList;
            MeanProfile.FileBlobValue = model.meanProfile;
        }

        /// <summary>
        /// Overwrites all six Model members, so call it only after every blob in the file has
        /// passed through ReadBlobData.
        /// </summary>
        public void SetToModel(Model model)
        {
            model.projectSettings = ProjectSettings.FileBlobValue;
            model.projectSummary = ProjectSummary.FileBlobValue;
            model.displayOptions = DisplayOptions.FileBlobValue;
            model.dampingSettings = DampingSettings.FileBlobValue;
            model.profileList = ProfileList.FileBlobValue;
            model.meanProfile = MeanProfile.FileBlobValue;
        }
    }
}
