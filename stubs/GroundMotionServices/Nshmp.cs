// Stands in for the NSHMP dynamic hazard web service ({model}/dynamic/hazard): hazard curves (annual
// rate of exceedance against ground motion in g) per intensity measure, JSON as the service returns
// them, for the site of its data set nearest to the longitude and latitude asked, within the model's
// region, adjusted for the Vs30 and maximum-direction options.
using System.Collections.Specialized;
using System.Text.Json;

namespace GroundMotionServices;

internal static class Nshmp
{
    // Sites: model, latitude, longitude and spectral accelerations (g) at a 2475-year return period on
    // Vs30 = 760 m/s, for the periods below (0 is PGA).
    static readonly (string model, double lat, double lon, double[] sa)[] Sites =
    {
        ("conus", 34.05, -118.25, new[] { 0.85, 1.9, 2.0, 1.55, 0.8, 0.45, 0.2 }),
        ("conus", 37.77, -122.42, new[] { 0.75, 1.75, 1.8, 1.45, 0.75, 0.42, 0.19 }),
        ("conus", 36.17, -115.14, new[] { 0.25, 0.55, 0.6, 0.45, 0.25, 0.14, 0.06 }),
        ("alaska", 61.22, -149.90, new[] { 0.7, 1.6, 1.65, 1.3, 0.7, 0.4, 0.18 }),
        ("hawaii", 19.72, -155.09, new[] { 0.9, 2.0, 2.1, 1.7, 0.9, 0.5, 0.22 }),
        ("prvi", 18.47, -66.11, new[] { 0.55, 1.3, 1.3, 1.0, 0.5, 0.28, 0.12 }),
    };
    static readonly string[] Imts = { "PGA", "SA0P1", "SA0P2", "SA0P5", "SA1P0", "SA2P0", "SA5P0" };

    public static Reply Answer(string path, NameValueCollection query)
    {
        string model = path.Split('/')[0];
        if (!path.EndsWith("/dynamic/hazard") || !new[] { "alaska-2023", "conus-2018", "conus-2023", "conus-2023r2", "hawaii-2021", "prvi-2025" }.Contains(model))
            return Reply.Text(404, "No such model or service");
        double lat = Query.Number(query["latitude"]!), lon = Query.Number(query["longitude"]!), vs30 = Query.Number(query["vs30"] ?? "760");
        var site = Sites.Where(s => model.StartsWith(s.model)).MinBy(s => Math.Pow(s.lat - lat, 2) + Math.Pow(s.lon - lon, 2));
        if (Math.Abs(site.lat - lat) > 2 || Math.Abs(site.lon - lon) > 2)
            return Reply.Text(400, "Site is outside the model region");

        double factor = Math.Pow(760 / vs30, 0.3) * (query["maxdir"] == "true" ? 1.2 : 1.0);
        var xs = Enumerable.Range(0, 20).Select(i => 0.0025 * Math.Pow(2000, i / 19.0)).ToArray();
        var curves = Imts.Select((imt, k) => new
        {
            imt = new { value = imt },
            data = new[] { new { component = "Total", values = new { xs, ys = xs.Select(x => Math.Min(1, Math.Pow(x / (site.sa[k] * factor), -2.5) / 2475)).ToArray() } } },
        });
        return Reply.Text(200, JsonSerializer.Serialize(new { response = new { hazardCurves = curves } }), "application/json");
    }
}
