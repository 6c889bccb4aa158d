/*
 * Message types that carry events between parts of the program; most carry no data and signal only
 * by their type, while UnitsChangedMessage carries the units provider and OpenFileMessage the name
 * of the file to open.
 */
using DeepSoilProject.ViewModels;

namespace DeepSoilProject
{
    public class ProjectHasBeenModifiedMessage
    {
        public ProjectHasBeenModifiedMessage() { }
    }

    /// <summary>
    /// The provider is fixed when the message is built and can only be read afterwards.
    /// </summary>
    public class UnitsChangedMessage
    {
        public IProvideUnits pdu { get; }

        public UnitsChangedMessage(IProvideUnits pdu)
        {
            this.pdu = pdu;
        }
    }

    public class OpenFileMessage
    {
        public string fileName { get; }
        public OpenFileMessage(string filename) { fileName = filename; }
    }
    public class NewFileMessage
    {
        public NewFileMessage() { }
    }
    public class CloseFileMessage
    {
        public CloseFileMessage() { }
    }

    public class ExitProgramMessage { 
        public ExitProgramMessage() { }
    }
}
