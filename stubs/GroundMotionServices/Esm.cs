// Stands in for the ESM web services under esmws: the flatfile query (semicolon-separated CSV of
// records), event data (a zip of one ASCII file per channel), the signed-message sign-in (always
// refused) and the REXEL target spectrum (a zip holding TARGET_SPECTRUM.TXT, period and spectral
// acceleration in cm/s², from the elastic spectrum shape of the seismic code asked for).
using System.Collections.Specialized;
using System.Globalization;
using System.Text;

namespace GroundMotionServices;

internal static class Esm
{
    static string F(double v) => v.ToString("0.######", CultureInfo.InvariantCulture);

    static Dictionary<string, object> Fields(Recording r) => new()
    {
        ["eventid"] = r.Event.Id, ["event-name"] = r.Event.Name, ["event-country"] = r.Event.Country, ["event-province"] = r.Event.State,
        ["event-latitude"] = r.Event.Lat, ["event-longitude"] = r.Event.Lon, ["event-depth"] = r.Event.Depth, ["magnitude"] = r.Event.Mag,
        ["network"] = r.Station.Network, ["station"] = r.Station.Code, ["station-name"] = r.Station.Name,
        ["station-latitude"] = r.Station.Lat, ["station-longitude"] = r.Station.Lon,
        ["epicentral-distance"] = r.EpiDist, ["pga"] = Math.Max(r.Pga1, r.Pga2) * Recording.G,
    };

    public static Reply Answer(string path, NameValueCollection query)
    {
        // Any path under generate-signed-message gets 401, so no token can be had here, whereas
        // the real ESM service issues one to registered users.
        if (path.StartsWith("/generate-signed-message/"))
            return Reply.Text(401, "Sign-in is not available on this server");
        if (path.StartsWith("/rexel-target-spectrum/"))
            return Rexel.Answer(query);

        var records = DataSet.Esm.Where(r => Query.Matches(query, Fields(r), new[] { "min-" }, new[] { "max-" })).ToList();
        if (records.Count == 0)
            return Reply.Text(204, string.Empty);
        if (path.StartsWith("/eventdata/"))
            return EventData(records[0]);
        if (!path.StartsWith("/flatfile/"))
            return Reply.Text(404, "No such service");

        var csv = new StringBuilder("esm_event_id;event_time;event_source_name;ev_nation_code;ev_latitude;ev_longitude;ev_depth_km;mw;network_code;station_code;location_code;st_nation_code;st_latitude;st_longitude;st_elevation;channel_code;epi_dist;jb_dist;hyp_dist;rup_dist;u_pga;v_pga;u_pgv;v_pgv;u_ia;v_ia;preferred_vs30_m_s\n");
        foreach (var r in records)
        {
            double hyp = Math.Sqrt(r.EpiDist * r.EpiDist + r.Event.Depth * r.Event.Depth);
            // Past the epicentral and hypocentral distances, the values here are rough formulas of
            // the record's parameters, not measured values as in the ESM flatfile: Joyner-Boore
            // and rupture distances are 3 km less, PGV is PGA × 100 × period, and the ia columns
            // are 40 × PGA².
            csv.AppendLine(string.Join(";", r.Event.Id, r.Event.Time, r.Event.Name, r.Event.Country, F(r.Event.Lat), F(r.Event.Lon), F(r.Event.Depth), F(r.Event.Mag),
                r.Station.Network, r.Station.Code, "", r.Station.Country, F(r.Station.Lat), F(r.Station.Lon), F(r.Station.Elevation), "HN",
                F(r.EpiDist), F(Math.Max(r.EpiDist - 3, 0)), F(hyp), F(Math.Max(hyp - 3, 1)), F(r.Pga1 * Recording.G), F(r.Pga2 * Recording.G),
                F(r.Pga1 * 100 * r.Period), F(r.Pga2 * 100 * r.Period), F(40 * r.Pga1 * r.Pga1), F(40 * r.Pga2 * r.Pga2), F(r.Station.Vs30)));
        }
        return Reply.Text(200, csv.ToString(), "text/csv");
    }

    /// <summary>
    /// One ASCII file per channel (HNE, HNN, HNZ): 64 header lines, then one acceleration in cm/s²
    /// a line.
    /// </summary>
    static Reply EventData(Recording r)
    {
        var acc = r.Accelerations();
        var files = new[] { "HNE", "HNN", "HNZ" }.Select((channel, c) =>
        {
            var header = new List<string>
            {
                $"EVENT_NAME: {r.Event.Name}", $"EVENT_ID: {r.Event.Id}", $"EVENT_DATE_YYYYMMDD: {r.Event.Time[..10].Replace("-", "")}",
                $"EVENT_LATITUDE_DEGREE: {F(r.Event.Lat)}", $"EVENT_LONGITUDE_DEGREE: {F(r.Event.Lon)}", $"MAGNITUDE_W: {F(r.Event.Mag)}",
                $"NETWORK: {r.Station.Network}", $"STATION_CODE: {r.Station.Code}", $"STATION_NAME: {r.Station.Name}",
                $"STREAM: {channel}", $"EPICENTRAL_DISTANCE_KM: {F(r.EpiDist)}", $"NDATA: {Recording.Points}",
                $"SAMPLING_INTERVAL_S: {F(Recording.Dt)}", "UNITS: cm/s^2", "DATA_TYPE: ACCELERATION", $"PGA_CM/S^2: {F(acc[c].Max(Math.Abs))}",
            };
            // The 16 fields above are padded with empty USER lines up to the 64 header lines of
            // the ESM ASCII format, rather than filled with the full set of ESM header fields.
            while (header.Count < 64)
                header.Add($"USER{header.Count - 15}:");
            return ($"{r.Event.Id}/{r.Station.Network}.{r.Station.Code}..{channel}.D.{r.Event.Id}.ACC.MP.ASC", string.Join("\n", header.Concat(acc[c].Select(F))) + "\n");
        });
        return Reply.Zip(files.ToArray());
    }
}

