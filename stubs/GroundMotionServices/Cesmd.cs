// Stands in for the CESMD records web service (wserv/records/query): station-grouped record metadata
// as JSON (rettype=metadata) and record downloads (rettype=dataset) as a zip holding a zip of the
// record's text file, filtered by the query the client sends.
using System.Collections.Specialized;
using System.Globalization;
using System.Text;
using System.Text.Json;

namespace GroundMotionServices;

internal static class Cesmd
{
    static Dictionary<string, object> Fields(Recording r) => new()
    {
        ["eventid"] = r.Event.Id, ["evname"] = r.Event.Name, ["country"] = r.Event.Country, ["state"] = r.Event.State,
        ["mag"] = r.Event.Mag, ["lat"] = r.Event.Lat, ["lon"] = r.Event.Lon,
        ["netid"] = r.Station.Network, ["stname"] = r.Station.Name, ["epidist"] = r.EpiDist, ["pga"] = Math.Max(r.Pga1, r.Pga2),
    };

    public static Reply Answer(NameValueCollection query)
    {
        var records = DataSet.Cesmd.Where(r => Query.Matches(query, Fields(r), new[] { "min", "emin" }, new[] { "max", "emax" }))
            .OrderBy(r => Math.Max(r.Pga1, r.Pga2)).ToList();
        if (query["orderby"] == "pga-desc")
            records.Reverse();
        if (records.Count == 0)
            return Reply.Text(query["nodata"] == "404" ? 404 : 204, "No data");
        if (query["rettype"] == "dataset")
            return string.IsNullOrWhiteSpace(query["email"]) ? Reply.Text(401, "An e-mail address is required to download records") : Dataset(records[0]);

        var stations = records.GroupBy(r => r.Station).Select(g => new Dictionary<string, object>
        {
            ["code"] = g.Key.Code, ["name"] = g.Key.Name, ["network"] = g.Key.Network, ["latitude"] = g.Key.Lat, ["longitude"] = g.Key.Lon,
            ["elevation"] = g.Key.Elevation, ["Vs30"] = g.Key.Vs30,
            ["events"] = g.Select(r => new Dictionary<string, object>
            {
                ["id"] = r.Event.Id, ["title"] = r.Event.Name, ["time"] = r.Event.Time, ["mag"] = r.Event.Mag, ["magType"] = "Mw",
                ["latitude"] = r.Event.Lat, ["longitude"] = r.Event.Lon, ["country"] = r.Event.Country, ["state"] = r.Event.State, ["type"] = "earthquake",
                ["record"] = new Dictionary<string, object>
                {
                    ["channel"] = "HN", ["epidist"] = r.EpiDist, ["pgav1"] = r.Pga1, ["pgav2"] = r.Pga2,
                    ["data_availability"] = new Dictionary<string, string> { ["raw"] = "true", ["processed"] = "true" },
                },
            }).ToList(),
        });
        return Reply.Text(200, JsonSerializer.Serialize(new { results = new { stations } }), "application/json");
    }

    /// <summary>
    /// The record as one text table (time and the three components in cm/s²) zipped, inside an outer
    /// zip folder named after the event and station.
    /// </summary>
    static Reply Dataset(Recording r)
    {
        // These samples are synthesized by Recording.Accelerations, not the recorded and processed
        // motion a CESMD download holds.
        var acc = r.Accelerations();
        var text = new StringBuilder()
            .AppendLine($"Station: {r.Station.Code} {r.Station.Name} ({r.Station.Network})")
            .AppendLine($"Event: {r.Event.Id} {r.Event.Name} {r.Event.Time} M{r.Event.Mag.ToString(CultureInfo.InvariantCulture)}")
            .AppendLine($"Sampling rate (samples/sec): {(1 / Recording.Dt).ToString(CultureInfo.InvariantCulture)}")
            .AppendLine("Time(s)  H1 Acceleration(cm/s/s)  H2 Acceleration(cm/s/s)  V Acceleration(cm/s/s)");
        for (int i = 0; i < Recording.Points; i++)
            text.AppendLine(string.Join("  ", new[] { i * Recording.Dt, acc[0][i], acc[1][i], acc[2][i] }.Select(v => v.ToString("0.######", CultureInfo.InvariantCulture))));
        string name = $"{r.Event.Id}_{r.Station.Code}";
        var inner = Reply.Zip((name + ".dat", text.ToString()));
        return Reply.Zip($"CESMD_dataset/{name}/{name}.zip", inner.Body);
    }
}
