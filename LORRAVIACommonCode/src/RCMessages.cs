/*
 * Messenger message types. Request messages let a view model ask whichever handler is registered
 * for a service, such as a dialog launcher or clipboard, and read it from Response. Value-changed
 * messages carry the newly active filter, the filter list, the document view or the properties
 * view model to listeners.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using System.Collections.Generic;

namespace LORRAVIA.CommonCode
{
    public class HelpPageRetrieverRequestMessage : RequestMessage<IHelpPageRetriever>
    {
    }

    /// <summary>
    /// GroupedPropertyWindowVM sends this to get the launcher for its defaults dialog and
    /// null-checks the Response.
    /// </summary>
    public class DialogLauncherRequestMessage : RequestMessage<IDialogLauncher>
    {
    }

    public class ActiveFilterChangedMessage : ValueChangedMessage<IAppliesFilters>
    {
        public ActiveFilterChangedMessage(IAppliesFilters value) : base(value)
        {
        }
    }

    public class FiltersChangedMessage : ValueChangedMessage<IReadOnlyList<IDataFilter>>
    {
        public FiltersChangedMessage(IReadOnlyList<IDataFilter> value) : base(value)
        {
        }
    }

    public class ActiveDocumentViewRequestMessage : RequestMessage<IDocumentViewModel>
    {
    }

    public class ActiveDocumentViewChangedMessage : ValueChangedMessage<IDocumentViewModel>
    {
        public ActiveDocumentViewChangedMessage(IDocumentViewModel value) : base(value)
        {
        }
    }

    /// <summary>
    /// The payload is typed only as object, so receivers have to cast it.
    /// </summary>
    public class ActivePropertiesViewModelChangedMessage : ValueChangedMessage<object>
    {
        public ActivePropertiesViewModelChangedMessage(object value) : base(value)
        {
        }
    }

    public class SystemInformationRequestMessage : RequestMessage<ISystemInformation>
    {
    }

    /// <summary>
    /// Sent when a view model wants a clipboard; the clipboard is in the Response.
    /// </summary>
    public class ClipboardRequestMessage : RequestMessage<IClipboard> { }

    public class LicenseDataRequestMessage : RequestMessage<ILicenseData> { }
}