internal static class Rexel
{
    // Sites of the REXEL replacement: latitude, longitude and peak ground acceleration on rock (g) at a
    // 475-year return period.
    static readonly (double lat, double lon, double ag)[] Sites =
    {
        (40.83, 14.19, 0.17), (42.70, 13.23, 0.26), (41.90, 12.50, 0.12), (45.46, 9.19, 0.05), (37.50, 15.09, 0.24),
    };

    // Soil factor S and corner periods TB, TC, TD per soil class, for spectrum types 1 and 2.
    static readonly Dictionary<string, (double S, double TB, double TC, double TD)>[] Soils =
    {
        new() { ["A"] = (1.0, 0.15, 0.4, 2.0), ["B"] = (1.2, 0.15, 0.5, 2.0), ["C"] = (1.15, 0.2, 0.6, 2.0), ["D"] = (1.35, 0.2, 0.8, 2.0), ["E"] = (1.4, 0.15, 0.5, 2.0) },
        new() { ["A"] = (1.0, 0.05, 0.25, 1.2), ["B"] = (1.35, 0.05, 0.25, 1.2), ["C"] = (1.5, 0.1, 0.25, 1.2), ["D"] = (1.8, 0.1, 0.3, 1.2), ["E"] = (1.6, 0.05, 0.25, 1.2) },
    };

    static readonly double[] Periods = { 0, 0.02, 0.05, 0.1, 0.15, 0.2, 0.25, 0.3, 0.4, 0.5, 0.6, 0.75, 1, 1.25, 1.5, 2, 2.5, 3, 4 };

    public static Reply Answer(NameValueCollection query)
    {
        string code = query["seismic-code"] ?? "";
        if (!new[] { "NTC18", "EC8_it", "EC8_eu", "EC8_eu_EFEHR", "EFEHR_UHS" }.Contains(code))
            return Reply.Text(400, "Unknown seismic-code " + code);

        // Return period: from the nominal life, use class and limit state (NTC18), or from a 50-year
        // probability of exceedance; 475 years otherwise.
        double returnPeriod = 475;
        if (code == "NTC18")
        {
            double life = Query.Number(query["nominal-life"] ?? "50") * new[] { 0.7, 1.0, 1.5, 2.0 }[int.Parse(query["building-functional"] ?? "2") - 1];
            double p = (query["limit-state"] ?? "SLV") switch { "SLO" => 0.81, "SLD" => 0.63, "SLC" => 0.05, _ => 0.10 };
            returnPeriod = -life / Math.Log(1 - p);
        }
        else if (query["probability-of-exceedance"] is string poe)
            returnPeriod = -50 / Math.Log(1 - Query.Number(poe));

        double ag;
        if (query["base-PGA"] is string basePga)
            ag = Query.Number(basePga);
        else
        {
            double lat = Query.Number(query["latitude"] ?? "0"), lon = Query.Number(query["longitude"] ?? "0");
            var site = Sites.MinBy(s => Math.Pow(s.lat - lat, 2) + Math.Pow(s.lon - lon, 2));
            if (Math.Abs(site.lat - lat) > 2 || Math.Abs(site.lon - lon) > 2)
                return Reply.Text(400, "No hazard data at this site");
            // The real REXEL service takes ag from a hazard model. This stub takes it from the
            // nearest of five listed sites and scales it by (return period / 475)^0.4, and it
            // refuses any point more than 2 degrees from them.
            ag = site.ag * Math.Pow(returnPeriod / 475, 0.4);
        }

        // Every seismic code, NTC18 included, gets the EC8 recommended shape with a plateau of 2.5
        // here. The real NTC18 spectrum takes its plateau factor and corner period from site
        // hazard data.
        var (S, TB, TC, TD) = Soils[query["spectrum-type"] == "2" ? 1 : 0][code == "EFEHR_UHS" ? "A" : query["soil-class"] ?? "A"];
        string topography = query["topographic-class-ntc18"] ?? (query["topographic-class-ec8"] is string t ? "T" + t : "T1");
        S *= topography switch { "T2" or "T3" => 1.2, "T4" => 1.4, _ => 1.0 };

        var text = new StringBuilder("T[s]\tSa[cm/s^2]\n");
        foreach (double T in Periods)
        {
            double sa = ag * S * (T < TB ? 1 + T / TB * 1.5 : T < TC ? 2.5 : T < TD ? 2.5 * TC / T : 2.5 * TC * TD / (T * T));
            text.Append(FormattableString.Invariant($"{T}\t{sa * Recording.G:0.###}\n"));
        }
        return Reply.Zip(("REXEL_output/TARGET_SPECTRUM.TXT", text.ToString()));
    }
}
