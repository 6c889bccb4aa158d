/*
 * Contract for looking up recent folder and file names by an integer index.
 */
namespace LORRAVIA.CommonCode.Ribbons;
public interface IRecentFileFolders
{
    public string GetRecentFolderName(int index);
    public string GetRecentFileName(int index);
}
