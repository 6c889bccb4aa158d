using System.Data.SQLite;

namespace DeepSoilProject.Results;

/// <summary>
/// Provides SQLite connection creation for DeepSoil result databases.
/// </summary>
public static class DatabaseConnectionFactory
{
    /// <summary>
    /// Creates and opens a SQLite connection to the supplied database file.
    /// </summary>
    /// <param name="pathToMotion">Path to the database file.</param>
    /// <returns>An open SQLite connection.</returns>
    public static SQLiteConnection CreateConnection(string pathToMotion)
    {
        if (string.IsNullOrWhiteSpace(pathToMotion))
        {
            throw new ArgumentException("Database file path cannot be null or empty.", nameof(pathToMotion));
        }

        // FailIfMissing makes Open throw for an absent file instead of creating a new empty
        // database.
        var connection = new SQLiteConnection(@$"Data Source={pathToMotion};Version=3;FailIfMissing=True");

        // If Open fails, the connection is disposed here so a failed open never leaks a handle.
        // The caller owns the returned connection and must dispose it.
        try
        {
            connection.Open();
            return connection;
        }
        catch (Exception ex)
        {
            connection?.Dispose();
            throw new InvalidOperationException($"Failed to open SQLite connection. Check if the database file path is correct and the file is accessible: '{pathToMotion}'.", ex);
        }
    }
}
