/*
 * Holds the web addresses for credits, update checks, program downloads and support as static
 * fields rather than constants, so they can be reassigned at run time.
 */
namespace LORRAVIA.CommonCode;

public static class WebURL
{
    public static string CREDITS = "https://www.vendor.example/support/credits";
    public static string CHECK_FOR_UPDATE_URL = "https://www.vendor.example/updates/UpdateAvailable.php?";
    public static string CHECK_FOR_UPDATE_DOWNLOAD_URL = "https://www.vendor.example/updates/GetProgram.php?";
    public static string SUPPORT_URL = "https://www.vendor.example/support/get-support";
}
