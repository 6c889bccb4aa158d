/*
 * Downloads a REXEL target spectrum from the ESM web services and returns the local path of its
 * text file. GetTargetSpectrumAsync gets a query string from BuildTargetSpectrumQuery, sends a GET
 * request, writes the zip response under a timestamped name in the output folder, extracts it and
 * points into the extracted tree. RexelTargetSpectrumParameters carries the inputs with preset
 * defaults, and SeismicCode decides which of them reach the query. Every failure is rethrown as a
 * plain Exception that wraps the original.
 */
using System.Net.Http;
using System.IO;
using System.IO.Compression;
using System.Text.Json;
using DeepSoilProject.ViewModels;
using System.Globalization;

namespace DeepSoilProject.REXEL;

/// <summary>
/// Input for BuildTargetSpectrumQuery; a null or empty value leaves its parameter out of the query,
/// but SeismicCode is always sent and goes through Uri.EscapeDataString, so it must not be null.
/// </summary>
public class RexelTargetSpectrumParameters: ISpectraParameters
{
    /// <summary>
    /// These defaults are mutable static fields, so assigning one changes the starting value of
    /// every instance created afterwards.
    /// </summary>
    public static string SEISMIC_CODE_DEFAULT = "NTC18";
    public static int   SPECTRUM_TYPE_DEFAULT = 1;
    public static double LATITUDE_DEFAULT = 40.83;
    public static double LONGITUDE_DEFAULT = 14.19;
    public static string SOIL_CLASS_DEFAULT = "A";
    public static string TOPOGRAPHIC_CLASS_DEFAULT = "T1";
    public static double PGA_DEFAULT = 0.16;
    public static int NORMAL_LIFE_DEFAULT = 50;
    public static int BUILDING_FUNCTIONAL_DEFAULT = 2;
    public static string LIMIT_STATE_DEFAULT = "SLV";
    public static string AGGREGATION_LEVEL_DEFAULT = "mean";
    public static double PROBABILITY_OF_EXCEEDANCE_DEFAULT = 0.5;

    public string SeismicCode { get; set; } = SEISMIC_CODE_DEFAULT;
    public int? SpectrumType { get; set; } = SPECTRUM_TYPE_DEFAULT;
    public double? Latitude { get; set; } = LATITUDE_DEFAULT;
    public double? Longitude { get; set; } = LONGITUDE_DEFAULT;
    public string SoilClass { get; set; } = SOIL_CLASS_DEFAULT;
    public string TopographicClass { get; set; } = TOPOGRAPHIC_CLASS_DEFAULT;
    public double? BasePGA { get; set; } = PGA_DEFAULT;
    public int? NominalLife { get; set; } = NORMAL_LIFE_DEFAULT; 
    public int? BuildingFunctional { get; set; } = BUILDING_FUNCTIONAL_DEFAULT;
    public string LimitState { get; set; } = LIMIT_STATE_DEFAULT;
    public string AggregationLevel { get; set; } = AGGREGATION_LEVEL_DEFAULT;
    public double? ProbabilityOfExceedance { get; set; } = PROBABILITY_OF_EXCEEDANCE_DEFAULT;
}

public class REXELClient
{
    /// <summary>
    /// One HttpClient per REXELClient instance, reused by every request it makes.
    /// </summary>
    private readonly HttpClient _httpClient;
    /// <summary>
    /// Root of the ESM web services, read at every request; a setting may point it at another server.
    /// </summary>
    public static string BaseUrl { get; set; } = "https://esm-db.eu/esmws";
    private const string TargetSpectrumFileName = "TARGET_SPECTRUM.TXT";
    public REXELClient()
    {
        _httpClient = new HttpClient();
        // A request that runs past this timeout throws TaskCanceledException, which is not an
        // HttpRequestException, so it ends in the general catch and gets the "Error calling"
        // prefix.
        _httpClient.Timeout = TimeSpan.FromMinutes(10);
    }


    /// <summary>
    /// Two calls in the same second get the same name: the zip is overwritten and the earlier
    /// extraction folder is deleted. The zip is left on disk next to the extracted folder.
    /// </summary>
    public async Task<string> GetTargetSpectrumAsync(
        ISpectraParameters parameters,
        string outputFolder
    )
    {
        // Construct filename
        string fileName = $"target_spectrum_{DateTime.Now:yyyyMMdd_HHmmss}";
        string zipPath = Path.Combine(outputFolder, fileName + ".zip");
        try
        {
            
            // Build query parameters
            string queryParams = BuildTargetSpectrumQuery(parameters);
            string endpoint = "/rexel-target-spectrum/1/query";
            // When the query builder returns an empty string, the URL ends with a bare "?".
            string fullUrl = $"{BaseUrl}{endpoint}?{queryParams}";
            HttpResponseMessage response = await _httpClient.GetAsync(fullUrl);

            // Ensure response is ok
            if (!response.IsSuccessStatusCode)
            {
                string errorContent = await response.Content.ReadAsStringAsync();
                // This exception is caught by the general catch below and wrapped again, so
                // callers see "Error calling REXEL-target-spectrum API: API returned ..." with the
                // status, response body and URL.
                throw new Exception($"API returned {response.StatusCode}: {errorContent}\n\nRequest URL: {fullUrl}");
            }

            // Read bytes from response
            byte[] zipBytes = await response.Content.ReadAsByteArrayAsync();
            await File.WriteAllBytesAsync(zipPath, zipBytes);

            // Extract folder
            string extractPath = Path.Combine(outputFolder, fileName);

            // Ensure extraction folder does not already exist
            if (Directory.Exists(extractPath))
                Directory.Delete(extractPath, true);
            // The extraction folder is new at this point after the delete above; overwriteFiles
            // only matters for duplicate entries inside the archive.
            ZipFile.ExtractToDirectory(zipPath, extractPath, overwriteFiles: true);
            // If the archive has a top-level folder, the first directory the file system lists is
            // taken as the home of the text file; the returned path is not checked for existence.
            var subdirs = Directory.EnumerateDirectories(extractPath);
            if(subdirs.Any())
                extractPath = subdirs.First();
            // Return full path of the .txt file
            return Path.Combine(extractPath, TargetSpectrumFileName); 
        }
        catch (HttpRequestException ex)
        {
            // Network-level failures from GetAsync or the content reads land here; the original
            // stays available as InnerException.
            throw new Exception("HTTP error calling REXEL-target-spectrum API: " + ex.Message, ex);
        }
        catch (Exception ex)
        {
            throw new Exception("Error calling REXEL-target-spectrum API: " + ex.Message, ex);
        }
    }


