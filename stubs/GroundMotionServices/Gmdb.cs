// Stands in for the GMDB web service: its sign-in (users/login) always refuses, so no token is ever
// issued, and every other endpoint (flatfile, unscaled-motions, psaH1/psaH2) refuses a request
// without a token it issued, as the service does.
namespace GroundMotionServices;

internal static class Gmdb
{
    public static Reply Answer() => Reply.Text(401, "{\"message\":\"Invalid credentials\"}", "application/json");
}
