// Stands in for the result writers of the compute engines soil64.exe and FEM_soil64.exe: the SQLite
// result databases (all values REAL, per-layer columns LAYERn_SUFFIX) and the text files the
// program's readers take in.
using System.Data;
using System.Data.SQLite;

namespace DeepSoilEngine;

public static class ResultFiles
{
    private record Names(string Accel, string Velocity, string Displacement, string Arias, string Strain, string Stress,
        string Spectrum, string Fourier, string FourierRatio,
        string Pga, string MinDisplacement, string MaxDisplacement, string MaxStrain, string MaxStressRatio);

    private static readonly Names OneDimensional = new("ACCEL", "VEL", "DISP", "ARIAS", "STRAIN", "STRESS", "RS", "FAS", "FAS_RATIO",
        "PGA_TOTAL", "MIN_DISP_RELATIVE", "MAX_DISP_RELATIVE", "MAX_STRAIN", "MAX_STRESS_RATIO");

    /// <summary>
    /// Finite element columns per direction; X and Y share the Arias column, and the strain and
    /// stress planes follow the direction (X: XZ, Y: YZ, Z: XY).
    /// </summary>
    private static readonly Dictionary<string, Names> Fem = new()
    {
        ["x"] = new("ACCEL", "VEL", "DISP", "ARIAS", "STRAIN_XZ", "STRESS_XZ", "RS_X", "FAS_X", "FAS_RATIO_X",
            "PGA_TOTAL_X", "MIN_DISP_RELATIVE_X", "MAX_DISP_RELATIVE_X", "MAX_STRAIN_XZ", "MAX_STRESS_RATIO_XZ"),
        ["y"] = new("ACCEL_Y", "VEL_Y", "DISP_Y", "ARIAS", "STRAIN_YZ", "STRESS_YZ", "RS_Y", "FAS_Y", "FAS_RATIO_Y",
            "PGA_TOTAL_Y", "MIN_DISP_RELATIVE_Y", "MAX_DISP_RELATIVE_Y", "MAX_STRAIN_YZ", "MAX_STRESS_RATIO_YZ"),
        ["z"] = new("ACCEL_Z", "VEL_Z", "DISP_Z", "ARIAS_Z", "STRAIN_XY", "STRESS_XY", "RS_Z", "FAS_Z", "FAS_RATIO_Z",
            "PGA_TOTAL_Z", "MIN_DISP_RELATIVE_Z", "MAX_DISP_RELATIVE_Z", "MAX_STRAIN_XY", "MAX_STRESS_RATIO_XY"),
    };

    private class Tables
    {
        public OrderedDictionary<string, double[]> History = new(), Spectra = new(), Fourier = new(), Profile = new(), Displacement = new();

        public Tables(Site site, Response first)
        {
            int n = site.Layers.Count;
            var time = first.Accel[0].Select((_, i) => i * site.TimeStep).ToArray();
            var top = site.DepthTop();
            History["TIME"] = time;
            Spectra["PERIOD"] = Response.Periods;
            Fourier["FREQUENCY"] = first.Frequencies;
            Profile["LAYER_NUMBER"] = Enumerable.Range(1, n).Select(x => (double)x).ToArray();
            Profile["DEPTH_LAYER_TOP"] = top;
            Profile["DEPTH_LAYER_MID"] = top.Select((x, m) => x + site.Layers[m].Thickness / 2).ToArray();
            Profile["INITIAL_EFFECTIVE_STRESS"] = site.EffectiveStressMid();
            // A linear analysis builds up no excess pore pressure.
            Profile["MAX_PWP_RATIO"] = new double[n];
            Displacement["TIME"] = time;
            for (int m = 0; m < n; m++)
            {
                History[Column(m, "PWP")] = new double[time.Length];
                Displacement[Column(m, "DISP_RELATIVE")] = first.Displacement[m];
            }
        }

        public void Add(Site site, Response response, Names names)
        {
            var stress = site.EffectiveStressMid();
            for (int m = 0; m < site.Layers.Count; m++)
            {
                History.TryAdd(Column(m, names.Accel), response.Accel[m]);
                History.TryAdd(Column(m, names.Velocity), response.Velocity[m]);
                History.TryAdd(Column(m, names.Displacement), response.Displacement[m]);
                History.TryAdd(Column(m, names.Arias), response.Arias[m]);
                History.TryAdd(Column(m, names.Strain), response.Strain[m]);
                History.TryAdd(Column(m, names.Stress), response.Stress[m]);
                Spectra[Column(m, names.Spectrum)] = response.Spectra[m];
                Fourier[Column(m, names.Fourier)] = response.Fourier[m];
                Fourier[Column(m, names.FourierRatio)] = response.FourierRatio[m];
            }
            Profile[names.Pga] = response.Accel.Select(x => x.Max(Math.Abs)).ToArray();
            Profile[names.MinDisplacement] = response.Displacement.Select(x => x.Min()).ToArray();
            Profile[names.MaxDisplacement] = response.Displacement.Select(x => x.Max()).ToArray();
            Profile[names.MaxStrain] = response.Strain.Select(x => x.Max(Math.Abs)).ToArray();
            Profile[names.MaxStressRatio] = response.Stress.Select((x, m) => stress[m] > 0 ? x.Max(Math.Abs) / stress[m] : 0).ToArray();
        }
    }

