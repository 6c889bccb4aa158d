/*
 * Notified with the sender and the new project when the active project changes.
 */
using LORRAVIA.CommonCode;

namespace DeepSoilProject
{
    public interface IListenForChangeProjects
    {
        void OnActiveProjectChanged(object sender, IProject m);
    }
}
