// Stands in for the compute engines soil64.exe and FEM_soil64.exe, which cannot be had: one console
// program, built under both names, that reads the engine input file given as its last argument
// (deepsoilin.txt, or input.json for the finite element engine), computes a linear 1-D wave
// response (SiteResponse.cs) and writes the result files the program reads (ResultFiles.cs).
// Flags: --db, --threads N, --metric | --english, --implicit | --explicit, --silent-license,
// --batch (no VEL_DISP table), --batch-surface (only fas.txt and rs.txt for the surface).
// Progress goes to standard output as "% N" lines; exit code 0 on success, 1 on a failed run.
using System.Globalization;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace DeepSoilEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Console.WriteLine("% 0");
        try
        {
            string input = Path.GetFullPath(args[^1]);
            string folder = Path.GetDirectoryName(input)!;
            if (input.EndsWith(".json", StringComparison.OrdinalIgnoreCase))
                RunFem(input, folder);
            else
                RunOneDimensional(input, folder, args.SkipLast(1).ToList());
            Console.WriteLine("% 100");
            return 0;
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine(ex.Message);
            return 1;
        }
    }

    private static double Number(string text) =>
        double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : double.NaN;

    /// <summary>
    /// Reads the "[KEY]:[VALUE]" tokens of the input file in order; bare "[VALUE]" tokens (curve
    /// points, Rayleigh values) are collected under the token before them.
    /// </summary>
    private static void RunOneDimensional(string input, string folder, List<string> flags)
    {
        bool metric = !flags.Contains("--english");
        var site = new Site { Gravity = metric ? 9.81 : 32.174, WaterUnitWeight = metric ? 9.81 : 62.4 };
        string domain = "", section = "", rayleighType = "";
        int maxIterations = 0, waterTableLayer = 0;
        double ssr = 0;
        bool rayleigh = false, topOfRockOutput = false;
        var rayleighValues = new List<double>();
        var accel = new List<double>();
        Layer? layer = null;
        List<double>? bare = null;
        foreach (Match token in Regex.Matches(File.ReadAllText(input), @"\[([^\]]*)\](?::\[([^\]]*)\])?"))
        {
            if (!token.Groups[2].Success)
            {
                bare?.Add(Number(token.Groups[1].Value));
                continue;
            }
            string key = token.Groups[1].Value, text = token.Groups[2].Value;
            double value = Number(text);
            bare = null;
            switch (key)
            {
                case "ANALYSIS_DOMAIN": domain = text; break;
                case "MAX_ITERATIONS": if (maxIterations == 0) maxIterations = (int)value; break;
                case "EFFECTIVE_SSR": if (ssr == 0) ssr = value; break;
                case "WATER_TABLE": waterTableLayer = (int)value; break;
                case "VISCOUS_DAMPING": rayleigh = text.StartsWith("RAYLEIGH"); break;
                case "RAYLEIGH_TYPE": rayleighType = text; bare = rayleighValues; break;
                case "LAYER":
                    section = text == "TOP_OF_ROCK" ? "rock" : "layer";
                    if (section == "layer") site.Layers.Add(layer = new Layer());
                    break;
                case "OUTPUT": if (section == "rock") topOfRockOutput = text == "TRUE"; break;
                case "THICKNESS": layer!.Thickness = value; break;
                case "WEIGHT": layer!.UnitWeight = value; break;
                case "SHEAR": if (section == "layer") layer!.Vs = value; else site.BaseVs = value; break;
                case "SS_DAMP": layer!.Damping = value; break;
                case "MODEL": layer!.Model = text; break;
                case "REFERENCE_STRAIN": layer!.ReferenceStrain = value; break;
                case "BETA": layer!.Beta = value; break;
                case "S": layer!.S = value; break;
                case "DYNAMIC_CURVE":
                    bare = text == "STRAIN" ? layer!.CurveStrain : text == "MODULUS" ? layer!.CurveModulus : layer!.CurveDamping;
                    break;
                case "HALFSPACE": section = "rock"; site.ElasticBase = text == "ELASTIC"; break;
                case "UNIT_WEIGHT": site.BaseUnitWeight = value; break;
                case "DAMPING": if (section == "rock") site.BaseDamping = value; break;
                case "RS_DAMPING": site.SpectrumDamping = value; break;
                case "ACCELERATION_HISTORY": section = "motion"; break;
                case "TIME_STEP": if (section == "motion") site.TimeStep = value; break;
                case "ACCEL": accel.Add(value); break;
            }
        }
        Console.WriteLine("% 10");

        site.Accel = accel.ToArray();
        foreach (var l in site.Layers)
        {
            l.Modulus = l.UnitWeight / site.Gravity * l.Vs * l.Vs;
            if (l.CurveDamping.Count > 0) l.Damping = l.CurveDamping[0];
        }
        if (waterTableLayer > 0) site.WaterTableDepth = site.DepthTop()[waterTableLayer - 1];
        bool timeDomain = domain.StartsWith("TIME");
        if (timeDomain && rayleigh)
        {
            // Modes are turned into frequencies of a uniform column: (2m - 1) f1.
            var frequencies = rayleighValues.Select(x => rayleighType == "MODES" ? (2 * x - 1) * site.FundamentalFrequency : x).ToList();
            site.RayleighF1 = frequencies[0];
            site.RayleighF2 = frequencies.Count > 1 ? frequencies[1] : frequencies[0];
        }
        if (ssr == 0) ssr = 0.65;

        var (response, convergence) = Iterate(site, timeDomain ? 1 : maxIterations, ssr);
        Console.WriteLine("% 60");
        if (flags.Contains("--batch-surface"))
        {
            ResultFiles.WriteSurfaceText(folder, response);
            return;
        }
        ResultFiles.WriteOneDimensionalDatabase(Path.Combine(folder, "deepsoilout.db3"), site, response, !flags.Contains("--batch"));
        if (domain == "TIME+FREQUENCY")
        {
            (var equivalentLinear, convergence) = Iterate(site, maxIterations, ssr);
            ResultFiles.WriteOneDimensionalDatabase(Path.Combine(folder, "deepsoilout_el.db3"), site, equivalentLinear, !flags.Contains("--batch"));
        }
        ResultFiles.WriteConvergence(Path.Combine(folder, "strain.txt"), convergence);
        if (topOfRockOutput)
            ResultFiles.WriteMotion(Path.Combine(folder, "motion.txt"), response.BaseAccel, site.TimeStep);
        Console.WriteLine("% 90");
    }

    /// <summary>
    /// Equivalent-linear iteration: each pass takes the modulus and damping of every layer at its
    /// effective strain (ratio times peak strain) from the last pass; one pass is a linear run.
    /// Returns the last response and the effective strains (%) of each pass.
    /// </summary>
    private static (Response, List<double[]>) Iterate(Site site, int maxIterations, double ssr)
    {
        int n = site.Layers.Count;
        var modulusRatio = Enumerable.Repeat(1.0, n).ToArray();
        var damping = site.Layers.Select(x => x.Damping).ToArray();
        var passes = new List<double[]>();
        while (true)
        {
            var response = Solver.Solve(site, modulusRatio, damping);
            var strains = response.Strain.Select(x => ssr * x.Max(Math.Abs)).ToArray();
            passes.Add(strains);
            bool changed = false;
            for (int m = 0; m < n; m++)
            {
                var (ratio, ratioDamping) = site.Layers[m].AtStrain(strains[m] / 100);
                changed |= Math.Abs(ratio - modulusRatio[m]) > 1e-4 || Math.Abs(ratioDamping - damping[m]) > 1e-4;
                modulusRatio[m] = ratio;
                damping[m] = ratioDamping;
            }
            if (!changed || passes.Count >= Math.Max(1, maxIterations))
                return (response, passes);
        }
    }

    /// <summary>
    /// Finite element input: layers with their materials (density, G or G0_global, K or K0_global,
    /// damping ratio), the base, and one motion file per direction; results go to the output folder
    /// as results_index.db3 (shard index, profiles) and one shard with all layers.
    /// </summary>
    private static void RunFem(string input, string folder)
    {
        using var document = JsonDocument.Parse(File.ReadAllText(input));
        var root = document.RootElement;
        bool metric = root.GetProperty("unit_system").GetString() == "metric";
        var site = new Site { Gravity = metric ? 9.81 : 32.174, WaterUnitWeight = metric ? 9.81 : 62.4 };
        var materials = root.GetProperty("materials");
        var constrained = new List<double>();
        foreach (var entry in root.GetProperty("layers").EnumerateArray())
        {
            var material = materials.GetProperty(entry.GetProperty("material").GetString()!);
            double density = material.GetProperty("density").GetDouble();
            double shear = (material.TryGetProperty("G", out var g) ? g : material.GetProperty("G0_global")).GetDouble();
            double bulk = (material.TryGetProperty("K", out var k) ? k : material.GetProperty("K0_global")).GetDouble();
            site.Layers.Add(new Layer
            {
                Thickness = entry.GetProperty("thickness").GetDouble(),
                UnitWeight = density * site.Gravity,
                Vs = Math.Sqrt(shear / density),
                Modulus = shear,
                Damping = material.GetProperty("damping_ratio").GetDouble(),
            });
            constrained.Add((bulk + 4 * shear / 3) / shear);
        }
        site.WaterTableDepth = root.GetProperty("fluid").GetProperty("water_table_depth").GetDouble();
        var solver = root.GetProperty("solver");
        site.ElasticBase = solver.GetProperty("base_type").GetString() == "elastic";
        if (site.ElasticBase)
        {
            site.BaseUnitWeight = solver.GetProperty("base_density").GetDouble() * site.Gravity;
            site.BaseVs = solver.GetProperty("base_Vs").GetDouble();
        }
        var motion = root.GetProperty("input_motion");
        bool velocity = motion.GetProperty("type").GetString() == "velocity";
        var output = root.GetProperty("output");
        string outputFolder = Path.Combine(folder, output.GetProperty("output_dir").GetString()!);

        var components = new List<(string Axis, double[] Accel)>();
        foreach (var axis in new[] { "x", "y", "z" })
        {
            // A listed file that was not written (e.g. y and z of a one-direction run) is no component.
            if (!motion.TryGetProperty(axis, out var component) || component.ValueKind != JsonValueKind.Object
                || !File.Exists(Path.Combine(folder, component.GetProperty("file").GetString()!))) continue;
            var rows = File.ReadLines(Path.Combine(folder, component.GetProperty("file").GetString()!))
                .Skip(component.GetProperty("skip_lines").GetInt32())
                .Select(line => line.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries))
                .Where(parts => parts.Length >= 2)
                .Select(parts => (Time: Number(parts[0]), Value: Number(parts[1]) * component.GetProperty("scale_factor").GetDouble()))
                .ToList();
            site.TimeStep = rows[1].Time - rows[0].Time;
            // Velocity input is turned into acceleration by central differences; both end in g.
            var values = rows.Select(x => x.Value).ToArray();
            var accel = velocity
                ? values.Select((_, i) => (values[Math.Min(i + 1, values.Length - 1)] - values[Math.Max(i - 1, 0)]) / ((Math.Min(i + 1, values.Length - 1) - Math.Max(i - 1, 0)) * site.TimeStep)).ToArray()
                : values;
            components.Add((axis, accel.Select(x => x / site.Gravity).ToArray()));
        }
        int count = components.Max(x => x.Accel.Length);
        var results = new List<(string Axis, Response Response)>();
        foreach (var (axis, accel) in components)
        {
            site.Accel = accel.Concat(new double[count - accel.Length]).ToArray();
            bool vertical = axis == "z";
            double baseVs = site.BaseVs;
            if (vertical && site.ElasticBase) site.BaseVs = solver.GetProperty("base_Vp").GetDouble();
            var ratio = vertical ? constrained.ToArray() : Enumerable.Repeat(1.0, site.Layers.Count).ToArray();
            results.Add((axis, Solver.Solve(site, ratio, site.Layers.Select(x => x.Damping).ToArray())));
            site.BaseVs = baseVs;
            Console.WriteLine($"% {10 + 80 * results.Count / components.Count}");
        }
        ResultFiles.WriteFemDatabases(outputFolder, site, results, output.GetProperty("write_vel_disp").GetBoolean());
    }
}
