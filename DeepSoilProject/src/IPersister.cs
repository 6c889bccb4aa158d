/*
 * Opens and saves a Model by file name, checks support and exposes a FileHeader.
 */
using AppAPI;
using DeepSoilFile;

namespace DeepSoilProject
{
    public interface IPersister
    {
        Model OpenFile(string fileName);

        void SaveFile(Model model, string fileName);

        bool IsFileSupported(string fileName);

        FileHeader Header { get; }
    }
}