    /// <summary>
    /// Builds the query string for target spectrum based on seismic code type.
    /// </summary>
    private string BuildTargetSpectrumQuery(ISpectraParameters parameters) 
    {
        // Any other ISpectraParameters type yields an empty query, so only seismic-code-free
        // requests are sent for it.
        if(parameters is not RexelTargetSpectrumParameters)
            return string.Empty;
        RexelTargetSpectrumParameters p = (RexelTargetSpectrumParameters)parameters;
        // With all defaults (NTC18) the result is
        // seismic-code=NTC18&latitude=40.83&longitude=14.19&soil-class=A&nominal-life=50&building-functional=2&limit-state=SLV&topographic-class-ntc18=T1.
        var queryParams = new List<string>();
        // Always include seismic-code
        queryParams.Add($"seismic-code={Uri.EscapeDataString(p.SeismicCode)}");

        // Add parameters based on seismic code type
        if (p.SeismicCode == "NTC18" || p.SeismicCode == "EC8_it" || p.SeismicCode == "EC8_eu_EFEHR" || p.SeismicCode == "EFEHR_UHS")
        {
            // NTC18, EC8_it, EC8_eu_EFEHR, EFEHR_UHS - geographic coordinates
            if (p.Latitude != null)
                queryParams.Add($"latitude={p.Latitude.Value.ToString(CultureInfo.InvariantCulture)}");
            // Invariant culture keeps a dot as the decimal separator whatever the machine locale,
            // so 40.83 is never sent as 40,83.
            if (p.Longitude != null)
                queryParams.Add($"longitude={p.Longitude.Value.ToString(CultureInfo.InvariantCulture)}");
        }

        if (p.SpectrumType != null)
        {
            // Only the two EC8_eu variants accept a spectrum type; the integer is written directly
            // without escaping.
            if(p.SeismicCode == "EC8_eu" || p.SeismicCode == "EC8_eu_EFEHR")
            {
                queryParams.Add($"spectrum-type={p.SpectrumType}");    
            }
        }

        if (!string.IsNullOrEmpty(p.SoilClass))
        {   
            // EFEHR_UHS is the one coordinate-based code that sends no soil class.
            if(p.SeismicCode == "NTC18" || p.SeismicCode == "EC8_it" || p.SeismicCode == "EC8_eu" || p.SeismicCode == "EC8_eu_EFEHR")
            {
                queryParams.Add($"soil-class={Uri.EscapeDataString(p.SoilClass)}");
            }
        }

        if (!string.IsNullOrEmpty(p.TopographicClass))
        {   
            if(p.SeismicCode == "EC8_it" || p.SeismicCode == "EC8_eu" || p.SeismicCode == "EC8_eu_EFEHR")
            {
                // Removes every "T", so "T1" becomes "1"; the EC8 form takes the bare number,
                // while the NTC18 block below sends "T1" unchanged. This value is not escaped.
                string topographicClassEC8 = p.TopographicClass.Replace("T", string.Empty);
                queryParams.Add($"topographic-class-ec8={topographicClassEC8}");
            }
        }

        // EC8_eu gets no coordinates from the block above, so base-PGA is its site input instead.
        if (p.BasePGA != null && p.SeismicCode == "EC8_eu")
        {   
            queryParams.Add($"base-PGA={p.BasePGA.Value.ToString(CultureInfo.InvariantCulture)}");
        }

        // Other parameters for NTC18 and EFEHR
        if (p.SeismicCode == "NTC18")
        {
            // Only NTC18 takes nominal life, building functional class and limit state.
            if (p.NominalLife != null)
                queryParams.Add($"nominal-life={p.NominalLife}");
            if (p.BuildingFunctional!= null)
                queryParams.Add($"building-functional={p.BuildingFunctional}");
            if (!string.IsNullOrEmpty(p.LimitState))
                queryParams.Add($"limit-state={Uri.EscapeDataString(p.LimitState)}");
            if (!string.IsNullOrEmpty(p.TopographicClass))
                queryParams.Add($"topographic-class-ntc18={Uri.EscapeDataString(p.TopographicClass)}");
        }

        if (!string.IsNullOrEmpty(p.AggregationLevel))
        {   
            // EFEHR_UHS ends up with just coordinates and this aggregation level.
            if(p.SeismicCode == "EFEHR_UHS")
            {
                queryParams.Add($"aggregation-level={Uri.EscapeDataString(p.AggregationLevel)}");
            }
        }

        if (p.ProbabilityOfExceedance != null)
        {   
            // Sent as a decimal in invariant culture, e.g. the default 0.5.
            if(p.SeismicCode == "EC8_eu_EFEHR")
            {
                queryParams.Add($"probability-of-exceedance={p.ProbabilityOfExceedance.Value.ToString(CultureInfo.InvariantCulture)}");
            }
        }

        // A seismic code outside every list above produces only "seismic-code=...".
        return string.Join("&", queryParams);
    }
    
    
}
