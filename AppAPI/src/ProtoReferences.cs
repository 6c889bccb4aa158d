/*
 * Keeps values behind shareable string IDs so that protobuf messages can carry a reference instead
 * of the value. ProtoReference<T> serialises only its ReferenceID; the value lives in a static
 * store private to each closed T. Writes and destroys made through ProtoReference<T> are mirrored
 * into the single untyped ScriptingReferenceManager. Both stores implement IReferenceAccessor,
 * answering an ID lookup with the value protobuf-serialised into AnyHelper bytes. A reference
 * resolves only in a process where its value was set through Create, SetValue or Initialize.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf.Grpc.Configuration;
using System.IO;
using System.ServiceModel;
using System.Threading.Tasks;

namespace AppAPI
{
    [Service]
    public interface IReferenceAccessor
    {
        ValueTask<AnyHelper> GetValue(ReferenceID ID);
    }

    /// <summary>An instance of a reference tagged with an ID</summary>
    [ProtoContract]
    public class ProtoReference<T>
    {
        [ProtoMember(1, IsRequired = true)]
        public readonly ReferenceID ID;
        private ProtoReference(ReferenceID id, T val)
        {
            ID = id;
            SetValue(val);
        }

        public ProtoReference()
        {
            
        }

        /// <summary>
        /// Static fields of a generic class exist once per closed type, so ProtoReference&lt;A&gt;
        /// and ProtoReference&lt;B&gt; keep separate stores.
        /// </summary>
        private static readonly ReferenceManager Instance = new ReferenceManager();

        /// <summary>
        /// Throws KeyNotFoundException if this ID was never set in this process or has been
        /// destroyed.
        /// </summary>
        public T Value()
        {
            return Instance.Get(ID);
        }
        /// <summary>
        /// Writing to both stores lets the untyped scripting store resolve the same ID without
        /// knowing T.
        /// </summary>
        public void SetValue(T val)
        {
            Instance.Set(ID, val);
            ScriptingReferenceManager.Instance.Set(ID, val);
        }
        public static ProtoReference<T> Create(T val)
        {
            // A fresh GUID-based ID means Create never overwrites an existing entry.
            return new ProtoReference<T>(ReferenceID.BuildFreshID(), val);
        }
        /// <summary>
        /// Non-throwing lookup against the typed store only; val is left as default(T) on a miss.
        /// </summary>
        public static bool TryGetValue(ReferenceID id, out T val)
        {
            val = default(T);
            if(Instance.Contains(id))
            {
                val = Instance.Get(id);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Registers a value under an ID obtained elsewhere, such as one read back from a file,
        /// without building a ProtoReference object.
        /// </summary>
        public static void Initialize(ReferenceID id, T val)
        {
            Instance.Set(id, val);
            ScriptingReferenceManager.Instance.Set(id, val);
        }
        /// <summary>
        /// Yields pairs straight from the live typed store without copying it first.
        /// </summary>
        public static IEnumerable<(ReferenceID, T)> GetAllStoredRefs()
        {
            foreach(var kvp in Instance.Values)
            {
                yield return (kvp.Key, kvp.Value);
            }
        }
        /// <summary>
        /// Removes the ID from both stores, so every other ProtoReference holding the same ID stops
        /// resolving as well.
        /// </summary>
        public static void Destroy(ProtoReference<T> toDestroy)
        {
            Instance.Destroy(toDestroy.ID);
            ScriptingReferenceManager.Instance.Destroy(toDestroy.ID);
        }
        public override bool Equals(object? obj)
        {
            // Equality is by ID alone; stored values are never compared.
            return obj is ProtoReference<T> @value && ID.Equals(@value.ID);
        }

        public bool Equals(ProtoReference<T>? other)
        {
            return other is not null && ID.Equals(other.ID);
        }
        /// <summary>
        /// Equal when both IDs match; a null operand on either side gives false.
        /// </summary>
        public static bool operator ==(ProtoReference<T> left, ProtoReference<T> right)
        {
            if (left is null || right is null)
            {
                return false;
            }
            return left.ID.Equals(right.ID);
        }
        public static bool operator !=(ProtoReference<T> left, ProtoReference<T> right)
        {
            return !(left == right);
        }
        public override int GetHashCode()
        {
            return (ID.GetHashCode());
        }

        /// <summary>
        /// Per-T backing store; it also answers remote lookups by protobuf-serialising the stored
        /// T.
        /// </summary>
        class ReferenceManager : IReferenceAccessor
        {
            public readonly Dictionary<ReferenceID, T> Values = new Dictionary<ReferenceID, T>();
            public T Get(ReferenceID id)
            {
                return Values[id];
            }
            public bool Contains(ReferenceID id)
            {
                return Values.ContainsKey(id);
            }
            public void Set(ReferenceID id, T val)
            {
                Values[id] = val;
            }
            public void Destroy(ReferenceID id)
            {
                Values.Remove(id);
            }

            public ValueTask<AnyHelper> GetValue(ReferenceID ID)
            {
                if (Values.TryGetValue(ID, out var value))
                {
                    using var ms = new MemoryStream();
                    ProtoBuf.Serializer.Serialize<T>(ms, value);
                    return new ValueTask<AnyHelper>(new AnyHelper()
                    {
                        data = ms.ToArray()
                    });
                }
                else
                {
                    // An unknown ID raises a plain Exception rather than returning an empty
                    // AnyHelper.
                    throw new Exception();
                }
            }
        }
    }
    [ProtoContract]
    public class ProtoReferenceSource<T>
    {
        [ProtoMember(1)]
        public ReferenceID ID;
        [ProtoMember(2)]
        public T Value;
    }

    /// <summary>
    /// One process-wide store keyed by ID across every T, holding values as object, so code without
    /// the type parameter can still reach them.
    /// </summary>
    public class ScriptingReferenceManager : IReferenceAccessor
    {
        public static readonly ScriptingReferenceManager Instance = new ScriptingReferenceManager();
        private readonly Dictionary<ReferenceID, object> Values = new Dictionary<ReferenceID, object>();
        public object? Get(ReferenceID id)
        {
            return Values[id];
        }
        public bool Contains(ReferenceID id)
        {
            return Values.ContainsKey(id);
        }
        public void Set(ReferenceID id, object? val)
        {
            Values[id] = val;
        }
        public void Destroy(ReferenceID id)
        {
            Values.Remove(id);
        }
        public ValueTask<AnyHelper> GetValue(ReferenceID ID)
        {
            if (Values.TryGetValue(ID, out var value))
            {
                using var ms = new MemoryStream();
                ProtoBuf.Serializer.Serialize<object>(ms, value);
                return new ValueTask<AnyHelper>(new AnyHelper()
                {
                    data = ms.ToArray()
                });
            }
            else
            {
                throw new Exception();
            }
        }
    }

    /// <summary>
    /// Carries an already serialised protobuf payload as opaque bytes; the receiver must know the
    /// type to decode it.
    /// </summary>
    [ProtoContract]
    public class AnyHelper
    {
        [ProtoMember(1)]
        public byte[] data;
    }
    /// <summary>An ID for the reference to allow easier sharing across languages/computers</summary>
    [ProtoContract]
    public class ReferenceID : IEquatable<ReferenceID>
    {
        /// <summary>The ID of the reference</summary>
        [ProtoMember(1)]
        public readonly string ID = "";
        private ReferenceID(string id)
        {
            ID = id;
        }
        public ReferenceID()
        {
            
        }
        /// <summary>Build an ID for a new instance of a Reference</summary>
        public static ReferenceID BuildFreshID()
        {
            // GUID text gives each reference an ID unique across processes without any
            // coordination.
            return new ReferenceID(System.Guid.NewGuid().ToString());
        }
        public override bool Equals(object? obj)
        {
            return obj is not null && obj is ReferenceID refid && ID.Equals(refid.ID);
        }

        public bool Equals(ReferenceID? other)
        {
            return other is not null && ID.Equals(other.ID);
        }
        public static bool operator ==(ReferenceID left, ReferenceID right)
        {
            if (left is null || right is null)
            {
                return false;
            }
            return left.ID.Equals(right.ID);
        }
        public static bool operator !=(ReferenceID left, ReferenceID right)
        {
            return !(left == right);
        }
        public override int GetHashCode()
        {
            // Hash and equality both come only from the ID string, so ReferenceID works as a
            // dictionary key by value.
            return ID.GetHashCode();
        }
    }
}
