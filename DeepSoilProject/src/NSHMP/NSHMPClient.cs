using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text.Json;

namespace DeepSoilProject.NSHMP;

/// <summary>
/// Reads dynamic hazard curves from the NSHMP web service and writes the uniform hazard spectrum
/// at the requested annual frequency of exceedance as "period sa" rows (Sa in g).
/// </summary>
public class NSHMPClient
{
    public const string DefaultBaseUrl = "https://earthquake.usgs.gov/ws/nshmp";

    /// <summary>
    /// Root of the service, read at every request; set it to use another server.
    /// </summary>
    public static string BaseUrl { get; set; } = DefaultBaseUrl;

    private static readonly string[] ModelPaths = { "alaska-2023", "conus-2018", "conus-2023", "conus-2023r2", "hawaii-2021", "prvi-2025" };

    /// <summary>
    /// Return periods in years of eAnnualFrequencyOfExceedance, in its order.
    /// </summary>
    private static readonly int[] ReturnPeriods = { 50, 100, 200, 225, 475, 975, 1033, 2475, 10000 };

    private readonly HttpClient _httpClient = new HttpClient { Timeout = TimeSpan.FromMinutes(10) };

    public async Task<string> GetDynamicHazardCurveAsync(ISpectraParameters parameters, string outputFolder)
    {
        var p = (NSHMPDynamicHazardCurveParameters)parameters;
        string fullUrl = string.Format(CultureInfo.InvariantCulture, "{0}/{1}/dynamic/hazard?longitude={2}&latitude={3}&vs30={4}&truncate={5}&maxdir={6}",
            BaseUrl.TrimEnd('/'), ModelPaths[(int)p.HazardModel], p.longitude, p.latitude, p.vs30, p.truncate ? "true" : "false", p.maxdir ? "true" : "false");
        HttpResponseMessage response = await _httpClient.GetAsync(fullUrl);
        string content = await response.Content.ReadAsStringAsync();
        if (!response.IsSuccessStatusCode)
            throw new Exception($"API returned {response.StatusCode}: {content}\n\nRequest URL: {fullUrl}");

        double afe = 1.0 / ReturnPeriods[(int)p.AnnualFrequencyOfExceedance];
        var spectrum = new List<(double period, double sa)>();
        using var json = JsonDocument.Parse(content);
        foreach (var curve in json.RootElement.GetProperty("response").GetProperty("hazardCurves").EnumerateArray())
        {
            // Spectral accelerations are named like "SA0P2" for 0.2 s; PGA and PGV are left out.
            string imt = curve.GetProperty("imt").GetProperty("value").GetString();
            if (!imt.StartsWith("SA"))
                continue;
            var values = curve.GetProperty("data").EnumerateArray().First(d => d.GetProperty("component").GetString() == "Total").GetProperty("values");
            double[] xs = values.GetProperty("xs").EnumerateArray().Select(x => x.GetDouble()).ToArray();
            double[] ys = values.GetProperty("ys").EnumerateArray().Select(y => y.GetDouble()).ToArray();
            for (int i = 0; i + 1 < xs.Length; i++)
            {
                // Log-log interpolation between the two points of the curve that bracket the rate.
                if (ys[i] >= afe && afe > ys[i + 1])
                {
                    double f = Math.Log(afe / ys[i]) / Math.Log(ys[i + 1] / ys[i]);
                    spectrum.Add((double.Parse(imt.Substring(2).Replace('P', '.'), CultureInfo.InvariantCulture), Math.Exp(Math.Log(xs[i]) + f * Math.Log(xs[i + 1] / xs[i]))));
                    break;
                }
            }
        }

        if (!spectrum.Any())
            throw new Exception("The hazard curves do not reach the requested annual frequency of exceedance.");

        string filePath = Path.Combine(outputFolder, $"nshmp_dynamic_hazard_{DateTime.Now:yyyyMMdd_HHmmss}.txt");
        File.WriteAllLines(filePath, spectrum.OrderBy(x => x.period).Select(x => FormattableString.Invariant($"{x.period}\t{x.sa}")));
        return filePath;
    }
}
