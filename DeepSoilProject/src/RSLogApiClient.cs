/*
 * Signs a user into an RSLog server and looks up a company by name over HTTPS, building each URL
 * by joining Protocol, a host name and a fixed API path. RequestToken first runs TestConnectivity
 * on the instance's HttpClient. It then posts password-grant form fields to either the token or
 * the verify endpoint and turns the response status into a two-factor flag on the deserialized
 * result. TestConnectivity and RequestToken both clear and rewrite the shared client's default
 * headers, which changes state seen by any other user of that client, while RequestCompany uses a
 * client of its own.
 */
using Newtonsoft.Json;
using Dallatix.ImportRSLog;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;


namespace DeepSoilProject
{
    public class RSLogApiClient
    {
        public static string User_Agent = "User-Agent";

        public static string RSSeismic_Client = "RSSeismic-Client/1.0";

        /// <summary>
        /// Host name without a scheme, the form rsLogServer takes, since Protocol is prepended to
        /// it.
        /// </summary>
        public static string DefaultRSLogServer = "www.boreholelogs.example";

        public static string Protocol = "https://";

        private readonly HttpClient _httpClient;
        /// <summary>
        /// Used by both deserialization calls, so JSON properties with no matching member are
        /// skipped instead of raising an error.
        /// </summary>
        public static JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            MissingMemberHandling = MissingMemberHandling.Ignore
        };
        public RSLogApiClient(HttpClient httpClient)
        {
            // A supplied client is used as it is, so its timeout and settings carry over, and null
            // is rejected at construction.
            _httpClient = httpClient ?? throw new ArgumentNullException(nameof(httpClient));
        }

        public RSLogApiClient()
        {
            _httpClient = new HttpClient();
            // Whole-request limit for the owned client, on top of the 30-second cancellation token
            // that RequestToken applies.
            _httpClient.Timeout = TimeSpan.FromSeconds(30);
        }

