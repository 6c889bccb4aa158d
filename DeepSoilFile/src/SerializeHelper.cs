/*
 * Lets protobuf-net write System.Drawing.Color and gives deep-copy, equality and byte helpers for
 * the saved types. ColorSurrogate converts a Color to and from a single ARGB integer, and
 * ProtoHelpers registers it in the default type model once. Copy and Serialize each run
 * ProtoHelpers.Initialize first, so copies and comparisons encode colors the same way files do.
 * The typed methods at the end forward to Copy, AreEqual and Serialize.
 */
using ProtoBuf;
using ProtoBuf.Meta;
using System.Drawing;

namespace DeepSoilFile
{
    /// <summary>
    /// Only the ARGB value survives, so a named color such as Color.Red comes back as an unnamed
    /// color with the same channels. Color's == also compares names, so the two are not equal.
    /// </summary>
    [ProtoContract]
    public class ColorSurrogate
    {
        [ProtoMember(1)]
        public int Argb { get; set; }

        public static implicit operator Color(ColorSurrogate surrogate)
        {
            return Color.FromArgb(surrogate.Argb);
        }

        public static implicit operator ColorSurrogate(Color color)
        {
            return new ColorSurrogate { Argb = color.ToArgb() };
        }
    }
    public static class ProtoHelpers
    {
        static ProtoHelpers()
        {
            // Runs once, the first time any ProtoHelpers member is touched. The false argument
            // skips default member discovery for Color, since the surrogate supplies the data.
            RuntimeTypeModel.Default.Add(typeof(Color), false).SetSurrogate(typeof(ColorSurrogate));
        }


        /// <summary>
        /// Makes sure the static constructor has run, so that Color is serialized through ColorSurrogate.
        /// </summary>
        public static void Initialize()
        { }

    }
    public static class SerializeHelper
    {
        /// <summary>
        /// Makes a deep copy by a round trip through protobuf. Only ProtoMember data carries over,
        /// so anything else comes back at the values the parameterless constructor sets. Null input
        /// returns null without serializing.
        /// </summary>
        public static T Copy<T>(T obj) where T : class
        {
            if (obj == null) return null;

            //Ensure we initialize custom serialization 
            ProtoHelpers.Initialize();

            using (var memStream = new System.IO.MemoryStream())
            {
                // Serialize the object to the memory stream
                Serializer.Serialize(memStream, obj);
                // Reset the stream position to the beginning
                memStream.Position = 0;
                // Deserialize the object from the memory stream
                return Serializer.Deserialize<T>(memStream);
            }
        }

        /// <summary>
        /// Two objects count as equal when their protobuf bytes match, so both field values and
        /// their encoded order must agree. If serializing throws, it falls back to ==, which for a
        /// class-constrained T compares references.
        /// </summary>
        public static bool AreEqual<T>(T obj1, T obj2) where T : class
        {
            if (obj1 == null && obj2 == null)
                return true;
            if (obj1 == null || obj2 == null)
                return false;

            try
            {
                // Serialize both objects and compare the resulting byte arrays
                byte[] bytes1 = Serialize(obj1);
                byte[] bytes2 = Serialize(obj2);

                return AreBytesEqual(bytes1, bytes2);
            }
            catch
            {
                // Fallback for non-serializable types
                return obj1 == obj2;
            }
        }

        /// <summary>
        /// Checks the lengths first, then compares byte by byte; [1,2] and [1,3] differ at index 1
        /// and return false.
        /// </summary>
        public static bool AreBytesEqual(byte[] bytes1, byte[] bytes2)
        {
            if (bytes1.Length != bytes2.Length)
            {
                return false;
            }
            for (int i = 0; i < bytes1.Length; i++)
            {
                if (bytes1[i] != bytes2[i])
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// ToArray returns only the written bytes as a new array, so the result stays valid after
        /// the stream is disposed.
        /// </summary>
        public static byte[] Serialize<T>(T obj) where T : class
        {
            //Ensure we initialize custom serialization 
            ProtoHelpers.Initialize();

            using (var memStream = new System.IO.MemoryStream())
            {
                Serializer.Serialize(memStream, obj);

                return memStream.ToArray();
            }
        }

        public static Profile CopyProfile(Profile profile)
        {
            return Copy(profile);
        }

        public static bool AreProfilesEqual(Profile profile1, Profile profile2)
        {
            return AreEqual(profile1, profile2);
        }
        public static byte[] SerializeProfile(Profile profile)
        {
            return Serialize(profile);
        }


        public static ProjectSettings CopyProjectSettings(ProjectSettings projectSettings)
        {
            return Copy(projectSettings);
        }

        public static bool AreProjectSettingsEqual(ProjectSettings projectSettings1, ProjectSettings projectSettings2)
        {
            return AreEqual(projectSettings1, projectSettings2);
        }
        public static byte[] SerializeProjectSettings(ProjectSettings projectSettings)
        {
            return Serialize(projectSettings);
        }

        public static Damping CopyDamping(Damping damping)
        {
            return Copy(damping);
        }

        public static bool AreDampingsEqual(Damping damping1, Damping damping2)
        {
            return AreEqual(damping1, damping2);
        }
        public static byte[] SerializeDamping(Damping damping)
        {
            return Serialize(damping);
        }


        public static AutoProfileGenerationSettings CopyAutoProfileGenerationSettings(AutoProfileGenerationSettings settings)
        {
            return Copy(settings);
        }

        public static bool AreAutoProfileGenerationSettingsEqual(AutoProfileGenerationSettings settings1, AutoProfileGenerationSettings settings2)
        {
            return AreEqual(settings1, settings2);
        }
        public static byte[] SerializeAutoProfileGenerationSettings(AutoProfileGenerationSettings settings)
        {
            return Serialize(settings);
        }

    }
}
