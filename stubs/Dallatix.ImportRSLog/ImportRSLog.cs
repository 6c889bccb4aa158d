// Stand-in for the RSLog web client library Dallatix.ImportRSLog (not served here): the types this
// program takes from it. The program does its own web calls and sign-in (RSLogApiClient), so nothing
// here talks to a server; a project read from an exported file or a project list binds to
// RSLogProject by its property names.
using System.Net;

namespace Dallatix.ImportRSLog
{
    public static class WebCalls
    {
        /// <summary>
        /// True for a 2xx status.
        /// </summary>
        public static bool IsSuccessful(HttpStatusCode statusCode) => (int)statusCode >= 200 && (int)statusCode <= 299;
    }

    /// <summary>
    /// One borehole-log project: its id, title, unit system and number of test holes.
    /// </summary>
    public class RSLogProject
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public bool IsMetric { get; set; }
        public int? TotalTestholes { get; set; }
    }
}

namespace Dallatix.ImportRSLog.ImportRSLog
{
    /// <summary>
    /// The access token a sign-in gave, sent with each later request.
    /// </summary>
    public class Login
    {
        public string AccessToken { get; set; }
        public string TokenType { get; set; }
        public int ExpiresIn { get; set; }
    }

    /// <summary>
    /// The answer to a company (tenant) look-up by name.
    /// </summary>
    public class Company
    {
        public bool Success { get; set; }
        public string TenantId { get; set; }
    }
}