        public static async Task<bool> TestConnectivity(string rsLogServer, HttpClient httpClient)
        {
            try
            {
                // Clearing the passed client's default headers affects every later request on it,
                // which is why RequestToken adds its User-Agent again after this call.
                httpClient.DefaultRequestHeaders.Clear();
                httpClient.DefaultRequestHeaders.Add(User_Agent, "RSSeismic-ConnectivityTest/1.0");

                // Simple request with a short timeout to test connectivity
                using (var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
                {
                    var response = await httpClient.GetAsync(Protocol + rsLogServer, cancellationTokenSource.Token);
                    // A 404 still shows the host answered, so only other error codes, exceptions
                    // or the 10-second cancellation count as unreachable.
                    return response.IsSuccessStatusCode || response.StatusCode == HttpStatusCode.NotFound;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static async Task<Dallatix.ImportRSLog.ImportRSLog.Company> RequestCompany(string rsLogServer, string company)
        {
            // The company name is appended to the path exactly as given.
            var url = new Uri(Protocol + rsLogServer + "/api/abp/multi-tenancy/tenants/by-name/" + company);

            // Create a new HttpClient for this request to avoid interference with the main client
            var tempClient = new HttpClient();

            // Set timeout to 30 seconds
            tempClient.Timeout = TimeSpan.FromSeconds(30);

            // Clear headers to ensure clean request
            tempClient.DefaultRequestHeaders.Clear();

            // Nothing is caught here, so network failures and timeouts reach the caller, and only
            // an unsuccessful status becomes null.
            var response = await tempClient.GetAsync(url).ConfigureAwait(false);
            var responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(false);

            if (WebCalls.IsSuccessful(response.StatusCode))
                return JsonConvert.DeserializeObject<Dallatix.ImportRSLog.ImportRSLog.Company>(responseString, JsonSettings);
            else
                return null;
        }

        public async Task<RSLogTokenResponse?> RequestToken(
            string rsLogServer,
            string company,
            string username,
            string password,
            string? twoFactorCode = null)
        {
            // First, test basic connectivity
            try
            {
                var connectivityTest = await TestConnectivity(rsLogServer, _httpClient);
                if (!connectivityTest)
                {
                    throw new Exception("Cannot connect to RSLog server. Please check your internet connection and firewall settings.");
                }
            }
            catch (Exception connectEx)
            {
                // This catch also wraps the throw above, so a failed test surfaces as "Cannot
                // connect to server. " followed by that message.
                throw new Exception("Cannot connect to server. " + connectEx.Message);
            }

            var isVerificationRequest = !string.IsNullOrWhiteSpace(twoFactorCode);
            // A non-blank code selects the verify endpoint; a null, empty or whitespace code
            // selects the token endpoint.
            var url = new Uri(Protocol + rsLogServer + (isVerificationRequest ? "/api/connect/verify" : "/api/connect/token"));

            var content = new List<KeyValuePair<string, string>>
            {
                new("client_id", "YOUR_CLIENT_ID"),
                new("client_secret", "YOUR_CLIENT_SECRET"),
                new("grant_type", "password"),
                new("scope", "RSLog"),
                new("username", username),
                new("password", password),
                new("company", company)
            };

            if (isVerificationRequest)
            {
                // isVerificationRequest already guarantees a non-blank code, so the empty-string
                // branch is not taken.
                content.Add(new("twoFactorCode", !string.IsNullOrWhiteSpace(twoFactorCode) ? twoFactorCode : string.Empty));
            }

            // Clear headers to avoid any conflicts
            _httpClient.DefaultRequestHeaders.Clear();
            // Replaces the connectivity-test User-Agent that TestConnectivity left on the client.
            _httpClient.DefaultRequestHeaders.Add(User_Agent, RSSeismic_Client);

            // Create form URL encoded content with explicit encoding
            var formUrlEncodedContent = new FormUrlEncodedContent(content);
            try
            {
                formUrlEncodedContent.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/x-www-form-urlencoded");
                HttpResponseMessage response;
                try
                {
                    // Use cancellation token with timeout to avoid infinite hanging
                    using (var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(30)))
                    {
                        response = await _httpClient.PostAsync(url, formUrlEncodedContent, cancellationTokenSource.Token);
                    }
                }
                catch (TaskCanceledException ex) when (ex.InnerException is System.TimeoutException)
                {
                    throw new Exception("Request timed out. Please check your internet connection and try again.");
                }
                catch (TaskCanceledException)
                {
                    throw new Exception("Request was cancelled or timed out.");
                }
                catch (HttpRequestException ex)
                {
                    throw new Exception("Network error: " + ex.Message + ". Please check your internet connection.");
                }
                catch (Exception ex)
                {
                    throw new Exception("Unexpected error during request: " + ex.Message);
                }

                bool twoFactorAuthenticationRequired = false;

                // 200 means the body holds a normal token, and 202 means the server requires a
                // second factor.
                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    // Normal, not 2 factor auth
                    twoFactorAuthenticationRequired = false;
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.Accepted)
                {
                    // 2 factor authentication required
                    twoFactorAuthenticationRequired = true;
                }
                else
                {
                    // Any other status, for example 401, ends here, and the finally block still
                    // disposes the form content.
                    throw new Exception($"Error: {response.StatusCode}, Details: {response.ReasonPhrase}");
                }

                var responseString = await response.Content.ReadAsStringAsync()
                    .ConfigureAwait(continueOnCapturedContext: false);

                var tokenResponse = JsonConvert.DeserializeObject<RSLogTokenResponse>(responseString, JsonSettings);
                if (tokenResponse != null)
                {
                    // The flag is set after deserialization and overwrites whatever the body held;
                    // if deserialization gives null, null is returned without the flag.
                    tokenResponse.twoFactorAuthenticationRequired = twoFactorAuthenticationRequired;
                }
                return tokenResponse;
            }
            finally
            {
                formUrlEncodedContent?.Dispose();
            }

        }
    }
}
