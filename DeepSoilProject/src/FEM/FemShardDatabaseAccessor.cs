/*
 * Opens the FEM results index database in a given output directory and loads the SHARD_INDEX rows,
 * sorted by first layer, into a list of inclusive layer ranges. A shard database is opened only
 * when a lookup first needs it, and the connection is then cached by file name. Callers can get
 * the shard for one layer, the shard that covers layers 1 through a given count, or every shard in
 * layer order. Dispose closes the cached shard connections and then the index connection.
 */
using DeepSoilProject.Results;
using System.Data.SQLite;
using System.IO;

namespace DeepSoilProject.FEM;

public sealed class FemShardDatabaseAccessor : IDisposable
{
    /// <summary>
    /// Ranges are inclusive on both ends, and the list keeps the ORDER BY FIRST_LAYER order, so if
    /// ranges overlap, lookups match the one with the lowest first layer.
    /// </summary>
    private readonly List<(string ShardFile, int FirstLayer, int LastLayer)> _shards = [];
    /// <summary>
    /// Keys ignore case, so file names that differ only in letter case share one connection.
    /// </summary>
    private readonly Dictionary<string, SQLiteConnection> _shardConnections = new(StringComparer.OrdinalIgnoreCase);
    private readonly string _outputDirectory;
    private bool _disposed;

    public FemShardDatabaseAccessor(string outputDirectory)
    {
        if (string.IsNullOrWhiteSpace(outputDirectory))
        {
            throw new ArgumentException("FEM output directory is required.", nameof(outputDirectory));
        }

        if (!Directory.Exists(outputDirectory))
        {
            throw new DirectoryNotFoundException("FEM output directory not found: " + outputDirectory);
        }

        _outputDirectory = outputDirectory;

        var indexPath = Path.Combine(outputDirectory, MotionResultDirectory.FEMResultDatabaseFileName);
        if (!File.Exists(indexPath))
        {
            throw new FileNotFoundException("FEM results index database not found.", indexPath);
        }

        IndexConnection = DatabaseConnectionFactory.CreateConnection(indexPath);
        LoadShardIndex();
    }

    public SQLiteConnection IndexConnection { get; }

    public SQLiteConnection GetShardConnection(int layerIndex1Based)
    {
        ObjectDisposedException.ThrowIf(_disposed, this);

        if (layerIndex1Based <= 0)
        {
            throw new ArgumentOutOfRangeException(nameof(layerIndex1Based), "Layer index must be greater than zero.");
        }

        // When nothing matches, FirstOrDefault returns the default tuple (null, 0, 0), which is
        // what the next check looks for. With shards (a,1,10) and (b,11,20), layer 15 resolves to
        // b, and layer 21 throws.
        var (shardFile, firstLayer, lastLayer) = _shards.FirstOrDefault(
            s => layerIndex1Based >= s.FirstLayer && layerIndex1Based <= s.LastLayer);

        if (shardFile is null && firstLayer == 0 && lastLayer == 0)
        {
            throw new InvalidOperationException(
                $"Layer {layerIndex1Based} is not listed in any FEM shard (SHARD_INDEX).");
        }

        return GetOrOpenShardConnection(shardFile);
    }

    /// <summary>
    /// Returns the shard that starts at layer 1 and covers all layers, or null when there is none.
    /// </summary>
    public SQLiteConnection? TryGetFullColumnShardConnection(int layerCount)
    {
        ObjectDisposedException.ThrowIf(_disposed, this);

        if (layerCount <= 0)
        {
            return null;
        }

        // With layerCount 20, a shard (a,1,25) qualifies, but (a,1,10) and (b,11,30) do not,
        // because the range must start at 1 and reach the last layer.
        var (shardFile, firstLayer, lastLayer) = _shards.FirstOrDefault(s =>
            s.FirstLayer == 1 && s.LastLayer >= layerCount);

        if (shardFile is null && firstLayer == 0 && lastLayer == 0)
        {
            return null;
        }

        return GetOrOpenShardConnection(shardFile);
    }

    /// <summary>
    /// Because this is an iterator, the disposed check and each connection open run only as the
    /// sequence is enumerated, so a missing shard file throws partway through the loop.
    /// </summary>
    public IEnumerable<(int FirstLayer, int LastLayer, SQLiteConnection Connection)> EnumerateShardsInLayerOrder()
    {
        ObjectDisposedException.ThrowIf(_disposed, this);

        foreach (var shard in _shards)
        {
            yield return (shard.FirstLayer, shard.LastLayer, GetOrOpenShardConnection(shard.ShardFile));
        }
    }

    public void Dispose()
    {
        // Repeated calls do nothing, so the connections are closed only once.
        if (_disposed)
        {
            return;
        }

        _disposed = true;

        foreach (var connection in _shardConnections.Values)
        {
            connection.Dispose();
        }

        _shardConnections.Clear();
        IndexConnection.Dispose();
    }

    private void LoadShardIndex()
    {
        using var command = IndexConnection.CreateCommand();
        command.CommandText = """
            SELECT SHARD_FILE,
                   FIRST_LAYER,
                   LAST_LAYER
            FROM SHARD_INDEX
            ORDER BY FIRST_LAYER;
            """;

        using var reader = command.ExecuteReader();
        while (reader.Read())
        {
            var shardFile = reader.GetString(0);
            // The values are read as objects and converted with the invariant culture, so columns
            // stored as integers or as numeric text both become ints.
            var firstLayer = Convert.ToInt32(reader.GetValue(1), System.Globalization.CultureInfo.InvariantCulture);
            var lastLayer = Convert.ToInt32(reader.GetValue(2), System.Globalization.CultureInfo.InvariantCulture);
            _shards.Add((shardFile, firstLayer, lastLayer));
        }

        // Rejecting an empty index here means every later lookup runs against at least one range.
        if (_shards.Count == 0)
        {
            throw new InvalidOperationException("FEM SHARD_INDEX is empty.");
        }
    }

    private SQLiteConnection GetOrOpenShardConnection(string shardFileName)
    {
        if (_shardConnections.TryGetValue(shardFileName, out var cached))
        {
            return cached;
        }

        // File names in the index are resolved relative to the constructor's output directory.
        var path = Path.Combine(_outputDirectory, shardFileName);
        if (!File.Exists(path))
        {
            throw new FileNotFoundException("FEM shard database not found: " + shardFileName, path);
        }

        var connection = DatabaseConnectionFactory.CreateConnection(path);
        // The connection is cached only after the file is found, so a missing file is not
        // remembered and is checked again on the next request.
        _shardConnections[shardFileName] = connection;
        return connection;
    }
}
