// Stand-in for the licence client SafenetSecure that App calls (it talks to a protection key that is
// not had here). It always refuses: check_valid_license never returns "ok", whatever key, setting or
// date, so App exits at its licence check as it does without a licence.
namespace LORRAVIA
{
    public class SafenetSecure
    {
        const string NoLicence = "No licence: the licence service is not available in this build.";

        /// <summary>
        /// Takes the feature, program and build the licence is asked for; the answer is the same
        /// for all of them.
        /// </summary>
        public void set_license_request_details(Enum feature, string programName, string buildDate) { }

        public string check_valid_license() => NoLicence;

        public void logout() { }

        public DateTime get_maintenance_end_date() => DateTime.MinValue;

        public bool get_is_trial() => false;

        public string get_registration_string() => string.Empty;
    }
}
