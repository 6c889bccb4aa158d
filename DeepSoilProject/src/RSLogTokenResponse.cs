/*
 * Holds a token response: access token, token type, lifetime and a two-factor flag.
 */
namespace DeepSoilProject
{
    public class RSLogTokenResponse
    {
        public string access_token { get; set; } = string.Empty;
        public string token_type { get; set; } = string.Empty;
        public int expires_in { get; set; }
        public bool twoFactorAuthenticationRequired { get; set; }
    }
}