    private static string Column(int index, string suffix) => $"LAYER{index + 1}_{suffix}";

    public static void WriteOneDimensionalDatabase(string path, Site site, Response response, bool writeDisplacement)
    {
        var tables = new Tables(site, response);
        tables.Add(site, response, OneDimensional);
        using var connection = Open(path);
        Write(connection, "TIME_HISTORIES", tables.History);
        Write(connection, "RESPONSE_SPECTRA", tables.Spectra);
        Write(connection, "FOURIER_AMPLITUDE_SPECTRA", tables.Fourier);
        Write(connection, "PROFILES", tables.Profile);
        if (writeDisplacement) Write(connection, "VEL_DISP", tables.Displacement);
    }

    /// <summary>
    /// One shard holds every layer; the index lists it and holds the per-layer profiles.
    /// </summary>
    public static void WriteFemDatabases(string folder, Site site, List<(string Axis, Response Response)> results, bool writeDisplacement)
    {
        const string shardFile = "results_shard_1.db3";
        Directory.CreateDirectory(folder);
        var tables = new Tables(site, results[0].Response);
        var stress = site.EffectiveStressMid();
        for (int m = 0; m < site.Layers.Count; m++)
            tables.History[Column(m, "EFF_STRESS_V")] = Enumerable.Repeat(stress[m], tables.History["TIME"].Length).ToArray();
        foreach (var (axis, response) in results) tables.Add(site, response, Fem[axis]);
        using (var shard = Open(Path.Combine(folder, shardFile)))
        {
            Write(shard, "TIME_HISTORIES", tables.History);
            Write(shard, "RESPONSE_SPECTRA", tables.Spectra);
            Write(shard, "FOURIER_AMPLITUDE_SPECTRA", tables.Fourier);
            if (writeDisplacement) Write(shard, "VEL_DISP", tables.Displacement);
        }
        using var index = Open(Path.Combine(folder, "results_index.db3"));
        Write(index, "PROFILES", tables.Profile);
        using var command = index.CreateCommand();
        command.CommandText = "CREATE TABLE SHARD_INDEX (SHARD_FILE TEXT, FIRST_LAYER INTEGER, LAST_LAYER INTEGER); " +
            "INSERT INTO SHARD_INDEX VALUES (@file, 1, @last)";
        command.Parameters.Add(new SQLiteParameter("@file", shardFile));
        command.Parameters.Add(new SQLiteParameter("@last", site.Layers.Count));
        command.ExecuteNonQuery();
    }

    /// <summary>
    /// Batch-surface run: fas.txt (frequency, input FAS, surface FAS, surface/input ratio) and
    /// rs.txt (period, input and surface spectral acceleration).
    /// </summary>
    public static void WriteSurfaceText(string folder, Response response)
    {
        File.WriteAllLines(Path.Combine(folder, "fas.txt"), response.Frequencies.Select((f, k) =>
            FormattableString.Invariant($"{f} {response.InputFourier[k]} {response.Fourier[0][k]} {response.FourierRatio[0][k]}")));
        File.WriteAllLines(Path.Combine(folder, "rs.txt"), Response.Periods.Select((t, i) =>
            FormattableString.Invariant($"{t} {response.InputSpectrum[i]} {response.Spectra[0][i]}")));
    }

    /// <summary>
    /// One line per pass: pass number (from 1), then the effective strain (%) of each layer.
    /// </summary>
    public static void WriteConvergence(string path, List<double[]> passes) =>
        File.WriteAllLines(path, passes.Select((x, i) => FormattableString.Invariant($"{i + 1} {string.Join(" ", x.Select(v => FormattableString.Invariant($"{v}")))}")));

    /// <summary>
    /// Motion file: a "count time-step" header, then "time acceleration" lines.
    /// </summary>
    public static void WriteMotion(string path, double[] accel, double timeStep) =>
        File.WriteAllLines(path, accel.Select((a, i) => FormattableString.Invariant($"{i * timeStep} {a}"))
            .Prepend(FormattableString.Invariant($"{accel.Length} {timeStep}")));

    private static SQLiteConnection Open(string path)
    {
        File.Delete(path);
        var connection = new SQLiteConnection($"Data Source={path};Version=3");
        connection.Open();
        return connection;
    }

    private static void Write(SQLiteConnection connection, string table, OrderedDictionary<string, double[]> columns)
    {
        using var transaction = connection.BeginTransaction();
        using (var create = connection.CreateCommand())
        {
            create.CommandText = $"CREATE TABLE {table} ({string.Join(", ", columns.Keys.Select(x => x + " REAL"))})";
            create.ExecuteNonQuery();
        }
        using var insert = connection.CreateCommand();
        insert.CommandText = $"INSERT INTO {table} VALUES ({string.Join(", ", columns.Keys.Select((_, i) => "@p" + i))})";
        var parameters = columns.Keys.Select((_, i) =>
        {
            var parameter = insert.CreateParameter();
            parameter.ParameterName = "@p" + i;
            parameter.DbType = DbType.Double;
            insert.Parameters.Add(parameter);
            return parameter;
        }).ToList();
        var values = columns.Values.ToList();
        int rows = values.Min(x => x.Length);
        for (int row = 0; row < rows; row++)
        {
            for (int i = 0; i < parameters.Count; i++) parameters[i].Value = values[i][row];
            insert.ExecuteNonQuery();
        }
        transaction.Commit();
    }
}
