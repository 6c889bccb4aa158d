using CommunityToolkit.Mvvm.Messaging.Messages;
using DeepSoilProject.ViewModels;
using System.Collections.Generic;

namespace DeepSoilProject
{
    public class MotionAddedMessage : ValueChangedMessage<IMotion>
    {
        public MotionAddedMessage(IMotion value) : base(value)
        {
        }
    }

    /// <summary>
    /// Value is the new instance of a motion whose file was written again; recipients replace the
    /// motion with the same file name.
    /// </summary>
    public class MotionOverWriteMessage : ValueChangedMessage<IMotion>
    {
        public MotionOverWriteMessage(IMotion value) : base(value)
        {
        }
    }

    public class MotionDeleteMessage : ValueChangedMessage<IList<IMotion>>
    {
        public MotionDeleteMessage(IList<IMotion> value) : base(value)
        {
        }
    }

    public class ChangeMotionListMessage : ValueChangedMessage<IList<IMotion>>
    {
        public ChangeMotionListMessage(IList<IMotion> value) : base(value)
        {
        }
    }

    /// <summary>
    /// Value is the new set of motion folders.
    /// </summary>
    public class SaveOptionsMessage : ValueChangedMessage<IOptionDirectoryProvider>
    {
        public SaveOptionsMessage(IOptionDirectoryProvider value) : base(value)
        {
        }
    }

    /// <summary>
    /// Value holds the spectral plot options of one motion.
    /// </summary>
    public class SpectralPlotOptionChangedMessage : ValueChangedMessage<IList<SpectralPlotOptionItem>>
    {
        public SpectralPlotOptionChangedMessage(IList<SpectralPlotOptionItem> value) : base(value)
        {
        }
    }

    /// <summary>
    /// Value is the selection to give every motion.
    /// </summary>
    public class ToggleSelectAllMotions : ValueChangedMessage<bool>
    {
        public ToggleSelectAllMotions(bool value) : base(value)
        {
        }
    }

    /// <summary>
    /// Value is the selection to give every motion in the folder of fileName.
    /// </summary>
    public class ToggleSelectAllFolderMotions : ValueChangedMessage<bool>
    {
        public string fileName { get; }

        public ToggleSelectAllFolderMotions(bool value, string fileName) : base(value)
        {
            this.fileName = fileName;
        }
    }

    public class MotionListSelectedChangedMessage
    {
    }

    public class MotionListRequestMessage : RequestMessage<IList<IMotion>>
    {
    }

    public class MotionProviderRequestMessage : RequestMessage<IMotionProvider>
    {
    }

    public class MotionLibraryRequestMessage : RequestMessage<MotionLibrary>
    {
    }

    public class MotionRibbonProviderRequestMessage : RequestMessage<IMotionManagerRibbonProvider>
    {
    }
}
