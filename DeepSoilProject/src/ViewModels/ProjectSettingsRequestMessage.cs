/*
 * Defines the request sent on the messenger to obtain the current IProjectSettings from whichever
 * recipient answers it.
 */
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using DeepSoilFile;
using QuasaLia;

namespace DeepSoilProject.ViewModels
{
    public class ProjectSettingsRequestMessage : RequestMessage<IProjectSettings>
    {
        public ProjectSettingsRequestMessage()
        {

        }
    }


}
