/*
 * ActiveProjectChanged is a settable delegate property, not an event, so assigning it replaces
 * earlier handlers.
 */
namespace LORRAVIA.CommonCode
{
    public interface IRaiseProjectChanged
    {
        EventHandler<IProject> ActiveProjectChanged { get; set; }
    }
}
