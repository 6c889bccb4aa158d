using LORRAVIA.CommonCode;

namespace LORRAVIA.CommonCode
{
    /// <summary>
    /// Resolves help page URLs and opens help. OpenHelp tries the local .chm first and falls back
    /// to the online page, returning whether it succeeded.
    /// </summary>
    public interface IHelpPageRetriever
    {
        /// <summary>
        /// Returns the url for a help page. Assumes generic files are accessible at http://{Project Name}/{String}
        /// or app-specific files are is accessible at http://{Project Name}/{App }/{String}.
        /// The result is dependent on the chmFile.
        /// </summary>
        /// <param name="str">The name of the url of the page.</param>
        /// <returns>Url of whole page.</returns>
        string get_help_page(string str);

        /// <summary>
        /// Attempts to open the help page in the .chm. If that is not present, opens a web browser and goes
        /// to the online help page.
        /// </summary>
        /// <param name="helpPageRetriever">Instance in the current context to open the help page.</param>
        /// <returns></returns>
        bool OpenHelp(IHelpPageRetriever helpPageRetriever);
    }
}
