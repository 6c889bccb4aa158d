/*
 * Reads and writes a chunked binary container. The container is a length-prefixed protobuf
 * FileHeader followed by any number of blobs. Each blob is a length-prefixed protobuf BlobHeader
 * and then byteLengthOfBlob raw bytes that carry no prefix of their own. BlobbedFileWriter pulls
 * blobs from an IBlobBuilder, and BlobbedFileReader hands each blob header to an IBlobReader,
 * which must consume that blob's bytes. BlobHelperMap keys helpers by blob type string; each
 * helper registers itself in the map when constructed, turns its value into blobs through an
 * ISerializer and restores it from bytes. FileVersion gives headers a major.minor.patch ordering.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;

namespace AppAPI
{
    [ProtoContract()]
    public sealed class FileHeader
    {
        [ProtoMember(1)] public readonly string fileType;
        [ProtoMember(2)] public readonly FileVersion fileVersion;
        [ProtoMember(3)] public readonly byte[] metaData;

        public FileHeader(){}
        public FileHeader(string fileType, FileVersion fileVersion, byte[] metaData)
        {
            this.fileType = fileType;
            this.fileVersion = fileVersion;
            this.metaData = metaData;
        }
    }
    [ProtoContract()]
    public sealed class BlobHeader
    {
        [ProtoMember(1)] public string blobType;
        [ProtoMember(2)] public FileVersion blobVersion;
        [ProtoMember(3)] public byte[] blobMetaData;
        /// <summary>
        /// Count of raw data bytes that follow this header in the stream; readers rely on it to
        /// find where the next blob header begins.
        /// </summary>
        [ProtoMember(4)] public int byteLengthOfBlob;
        public BlobHeader(){}
        public BlobHeader(string blobType, FileVersion blobVersion, byte[] blobMetaData, int byteLengthOfBlob)
        {
            this.blobType = blobType;
            this.blobVersion = blobVersion;
            this.blobMetaData = blobMetaData;
            this.byteLengthOfBlob = byteLengthOfBlob;
        }
    }

    public interface IBlobBuilder
    {
        IEnumerable<Blob> GetAllBlobs();
    }
    public interface IBlobReader
    {
        void ReadBlobData(Stream s, BlobHeader header, FileHeader fileHeader);
    }
    public interface ISerializer
    {
        byte[] WriteData(object metadata);
        object ReadData(byte[] metadata);
    }
    public interface ISerializer<TToSerialize> : ISerializer
    {
        byte[] WriteData(TToSerialize metadata);
        TToSerialize ReadData(byte[] metadata);
    }
    /// <summary>
    /// One chunk ready to write: the header describes it, and data is written verbatim right after
    /// the header.
    /// </summary>
    public sealed class Blob
    {
        public BlobHeader header;
        public byte[] data;
    }


    public sealed class BlobbedFileWriter
    {
        readonly FileHeader header;
        readonly IBlobBuilder blobBuilder;

        public BlobbedFileWriter(FileHeader header, IBlobBuilder blobBuilder)
        {
            this.header = header;
            this.blobBuilder = blobBuilder;
        }

        /// <summary>
        /// Output layout, each prefix a Base128 varint: [len][FileHeader], then for each blob
        /// [len][BlobHeader][data].
        /// </summary>
        public void Write(Stream s)
        {
            WriteHeader(header, s);
            foreach(Blob b in blobBuilder.GetAllBlobs())
            {
                // Null entries from the builder are skipped, which lets helpers yield null when
                // they have nothing to store.
                if(b != null)
                {
                    WriteBlob(s, b);
                }
            }
        }

        void WriteHeader(FileHeader header, Stream s)
        {
            ProtoBuf.Serializer.SerializeWithLengthPrefix<FileHeader>(s, header, ProtoBuf.PrefixStyle.Base128);
        }
        void WriteBlob(Stream s, Blob blob)
        {
            // A blob missing either its header or its data is dropped without writing anything, so
            // no half-formed entry reaches the stream.
            if(blob.header != null && blob.data != null)
            {
                ProtoBuf.Serializer.SerializeWithLengthPrefix<BlobHeader>(s, blob.header, ProtoBuf.PrefixStyle.Base128);
                // No length prefix is written for the data; the reader finds its extent from
                // byteLengthOfBlob in the header.
                s.Write(blob.data, 0, blob.data.Length);
            }
        }
    }

    public sealed class BlobbedFileReader
    {
        readonly IBlobReader blobReader;

        public BlobbedFileReader(IBlobReader blobReader)
        {
            this.blobReader = blobReader;
        }

        public void Read(Stream s)
        {
            var fileHeader = ReadHeader(s);
            ReadAllBlobs(s, fileHeader);
        }

        FileHeader ReadHeader(Stream s)
        {
            return ProtoBuf.Serializer.DeserializeWithLengthPrefix<FileHeader>(s, ProtoBuf.PrefixStyle.Base128);
        }

        void ReadAllBlobs(Stream s, FileHeader fileHeader)
        {
            int blobHeaderSize;
            // TryReadLengthPrefix returns false at end of stream, ending the loop; it consumes
            // only the varint, leaving the header bytes for ReadBlob.
            while(ProtoBuf.Serializer.TryReadLengthPrefix(s, ProtoBuf.PrefixStyle.Base128, out blobHeaderSize))
            {
                ReadBlob(s, fileHeader, blobHeaderSize);
            }
        }
        void ReadBlob(Stream s, FileHeader fileHeader, int headerLength)
        {
            // The header is read from exactly headerLength bytes, leaving the stream positioned at
            // the blob's first data byte.
            var blobHeader = ProtoBuf.Serializer.Deserialize<BlobHeader>(s, length: headerLength);
            // The reader must consume exactly byteLengthOfBlob bytes here; otherwise the next loop
            // pass would treat data bytes as a length prefix.
            blobReader.ReadBlobData(s, blobHeader, fileHeader);
        }
    }

    public sealed class BlobHelperMap
    {
        /// <summary>
        /// Keyed by BlobTypeString; Dictionary.Add throws ArgumentException when a second helper
        /// registers the same type string.
        /// </summary>
        Dictionary<string, FileBlobHelperBase> map = new Dictionary<string, FileBlobHelperBase>();
        public void AddHandler(FileBlobHelperBase toAdd)
        {
            map.Add(toAdd.BlobTypeString, toAdd);
        }

        public bool TryReadBlob(string BlobType, int blobLength, Stream data)
        {
            FileBlobHelperBase targetHelper;

            var gotType = map.TryGetValue(BlobType, out targetHelper);
            if(gotType)
            {
                // Stream.Read may return fewer bytes than requested, so this loops; at end of
                // stream it stops early and the rest of the buffer stays zero.
                var bytes = new byte[blobLength];
                int read = 0;
                while(read < blobLength)
                {
                    int n = data.Read(bytes, read, blobLength - read);
                    if(n <= 0) break;
                    read += n;
                }

                targetHelper.FromData(bytes);
                return true;
            }
            else{
                // Unknown blob types are skipped by seeking past their data, so the stream must
                // support setting Position.
                data.Position = data.Position + blobLength;
                return false;
            }
        }

        /// <summary>
        /// Concatenates every helper's blobs in dictionary enumeration order, with the same
        /// signature as IBlobBuilder.GetAllBlobs.
        /// </summary>
        public IEnumerable<Blob> GetAllBlobs()
        {
            foreach(var v in map)
            {
                foreach(var blob in v.Value.GetBlobs())
                {
                    yield return blob;
                }
            }
        }
    }


    /// <summary>
    /// Base for per-blob-type helpers: h turns bytes into a value, DealWithData decides where the
    /// decoded value goes, and GetBlobs turns the helper's current state back into blobs.
    /// </summary>
    public abstract class FileBlobHelperBase
    {
        public string BlobTypeString { get; }
        public FileVersion BlobVersion { get; }
        protected readonly ISerializer h;

        protected abstract void DealWithData(object data);
        public abstract IEnumerable<Blob> GetBlobs();

        public FileBlobHelperBase(ISerializer blobHandler, string blobTypeString, FileVersion blobVersion)
        {
            this.h = blobHandler;
            this.BlobTypeString = blobTypeString;
            this.BlobVersion = blobVersion;
        }

        /// <summary>
        /// Decoding path used by BlobHelperMap.TryReadBlob: deserialise with h, then hand the
        /// result to the subclass.
        /// </summary>
        public void FromData(byte[] data)
        {
            var d = h.ReadData(data);
            DealWithData(d);
        }
    }

    /// <summary>
    /// Saves every ProtoReference&lt;TBlob&gt; supplied by refSource as its own blob holding the
    /// reference ID and current value. On load, it re-registers each value under its saved ID, so
    /// references deserialised elsewhere resolve again.
    /// </summary>
    public class ProtoReferenceBlobHelper<TBlob> : FileBlobHelperBase
    {
        protected readonly ISerializer<ProtoReferenceSource<TBlob>> blobHandler;
        System.Func<IEnumerable<ProtoReference<TBlob>>> refSource;

        /// <summary>
        /// The base serializer and blobHandler are the same ProtoSerializer singleton; registering
        /// in map here means the helper is in the map as soon as it is built.
        /// </summary>
        public ProtoReferenceBlobHelper(string blobTypeString, FileVersion blobVersion, Func<IEnumerable<ProtoReference<TBlob>>> refSource, BlobHelperMap map) : base(ProtoSerializer<ProtoReferenceSource<TBlob>>.Instance, blobTypeString, blobVersion)
        {
            this.blobHandler = ProtoSerializer<ProtoReferenceSource<TBlob>>.Instance;
            this.refSource = refSource;
            map.AddHandler(this);
        }

        protected override void DealWithData(object data)
        {
            var d = data as ProtoReferenceSource<TBlob>;
            if(d != null)
            {
                // Initialize writes into both the per-type store and ScriptingReferenceManager,
                // overwriting any value already held under that ID.
                ProtoReference<TBlob>.Initialize(d.ID, d.Value);
            }
        }

        public override IEnumerable<Blob> GetBlobs()
        {
            // refSource is called on every enumeration, so each save captures the references
            // current at that moment; a null result yields no blobs.
            var toGet = refSource.Invoke();
            if(toGet != null)
            {
                foreach(var r in toGet)
                {
                    // r.Value() reads the per-type store and throws KeyNotFoundException if that
                    // reference was destroyed or never set.
                    var bytes = blobHandler.WriteData(new ProtoReferenceSource<TBlob>()
                    {
                        ID = r.ID,
                        Value = r.Value()
                    });
                    if(bytes != null)
                    {
                        // Reference blobs carry no metadata; the header records only type, version
                        // and data length.
                        var header = new BlobHeader(BlobTypeString, BlobVersion, null, bytes.Length);
                        var blob = new Blob()
                        {
                            header = header,
                            data = bytes,
                        };
                        yield return blob;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Helper that keeps the last decoded value untyped in FileBlobValue.
    /// </summary>
    public abstract class FileBlobHelperBaseWithInternalValue : FileBlobHelperBase
    {
        protected FileBlobHelperBaseWithInternalValue(ISerializer blobHandler, string blobTypeString, FileVersion blobVersion) : base(blobHandler, blobTypeString, blobVersion)
        {
        }


        protected override void DealWithData(object data)
        {
            FileBlobValue = data;
        }
        public object FileBlobValue { get; set; }
    }

    /// <summary>
    /// Typed helper holding one value plus optional metadata that yields one blob entry per save.
    /// Its typed FileBlobValue casts to and from the untyped base slot that DealWithData fills.
    /// </summary>
    public class FileBlobHelper<TBlob, TBlobMetaData> : FileBlobHelperBaseWithInternalValue
    {
        protected readonly ISerializer<TBlobMetaData> metaDataHandler;
        protected readonly ISerializer<TBlob> blobHandler;
        
        public FileBlobHelper(string blobTypeString, FileVersion blobVersion, ISerializer<TBlobMetaData> metaDataHandler, ISerializer<TBlob> blobHandler, BlobHelperMap map) : base(blobHandler, blobTypeString, blobVersion)
        {
            this.metaDataHandler = metaDataHandler;
            this.blobHandler = blobHandler;
            map.AddHandler(this);
        }
        public TBlobMetaData BlobMetaData { get; set; }
        public TBlob FileBlobValue
        {
            get
            {
                return (TBlob)(base.FileBlobValue);
            }
            set
            {
                base.FileBlobValue = value;
            }
        }
        public Blob ToBlob()
        {
                
            // With no value set, ToBlob returns null, and the writer skips that null.
            if(FileBlobValue != null)
            {
                var byteData = blobHandler.WriteData(FileBlobValue);
                // Metadata is serialised only when set; otherwise the header's metadata field
                // stays null.
                var metadata = (BlobMetaData != null) ? metaDataHandler.WriteData(BlobMetaData) : null;

                if(byteData != null)
                {
                    var header = new BlobHeader(BlobTypeString, BlobVersion, metadata, byteData.Length);
                    return new Blob()
                    {
                        header = header,
                        data = byteData,
                    };
                }
            }
            return null;
        }
        /// <summary>
        /// This typed overload runs only through a FileBlobHelper-typed reference; BlobHelperMap
        /// calls the base FromData, which stores the value through DealWithData instead.
        /// </summary>
        public void FromData(byte[] data)
        {
            FileBlobValue = blobHandler.ReadData(data);
        }

        public override IEnumerable<Blob> GetBlobs()
        {
            // Yields exactly one item, which is null when ToBlob has nothing to write.
            yield return ToBlob();
        }
    }

    /// <summary>
    /// Variant without metadata: NoMetaData writes null and reads back its singleton, so blobs from
    /// it never carry metadata bytes.
    /// </summary>
    public class FileBlobHelper<TBlob> : FileBlobHelper<TBlob, FileBlobHelper<TBlob>.NoMetaData>
    {
        public FileBlobHelper(string blobTypeString, FileVersion blobVersion, ISerializer<TBlob> blobHandler, BlobHelperMap map) : base(blobTypeString, blobVersion, NoMetaData.Instance, blobHandler, map)
        {
        }
        public class NoMetaData : ISerializer<NoMetaData>
        {
            private NoMetaData() { }
            public NoMetaData ReadData(byte[] metadata)
            {
                return Instance;
            }

            public byte[] WriteData(NoMetaData metadata)
            {
                return null;
            }
            public static readonly NoMetaData Instance = new NoMetaData();

            public byte[] WriteData(object metadata)
            {
                return null;
            }

            object ISerializer.ReadData(byte[] metadata)
            {
                return ReadData(metadata);
            }
        }
    }



    /// <summary>
    /// Stateless protobuf-net serializer shared as one instance per TBlob.
    /// </summary>
    public class ProtoSerializer<TBlob> : ISerializer<TBlob>
    {
        private ProtoSerializer() { }
        public static ProtoSerializer<TBlob> Instance { get; } = new ProtoSerializer<TBlob>();
        public TBlob ReadData(byte[] metadata)
        {
            using(var ms = new MemoryStream(metadata))
            {
                // The whole array is parsed as one protobuf message, so callers must pass exactly
                // one blob's bytes.
                return ProtoBuf.Serializer.Deserialize<TBlob>(ms);
            }
        }

        public byte[] WriteData(TBlob metadata)
        {
            byte[] buffer;
            using(var ms = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize<TBlob>(ms, metadata);
                buffer = ms.ToArray();
            }
            return buffer;
        }
        public byte[] WriteData(object metadata)
        {
            // The untyped overload accepts only TBlob instances; any other object, null included,
            // throws InvalidOperationException.
            if(metadata is TBlob b)
            {
                return WriteData(b);
            }
            throw new InvalidOperationException();
        }

        object ISerializer.ReadData(byte[] metadata)
        {
            return ReadData(metadata);
        }
    }

    public class FileBlobHelperWithProtoSerialization<TBlob> : FileBlobHelper<TBlob>
    {
        public FileBlobHelperWithProtoSerialization(string blobTypeString, FileVersion blobVersion, BlobHelperMap map) : base(blobTypeString, blobVersion, ProtoSerializer<TBlob>.Instance, map) 
        {
        }
    }
    /// <summary>
    /// Pass-through serializer: both directions return the very same array instance without copying
    /// it.
    /// </summary>
    public class RawBytesSerializer : ISerializer<byte[]>{
        private RawBytesSerializer(){}
        public static RawBytesSerializer Instance { get; } = new RawBytesSerializer();

        public byte[] ReadData(byte[] data)
        {
            return data;
        }

        public byte[] WriteData(byte[] data)
        {
            return data;
        }

        public byte[] WriteData(object data)
        {
            if(data is byte[] b)
            {
                return WriteData(b);
            }
            throw new InvalidOperationException();
        }

        object ISerializer.ReadData(byte[] data)
        {
            return ReadData(data);
        }
    }

    public class FileBlobHelperWithRawBytes : FileBlobHelper<byte[]>
    {
        public FileBlobHelperWithRawBytes(string blobTypeString, FileVersion blobVersion, BlobHelperMap map) : base(blobTypeString, blobVersion, RawBytesSerializer.Instance, map) 
        {
        }
    }

    /// <summary>
    /// Three-part version stored in headers. Comparison goes component by component: 1.2.0 &gt;
    /// 1.1.9 because the minors differ, so patch is never checked.
    /// </summary>
    [ProtoContract]
    public readonly struct FileVersion
    {
        [ProtoMember(1)] public readonly uint major;
        [ProtoMember(2)] public readonly uint minor;
        [ProtoMember(3)] public readonly uint patch;
        public FileVersion()
        {
            major = 0;
            minor = 0;
            patch = 0;
        }
        public FileVersion(uint major, uint minor, uint patch)
        {
            this.major = major;
            this.minor = minor;
            this.patch = patch;
        }
        
        public static bool operator >(FileVersion a, FileVersion b)
        {
            if (a.major != b.major) return a.major > b.major;
            if (a.minor != b.minor) return a.minor > b.minor;
            return a.patch > b.patch;
        }
        public static bool operator <(FileVersion a, FileVersion b)
        {
            return b > a;
        }

        public static bool operator >=(FileVersion a, FileVersion b)
        {
            // Equals on a struct with no override compares all three fields by value, so 1.2.3 >=
            // 1.2.3 holds.
            return a > b || a.Equals(b);
        }

        public static bool operator <=(FileVersion a, FileVersion b)
        {
            return b >= a;
        }
        public override string ToString()
        {
            return $"{major}.{minor}.{patch}";
        }
    }
}
