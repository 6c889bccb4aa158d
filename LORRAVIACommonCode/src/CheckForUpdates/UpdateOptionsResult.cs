/*
 * Lists the three outcomes a user can pick when offered an update.
 */
namespace LORRAVIA.CommonCode.CheckForUpdates;

public enum UpdateOptionsResult
{
    DOWNLOAD,
    NOTIFY_LATER,
    DONT_SHOW_AGAIN
}
