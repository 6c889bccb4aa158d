/*
 * Lets an action carry an IBackgroundWorker that callers can read or replace.
 */
namespace LORRAVIA.CommonCode
{
    public interface IAsyncAction
    {
        IBackgroundWorker Worker { get; set; }
    }
}
