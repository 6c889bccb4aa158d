using MongoDB.Bson;
using MongoDB.Bson.IO;
using MongoDB.Bson.Serialization;
using MongoDB.Bson.Serialization.Conventions;
using MongoDB.Bson.Serialization.Serializers;
using System;
using System.Drawing;
using System.IO;

namespace Dallatix.DataSharing
{
    /// <summary>
    /// Shared-data file format: one BSON document holding an "index" (format name, version, saved
    /// type, save time) and the saved object under "data".
    /// </summary>
    public static class DataSharingModule
    {
        public const string FormatName = "Dallatix.DataSharing";
        public const int FormatVersion = 1;

        public static DataSharingRegistration Register<T>()
        {
            return new DataSharingRegistration(typeof(T));
        }

        public static void SaveObject(object obj, string fileName)
        {
            var index = new IndexInformation { Format = FormatName, Version = FormatVersion, TypeName = obj.GetType().FullName, SavedUtc = DateTime.UtcNow };
            var document = new BsonDocument
            {
                { "index", index.ToBsonDocument() },
                { "data", obj.ToBsonDocument(obj.GetType()) }
            };
            File.WriteAllBytes(fileName, document.ToBson());
        }

        /// <summary>
        /// Null when the file holds an object of another type than the one asked for.
        /// </summary>
        public static object LoadObject(string fileName, Type type)
        {
            var document = ReadDocument(fileName);
            if (ReadIndex(document).TypeName != type.FullName)
                return null;
            return BsonSerializer.Deserialize(document["data"].AsBsonDocument, type);
        }

        /// <summary>
        /// Throws when the file is not a shared-data file.
        /// </summary>
        public static IndexInformation GetIndexInformation(string fileName)
        {
            return ReadIndex(ReadDocument(fileName));
        }

        private static BsonDocument ReadDocument(string fileName)
        {
            return BsonSerializer.Deserialize<BsonDocument>(File.ReadAllBytes(fileName));
        }

        private static IndexInformation ReadIndex(BsonDocument document)
        {
            var index = BsonSerializer.Deserialize<IndexInformation>(document["index"].AsBsonDocument);
            if (index.Format != FormatName)
                throw new InvalidDataException("Not a shared-data file.");
            return index;
        }
    }

    public class IndexInformation
    {
        public string Format { get; set; }
        public int Version { get; set; }
        public string TypeName { get; set; }
        public DateTime SavedUtc { get; set; }
    }

    /// <summary>
    /// Register() makes the classes of the type's namespace skip elements unknown to this version,
    /// and stores colors with ColorSerializer.
    /// </summary>
    public class DataSharingRegistration
    {
        private readonly Type type;

        public DataSharingRegistration(Type type)
        {
            this.type = type;
        }

        public void Register()
        {
            ConventionRegistry.Register(type.Namespace, new ConventionPack { new IgnoreExtraElementsConvention(true) }, t => t.Namespace == type.Namespace);
            BsonSerializer.TryRegisterSerializer(new ColorSerializer());
        }
    }

    /// <summary>
    /// Named colors are stored by name, others as ARGB, so a color loads back equal to the saved
    /// one.
    /// </summary>
    public class ColorSerializer : SerializerBase<Color>
    {
        public override void Serialize(BsonSerializationContext context, BsonSerializationArgs args, Color value)
        {
            if (value.IsEmpty)
                context.Writer.WriteNull();
            else if (value.IsNamedColor)
                context.Writer.WriteString(value.Name);
            else
                context.Writer.WriteInt32(value.ToArgb());
        }

        public override Color Deserialize(BsonDeserializationContext context, BsonDeserializationArgs args)
        {
            switch (context.Reader.GetCurrentBsonType())
            {
                case BsonType.Null:
                    context.Reader.ReadNull();
                    return Color.Empty;
                case BsonType.String:
                    return Color.FromName(context.Reader.ReadString());
                default:
                    return Color.FromArgb(context.Reader.ReadInt32());
            }
        }
    }
}
