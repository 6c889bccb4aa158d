/*
 * Keeps a process-wide, in-memory store of SoilLayer clones, grouped first by model id and then by
 * a generated layer id. All access goes through one lock. Create registers a clone under a new
 * GUID and returns the entry, whose id callers use with Get and TryRemove. Entries stay until
 * TryRemove or ClearModel removes them.
 */
using DeepSoilFile;
using Grpc.Core;

namespace DeepSoilProject.Scripting;

/// <summary>
/// Holds scripting-only <see cref="SoilLayer"/> clones for single-element dynamic tests.
/// No MVVM project state is modified by this type.
/// </summary>
internal static class ElementTestLayerRegistry
{
    /// <summary>
    /// One lock guards both dictionary levels, so creating a bucket and adding an entry happen
    /// together.
    /// </summary>
    private static readonly object Sync = new();
    /// <summary>
    /// Model ids are matched ordinally and are case-sensitive.
    /// </summary>
    private static readonly Dictionary<string, Dictionary<string, ElementTestLayerEntry>> ByModel =
        new(StringComparer.Ordinal);

    public static ElementTestLayerEntry Create(string modelId, string profileName, string sourceLayerId, SoilLayer clone)
    {
        if (string.IsNullOrWhiteSpace(modelId))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, "modelID is required."));
        }

        if (clone is null)
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument,
                "Element test layer clone is required."));
        }

        // A new GUID is made on each call, so cloning the same source layer twice gives two
        // separate entries. A null source id or profile name is stored as an empty string.
        var entry = new ElementTestLayerEntry(modelId, Guid.NewGuid().ToString(), sourceLayerId ?? string.Empty,
            profileName ?? string.Empty, clone);
        lock (Sync)
        {
            // A model's bucket is created the first time a layer is added for it.
            if (!ByModel.TryGetValue(modelId, out var layers))
            {
                layers = new Dictionary<string, ElementTestLayerEntry>(StringComparer.Ordinal);
                ByModel[modelId] = layers;
            }

            layers[entry.ElementTestLayerId] = entry;
        }

        return entry;
    }

    public static ElementTestLayerEntry Get(string modelId, string elementTestLayerId)
    {
        if (string.IsNullOrWhiteSpace(modelId))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, "modelID is required."));
        }

        if (string.IsNullOrWhiteSpace(elementTestLayerId))
        {
            throw new RpcException(new Status(StatusCode.InvalidArgument, "elementTestLayerID is required."));
        }

        lock (Sync)
        {
            if (ByModel.TryGetValue(modelId, out var layers) &&
                layers.TryGetValue(elementTestLayerId, out var entry))
            {
                return entry;
            }
        }

        // Thrown after the lock is released, both for an unknown model and for an unknown layer
        // id.
        throw new RpcException(new Status(StatusCode.NotFound,
            $"Element test layer '{elementTestLayerId}' was not found. Call CreateElementTestLayer first, or the layer may already be closed."));
    }

    public static bool TryRemove(string modelId, string elementTestLayerId)
    {
        // Blank ids return false instead of throwing, unlike Create and Get.
        if (string.IsNullOrWhiteSpace(modelId) || string.IsNullOrWhiteSpace(elementTestLayerId))
        {
            return false;
        }

        lock (Sync)
        {
            if (!ByModel.TryGetValue(modelId, out var layers))
            {
                return false;
            }

            var removed = layers.Remove(elementTestLayerId);
            // Removing a model's last layer also drops its bucket, so the outer map holds no empty
            // buckets.
            if (layers.Count == 0)
            {
                ByModel.Remove(modelId);
            }

            return removed;
        }
    }

    /// <summary>
    /// Blank or unknown model ids are ignored without error.
    /// </summary>
    public static void ClearModel(string modelId)
    {
        if (string.IsNullOrWhiteSpace(modelId))
        {
            return;
        }

        lock (Sync)
        {
            ByModel.Remove(modelId);
        }
    }
}

/// <summary>
/// Holds a registry record whose values are fixed at construction. Model is the clone reference
/// passed to Create, stored as given.
/// </summary>
internal sealed class ElementTestLayerEntry
{
    public ElementTestLayerEntry(string modelId, string elementTestLayerId, string sourceLayerId, string profileName,
        SoilLayer model)
    {
        ModelId = modelId;
        ElementTestLayerId = elementTestLayerId;
        SourceLayerId = sourceLayerId;
        ProfileName = profileName;
        Model = model;
    }

    public string ModelId { get; }
    public string ElementTestLayerId { get; }
    public string SourceLayerId { get; }
    public string ProfileName { get; }
    public SoilLayer Model { get; }
}
